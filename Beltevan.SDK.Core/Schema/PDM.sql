-- Generated from the entities' TableBinding/FieldBinding/FieldRule attributes (types as the platform's TypeManager maps them).
CREATE TABLE MDL_PDM_MODL (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	MODLNUMB_TXC varchar(50) NULL,
	REGDATA__DTR datetime2(7) NULL,
	NOME_____TXG varchar(255) NULL
)
GO
CREATE TABLE MDL_PDM_PART (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDMODREF_UID uniqueidentifier NULL,
	IDMODNUM_UID uniqueidentifier NULL,
	PARTNUMB_TXC varchar(50) NULL,
	MODLNMID_TXC varchar(50) NULL,
	ISABSTRA_SNG bit NULL,
	ISPHANTO_SNG bit NULL,
	REFMODID_TXC varchar(50) NULL,
	ISCHECKE_SNG bit NULL,
	REGDATA__DTR datetime2(7) NULL,
	NOME_____TXG varchar(255) NULL
)
GO
CREATE TABLE MDL_PDM_SERL (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDPARTNM_UID uniqueidentifier NULL,
	IDSERREF_UID uniqueidentifier NULL,
	SERLNUMB_TXC varchar(50) NULL
)
GO
