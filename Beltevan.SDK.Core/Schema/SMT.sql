-- Generated from the entities' TableBinding/FieldBinding/FieldRule attributes (types as the platform's TypeManager maps them).
CREATE TABLE SYS_SMT_APOP (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	ATTIVO___SNG bit NULL,
	NOME_____TXG varchar(255) NULL,
	PASSWORD_TXE varchar(max) NULL,
	PORTA____ING bigint NULL,
	SERVER___TXG varchar(255) NULL,
	SSL______SNG bit NULL,
	USERNAME_TXG varchar(255) NULL,
	LASMSSRV_SNG bit NULL,
	ALLMESSA_SNG bit NULL,
	EMAILADD_EML varchar(254) NULL
)
GO
CREATE TABLE SYS_SMT_BACK (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	ORDINALE_ING bigint NULL,
	RETLEVEL_ING bigint NULL,
	IDSMTP___UID uniqueidentifier NULL,
	IDSMTPBK_UID uniqueidentifier NULL
)
GO
CREATE TABLE SYS_SMT_FAOR (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	ORARFROM_NMC decimal(2,0) NULL,
	ORARTO___NMC decimal(2,0) NULL,
	PRIOTO___NMC decimal(1,0) NULL,
	PRIOFROM_NMC decimal(1,0) NULL,
	IDSMTP___UID uniqueidentifier NULL
)
GO
CREATE TABLE SYS_SMT_INVI (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDJOB____UID uniqueidentifier NULL,
	IDSMTP___UID uniqueidentifier NULL,
	SUCCESSO_SNG bit NULL,
	SMTPNOME_TXG varchar(255) NULL,
	SMTPPORT_ING bigint NULL,
	REGDATA__DTR datetime2(7) NULL,
	ERRORE___TXX varchar(max) NULL
)
GO
CREATE TABLE SYS_SMT_JOBS (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDMESSAG_UID uniqueidentifier NULL,
	DATASCHD_DTC datetime2(7) NULL,
	REGDATA__DTR datetime2(7) NULL,
	IDSMTPMS_UID uniqueidentifier NULL,
	NUMERO___ING bigint NULL,
	RETRY____ING bigint NULL,
	ERRORE___TXX varchar(max) NULL,
	STATO____TXC varchar(50) NULL
)
GO
CREATE TABLE SYS_SMT_MESE (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	MESSORIG_UID uniqueidentifier NULL,
	IDAPOP___UID uniqueidentifier NULL,
	HTML_____SNG bit NULL,
	MAILDEST_EML varchar(254) NULL,
	MAILMITT_EML varchar(254) NULL,
	OGGETTO__TXG varchar(255) NULL,
	TESTO____TXX varchar(max) NULL,
	DATARICE_DTC datetime2(7) NULL,
	HASH_____TXG varchar(255) NULL,
	IDMESSRV_TXG varchar(255) NULL,
	URGENTE__SNG bit NULL,
	IDMESSMT_TXC varchar(995) NULL,
	DTBOZZA__DTC datetime2(7) NULL,
	DTDALEGG_DTC datetime2(7) NULL,
	DTSCARTO_DTC datetime2(7) NULL,
	DTLETTUR_DTC datetime2(7) NULL,
	DTARCHI__DTC datetime2(7) NULL,
	NOTE_____TXX varchar(max) NULL
)
GO
CREATE TABLE SYS_SMT_MESS (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	MAILDEST_EML varchar(254) NULL,
	IDENTITY_UID uniqueidentifier NULL,
	STATO____TXC varchar(10) NULL,
	HTML_____SNG bit NULL,
	OGGETTO__TXG varchar(255) NULL,
	MAILREPL_EML varchar(254) NULL,
	PRIORITA_NMC decimal(1,0) NULL,
	MAILMITT_EML varchar(254) NULL,
	TESTO____TXX varchar(max) NULL
)
GO
CREATE TABLE SYS_SMT_RERE (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	RETRFROM_ING bigint NULL,
	RETRTO___ING bigint NULL,
	MINUTI___ING bigint NULL,
	IDSMTP___UID uniqueidentifier NULL
)
GO
CREATE TABLE SYS_SMT_SMTP (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	NOME_____TXG varchar(255) NULL,
	SERVER___TXG varchar(255) NULL,
	PORTA____ING bigint NULL,
	USERNAME_TXG varchar(255) NULL,
	PASSWORD_TXE varchar(max) NULL,
	ATTIVO___SNG bit NULL,
	RETRYMAX_ING bigint NULL,
	ORDINALE_ING bigint NULL,
	SSL______SNG bit NULL,
	PRIOFROM_NMC decimal(1,0) NULL,
	PRIOTO___NMC decimal(1,0) NULL,
	MITTPREF_TXG varchar(255) NULL
)
GO
