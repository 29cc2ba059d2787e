-- Generated from the entities' TableBinding/FieldBinding/FieldRule attributes (types as the platform's TypeManager maps them).
CREATE TABLE ERP_HIS_BRAN (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	ATTIVA___SNG bit NULL,
	CODICE___TXC varchar(50) NULL,
	NOME_____TXG varchar(255) NULL
)
GO
CREATE TABLE ERP_HIS_BRTP (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDBRAN___UID uniqueidentifier NULL,
	IDTPRS___UID uniqueidentifier NULL
)
GO
CREATE TABLE ERP_HIS_CBLY (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDDEVI___UID uniqueidentifier NULL,
	IDBRAN___UID uniqueidentifier NULL
)
GO
CREATE TABLE ERP_HIS_DEME (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDDEVI___UID uniqueidentifier NULL,
	IDMEDI___UID uniqueidentifier NULL
)
GO
CREATE TABLE ERP_HIS_DEMO (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDDEVI___UID uniqueidentifier NULL,
	IDMODI___UID uniqueidentifier NULL
)
GO
CREATE TABLE ERP_HIS_DEND (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	ATTIVO___SNG bit NULL,
	IPADDRES_TXC varchar(50) NULL,
	PORTA____ING bigint NULL,
	AETITLE__TXC varchar(16) NULL,
	MWL______SNG bit NULL,
	CSTORE___SNG bit NULL,
	QR_______SNG bit NULL,
	CMOVE____SNG bit NULL,
	CGET_____SNG bit NULL,
	CSTORCMT_SNG bit NULL,
	MWLSTRAT_ING bigint NULL,
	MWLINAME_TXC varchar(64) NULL,
	MWLIADDR_TXC varchar(1024) NULL,
	MWLCHSET_TXC varchar(16) NULL,
	MWLSIUID_TXC varchar(64) NULL,
	ASSREFER_SNG bit NULL,
	ARCHDMS__SNG bit NULL,
	IDCLDC___UID uniqueidentifier NULL,
	STORPATH_TXG varchar(255) NULL,
	DMSTIMEC_ING bigint NULL
)
GO
CREATE TABLE ERP_HIS_DETC (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDDEVI___UID uniqueidentifier NULL,
	IDTECN___UID uniqueidentifier NULL
)
GO
CREATE TABLE ERP_HIS_DEVI (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	NOME_____TXG varchar(255) NULL,
	ATTIVO___SNG bit NULL,
	DCMAET___TXC varchar(16) NULL,
	DCMSNAME_TXC varchar(16) NULL,
	STORCOMT_SNG bit NULL,
	MWLSTRAT_ING bigint NULL
)
GO
CREATE TABLE ERP_HIS_DTLE (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDDEVI___UID uniqueidentifier NULL,
	IDTLES___UID uniqueidentifier NULL
)
GO
CREATE TABLE ERP_HIS_MEDI (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDCONT___UID uniqueidentifier NULL,
	ATTIVO___SNG bit NULL,
	REFERENT_SNG bit NULL,
	RICHIED__SNG bit NULL,
	ESECUTOR_SNG bit NULL,
	REFERTAT_SNG bit NULL,
	REFSPEIN_SNG bit NULL,
	ESESPEIN_SNG bit NULL,
	REFPREIN_SNG bit NULL,
	ESEPREIN_SNG bit NULL
)
GO
CREATE TABLE ERP_HIS_MESP (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDMEDI___UID uniqueidentifier NULL,
	IDBRAN___UID uniqueidentifier NULL
)
GO
CREATE TABLE ERP_HIS_MODI (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	ATTIVA___SNG bit NULL,
	DCMCODIC_TXC varchar(16) NULL,
	NOME_____TXG varchar(255) NULL
)
GO
CREATE TABLE ERP_HIS_PAZN (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDCONT___UID uniqueidentifier NULL,
	IDMEDIRF_UID uniqueidentifier NULL,
	TESSANIT_TXC varchar(50) NULL,
	CODMAN___TXC varchar(20) NULL,
	CODAUTO__ING bigint NULL
)
GO
CREATE TABLE ERP_HIS_PREN (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDPAZN___UID uniqueidentifier NULL,
	IDTTPZ___UID uniqueidentifier NULL,
	IDMEDIRF_UID uniqueidentifier NULL,
	IDTLPP___UID uniqueidentifier NULL,
	DATA_____DTC datetime2(7) NULL,
	NUMERO___ING bigint NULL,
	SSN______SNG bit NULL,
	DTBOZZA__DTC datetime2(7) NULL,
	DTPRENOT_DTC datetime2(7) NULL,
	DTCONFER_DTC datetime2(7) NULL,
	DTACCETT_DTC datetime2(7) NULL,
	DTESECUZ_DTC datetime2(7) NULL,
	DTESEGUI_DTC datetime2(7) NULL,
	DTREFERT_DTC datetime2(7) NULL,
	DTCOMPLE_DTC datetime2(7) NULL,
	DTANNULL_DTC datetime2(7) NULL,
	NOTEINFP_TXX varchar(max) NULL,
	PAZPESO__NMC decimal(16,3) NULL,
	PAZALTEZ_NMC decimal(16,3) NULL,
	PAZNOTCN_TXC varchar(64) NULL,
	PAZSTATO_TXC varchar(64) NULL,
	PAZPRNEC_TXC varchar(64) NULL,
	PAZSTGRA_ING bigint NULL,
	PAZTFUMA_ING bigint NULL,
	PAZALLER_TXX varchar(max) NULL,
	PAZSGMED_TXX varchar(max) NULL
)
GO
CREATE TABLE ERP_HIS_PRES (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDRICT___UID uniqueidentifier NULL,
	IDTPRS___UID uniqueidentifier NULL,
	IDMEDI___UID uniqueidentifier NULL,
	IDTLES___UID uniqueidentifier NULL,
	IDTMZC___UID uniqueidentifier NULL,
	IDTECN___UID uniqueidentifier NULL,
	POSIZION_ING bigint NULL,
	DATAINIZ_DTC datetime2(7) NULL,
	RICREFER_SNG bit NULL,
	DTDAESEG_DTC datetime2(7) NULL,
	DTINESEC_DTC datetime2(7) NULL,
	DTESEGUI_DTC datetime2(7) NULL,
	DTINREFE_DTC datetime2(7) NULL,
	DTREFERT_DTC datetime2(7) NULL,
	DTCOMPLE_DTC datetime2(7) NULL,
	DTANNULL_DTC datetime2(7) NULL,
	NOTEINFE_TXX varchar(max) NULL,
	DCMTXTIE_TXC varchar(64) NULL,
	NUMERO___ING bigint NULL,
	PRIORITA_ING bigint NULL
)
GO
CREATE TABLE ERP_HIS_PRRF (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDREFT___UID uniqueidentifier NULL,
	IDPRES___UID uniqueidentifier NULL
)
GO
CREATE TABLE ERP_HIS_PRTE (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDPRES___UID uniqueidentifier NULL,
	IDTPPE___UID uniqueidentifier NULL,
	DISABIL__SNG bit NULL,
	TESTO____TXX varchar(max) NULL
)
GO
CREATE TABLE ERP_HIS_PRTI (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDPREN___UID uniqueidentifier NULL,
	IDTIPP___UID uniqueidentifier NULL,
	DISABIL__SNG bit NULL,
	TESTO____TXX varchar(max) NULL
)
GO
CREATE TABLE ERP_HIS_REFN (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDREFT___UID uniqueidentifier NULL,
	IDMEDI___UID uniqueidentifier NULL
)
GO
CREATE TABLE ERP_HIS_REFT (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDPREN___UID uniqueidentifier NULL,
	IDDOCUM__UID uniqueidentifier NULL,
	OGGETTO__TXG varchar(255) NULL,
	TESTO____TXX varchar(max) NULL,
	DTBOZZA__DTR datetime2(7) NULL,
	DTCOMPLE_DTC datetime2(7) NULL
)
GO
CREATE TABLE ERP_HIS_RICT (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDPREN___UID uniqueidentifier NULL,
	IDMEDIRC_UID uniqueidentifier NULL,
	NUMERO___TXC varchar(50) NULL,
	TIPO_____TXC varchar(1) NULL
)
GO
CREATE TABLE ERP_HIS_TECN (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDCONT___UID uniqueidentifier NULL,
	ATTIVO___SNG bit NULL,
	ESEPREIN_SNG bit NULL,
	ESESPEIN_SNG bit NULL
)
GO
CREATE TABLE ERP_HIS_TESP (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDTECN___UID uniqueidentifier NULL,
	IDBRAN___UID uniqueidentifier NULL
)
GO
CREATE TABLE ERP_HIS_TIPP (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	ATTIVO___SNG bit NULL,
	CODICE___TXC varchar(50) NULL,
	TESTO____TXX varchar(max) NULL
)
GO
CREATE TABLE ERP_HIS_TLES (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	ATTIVO___SNG bit NULL,
	NOME_____TXG varchar(255) NULL,
	CODICE___TXC varchar(50) NULL,
	DCMTESTO_TXC varchar(16) NULL
)
GO
CREATE TABLE ERP_HIS_TLPP (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	CODICE___TXC varchar(50) NULL,
	NOME_____TXG varchar(255) NULL,
	TESTO____TXX varchar(max) NULL,
	DCMTESTO_TXC varchar(64) NULL,
	ATTIVO___SNG bit NULL
)
GO
CREATE TABLE ERP_HIS_TMZC (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	ATTIVO___SNG bit NULL,
	CODICE___TXC varchar(50) NULL,
	DCMTESTO_TXC varchar(64) NULL,
	NOME_____TXG varchar(255) NULL
)
GO
CREATE TABLE ERP_HIS_TPDE (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDTPRS___UID uniqueidentifier NULL,
	IDDEVI___UID uniqueidentifier NULL
)
GO
CREATE TABLE ERP_HIS_TPME (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDTPRS___UID uniqueidentifier NULL,
	IDMEDI___UID uniqueidentifier NULL
)
GO
CREATE TABLE ERP_HIS_TPMO (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDTPRS___UID uniqueidentifier NULL,
	IDMODI___UID uniqueidentifier NULL
)
GO
CREATE TABLE ERP_HIS_TPPE (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	ATTIVO___SNG bit NULL,
	CODICE___TXC varchar(50) NULL,
	TESTO____TXX varchar(max) NULL,
	DCMTESTO_TXC varchar(64) NULL
)
GO
CREATE TABLE ERP_HIS_TPRS (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	ATTIVA___SNG bit NULL,
	CODICE___TXC varchar(50) NULL,
	NOME_____TXG varchar(255) NULL,
	CSSN_____TXC varchar(50) NULL,
	DURATA___ING bigint NULL,
	RICREFER_SNG bit NULL,
	RICHMZCN_SNG bit NULL
)
GO
CREATE TABLE ERP_HIS_TPTC (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDTECN___UID uniqueidentifier NULL,
	IDTPRS___UID uniqueidentifier NULL
)
GO
CREATE TABLE ERP_HIS_TPTE (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDTPRS___UID uniqueidentifier NULL,
	IDTPPE___UID uniqueidentifier NULL
)
GO
CREATE TABLE ERP_HIS_TPTI (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDTPRS___UID uniqueidentifier NULL,
	IDTIPP___UID uniqueidentifier NULL
)
GO
CREATE TABLE ERP_HIS_TPTM (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDTPRS___UID uniqueidentifier NULL,
	IDTMZC___UID uniqueidentifier NULL,
	DEFAULT__SNG bit NULL
)
GO
CREATE TABLE ERP_HIS_TTPZ (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	ATTIVO___SNG bit NULL,
	CODICE___TXC varchar(50) NULL,
	DCMTESTO_TXC varchar(64) NULL,
	TESTO____TXX varchar(max) NULL
)
GO
