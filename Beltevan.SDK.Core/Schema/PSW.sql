-- Generated from the entities' TableBinding/FieldBinding/FieldRule attributes (types as the platform's TypeManager maps them).
CREATE TABLE MDL_PSW_APPL (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDTEST___UID uniqueidentifier NULL,
	TIPO_____TXC varchar(4) NULL
)
GO
CREATE TABLE MDL_PSW_CTXT (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDKCOR___UID uniqueidentifier NULL,
	IDCMSCUL_UID uniqueidentifier NULL,
	NOME2____TXG varchar(255) NULL,
	NOME_____TXG varchar(255) NULL
)
GO
CREATE TABLE MDL_PSW_FILE (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDVERS___UID uniqueidentifier NULL,
	IDPARTNM_UID uniqueidentifier NULL,
	PARTNUMB_TXC varchar(50) NULL,
	PUBBLICO_SNG bit NULL,
	TIPOLOGI_TXG varchar(255) NULL,
	FILEID___FLG uniqueidentifier NULL,
	UPGRCODE_TXG varchar(255) NULL,
	ARCHITET_TXG varchar(255) NULL,
	TITOLO___TXG varchar(255) NULL,
	DESCRIZN_NOT varchar(8000) NULL,
	VERMINOR_NMC decimal(12,0) NULL,
	VERRLEAS_NMC decimal(12,0) NULL,
	VERMAJOR_NMC decimal(12,0) NULL
)
GO
CREATE TABLE MDL_PSW_FTXT (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDFUNZ___UID uniqueidentifier NULL,
	IDCULTUR_UID uniqueidentifier NULL,
	DESCRIZ__TXX varchar(max) NULL,
	NOME_____TXG varchar(255) NULL
)
GO
CREATE TABLE MDL_PSW_FUNZ (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDVERSEN_UID uniqueidentifier NULL,
	IDVERSUS_UID uniqueidentifier NULL,
	IDPROGET_UID uniqueidentifier NULL,
	IDFUNREF_UID uniqueidentifier NULL,
	IDPROF___UID uniqueidentifier NULL,
	POSIZION_ING bigint NULL,
	NOME_____TXG varchar(255) NULL,
	CODICE___ING bigint NULL,
	TESTO____TXX varchar(max) NULL
)
GO
CREATE TABLE MDL_PSW_FUVE (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDFUNZ___UID uniqueidentifier NULL,
	IDVERS___UID uniqueidentifier NULL
)
GO
CREATE TABLE MDL_PSW_INCI (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDDISTRI_UID uniqueidentifier NULL,
	IDTINC___UID uniqueidentifier NULL,
	IDTICKET_UID uniqueidentifier NULL,
	IDVERS___UID uniqueidentifier NULL,
	IDPROGET_UID uniqueidentifier NULL,
	RIESRESP_TXG varchar(255) NULL,
	TITOLO___TXG varchar(255) NULL,
	DESCRIZI_TXX varchar(max) NULL,
	AZCORRET_TXX varchar(max) NULL,
	NUMERO___ING bigint NULL,
	RIESOBIE_TXX varchar(max) NULL,
	AZCODATA_DTC datetime2(7) NULL,
	RIESDATA_DTC datetime2(7) NULL,
	DATAINCI_DTC datetime2(7) NULL,
	REGDATA__DTR datetime2(7) NULL,
	DOCFILID_FLG uniqueidentifier NULL,
	RIESTEST_TXX varchar(max) NULL,
	RIFERIME_TXG varchar(255) NULL
)
GO
CREATE TABLE MDL_PSW_INNR (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDNOTRIL_UID uniqueidentifier NULL,
	IDINCID__UID uniqueidentifier NULL
)
GO
CREATE TABLE MDL_PSW_KBAS (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDVERSUS_UID uniqueidentifier NULL,
	IDVERSEN_UID uniqueidentifier NULL,
	IDKSTA___UID uniqueidentifier NULL,
	IDPROGET_UID uniqueidentifier NULL,
	IDKTIP___UID uniqueidentifier NULL,
	IDPROF___UID uniqueidentifier NULL,
	DATA_____DTC datetime2(7) NULL,
	NUMERO___ING bigint NULL,
	TESTO____TXX varchar(max) NULL,
	DATACMST_DTC datetime2(7) NULL,
	NOME_____TXG varchar(255) NULL,
	ABSTRACT_TXX varchar(max) NULL
)
GO
CREATE TABLE MDL_PSW_KBFU (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDFUNZ___UID uniqueidentifier NULL,
	IDKBAS___UID uniqueidentifier NULL
)
GO
CREATE TABLE MDL_PSW_KBKB (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDKBAS___UID uniqueidentifier NULL,
	IDKCOR___UID uniqueidentifier NULL,
	IDKBASRF_UID uniqueidentifier NULL
)
GO
CREATE TABLE MDL_PSW_KBVE (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDVERS___UID uniqueidentifier NULL,
	IDKBAS___UID uniqueidentifier NULL
)
GO
CREATE TABLE MDL_PSW_KCOR (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	CODICE___TXC varchar(50) NULL
)
GO
CREATE TABLE MDL_PSW_KSTA (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	CODICE___TXC varchar(50) NULL
)
GO
CREATE TABLE MDL_PSW_KTIP (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	CODICE___TXC varchar(50) NULL
)
GO
CREATE TABLE MDL_PSW_KTXT (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDCULT___UID uniqueidentifier NULL,
	IDKBAS___UID uniqueidentifier NULL,
	PAROLECH_TXG varchar(255) NULL,
	ABSTRACT_TXX varchar(max) NULL,
	TITOLO___TXG varchar(255) NULL,
	TESTO____TXX varchar(max) NULL
)
GO
CREATE TABLE MDL_PSW_NRFU (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDNRIL___UID uniqueidentifier NULL,
	IDFUNZ___UID uniqueidentifier NULL,
	TIPO_____TXC varchar(4) NULL
)
GO
CREATE TABLE MDL_PSW_NRIL (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDVERS___UID uniqueidentifier NULL,
	IDMODNUM_UID uniqueidentifier NULL,
	TIPO_____TXG varchar(255) NULL,
	TESTO____TXX varchar(max) NULL,
	MODLNUMB_TXC varchar(50) NULL,
	TITOLO___TXG varchar(255) NULL
)
GO
CREATE TABLE MDL_PSW_NRTA (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDNRIL___UID uniqueidentifier NULL,
	IDTASK___UID uniqueidentifier NULL
)
GO
CREATE TABLE MDL_PSW_PNES (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDPNTS___UID uniqueidentifier NULL,
	PUBBLICO_SNG bit NULL,
	NOME_____TXG varchar(255) NULL,
	TESTO____TXX varchar(max) NULL
)
GO
CREATE TABLE MDL_PSW_PNTS (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	ATTIVO___SNG bit NULL,
	CODICE___TXC varchar(50) NULL,
	DESCRIZI_TXG varchar(255) NULL,
	NOME_____TXG varchar(255) NULL,
	AMBIENTE_TXX varchar(max) NULL,
	PROCED___TXX varchar(max) NULL
)
GO
CREATE TABLE MDL_PSW_PRES (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDUSER___UID uniqueidentifier NULL,
	IDPROGET_UID uniqueidentifier NULL,
	TESTO____TXX varchar(max) NULL
)
GO
CREATE TABLE MDL_PSW_PROD (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	PROJMN___UID uniqueidentifier NULL,
	LICPLAMN_UID uniqueidentifier NULL,
	SUPPLAMN_UID uniqueidentifier NULL,
	IDMODNUM_UID uniqueidentifier NULL,
	OPENDATE_DTR datetime2(7) NULL,
	CLOSEDAT_DTC datetime2(7) NULL,
	MODELNUM_TXC varchar(50) NULL,
	NOME_____TXG varchar(255) NULL
)
GO
CREATE TABLE MDL_PSW_PROF (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	NOME_____TXG varchar(255) NULL,
	CODICE___TXC varchar(50) NULL,
	ATTIVO___SNG bit NULL
)
GO
CREATE TABLE MDL_PSW_PROJ (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDULTRES_UID uniqueidentifier NULL,
	IDPRODOT_UID uniqueidentifier NULL,
	IDMODNUM_UID uniqueidentifier NULL,
	AUTHOR___TXG varchar(255) NULL,
	MODELNUM_TXC varchar(50) NULL,
	NOME_____TXG varchar(255) NULL,
	PRODUCER_TXG varchar(255) NULL,
	TESTO____TXX varchar(max) NULL,
	DATACHIU_DTC datetime2(7) NULL
)
GO
CREATE TABLE MDL_PSW_PTXT (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDCULTUR_UID uniqueidentifier NULL,
	IDPROJ___UID uniqueidentifier NULL,
	NOME_____TXG varchar(255) NULL,
	DESCRIZ__TXX varchar(max) NULL
)
GO
CREATE TABLE MDL_PSW_RIES (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDPROGET_UID uniqueidentifier NULL,
	REGDATA__DTR datetime2(7) NULL,
	DATA_____DTC datetime2(7) NULL,
	TESTO____TXX varchar(max) NULL,
	OBIETTIV_TXX varchar(max) NULL,
	RESPONSA_TXG varchar(255) NULL
)
GO
CREATE TABLE MDL_PSW_RILE (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDTEST___UID uniqueidentifier NULL,
	IDSSTS___UID uniqueidentifier NULL,
	DATARILE_DTC datetime2(7) NULL,
	ESEGUITO_SNG bit NULL,
	NOTE_____TXC varchar(900) NULL,
	VALORE___ING bigint NULL,
	SOGGNOME_TXG varchar(255) NULL,
	SOGGID___UID uniqueidentifier NULL,
	TESTNOME_TXG varchar(255) NULL,
	TESTVALR_TXG varchar(255) NULL,
	TESTISTR_TXX varchar(max) NULL,
	POSIZION_ING bigint NULL,
	TIPO_____TXC varchar(4) NULL,
	SOGLATTE_ING bigint NULL,
	SOGLCRIT_ING bigint NULL,
	VALORMAX_ING bigint NULL,
	VALORMIN_ING bigint NULL,
	ESITO____TXC varchar(50) NULL
)
GO
CREATE TABLE MDL_PSW_RUPJ (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDPROJ___UID uniqueidentifier NULL,
	IDRUOL___UID uniqueidentifier NULL
)
GO
CREATE TABLE MDL_PSW_RUPR (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDPROF___UID uniqueidentifier NULL,
	IDRUOL___UID uniqueidentifier NULL
)
GO
CREATE TABLE MDL_PSW_SSTS (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDUSER___UID uniqueidentifier NULL,
	IDDOCUM__UID uniqueidentifier NULL,
	IDVERS___UID uniqueidentifier NULL,
	IDPNTS___UID uniqueidentifier NULL,
	DATACHSS_DTC datetime2(7) NULL,
	DATAEXEC_DTC datetime2(7) NULL,
	NUMERO___ING bigint NULL,
	PROGRAMM_SNG bit NULL,
	AMBIENTE_TXX varchar(max) NULL,
	ESITO____TXX varchar(max) NULL
)
GO
CREATE TABLE MDL_PSW_STXT (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDCMSCUL_UID uniqueidentifier NULL,
	IDKSTA___UID uniqueidentifier NULL,
	NOME_____TXG varchar(255) NULL
)
GO
CREATE TABLE MDL_PSW_TAAG (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDTASK___UID uniqueidentifier NULL,
	DURATA___ING bigint NULL,
	TESTO____TXX varchar(max) NULL
)
GO
CREATE TABLE MDL_PSW_TAIN (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDUSER___UID uniqueidentifier NULL,
	IDTASK___UID uniqueidentifier NULL,
	TESTO____TXX varchar(max) NULL
)
GO
CREATE TABLE MDL_PSW_TASK (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDTATP___UID uniqueidentifier NULL,
	IDPROGET_UID uniqueidentifier NULL,
	IDINCI___UID uniqueidentifier NULL,
	IDULTINC_UID uniqueidentifier NULL,
	IDTASKRF_UID uniqueidentifier NULL,
	IDOFAS___UID uniqueidentifier NULL,
	TESTO____TXX varchar(max) NULL,
	STIMAMIN_ING bigint NULL,
	NOME_____TXG varchar(255) NULL,
	STIMAREA_ING bigint NULL,
	NUMERO___ING bigint NULL,
	DURATAAT_ING bigint NULL,
	COMPLET__NMC decimal(16,3) NULL,
	DTBOZZA__DTR datetime2(7) NULL,
	DTATTESA_DTC datetime2(7) NULL,
	DTINLAV__DTC datetime2(7) NULL,
	DTSOSPES_DTC datetime2(7) NULL,
	DTCOMPL__DTC datetime2(7) NULL,
	DTANNULL_DTC datetime2(7) NULL,
	RIESRESP_TXG varchar(255) NULL,
	RIESTEST_TXX varchar(max) NULL,
	DTRIESAM_DTC datetime2(7) NULL
)
GO
CREATE TABLE MDL_PSW_TATP (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	CODICE___TXG varchar(255) NULL,
	NOME_____TXG varchar(255) NULL
)
GO
CREATE TABLE MDL_PSW_TEST (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDPNTS___UID uniqueidentifier NULL,
	CODICE___TXC varchar(50) NULL,
	NOME_____TXG varchar(255) NULL,
	SOGLATTE_ING bigint NULL,
	SOGLCRIT_ING bigint NULL,
	VALORMAX_ING bigint NULL,
	VALORMIN_ING bigint NULL,
	VALRIFER_TXG varchar(255) NULL,
	POSIZION_ING bigint NULL,
	ISTRUZOP_TXX varchar(max) NULL
)
GO
CREATE TABLE MDL_PSW_TINC (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	NOME_____TXG varchar(255) NULL,
	CODICE___TXC varchar(50) NULL
)
GO
CREATE TABLE MDL_PSW_TSDP (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDTEST___UID uniqueidentifier NULL,
	IDTESTDP_UID uniqueidentifier NULL,
	LIVELLO__TXC varchar(4) NULL
)
GO
CREATE TABLE MDL_PSW_TTXT (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDKTIP___UID uniqueidentifier NULL,
	IDCMSCUL_UID uniqueidentifier NULL,
	NOME_____TXG varchar(255) NULL,
	TESTO____TXX varchar(max) NULL
)
GO
CREATE TABLE MDL_PSW_VDIS (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDCLIENT_UID uniqueidentifier NULL,
	IDVERS___UID uniqueidentifier NULL,
	DATADIST_DTC datetime2(7) NULL,
	REGDATA__DTR datetime2(7) NULL,
	NOMECLIE_TXG varchar(255) NULL
)
GO
CREATE TABLE MDL_PSW_VERS (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDPROGET_UID uniqueidentifier NULL,
	IDMODNUM_UID uniqueidentifier NULL,
	MINOR____ING bigint NULL,
	VERUTENT_TXG varchar(255) NULL,
	VALOSSER_TXX varchar(max) NULL,
	VERESITO_TXG varchar(255) NULL,
	VERDATA__DTC datetime2(7) NULL,
	VALESITO_TXG varchar(255) NULL,
	MODELNUM_TXC varchar(50) NULL,
	MAJOR____ING bigint NULL,
	NOME_____TXG varchar(255) NULL,
	VALDATA__DTC datetime2(7) NULL,
	ISPUBLIC_SNG bit NULL,
	DTRILASC_DTC datetime2(7) NULL,
	VEROSSER_TXX varchar(max) NULL,
	VALUTENT_TXG varchar(255) NULL,
	ISSUEDT__DTR datetime2(7) NULL,
	VALTESTO_TXX varchar(max) NULL,
	VERTESTO_TXX varchar(max) NULL,
	REVISION_ING bigint NULL
)
GO
