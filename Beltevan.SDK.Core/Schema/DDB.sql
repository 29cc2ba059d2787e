-- Generated from the entities' TableBinding/FieldBinding/FieldRule attributes (types as the platform's TypeManager maps them).
CREATE TABLE MDL_DDB_CALO (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDCAP____UID uniqueidentifier NULL,
	IDLOCALI_UID uniqueidentifier NULL
)
GO
CREATE TABLE MDL_DDB_CCAP (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDPROVIN_UID uniqueidentifier NULL,
	CODICE___TXC varchar(10) NULL
)
GO
CREATE TABLE MDL_DDB_CNTT (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDRECORD_UID uniqueidentifier NULL,
	IDTCON___UID uniqueidentifier NULL,
	CMPONOME_TXC varchar(12) NULL,
	INDICE___ING bigint NULL,
	PECEMAIL_EML varchar(254) NULL,
	WEB______TXG varchar(255) NULL,
	TELEFONO_TEL varchar(50) NULL
)
GO
CREATE TABLE MDL_DDB_COMU (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDPROVIN_UID uniqueidentifier NULL,
	PROGRESS_TXC varchar(3) NULL,
	CODRIPGE_ING bigint NULL,
	NOME_____TXG varchar(255) NULL,
	CAPOLPRO_SNG bit NULL,
	SISTEMA__SNG bit NULL,
	DENALLIN_TXG varchar(255) NULL,
	ATTIVO___SNG bit NULL,
	CODISTAT_TXC varchar(6) NULL,
	ISTATCOM_ING bigint NULL,
	RIPGEOGR_TXG varchar(255) NULL
)
GO
CREATE TABLE MDL_DDB_INDI (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDTIND___UID uniqueidentifier NULL,
	IDRECORD_UID uniqueidentifier NULL,
	IDNAZION_UID uniqueidentifier NULL,
	IDREGION_UID uniqueidentifier NULL,
	IDCOMUNE_UID uniqueidentifier NULL,
	IDSTATO__UID uniqueidentifier NULL,
	IDPROVIN_UID uniqueidentifier NULL,
	VIAPIAZZ_IND varchar(255) NULL,
	CAP______CAP char(5) NULL,
	PROVINC__TXC varchar(50) NULL,
	DESCRIZ__TXG varchar(255) NULL,
	COMUNE___CIT varchar(50) NULL,
	CMPONOME_TXC varchar(12) NULL,
	NAZIONE__NZE varchar(50) NULL,
	REGIONE__TXC varchar(50) NULL,
	STATO____NZE varchar(50) NULL,
	INDICE___ING bigint NULL
)
GO
CREATE TABLE MDL_DDB_LOCA (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDCOMUNE_UID uniqueidentifier NULL,
	NOME_____TXG varchar(255) NULL
)
GO
CREATE TABLE MDL_DDB_NAZI (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	NOME_____TXG varchar(255) NULL,
	ATTIVO___SNG bit NULL,
	SISTEMA__SNG bit NULL,
	CODICE___TXC varchar(2) NULL
)
GO
CREATE TABLE MDL_DDB_PRVN (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDREGION_UID uniqueidentifier NULL,
	ATTIVO___SNG bit NULL,
	CODISTAT_TXC varchar(3) NULL,
	NOME_____TXG varchar(255) NULL,
	SISTEMA__SNG bit NULL,
	CCMDENOM_TXG varchar(255) NULL,
	SIGLA____TXC varchar(2) NULL,
	CCMISTAT_TXC varchar(3) NULL
)
GO
CREATE TABLE MDL_DDB_RCON (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	CODICE___TXC varchar(4) NULL,
	NOME_____TXG varchar(255) NULL,
	ATTIVO___SNG bit NULL
)
GO
CREATE TABLE MDL_DDB_REGI (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDSTATO__UID uniqueidentifier NULL,
	CODISTAT_TXC varchar(2) NULL,
	ATTIVO___SNG bit NULL,
	SISTEMA__SNG bit NULL,
	NOME_____TXG varchar(255) NULL
)
GO
CREATE TABLE MDL_DDB_RIND (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	NOME_____TXG varchar(255) NULL,
	CODICE___TXC varchar(4) NULL,
	ATTIVO___SNG bit NULL
)
GO
CREATE TABLE MDL_DDB_RUTC (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDTCON___UID uniqueidentifier NULL,
	IDRUOL___UID uniqueidentifier NULL
)
GO
CREATE TABLE MDL_DDB_STAT (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDNAZION_UID uniqueidentifier NULL,
	CODICE___TXC varchar(2) NULL,
	ATTIVO___SNG bit NULL,
	NOME_____TXG varchar(255) NULL,
	SISTEMA__SNG bit NULL
)
GO
CREATE TABLE MDL_DDB_TCON (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDRCON___UID uniqueidentifier NULL,
	CODICE___TXC varchar(6) NULL,
	MAXOCCUR_ING bigint NULL,
	NOME_____TXG varchar(255) NULL,
	ORDINALE_ING bigint NULL,
	ATTIVO___SNG bit NULL,
	MEZZO____TXC varchar(3) NULL
)
GO
CREATE TABLE MDL_DDB_TIND (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDRIND___UID uniqueidentifier NULL,
	CODICE___TXC varchar(6) NULL,
	MAXOCCUR_ING bigint NULL,
	ORDINALE_ING bigint NULL,
	NOME_____TXG varchar(255) NULL,
	ATTIVO___SNG bit NULL
)
GO
