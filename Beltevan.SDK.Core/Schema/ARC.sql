-- Generated from the entities' TableBinding/FieldBinding/FieldRule attributes (types as the platform's TypeManager maps them).
CREATE TABLE ERP_ARC_PLCY (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	NOME_____TXG varchar(255) NULL,
	MODELNUM_TXG varchar(255) NULL,
	MAPPAXML_TXX varchar(max) NULL,
	QUERY____SQL varchar(max) NULL,
	ATTIVA___SNG bit NULL,
	SECURITY_SNG bit NULL,
	WORKFLOW_SNG bit NULL,
	LOG______SNG bit NULL,
	USETRANS_SNG bit NULL,
	PRIORITA_ING bigint NULL
)
GO
CREATE TABLE ERP_ARC_VOLU (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDVSET___UID uniqueidentifier NULL,
	ORDINALE_ING bigint NULL,
	PERCORSO_TXG varchar(255) NULL,
	TIPO_____TXC varchar(1) NULL,
	QUOTA____ING bigint NULL,
	DIMENS___ING bigint NULL,
	CHIUSO___SNG bit NULL,
	STATO____TXC varchar(1) NULL,
	ATTIVO___SNG bit NULL
)
GO
CREATE TABLE ERP_ARC_VSET (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	NOME_____TXG varchar(255) NULL
)
GO
CREATE TABLE ERP_ARC_VTRG (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDVSET___UID uniqueidentifier NULL,
	MODELNUM_TXG varchar(255) NULL
)
GO
