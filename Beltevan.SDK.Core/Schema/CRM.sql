-- Generated from the entities' TableBinding/FieldBinding/FieldRule attributes (types as the platform's TypeManager maps them).
CREATE TABLE MDL_CRM_CDIT (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDCLICNT_UID uniqueidentifier NULL,
	CODICE___TXG varchar(255) NULL,
	DESCRIZ__TXG varchar(255) NULL,
	CHIUSA___SNG bit NULL,
	REGDATA__DTR datetime2(7) NULL
)
GO
CREATE TABLE MDL_CRM_CLAF (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDCLICNT_UID uniqueidentifier NULL,
	IDCONT___UID uniqueidentifier NULL,
	DATAINIZ_DTC datetime2(7) NULL,
	DATAFINE_DTC datetime2(7) NULL
)
GO
CREATE TABLE MDL_CRM_CLLS (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDMERCAT_UID uniqueidentifier NULL,
	IDCANALE_UID uniqueidentifier NULL,
	IDCLICNT_UID uniqueidentifier NULL,
	IDPRODOT_UID uniqueidentifier NULL,
	IDOFRV___UID uniqueidentifier NULL,
	REGDATA__DTR datetime2(7) NULL,
	DATAINIZ_DTC datetime2(7) NULL,
	DATAFINE_DTC datetime2(7) NULL
)
GO
CREATE TABLE MDL_CRM_CNTT (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDPROVIN_UID uniqueidentifier NULL,
	CONNAZIO_NZE varchar(50) NULL,
	CONINDIR_IND varchar(255) NULL,
	REGDATA__DTR datetime2(7) NULL,
	CONCOGN__COG varchar(50) NULL,
	CONCAP___CAP char(5) NULL,
	EMAILCL__EML varchar(254) NULL,
	CONNOME__NOM varchar(50) NULL,
	CONTITOL_TXG varchar(255) NULL,
	CONCODFS_CFS varchar(16) NULL,
	CONDENOM_DNM varchar(255) NULL,
	CONPIVA__IVA char(11) NULL,
	CONREGIO_TXC varchar(50) NULL,
	CONCITTA_CIT varchar(50) NULL
)
GO
CREATE TABLE MDL_CRM_CULT (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	REGDATA__DTR datetime2(7) NULL,
	CODICE___TXG varchar(255) NULL
)
GO
CREATE TABLE MDL_CRM_EVEN (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDNRIL___UID uniqueidentifier NULL,
	IDTASK___UID uniqueidentifier NULL,
	IDACCCMS_UID uniqueidentifier NULL,
	IDEVER___UID uniqueidentifier NULL,
	IDTICKET_UID uniqueidentifier NULL,
	IDTICKDP_UID uniqueidentifier NULL,
	IDESIT___UID uniqueidentifier NULL,
	STDTRILA_DTC datetime2(7) NULL,
	TIPOEVEN_TXC varchar(50) NULL,
	STDTSCAD_DTC datetime2(7) NULL,
	DTINIATT_DTC datetime2(7) NULL,
	STDURMAX_ING bigint NULL,
	STDURMIN_ING bigint NULL,
	OWNER____OWN uniqueidentifier NULL,
	REGDATA__DTR datetime2(7) NULL,
	TESTO____TXC varchar(900) NULL,
	INSMINUT_ING bigint NULL,
	DTCOMPL__DTC datetime2(7) NULL
)
GO
CREATE TABLE MDL_CRM_EVER (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	REGDATA__DTR datetime2(7) NULL,
	NOME_____TXG varchar(255) NULL,
	CODICE___TXG varchar(255) NULL,
	ATTIVO___SNG bit NULL
)
GO
CREATE TABLE MDL_CRM_EVRC (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDEVENTO_UID uniqueidentifier NULL,
	IDRENDIC_UID uniqueidentifier NULL,
	CODTARCV_TXC varchar(50) NULL,
	REGDATA__DTR datetime2(7) NULL,
	IMPRENDI_IMP decimal(15,2) NULL,
	RENIMPUN_IMP decimal(15,2) NULL,
	CONIMPBS_IMP decimal(15,2) NULL,
	IMPCONTR_IMP decimal(15,2) NULL,
	RENQTA___NMC decimal(15,2) NULL,
	CONQTA___NMC decimal(15,2) NULL,
	RENIMPBS_IMP decimal(15,2) NULL,
	CONIMPUN_IMP decimal(15,2) NULL
)
GO
CREATE TABLE MDL_CRM_INVI (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDACCCMS_UID uniqueidentifier NULL,
	DATAIDEN_DTC datetime2(7) NULL,
	EMAIL____TXG varchar(255) NULL,
	REGDATA__DTR datetime2(7) NULL
)
GO
CREATE TABLE MDL_CRM_LICA (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDLICENZ_UID uniqueidentifier NULL,
	NOTE_____TXX varchar(max) NULL,
	TOKEN____TXX varchar(max) NULL,
	REQUEST__TXX varchar(max) NULL,
	REGDATA__DTR datetime2(7) NULL
)
GO
CREATE TABLE MDL_CRM_LICM (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDLICENZ_UID uniqueidentifier NULL,
	IDPNSUMO_UID uniqueidentifier NULL,
	IDMNMODU_UID uniqueidentifier NULL,
	IDSERNUM_UID uniqueidentifier NULL,
	REGDATA__DTR datetime2(7) NULL,
	MODUNAME_TXG varchar(255) NULL,
	MODUTERM_TXX varchar(max) NULL,
	QUANTITA_ING bigint NULL,
	QUANTMAX_ING bigint NULL
)
GO
CREATE TABLE MDL_CRM_LICN (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDSUIT___UID uniqueidentifier NULL,
	IDRIGAOR_UID uniqueidentifier NULL,
	IDPIALIC_UID uniqueidentifier NULL,
	UTENID___UID uniqueidentifier NULL,
	IDSERNUM_UID uniqueidentifier NULL,
	IDSUUP___UID uniqueidentifier NULL,
	IDBLIC___UID uniqueidentifier NULL,
	DATAATTR_DTC datetime2(7) NULL,
	SUITNAME_TXG varchar(255) NULL,
	CANCDATE_DTG date NULL,
	ACTDATE__DTG date NULL,
	LSEEADDR_IND varchar(255) NULL,
	REQCODE__TXG varchar(255) NULL,
	UTENTERM_TXX varchar(max) NULL,
	REQNAME__TXG varchar(255) NULL,
	EXPDATE__DTC datetime2(7) NULL,
	LSEENAT__NZE varchar(50) NULL,
	LSEEEML__EML varchar(254) NULL,
	PLANTERM_TXX varchar(max) NULL,
	LSEEZIP__CAP char(5) NULL,
	LSEECITY_CIT varchar(50) NULL,
	DIGICERT_FLG uniqueidentifier NULL,
	NOTE_____TXC varchar(900) NULL,
	LSEENAME_TXG varchar(255) NULL,
	SUITTERM_TXX varchar(max) NULL,
	REGDATA__DTR datetime2(7) NULL
)
GO
CREATE TABLE MDL_CRM_MPCF (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	CULTURE__UID uniqueidentifier NULL,
	IMGHOME__UID uniqueidentifier NULL,
	DTEND____DTC datetime2(7) NULL,
	DTSTART__DTC datetime2(7) NULL,
	LINKURL__TXG varchar(255) NULL,
	TESTHOME_TXG varchar(255) NULL
)
GO
CREATE TABLE MDL_CRM_ORDN (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDCLIENT_UID uniqueidentifier NULL,
	IDMERCAT_UID uniqueidentifier NULL,
	IDACCCMS_UID uniqueidentifier NULL,
	STATOORD_TXC varchar(50) NULL,
	REGDATA__DTR datetime2(7) NULL,
	DATAINVI_DTC datetime2(7) NULL,
	PRFINORD_IMP decimal(15,2) NULL,
	PRTOTART_IMP decimal(15,2) NULL,
	DATACONF_DTC datetime2(7) NULL,
	NUMERO___ING bigint NULL,
	EXTRASCO_IMP decimal(15,2) NULL
)
GO
CREATE TABLE MDL_CRM_ORRG (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDORDINE_UID uniqueidentifier NULL,
	UTENZA___UID uniqueidentifier NULL,
	IDPRODOT_UID uniqueidentifier NULL,
	IDOFRV___UID uniqueidentifier NULL,
	NOTE_____TXG varchar(255) NULL,
	DATACONS_DTC datetime2(7) NULL,
	IDRECOAR_UID uniqueidentifier NULL,
	TIPOARTI_TXC varchar(4) NULL,
	DATAACCE_DTC datetime2(7) NULL,
	STATORIG_TXC varchar(50) NULL,
	PREZSCON_IMP decimal(15,2) NULL,
	PREZLIST_IMP decimal(15,2) NULL,
	PREZTOTA_IMP decimal(15,2) NULL,
	DATAANNU_DTC datetime2(7) NULL,
	EXTRASCO_IMP decimal(15,2) NULL,
	MNPRODOT_TXC varchar(50) NULL,
	QUANTITA_ING bigint NULL,
	REGDATA__DTR datetime2(7) NULL,
	PNARTIC__TXC varchar(50) NULL
)
GO
CREATE TABLE MDL_CRM_REND (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDCOMMES_UID uniqueidentifier NULL,
	IDCLIENT_UID uniqueidentifier NULL,
	IDRIGFAT_UID uniqueidentifier NULL,
	DOCFILID_UID uniqueidentifier NULL,
	NUMERO___ING bigint NULL,
	DATAINIZ_DTC datetime2(7) NULL,
	DATACHIU_DTC datetime2(7) NULL,
	DESCRIZI_TXG varchar(255) NULL,
	PREZTOTA_IMP decimal(15,2) NULL,
	DATAFINE_DTC datetime2(7) NULL
)
GO
CREATE TABLE MDL_CRM_SCDI (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	REGDATA__DTR datetime2(7) NULL,
	CODICE___TXG varchar(255) NULL,
	DESCRIZ__TXG varchar(255) NULL,
	IDCODIFI_UID uniqueidentifier NULL,
	CHIUSA___SNG bit NULL
)
GO
CREATE TABLE MDL_CRM_SOTA (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDSOTTOS_UID uniqueidentifier NULL,
	IDMNATTI_UID uniqueidentifier NULL,
	IDSERNUM_UID uniqueidentifier NULL,
	IDPNPAAT_UID uniqueidentifier NULL,
	TERMERAT_TXX varchar(max) NULL,
	DATASCAD_DTC datetime2(7) NULL,
	ATTINAME_TXG varchar(255) NULL,
	DURATA___ING bigint NULL
)
GO
CREATE TABLE MDL_CRM_SOTB (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDPNPABE_UID uniqueidentifier NULL,
	IDMNBENE_UID uniqueidentifier NULL,
	IDSERNUM_UID uniqueidentifier NULL,
	IDSOTTOS_UID uniqueidentifier NULL,
	TERMERBE_TXG varchar(255) NULL,
	BENENAME_TXG varchar(255) NULL,
	DATASCAD_DTC datetime2(7) NULL,
	DURATA___ING bigint NULL
)
GO
CREATE TABLE MDL_CRM_SOTT (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDLICENZ_UID uniqueidentifier NULL,
	IDPIASUP_UID uniqueidentifier NULL,
	IDPAUP___UID uniqueidentifier NULL,
	IDSERNUM_UID uniqueidentifier NULL,
	IDRIGAOR_UID uniqueidentifier NULL,
	UTENID___UID uniqueidentifier NULL,
	IDPACK___UID uniqueidentifier NULL,
	REQCODE__TXG varchar(255) NULL,
	CANCDATE_DTG date NULL,
	DIGICNTR_TXX varchar(max) NULL,
	CNTRNAME_TXG varchar(255) NULL,
	CNTRZIP__CAP char(5) NULL,
	SUPPTERM_TXX varchar(max) NULL,
	CNTRADDR_IND varchar(255) NULL,
	REQNAME__TXG varchar(255) NULL,
	UTENTERM_TXX varchar(max) NULL,
	DATAATTR_DTC datetime2(7) NULL,
	PACKNAME_TXG varchar(255) NULL,
	NOTE_____TXC varchar(900) NULL,
	CNTREML__EML varchar(254) NULL,
	CNTRNAT__NZE varchar(50) NULL,
	PACKTERM_TXX varchar(max) NULL,
	DIGICERT_FLG uniqueidentifier NULL,
	CNTRCITY_CIT varchar(50) NULL
)
GO
CREATE TABLE MDL_CRM_TICK (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDACCCMS_UID uniqueidentifier NULL,
	IDCOMMES_UID uniqueidentifier NULL,
	IDCOSVAR_UID uniqueidentifier NULL,
	IDCLIENT_UID uniqueidentifier NULL,
	IDLINT___UID uniqueidentifier NULL,
	CODIFINT_TXG varchar(255) NULL,
	DATACHIU_DTC datetime2(7) NULL,
	DATASTIM_DTC datetime2(7) NULL,
	TOTMINUT_ING bigint NULL,
	TESTO____TXC varchar(900) NULL,
	DATAACCE_DTC datetime2(7) NULL,
	TELEFONO_TXC varchar(50) NULL,
	DATAULAG_DTC datetime2(7) NULL,
	DATAINTE_DTC datetime2(7) NULL,
	DATAANNU_DTC datetime2(7) NULL,
	SUBCODIN_TXG varchar(255) NULL,
	NUMERO___ING bigint NULL,
	DTPRINC__DTC datetime2(7) NULL,
	DTBOZZA__DTC datetime2(7) NULL,
	DTACCODA_DTC datetime2(7) NULL,
	DTSTIRIF_DTC datetime2(7) NULL,
	DTCHIMAX_DTC datetime2(7) NULL
)
GO
CREATE TABLE MDL_CRM_WBCF (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	CULTURE__UID uniqueidentifier NULL,
	IDINFO___UID uniqueidentifier NULL,
	TERMS____TXX varchar(max) NULL,
	TEMA_____TXG varchar(255) NULL,
	DTEND____DTC datetime2(7) NULL,
	DTSTART__DTC datetime2(7) NULL,
	TITOLO___TXG varchar(255) NULL,
	IMGHEAD__FLG uniqueidentifier NULL,
	URL______TXG varchar(255) NULL,
	OTPWEB___SNG bit NULL,
	IDGRUORG_UID uniqueidentifier NULL,
	PRIVACY__TXX varchar(max) NULL,
	SQLROLES_SQL varchar(max) NULL,
	TTFLDLO__TXC varchar(1000) NULL,
	MSGOMONI_TXC varchar(1000) NULL,
	ORGNHOLD_SNG bit NULL
)
GO
