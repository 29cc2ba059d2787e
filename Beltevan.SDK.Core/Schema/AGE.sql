-- Generated from the entities' TableBinding/FieldBinding/FieldRule attributes (types as the platform's TypeManager maps them).
CREATE TABLE MDL_AGE_ADPA (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDAPIS___UID uniqueidentifier NULL,
	IDPRPA___UID uniqueidentifier NULL,
	DATAANNU_DTC datetime2(7) NULL
)
GO
CREATE TABLE MDL_AGE_APAR (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDARGOM__UID uniqueidentifier NULL,
	IDAPPUNT_UID uniqueidentifier NULL
)
GO
CREATE TABLE MDL_AGE_APCN (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDCONTAT_UID uniqueidentifier NULL,
	IDAPPUNT_UID uniqueidentifier NULL,
	CONFNOTE_TXX varchar(max) NULL,
	CONFDATA_DTC datetime2(7) NULL
)
GO
CREATE TABLE MDL_AGE_APIS (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDAPLS___UID uniqueidentifier NULL,
	IDCONT___UID uniqueidentifier NULL,
	IDAPPUNT_UID uniqueidentifier NULL,
	IDCONTRA_UID uniqueidentifier NULL,
	EMAIL____EML varchar(254) NULL,
	FATNOTE__TXX varchar(max) NULL,
	DATAVRFC_DTC datetime2(7) NULL,
	COGNOME__COG varchar(50) NULL,
	FAX______FAX varchar(50) NULL,
	FATCUELE_TXG varchar(255) NULL,
	FATCAP___CAP char(5) NULL,
	FATCITTA_CIT varchar(50) NULL,
	FATEMLIN_EML varchar(254) NULL,
	AZINDIR__IND varchar(255) NULL,
	AZTELEF__TEL varchar(50) NULL,
	FATSPPAY_SNG bit NULL,
	FATPIVA__IVA char(11) NULL,
	CITTA____CIT varchar(50) NULL,
	FATTELEF_TEL varchar(50) NULL,
	DATAPERF_DTC datetime2(7) NULL,
	FATINDIR_IND varchar(255) NULL,
	FATINTES_TXG varchar(255) NULL,
	VOUCHER__FLG uniqueidentifier NULL,
	NOME_____NOM varchar(50) NULL,
	FATELETT_SNG bit NULL,
	NOTE_____TXX varchar(max) NULL,
	FATCODFS_CFS varchar(16) NULL,
	TELEFONO_TEL varchar(50) NULL,
	FATPREZZ_IMP decimal(15,2) NULL,
	AZFAX____FAX varchar(50) NULL,
	AZCAP____CAP char(5) NULL,
	AZIENDA__DNM varchar(255) NULL,
	FATEMAIL_EML varchar(254) NULL,
	REFCOGN__COG varchar(50) NULL,
	REFNOME__NOM varchar(50) NULL,
	DATAANNU_DTC datetime2(7) NULL,
	TIPOPART_TXC varchar(1) NULL
)
GO
CREATE TABLE MDL_AGE_APLS (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDAPPUNT_UID uniqueidentifier NULL,
	NOME_____TXG varchar(255) NULL,
	CODICE___TXG varchar(255) NULL,
	IDONAZND_SNG bit NULL,
	POSIZION_ING bigint NULL,
	IDONPRIV_SNG bit NULL,
	DESCRIZ__TXX varchar(max) NULL
)
GO
CREATE TABLE MDL_AGE_APPU (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDSITO___UID uniqueidentifier NULL,
	IDTAG____UID uniqueidentifier NULL,
	IDTIPOAP_UID uniqueidentifier NULL,
	IDCALEND_UID uniqueidentifier NULL,
	INFOECON_TXX varchar(max) NULL,
	NOTE_____TXX varchar(max) NULL,
	CODICE___TXC varchar(50) NULL,
	DESCRIZ__TXX varchar(max) NULL,
	TITOLO___TXG varchar(255) NULL,
	DTFINEIS_DTC datetime2(7) NULL,
	FILECAMP_FLG uniqueidentifier NULL,
	PUBBSITO_SNG bit NULL,
	URLVIDEO_TXG varchar(255) NULL,
	NOTEISCR_TXX varchar(max) NULL,
	PROMOTOR_TXG varchar(255) NULL,
	DTINAVVI_DTC datetime2(7) NULL,
	DATAINIZ_DTC datetime2(7) NULL,
	FILEISCR_FLG uniqueidentifier NULL,
	SOTTOTIT_TXX varchar(max) NULL,
	CITTA____CIT varchar(50) NULL,
	GIORNATE_ING bigint NULL,
	FILEAVVI_FLG uniqueidentifier NULL,
	INDIRIZZ_TXG varchar(255) NULL,
	DTINCAMP_DTC datetime2(7) NULL,
	DTINIZIS_DTC datetime2(7) NULL,
	FILEPROG_FLG uniqueidentifier NULL,
	RISERVAT_SNG bit NULL,
	DATAFINE_DTC datetime2(7) NULL,
	URLWEB___TXG varchar(255) NULL,
	DESCPUBB_TXX varchar(max) NULL,
	VOUINECO_TXX varchar(max) NULL,
	DTBOZZA__DTC datetime2(7) NULL,
	DTCONFER_DTC datetime2(7) NULL,
	DTANNULL_DTC datetime2(7) NULL,
	CONFERMA_SNG bit NULL,
	ANNULLAT_SNG bit NULL,
	TIPOPART_TXC varchar(1) NULL,
	LINKVC___TXC varchar(1000) NULL
)
GO
CREATE TABLE MDL_AGE_APTR (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDAPLS___UID uniqueidentifier NULL,
	PREZZO___IMP decimal(15,2) NULL,
	DESCRIZ__TXX varchar(max) NULL,
	DURATA___ING bigint NULL,
	CODICE___TXG varchar(255) NULL,
	QTAFINE__ING bigint NULL,
	QTAINIZ__ING bigint NULL,
	GIORNI___ING bigint NULL
)
GO
CREATE TABLE MDL_AGE_ARGM (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDCALEND_UID uniqueidentifier NULL,
	IDGRUEM1_UID uniqueidentifier NULL,
	IDGRUEM2_UID uniqueidentifier NULL,
	IDGRUEM3_UID uniqueidentifier NULL,
	DESCRIZ__TXX varchar(max) NULL,
	NOME_____TXG varchar(255) NULL,
	CODICE___TXG varchar(255) NULL
)
GO
CREATE TABLE MDL_AGE_CALE (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDGRUP___UID uniqueidentifier NULL,
	IDGRUPPR_UID uniqueidentifier NULL,
	IDGRUPRA_UID uniqueidentifier NULL,
	IDMODLCO_UID uniqueidentifier NULL,
	IDMODLPA_UID uniqueidentifier NULL,
	IDMODLCV_UID uniqueidentifier NULL,
	IDMODLPV_UID uniqueidentifier NULL,
	EMAILMIT_EML varchar(254) NULL,
	NOME_____TXG varchar(255) NULL,
	NOTIFMOD_TXG varchar(255) NULL,
	NOTIFVOU_TXG varchar(255) NULL
)
GO
CREATE TABLE MDL_AGE_PROG (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDAPPUNT_UID uniqueidentifier NULL,
	TITOLO___TXG varchar(255) NULL,
	DATAFINE_DTC datetime2(7) NULL,
	CSS______TXX varchar(max) NULL,
	DATAINIZ_DTC datetime2(7) NULL,
	CODICE___TXC varchar(20) NULL,
	LUOGO____TXG varchar(255) NULL
)
GO
CREATE TABLE MDL_AGE_PRPA (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDTIPPAR_UID uniqueidentifier NULL,
	IDPROGR__UID uniqueidentifier NULL,
	MAXADES__ING bigint NULL,
	ABSTRACT_TXX varchar(max) NULL,
	DATAINIZ_DTC datetime2(7) NULL,
	DATAFINE_DTC datetime2(7) NULL,
	LUOGO____TXG varchar(255) NULL,
	RELATORI_TXG varchar(255) NULL,
	TITOLO___TXG varchar(255) NULL,
	CODICE___TXC varchar(20) NULL,
	LINKURL__TXG varchar(255) NULL,
	LINKTEXT_TXG varchar(255) NULL
)
GO
CREATE TABLE MDL_AGE_PRTC (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDCONT___UID uniqueidentifier NULL,
	IDAPIS___UID uniqueidentifier NULL,
	DATAVRFC_DTC datetime2(7) NULL,
	NOTE_____TXX varchar(max) NULL,
	COGNOME__COG varchar(50) NULL,
	TELEFONO_TEL varchar(50) NULL,
	FAX______FAX varchar(50) NULL,
	NOME_____NOM varchar(50) NULL,
	EMAIL____EML varchar(254) NULL,
	VOUCHER__FLG uniqueidentifier NULL,
	DATAANNU_DTC datetime2(7) NULL,
	AREA_____TXG varchar(255) NULL,
	FUNZIONE_TXG varchar(255) NULL,
	RUOLO____TXG varchar(255) NULL
)
GO
CREATE TABLE MDL_AGE_TAGG (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDCALEND_UID uniqueidentifier NULL,
	NOME_____TXG varchar(255) NULL,
	ATTIVA___SNG bit NULL,
	EMAILMIT_EML varchar(254) NULL,
	CLCRROSS_ING bigint NULL,
	CLSFVERD_ING bigint NULL,
	CLSFBLUE_ING bigint NULL,
	CLSFROSS_ING bigint NULL,
	CLCRVERD_ING bigint NULL,
	CLCRBLUE_ING bigint NULL
)
GO
CREATE TABLE MDL_AGE_TALS (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDTPAP___UID uniqueidentifier NULL,
	NOME_____TXG varchar(255) NULL,
	IDONPRIV_SNG bit NULL,
	DESCRIZ__TXX varchar(max) NULL,
	POSIZION_ING bigint NULL,
	CODICE___TXG varchar(255) NULL,
	IDONAZND_SNG bit NULL
)
GO
CREATE TABLE MDL_AGE_TATR (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDTALS___UID uniqueidentifier NULL,
	QTAFINE__ING bigint NULL,
	PREZZO___IMP decimal(15,2) NULL,
	DESCRIZ__TXX varchar(max) NULL,
	CODICE___TXG varchar(255) NULL,
	GIORNI___ING bigint NULL,
	QTAINIZ__ING bigint NULL,
	DURATA___ING bigint NULL
)
GO
CREATE TABLE MDL_AGE_TPAP (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDCALEND_UID uniqueidentifier NULL,
	IDMODL___UID uniqueidentifier NULL,
	IDINFO___UID uniqueidentifier NULL,
	IDGRUP___UID uniqueidentifier NULL,
	IDGRUPPR_UID uniqueidentifier NULL,
	IDGRUPRA_UID uniqueidentifier NULL,
	IDINFOPR_UID uniqueidentifier NULL,
	IDINFORA_UID uniqueidentifier NULL,
	INFOECON_TXX varchar(max) NULL,
	NOME_____TXG varchar(255) NULL,
	DATIAZND_SNG bit NULL,
	DATIFATT_SNG bit NULL,
	VOUOMTLA_SNG bit NULL,
	VOUINSC__SNG bit NULL,
	VOUTITOL_TXG varchar(255) NULL,
	VOUOMFXA_SNG bit NULL,
	INSCINTR_TXX varchar(max) NULL,
	VOUOMFXP_SNG bit NULL,
	VOUINTES_TXG varchar(255) NULL,
	CLAUSVIS_TXX varchar(max) NULL,
	ISCRIAMM_SNG bit NULL,
	VOUINECO_TXX varchar(max) NULL
)
GO
CREATE TABLE MDL_AGE_TPPP (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDCALEND_UID uniqueidentifier NULL,
	NOME_____TXG varchar(255) NULL
)
GO
