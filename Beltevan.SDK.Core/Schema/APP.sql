-- Generated from the entities' TableBinding/FieldBinding/FieldRule attributes (types as the platform's TypeManager maps them).
CREATE TABLE SYS_APP_FLVE (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	MODELMUN_TXC varchar(50) NULL,
	NOMECMPO_TXC varchar(12) NULL,
	NMVERPRE_ING bigint NULL
)
GO
CREATE TABLE SYS_APP_GRUL (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	NOME_____TXG varchar(255) NULL,
	GIORNI___ING bigint NULL,
	ORE______ING bigint NULL,
	LIVELLO__ING bigint NULL,
	MODNUMB__TXC varchar(50) NULL,
	ATTIVA___SNG bit NULL
)
GO
CREATE TABLE SYS_APP_NOAL (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	PRALID___UID uniqueidentifier NULL,
	RECOID___UID uniqueidentifier NULL
)
GO
CREATE TABLE SYS_APP_NOTI (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	USERID___UID uniqueidentifier NULL,
	RECOID___UID uniqueidentifier NULL,
	TIPO_____TXG varchar(255) NULL,
	DATI_____TXX varchar(max) NULL,
	DTCREAZ__DTR datetime2(7) NULL,
	DTRIFIU__DTC datetime2(7) NULL,
	DTRECAP__DTC datetime2(7) NULL,
	DTVISTA__DTC datetime2(7) NULL,
	DTACCET__DTC datetime2(7) NULL
)
GO
CREATE TABLE SYS_APP_PARM (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	CIFRATO__SNG bit NULL,
	REGDATA__DTR datetime2(7) NULL,
	NOME_____TXG varchar(255) NULL,
	VALORE___TXE varchar(max) NULL,
	VALORE___TXX varchar(max) NULL
)
GO
CREATE TABLE SYS_APP_PARU (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDUSER___UID uniqueidentifier NULL,
	VALORE___TXX varchar(max) NULL,
	VALORE___TXE varchar(max) NULL,
	IDPARAME_UID uniqueidentifier NULL
)
GO
CREATE TABLE SYS_APP_PARW (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDWORKST_UID uniqueidentifier NULL,
	VALORE___TXX varchar(max) NULL,
	VALORE___TXE varchar(max) NULL,
	IDPARAME_UID uniqueidentifier NULL
)
GO
CREATE TABLE SYS_APP_PRAL (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	TCONID1__UID uniqueidentifier NULL,
	TCONID2__UID uniqueidentifier NULL,
	TCONID3__UID uniqueidentifier NULL,
	ATTIVO___SNG bit NULL,
	NOME_____TXG varchar(255) NULL,
	PRIORITA_ING bigint NULL,
	SQLRECO__SQL varchar(max) NULL,
	SQLCAMPI_SQL varchar(max) NULL,
	SQLALLEG_SQL varchar(max) NULL,
	SQLDEST__SQL varchar(max) NULL,
	MODLID___UID uniqueidentifier NULL,
	RIPETIZ__ING bigint NULL,
	ORERIPET_ING bigint NULL
)
GO
CREATE TABLE SYS_APP_SCMP (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDSTIL___UID uniqueidentifier NULL,
	POSIZION_ING bigint NULL,
	NOMECMPO_TXC varchar(12) NULL,
	NOMESCHD_TXC varchar(12) NULL
)
GO
CREATE TABLE SYS_APP_STIL (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	NOME_____TXG varchar(255) NULL,
	TAG______TXG varchar(255) NULL,
	TESTOCSS_TXX varchar(max) NULL,
	CLASSE___TXG varchar(255) NULL,
	STILE____TXG varchar(255) NULL
)
GO
CREATE TABLE SYS_APP_VERS (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	GSMODNUM_TXC varchar(50) NULL,
	MINOR____ING bigint NULL,
	MAJOR____ING bigint NULL
)
GO
CREATE TABLE SYS_APP_WKST (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	HOSTNAME_TXC varchar(50) NULL,
	IPADDRES_TXC varchar(50) NULL,
	VERSMAES_TXC varchar(50) NULL,
	LASTACCE_DTG date NULL
)
GO
