-- Generated from the entities' TableBinding/FieldBinding/FieldRule attributes (types as the platform's TypeManager maps them).
CREATE TABLE ERP_SHD_JBAT (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	PRIORITA_ING bigint NULL,
	CONDSQL__SQL varchar(max) NULL,
	USERNAME_TXG varchar(255) NULL,
	PASSWORD_TXE varchar(max) NULL,
	PARAMSQL_SQL varchar(max) NULL,
	SCRIPT___TXX varchar(max) NULL,
	NOME_____TXG varchar(255) NULL,
	RUNDIR___TXG varchar(255) NULL,
	ATTIVO___SNG bit NULL,
	DOMAIN___TXG varchar(255) NULL
)
GO
CREATE TABLE ERP_SHD_PATT (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDPLAN___UID uniqueidentifier NULL,
	PRISTART_ING bigint NULL,
	PRIEND___ING bigint NULL,
	GGLUN____SNG bit NULL,
	GGMAR____SNG bit NULL,
	GGMER____SNG bit NULL,
	GGGIO____SNG bit NULL,
	GGVEN____SNG bit NULL,
	GGSAB____SNG bit NULL,
	GGDOM____SNG bit NULL,
	STARTORA_ING bigint NULL,
	STARTMIN_ING bigint NULL,
	ENDORA___ING bigint NULL,
	ENDMIN___ING bigint NULL,
	PAUSAMIN_ING bigint NULL,
	RIPETIZ__ING bigint NULL,
	ATTIVA___SNG bit NULL
)
GO
CREATE TABLE ERP_SHD_PLAN (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDQUEU___UID uniqueidentifier NULL,
	NOME_____TXG varchar(255) NULL,
	ATTIVA___SNG bit NULL
)
GO
CREATE TABLE ERP_SHD_QRET (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDQUEU___UID uniqueidentifier NULL,
	START____ING bigint NULL,
	END______ING bigint NULL,
	MINUTES__ING bigint NULL
)
GO
CREATE TABLE ERP_SHD_QUEU (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	NOME_____TXG varchar(255) NULL,
	CLASSE___TXG varchar(255) NULL,
	RETRYMAX_ING bigint NULL,
	HRETAIN__ING bigint NULL
)
GO
CREATE TABLE ERP_SHD_TASK (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDQUEU___UID uniqueidentifier NULL,
	SUBJECT__TXX varchar(max) NULL,
	DESCRIZ__TXG varchar(255) NULL,
	PRIORITA_ING bigint NULL,
	DTSCHED__DTC datetime2(7) NULL,
	DTREADY__DTC datetime2(7) NULL,
	DTRUNNIN_DTC datetime2(7) NULL,
	DTRETRY__DTC datetime2(7) NULL,
	DTSUCCES_DTC datetime2(7) NULL,
	DTFAILED_DTC datetime2(7) NULL
)
GO
CREATE TABLE ERP_SHD_TJOB (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDTASK___UID uniqueidentifier NULL,
	RETRY____ING bigint NULL,
	DTLAVOR__DTC datetime2(7) NULL,
	SUCCESS__SNG bit NULL,
	ERRORE___TXX varchar(max) NULL
)
GO
