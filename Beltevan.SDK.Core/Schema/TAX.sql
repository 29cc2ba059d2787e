-- Generated from the entities' TableBinding/FieldBinding/FieldRule attributes (types as the platform's TypeManager maps them).
CREATE TABLE MDL_TAX_COMP (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDIMPNTE_UID uniqueidentifier NULL,
	IDIMPATA_UID uniqueidentifier NULL,
	IDMOVM___UID uniqueidentifier NULL,
	IMPORTO__IMP decimal(15,2) NULL
)
GO
CREATE TABLE MDL_TAX_DPRE (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDTIPO___UID uniqueidentifier NULL,
	DATA_____DTC datetime2(7) NULL,
	NOME_____TXG varchar(255) NULL,
	IDDOCUME_FLG uniqueidentifier NULL,
	DATASOSP_DTC datetime2(7) NULL,
	DATAATTI_DTC datetime2(7) NULL,
	DATAPRES_DTC datetime2(7) NULL,
	DATACONC_DTC datetime2(7) NULL,
	DATASTOR_DTC datetime2(7) NULL
)
GO
CREATE TABLE MDL_TAX_ENTE (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	NOME_____TXG varchar(255) NULL
)
GO
CREATE TABLE MDL_TAX_IMPO (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDTIPO___UID uniqueidentifier NULL,
	IDDOCPRE_UID uniqueidentifier NULL,
	IDCOGI___UID uniqueidentifier NULL,
	IDEPER___UID uniqueidentifier NULL,
	IMPORTO__IMP decimal(15,2) NULL
)
GO
CREATE TABLE MDL_TAX_IMRO (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDIMPO___UID uniqueidentifier NULL,
	IDRONE___UID uniqueidentifier NULL,
	IMPORTO__IMP decimal(15,2) NULL
)
GO
CREATE TABLE MDL_TAX_RATA (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDIMPO___UID uniqueidentifier NULL,
	DATA_____DTC datetime2(7) NULL,
	IMPORTO__IMP decimal(15,2) NULL,
	NUMERO___ING bigint NULL
)
GO
CREATE TABLE MDL_TAX_STOR (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDIMPNEW_UID uniqueidentifier NULL,
	IDIMPOLD_UID uniqueidentifier NULL,
	IMPORTO__IMP decimal(15,2) NULL
)
GO
CREATE TABLE MDL_TAX_TGRU (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	ATTIVO___SNG bit NULL,
	CODICE___TXC varchar(50) NULL,
	NOME_____TXG varchar(255) NULL
)
GO
CREATE TABLE MDL_TAX_TIPO (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDENTE___UID uniqueidentifier NULL,
	IDTVOC___UID uniqueidentifier NULL,
	NOME_____TXG varchar(255) NULL,
	CODICE___TXG varchar(255) NULL
)
GO
CREATE TABLE MDL_TAX_TPRE (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	NOME_____TXG varchar(255) NULL
)
GO
CREATE TABLE MDL_TAX_TVOC (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDTGRU___UID uniqueidentifier NULL,
	IDCVOC___UID uniqueidentifier NULL,
	ATTIVO___SNG bit NULL,
	CODICE___TXC varchar(50) NULL,
	NOME_____TXG varchar(255) NULL,
	TIPOBASE_TXC varchar(1) NULL
)
GO
