-- Generated from the entities' TableBinding/FieldBinding/FieldRule attributes (types as the platform's TypeManager maps them).
CREATE TABLE ERP_WKS_ASGN (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDTASK___UID uniqueidentifier NULL,
	IDUSER___UID uniqueidentifier NULL,
	NTRIASSG_TXX varchar(max) NULL,
	NTRIFIUT_TXX varchar(max) NULL,
	DTCREAZ__DTR datetime2(7) NULL,
	DTPRECAR_DTC datetime2(7) NULL,
	DTRIFIUT_DTC datetime2(7) NULL,
	DTRIASSG_DTC datetime2(7) NULL,
	DTTERMIN_DTC datetime2(7) NULL,
	DTSOSPEN_DTC datetime2(7) NULL,
	DTANNUL__DTC datetime2(7) NULL
)
GO
CREATE TABLE ERP_WKS_DISP (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDSESS___UID uniqueidentifier NULL,
	IDTASK___UID uniqueidentifier NULL,
	TIPOSINO_SNG bit NULL,
	CAUSALE__TXC varchar(5) NULL,
	NOTA_____TXX varchar(max) NULL,
	DTTERMIN_DTC datetime2(7) NULL,
	DISASSTK_SNG bit NULL
)
GO
CREATE TABLE ERP_WKS_TASK (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDUSER___UID uniqueidentifier NULL,
	IDTEAM___UID uniqueidentifier NULL,
	IDMESE___UID uniqueidentifier NULL,
	OGGETTO__TXG varchar(255) NULL,
	TESTO____TXX varchar(max) NULL,
	URGENTE__SNG bit NULL,
	NUMERO___ING bigint NULL,
	NOTANNUL_TXX varchar(max) NULL,
	DTBOZZA__DTC datetime2(7) NULL,
	DTPRECAR_DTC datetime2(7) NULL,
	DTANNULL_DTC datetime2(7) NULL,
	DTTERM___DTC datetime2(7) NULL,
	RICASSMN_SNG bit NULL,
	DTASSEGN_DTC datetime2(7) NULL,
	DTACCODA_DTC datetime2(7) NULL,
	DTSCADEN_DTC datetime2(7) NULL
)
GO
CREATE TABLE ERP_WKS_TEAF (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDTEAM___UID uniqueidentifier NULL,
	IDPRAP___UID uniqueidentifier NULL
)
GO
CREATE TABLE ERP_WKS_TEAM (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDAPOPAU_UID uniqueidentifier NULL,
	IDAPOPMA_UID uniqueidentifier NULL,
	NOME_____TXG varchar(255) NULL,
	CODICE___TXC varchar(50) NULL,
	ATTIVO___SNG bit NULL
)
GO
CREATE TABLE ERP_WKS_TECL (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDTEAM___UID uniqueidentifier NULL,
	IDUSER___UID uniqueidentifier NULL
)
GO
CREATE TABLE ERP_WKS_TEUS (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDTEAM___UID uniqueidentifier NULL,
	IDUSER___UID uniqueidentifier NULL,
	RUOLO____TXC varchar(4) NULL
)
GO
