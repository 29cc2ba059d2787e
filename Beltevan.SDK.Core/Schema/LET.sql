-- Generated from the entities' TableBinding/FieldBinding/FieldRule attributes (types as the platform's TypeManager maps them).
CREATE TABLE ERP_LET_ALLT (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDLETT___UID uniqueidentifier NULL,
	IDFPTR___UID uniqueidentifier NULL,
	DESCRIZ__TXC varchar(1000) NULL,
	PUBBLWEB_SNG bit NULL
)
GO
CREATE TABLE ERP_LET_ARGM (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	ATTIVO___SNG bit NULL,
	NOME_____TXG varchar(255) NULL
)
GO
CREATE TABLE ERP_LET_DEST (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDSERV___UID uniqueidentifier NULL,
	NOME_____TXG varchar(255) NULL,
	TESTO____TXX varchar(max) NULL
)
GO
CREATE TABLE ERP_LET_FIRM (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	ATTIVA___SNG bit NULL,
	IDFPTR___UID uniqueidentifier NULL,
	NOME_____TXG varchar(255) NULL,
	TESTO1___TXG varchar(255) NULL,
	TESTO2___TXG varchar(255) NULL,
	TESTO3___TXG varchar(255) NULL
)
GO
CREATE TABLE ERP_LET_LARG (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDLETT___UID uniqueidentifier NULL,
	IDARGM___UID uniqueidentifier NULL
)
GO
CREATE TABLE ERP_LET_LDES (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDLETT___UID uniqueidentifier NULL,
	IDCONT___UID uniqueidentifier NULL,
	INDICE___ING bigint NULL,
	PERCONOS_SNG bit NULL
)
GO
CREATE TABLE ERP_LET_LETT (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDFIRM1__UID uniqueidentifier NULL,
	IDFIRM2__UID uniqueidentifier NULL,
	IDREDA___UID uniqueidentifier NULL,
	IDVERI___UID uniqueidentifier NULL,
	IDSERV___UID uniqueidentifier NULL,
	IDFPTRWD_UID uniqueidentifier NULL,
	IDFTPRPD_UID uniqueidentifier NULL,
	IDPROTUS_UID uniqueidentifier NULL,
	IDTLET___UID uniqueidentifier NULL,
	IDDESTAS_UID uniqueidentifier NULL,
	DATA_____DTC datetime2(7) NULL,
	DATAPWEB_DTC datetime2(7) NULL,
	DESTINAT_TXC varchar(1000) NULL,
	INCIPIT__TXC varchar(500) NULL,
	NUMERO___ING bigint NULL,
	OGGETTO__TXC varchar(1000) NULL,
	DTBOZZA__DTC datetime2(7) NULL,
	DTCOMPL__DTC datetime2(7) NULL,
	DTAPPROV_DTC datetime2(7) NULL,
	DTPUBBL__DTC datetime2(7) NULL,
	DTANNULL_DTC datetime2(7) NULL
)
GO
CREATE TABLE ERP_LET_LPRI (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDLETT___UID uniqueidentifier NULL,
	IDRUOL___UID uniqueidentifier NULL
)
GO
CREATE TABLE ERP_LET_LSER (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDLETT___UID uniqueidentifier NULL,
	IDSERV___UID uniqueidentifier NULL
)
GO
CREATE TABLE ERP_LET_MODL (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDFPTR___UID uniqueidentifier NULL,
	ATTIVO___SNG bit NULL,
	DEFAULT__SNG bit NULL,
	NOME_____TXG varchar(255) NULL
)
GO
CREATE TABLE ERP_LET_REDA (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	ATTIVO___SNG bit NULL,
	NOME_____TXG varchar(255) NULL,
	SIGLA____TXG varchar(255) NULL
)
GO
CREATE TABLE ERP_LET_SERV (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	AREA_____TXG varchar(255) NULL,
	ATTIVO___SNG bit NULL,
	SIGLA____TXG varchar(255) NULL
)
GO
CREATE TABLE ERP_LET_SPRI (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDSERV___UID uniqueidentifier NULL,
	IDRUOL___UID uniqueidentifier NULL
)
GO
CREATE TABLE ERP_LET_TLET (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDMODL___UID uniqueidentifier NULL,
	NOME_____TXG varchar(255) NULL,
	CODICE___TXC varchar(50) NULL,
	ATTIVO___SNG bit NULL,
	TIPNUMER_TXC varchar(1) NULL,
	PUBBPREV_SNG bit NULL,
	APPRRICH_SNG bit NULL
)
GO
CREATE TABLE ERP_LET_VERI (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	ATTIVO___SNG bit NULL,
	NOME_____TXG varchar(255) NULL,
	SIGLA____TXG varchar(255) NULL
)
GO
