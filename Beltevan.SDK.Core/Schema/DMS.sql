-- Generated from the entities' TableBinding/FieldBinding/FieldRule attributes (types as the platform's TypeManager maps them).
CREATE TABLE SYS_DMS_CCOP (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDCLOT___UID uniqueidentifier NULL,
	TIPO_____ING bigint NULL,
	NUMERO___ING bigint NULL,
	NOTE_____TXX varchar(max) NULL,
	NOMESUPP_TXG varchar(255) NULL,
	UBICAZ___TXG varchar(255) NULL,
	DTCREAZ__DTC datetime2(7) NULL,
	DTARCHIV_DTC datetime2(7) NULL,
	PERCORSO_TXG varchar(255) NULL
)
GO
CREATE TABLE SYS_DMS_CLDC (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	NOME_____TXG varchar(255) NULL,
	PRESEWIN_TXC varchar(1000) NULL,
	TIPO_____ING bigint NULL,
	REGDATA__DTR datetime2(7) NULL,
	REPAUTOM_SNG bit NULL,
	OCRSCONN_TXG varchar(255) NULL,
	ATTIVA___SNG bit NULL,
	PRESEWEB_TXC varchar(1000) NULL,
	LKSTRCON_TXG varchar(255) NULL,
	LKTABELL_TXG varchar(255) NULL,
	CLDISIST_SNG bit NULL,
	OCRPROC__TXG varchar(255) NULL,
	CODICE___TXG varchar(255) NULL,
	REGAUFAS_TXG varchar(255) NULL
)
GO
CREATE TABLE SYS_DMS_CLOT (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDCPRO___UID uniqueidentifier NULL,
	PROGGLOB_ING bigint NULL,
	PROGPROF_ING bigint NULL,
	DIMENS___ING bigint NULL,
	NUMDOCUM_ING bigint NULL,
	DTAPERT__DTC datetime2(7) NULL,
	DTCHIUS__DTC datetime2(7) NULL,
	DTCONSOL_DTC datetime2(7) NULL,
	WARNING__TXX varchar(max) NULL,
	ERRORE___TXX varchar(max) NULL,
	DTFIRMA__DTC datetime2(7) NULL,
	DTERRCHI_DTC datetime2(7) NULL,
	DTERRCON_DTC datetime2(7) NULL,
	DTERRFIR_DTC datetime2(7) NULL,
	DTINCONS_DTC datetime2(7) NULL,
	IDDOCFIR_UID uniqueidentifier NULL,
	IDVERBVE_UID uniqueidentifier NULL
)
GO
CREATE TABLE SYS_DMS_CMPO (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDTIPCAM_UID uniqueidentifier NULL,
	IDCLADOC_UID uniqueidentifier NULL,
	OCRLKCAM_TXG varchar(255) NULL,
	OCRREGOL_TXX varchar(max) NULL,
	DATANOW__SNG bit NULL,
	INFO_____TXX varchar(max) NULL,
	ROOTFTAG_TXX varchar(max) NULL,
	NOME_____TXG varchar(255) NULL,
	CARDINAL_TXC varchar(2) NULL,
	REGDATA__DTR datetime2(7) NULL,
	CODICE___TXG varchar(255) NULL,
	LOOKCAMP_TXG varchar(255) NULL,
	LKSQL____TXX varchar(max) NULL,
	OCRPARAM_TXG varchar(255) NULL,
	POSIZ____ING bigint NULL,
	LOOKPARM_TXG varchar(255) NULL,
	DATANOTH_SNG bit NULL,
	RICERCAB_SNG bit NULL
)
GO
CREATE TABLE SYS_DMS_CPRO (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	ATTIVO___SNG bit NULL,
	NOME_____TXG varchar(255) NULL,
	CODICE___TXC varchar(50) NULL,
	MAXDOCUM_ING bigint NULL,
	MAXSIZE__ING bigint NULL,
	MAXGGAPE_ING bigint NULL,
	NUMCOPIE_ING bigint NULL,
	NGGVERIF_ING bigint NULL,
	NGGRIFIR_ING bigint NULL,
	WORKFOLD_TXG varchar(255) NULL,
	HOLPRODU_SNG bit NULL,
	HOLPROPR_SNG bit NULL,
	HOLPOSSE_SNG bit NULL,
	HOLDETEN_SNG bit NULL,
	IDTSPR___UID uniqueidentifier NULL,
	FIRMRDV__SNG bit NULL
)
GO
CREATE TABLE SYS_DMS_CRDO (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDCRES___UID uniqueidentifier NULL,
	IDPDOC___UID uniqueidentifier NULL
)
GO
CREATE TABLE SYS_DMS_CRES (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDCPRO___UID uniqueidentifier NULL,
	IDUSER___UID uniqueidentifier NULL,
	DATAINIZ_DTC datetime2(7) NULL,
	DATAFINE_DTC datetime2(7) NULL,
	ARCHIV___SNG bit NULL,
	FIRMA____SNG bit NULL
)
GO
CREATE TABLE SYS_DMS_CRLO (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDCPRO___UID uniqueidentifier NULL,
	IDCLDC___UID uniqueidentifier NULL,
	IDTITL___UID uniqueidentifier NULL,
	IDFASC___UID uniqueidentifier NULL,
	MINCOMPL_ING bigint NULL,
	ATTIVA___SNG bit NULL
)
GO
CREATE TABLE SYS_DMS_CSCH (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDESCH___UID uniqueidentifier NULL,
	IDCLDC___UID uniqueidentifier NULL,
	IDFASC___UID uniqueidentifier NULL,
	INDICE___ING bigint NULL,
	ATTIVA___SNG bit NULL,
	NOME_____TXG varchar(255) NULL,
	CARDINAL_TXC varchar(2) NULL,
	QRYAPPLI_SQL varchar(max) NULL,
	QRYSCFAS_SQL varchar(max) NULL,
	NOMEPLUR_TXG varchar(255) NULL
)
GO
CREATE TABLE SYS_DMS_CVER (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDCCOP___UID uniqueidentifier NULL,
	ERRORI___TXX varchar(max) NULL,
	DTINIZIO_DTC datetime2(7) NULL,
	DTTERMIN_DTC datetime2(7) NULL,
	DTERRORE_DTC datetime2(7) NULL
)
GO
CREATE TABLE SYS_DMS_DCSC (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDRECO___UID uniqueidentifier NULL,
	IDGSDC___UID uniqueidentifier NULL,
	IDCSCH___UID uniqueidentifier NULL
)
GO
CREATE TABLE SYS_DMS_DRVC (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDDRIVER_UID uniqueidentifier NULL,
	IDCMPO___UID uniqueidentifier NULL,
	CODCAMPO_TXG varchar(255) NULL
)
GO
CREATE TABLE SYS_DMS_DRVR (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDCLDC___UID uniqueidentifier NULL
)
GO
CREATE TABLE SYS_DMS_ESCH (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	ATTIVA___SNG bit NULL,
	NOME_____TXG varchar(255) NULL,
	MODELNUM_TXC varchar(50) NULL
)
GO
CREATE TABLE SYS_DMS_FACL (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDCLDC___UID uniqueidentifier NULL,
	IDFASCIC_UID uniqueidentifier NULL
)
GO
CREATE TABLE SYS_DMS_FADO (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDDOCUM__UID uniqueidentifier NULL,
	IDFASCIC_UID uniqueidentifier NULL,
	OWNER____OWN uniqueidentifier NULL,
	REGDATA__DTR datetime2(7) NULL,
	POSIZION_ING bigint NULL
)
GO
CREATE TABLE SYS_DMS_FARC (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	CODICE___TXG varchar(255) NULL,
	NOME_____TXG varchar(255) NULL
)
GO
CREATE TABLE SYS_DMS_FASC (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDTITOLO_UID uniqueidentifier NULL,
	NUMERO___ING bigint NULL,
	NUMDOC___ING bigint NULL,
	STATO____TXC varchar(50) NULL,
	REGDATA__DTR datetime2(7) NULL,
	CODICE___TXG varchar(255) NULL,
	DESCRIZ__TXG varchar(255) NULL,
	PERCORSO_TXG varchar(255) NULL
)
GO
CREATE TABLE SYS_DMS_FCOL (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDFARC___UID uniqueidentifier NULL,
	IDFASCIC_UID uniqueidentifier NULL,
	DATA_____DTG date NULL,
	NOTE_____TXX varchar(max) NULL
)
GO
CREATE TABLE SYS_DMS_FILE (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	NOME_____TXG varchar(255) NULL,
	TITOLO___TXG varchar(255) NULL,
	HASH_____TXG varchar(255) NULL,
	DIMENS___ING bigint NULL,
	DATA_____DTC datetime2(7) NULL,
	OCR______TXX varchar(max) NULL,
	BARCODE__TXX varchar(max) NULL,
	POSTPROC_SNG bit NULL,
	POSTPERR_TXX varchar(max) NULL,
	POSTPENP_TXC varchar(255) NULL,
	POSTPENC_ING bigint NULL
)
GO
CREATE TABLE SYS_DMS_FPCP (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	NOME_____TXG varchar(255) NULL,
	ATTIVO___SNG bit NULL,
	TIPO_____TXC varchar(50) NULL,
	FORMATO__TXC varchar(50) NULL,
	ENDPOINT_TXX varchar(max) NULL,
	CREDENZ__TXX varchar(max) NULL,
	QRYSELEZ_SQL varchar(max) NULL,
	PRIOCODA_ING bigint NULL,
	RETRYMAX_ING bigint NULL,
	TMOUTINV_ING bigint NULL,
	QRYMETA__SQL varchar(max) NULL,
	MODMOVE__SNG bit NULL
)
GO
CREATE TABLE SYS_DMS_FPTD (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDFPCP___UID uniqueidentifier NULL,
	DTSELEZ__DTR datetime2(7) NULL,
	DTFINELI_DTC datetime2(7) NULL,
	DTINIELI_DTC datetime2(7) NULL,
	DTERRELI_DTC datetime2(7) NULL,
	ERRNOTA__TXX varchar(max) NULL,
	NUMRETRY_ING bigint NULL,
	IDFILECP_TXG varchar(255) NULL
)
GO
CREATE TABLE SYS_DMS_FPTG (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDFPTR___UID uniqueidentifier NULL,
	IDFTAG___UID uniqueidentifier NULL
)
GO
CREATE TABLE SYS_DMS_FPTP (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDFPTR___UID uniqueidentifier NULL,
	IDFPCP___UID uniqueidentifier NULL,
	ERRNOTA__TXX varchar(max) NULL,
	NUMRETRY_ING bigint NULL,
	DTSELEZ__DTR datetime2(7) NULL,
	DTINIINV_DTC datetime2(7) NULL,
	DTFININV_DTC datetime2(7) NULL,
	DTERRINV_DTC datetime2(7) NULL
)
GO
CREATE TABLE SYS_DMS_FPTR (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDFILE___UID uniqueidentifier NULL,
	IDENTITY_UID uniqueidentifier NULL,
	NOTE_____TXG varchar(255) NULL,
	RUOLO____TXC varchar(4) NULL,
	CMPONOME_TXC varchar(12) NULL,
	INDEX____ING bigint NULL,
	IDFPCP___UID uniqueidentifier NULL,
	IDFILECP_TXG varchar(255) NULL
)
GO
CREATE TABLE SYS_DMS_FTAG (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	NOME_____TXG varchar(255) NULL,
	PERCORSO_TXX varchar(max) NULL
)
GO
CREATE TABLE SYS_DMS_GSDC (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDCLADOC_UID uniqueidentifier NULL,
	IDULTSTA_UID uniqueidentifier NULL,
	IDCLOT___UID uniqueidentifier NULL,
	DOCFILID_FLG uniqueidentifier NULL,
	INTESTAZ_TXX varchar(max) NULL,
	DTBOZZA__DTR datetime2(7) NULL,
	DTCOMPL__DTC datetime2(7) NULL
)
GO
CREATE TABLE SYS_DMS_LINK (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDDRIVER_UID uniqueidentifier NULL,
	IDGSDC___UID uniqueidentifier NULL,
	IDRECO___UID uniqueidentifier NULL,
	COMPLETO_SNG bit NULL,
	DISCONN__SNG bit NULL,
	LOCKED___SNG bit NULL,
	ERRORE___TXX varchar(max) NULL
)
GO
CREATE TABLE SYS_DMS_PDOC (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	NOME_____TXG varchar(255) NULL,
	IDCPRO___UID uniqueidentifier NULL,
	IDDOCUM__UID uniqueidentifier NULL,
	DATAINIZ_DTC datetime2(7) NULL,
	DATAFINE_DTC datetime2(7) NULL
)
GO
CREATE TABLE SYS_DMS_STAT (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDFASCIC_UID uniqueidentifier NULL,
	REGDATA__DTR datetime2(7) NULL,
	TIPO_____TXC varchar(50) NULL,
	OWNER____OWN uniqueidentifier NULL
)
GO
CREATE TABLE SYS_DMS_STCL (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDSTAGEN_UID uniqueidentifier NULL,
	IDCLADOC_UID uniqueidentifier NULL,
	REGDATA__DTR datetime2(7) NULL,
	INIZIALE_SNG bit NULL,
	POZZO____SNG bit NULL,
	TERMINAL_SNG bit NULL
)
GO
CREATE TABLE SYS_DMS_STDC (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDDOCUM__UID uniqueidentifier NULL,
	IDSTACLA_UID uniqueidentifier NULL,
	OWNER____OWN uniqueidentifier NULL,
	REGDATA__DTR datetime2(7) NULL,
	NOTE_____TXX varchar(max) NULL
)
GO
CREATE TABLE SYS_DMS_STIN (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDSTDC___UID uniqueidentifier NULL,
	EMAIL____EML varchar(254) NULL,
	LAVORATO_SNG bit NULL,
	ESCPRI___SNG bit NULL,
	ALLDOCUM_SNG bit NULL
)
GO
CREATE TABLE SYS_DMS_STTO (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	SISTEMA__SNG bit NULL,
	REGDATA__DTR datetime2(7) NULL,
	NOME_____TXG varchar(255) NULL
)
GO
CREATE TABLE SYS_DMS_STTR (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDSTCLDS_UID uniqueidentifier NULL,
	IDSTCLPR_UID uniqueidentifier NULL,
	REGDATA__DTR datetime2(7) NULL,
	NOTEMAIL_EML varchar(254) NULL,
	NOTPRIOR_NMC decimal(1,0) NULL
)
GO
CREATE TABLE SYS_DMS_TCMP (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	REGDATA__DTR datetime2(7) NULL,
	CODICE___ING bigint NULL,
	NOME_____TXG varchar(255) NULL
)
GO
CREATE TABLE SYS_DMS_TICL (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDTITOLO_UID uniqueidentifier NULL,
	IDCLDC___UID uniqueidentifier NULL
)
GO
CREATE TABLE SYS_DMS_TITL (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	REFTITID_UID uniqueidentifier NULL,
	CODICE___TXG varchar(255) NULL,
	ETIDOCUM_TXX varchar(max) NULL,
	PERCORSO_TXG varchar(255) NULL,
	ETIFASC__TXX varchar(max) NULL,
	LIVELLO__ING bigint NULL,
	REGDATA__DTR datetime2(7) NULL,
	FOGLIA___SNG bit NULL,
	NOME_____TXG varchar(255) NULL,
	RAMO_____SNG bit NULL
)
GO
CREATE TABLE SYS_DMS_TRNE (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDSTTR___UID uniqueidentifier NULL,
	ALLDOCUM_SNG bit NULL,
	EMAIL____EML varchar(254) NULL
)
GO
CREATE TABLE SYS_DMS_TRNL (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDSTTR___UID uniqueidentifier NULL,
	ESCPRIPO_ING bigint NULL,
	ALLDOCUM_SNG bit NULL,
	IDLISTA__UID uniqueidentifier NULL,
	IDINSC___UID uniqueidentifier NULL
)
GO
CREATE TABLE SYS_DMS_VADC (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDGESDOC_UID uniqueidentifier NULL,
	IDCAMPO__UID uniqueidentifier NULL,
	VALFILE__UID uniqueidentifier NULL,
	VALLINK__TXG varchar(255) NULL,
	VALINTER_ING bigint NULL,
	OCR______TXG varchar(255) NULL,
	VALLKDES_TXG varchar(255) NULL,
	VALTESLU_TXX varchar(max) NULL,
	VALFLDES_TXG varchar(255) NULL,
	POSIZION_ING bigint NULL,
	REGDATA__DTR datetime2(7) NULL,
	VALTESTO_TXG varchar(255) NULL,
	VALEMAIL_TXG varchar(255) NULL,
	VALVALUT_IMP decimal(15,2) NULL,
	VALDATA__DTC datetime2(7) NULL,
	VALHTML__TXX varchar(max) NULL,
	VALSINO__SNG bit NULL,
	VALLKTAR_TXG varchar(255) NULL
)
GO
CREATE TABLE SYS_DMS_VASC (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDCAMPO__UID uniqueidentifier NULL,
	VALEMAIL_TXG varchar(255) NULL,
	REGDATA__DTR datetime2(7) NULL,
	VALLINK__TXG varchar(255) NULL,
	VALDATA__DTC datetime2(7) NULL,
	VALTESTO_TXG varchar(255) NULL,
	VALVALUT_IMP decimal(15,2) NULL,
	VALINTER_ING bigint NULL,
	VALTESLU_TXX varchar(max) NULL
)
GO
