-- Generated from the entities' TableBinding/FieldBinding/FieldRule attributes (types as the platform's TypeManager maps them).
CREATE TABLE MDL_CMS_ACCN (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDCONTAT_UID uniqueidentifier NULL,
	IDCULTUR_UID uniqueidentifier NULL,
	IDCONTUT_UID uniqueidentifier NULL,
	PASSWORD_TXG varchar(255) NULL,
	USERNAME_TXG varchar(255) NULL,
	IDUNLTOK_UID uniqueidentifier NULL,
	NOTE_____TXX varchar(max) NULL,
	IDPASSRN_UID uniqueidentifier NULL,
	DATAULLG_DTC datetime2(7) NULL,
	EMAIL____EML varchar(254) NULL,
	DATAIDEN_DTC datetime2(7) NULL,
	DATACANC_DTC datetime2(7) NULL,
	NOME_____TXG varchar(255) NULL,
	COGNOME__TXG varchar(255) NULL,
	DATAPASS_DTC datetime2(7) NULL,
	REGDATA__DTR datetime2(7) NULL,
	DATABLOC_DTC datetime2(7) NULL,
	SECTOKEN_TXX varchar(max) NULL,
	PIN______TXG varchar(255) NULL,
	NUMCELL__CEL varchar(50) NULL,
	FAILSNUM_ING bigint NULL
)
GO
CREATE TABLE MDL_CMS_ACSS (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDACCCMS_UID uniqueidentifier NULL,
	DTSCADEN_DTC datetime2(7) NULL,
	USERAGEN_TXG varchar(255) NULL,
	IPADDRES_TXG varchar(255) NULL,
	DTLOGOUT_DTC datetime2(7) NULL,
	DTBLOCCO_DTC datetime2(7) NULL,
	DATI_____TXX varchar(max) NULL,
	ROLES____TXX varchar(max) NULL
)
GO
CREATE TABLE MDL_CMS_ALNE (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDNEWS___UID uniqueidentifier NULL,
	DESCALLE_TXG varchar(255) NULL,
	REGDATA__DTR datetime2(7) NULL,
	TIPO_____TXG varchar(255) NULL,
	FILEALLE_FLG uniqueidentifier NULL
)
GO
CREATE TABLE MDL_CMS_AREA (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDPAGINA_UID uniqueidentifier NULL,
	IDMENU___UID uniqueidentifier NULL,
	CLASHTML_TXG varchar(255) NULL,
	URL______TXG varchar(255) NULL,
	NOME_____TXG varchar(255) NULL,
	REGDATA__DTR datetime2(7) NULL,
	HTML_____TXX varchar(max) NULL,
	APRINEWP_SNG bit NULL,
	IDHTML___TXG varchar(255) NULL,
	CSS______TXX varchar(max) NULL,
	POSIZION_ING bigint NULL
)
GO
CREATE TABLE MDL_CMS_CAPP (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDPAGSEZ_UID uniqueidentifier NULL,
	IDPAGINA_UID uniqueidentifier NULL,
	IDTAPP___UID uniqueidentifier NULL,
	IDSEZION_UID uniqueidentifier NULL,
	CSS______TXX varchar(max) NULL,
	HTMLTAG__TXC varchar(50) NULL,
	CLASHTML_TXG varchar(255) NULL,
	IDHTML___TXG varchar(255) NULL,
	HTMLPREF_TXX varchar(max) NULL,
	POSIZION_ING bigint NULL,
	NOME_____TXG varchar(255) NULL,
	HTMLSUFF_TXX varchar(max) NULL,
	HTMAUTOR_TXX varchar(max) NULL,
	CONFIGUR_TXX varchar(max) NULL,
	HTMAUTEN_TXX varchar(max) NULL
)
GO
CREATE TABLE MDL_CMS_CDMS (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDSEZION_UID uniqueidentifier NULL,
	IDPAGSEZ_UID uniqueidentifier NULL,
	IDPAGINA_UID uniqueidentifier NULL,
	IDSTADMS_UID uniqueidentifier NULL,
	IDFASDMS_UID uniqueidentifier NULL,
	IDCLDMS__UID uniqueidentifier NULL,
	IDTITDMS_UID uniqueidentifier NULL,
	HTMLPREF_TXX varchar(max) NULL,
	IDHTMLSN_TXG varchar(255) NULL,
	CLHTMLFL_TXG varchar(255) NULL,
	LAYOUT___TXX varchar(max) NULL,
	CLASHTML_TXG varchar(255) NULL,
	HTMLSUFF_TXX varchar(max) NULL,
	PAGINATA_ING bigint NULL,
	CSS______TXX varchar(max) NULL,
	CLHTMLSN_TXG varchar(255) NULL,
	NOME_____TXG varchar(255) NULL,
	IDHTMLFL_TXG varchar(255) NULL,
	PASUHTML_TXX varchar(max) NULL,
	HTMAUTEN_TXX varchar(max) NULL,
	IDHTMLER_TXG varchar(255) NULL,
	CLHTMLER_TXG varchar(255) NULL,
	POSIZION_ING bigint NULL,
	HFSUHTML_TXX varchar(max) NULL,
	HTMAUTOR_TXX varchar(max) NULL,
	CLHTMLFR_TXG varchar(255) NULL,
	USATABEL_SNG bit NULL,
	HTML_____TXX varchar(max) NULL,
	IDHTMLFR_TXG varchar(255) NULL,
	PAPRHTML_TXX varchar(max) NULL,
	TXHTMLSN_TXX varchar(max) NULL,
	TXHTMLER_TXX varchar(max) NULL,
	PACLHTML_TXG varchar(255) NULL,
	HTMLTAG__TXC varchar(50) NULL,
	IDHTML___TXG varchar(255) NULL,
	TXHTMLFR_TXX varchar(max) NULL,
	HFPRHTML_TXX varchar(max) NULL
)
GO
CREATE TABLE MDL_CMS_CEXT (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDPAGINA_UID uniqueidentifier NULL,
	IDSEZION_UID uniqueidentifier NULL,
	IDPAGSEZ_UID uniqueidentifier NULL,
	IDHTML___TXG varchar(255) NULL,
	HTMLTAG__TXC varchar(50) NULL,
	CSS______TXX varchar(max) NULL,
	CLASHTML_TXG varchar(255) NULL,
	URLIFRAM_TXG varchar(255) NULL,
	HTMLSUFF_TXX varchar(max) NULL,
	HTMAUTOR_TXX varchar(max) NULL,
	NOME_____TXG varchar(255) NULL,
	HTMAUTEN_TXX varchar(max) NULL,
	HTML_____TXX varchar(max) NULL,
	POSIZION_ING bigint NULL,
	HTMLPREF_TXX varchar(max) NULL
)
GO
CREATE TABLE MDL_CMS_CFIL (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDCONDOC_UID uniqueidentifier NULL,
	TIPO_____TXC varchar(50) NULL,
	LIVELLO__ING bigint NULL,
	CLASHTML_TXG varchar(255) NULL,
	CODCAMPO_TXG varchar(255) NULL,
	SELPRELE_SNG bit NULL,
	FORMATO__TXG varchar(255) NULL,
	SUFFHTML_TXX varchar(max) NULL,
	PREFHTML_TXX varchar(max) NULL,
	IDHTML___TXG varchar(255) NULL,
	TIPOCAMP_ING bigint NULL,
	POSIZION_ING bigint NULL,
	NOME_____TXG varchar(255) NULL,
	ORDERASC_SNG bit NULL
)
GO
CREATE TABLE MDL_CMS_CGRU (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDCONDOC_UID uniqueidentifier NULL,
	CLASHTML_TXG varchar(255) NULL,
	IDHTML___TXG varchar(255) NULL,
	TEXTHTML_TXX varchar(max) NULL,
	POSIZION_ING bigint NULL
)
GO
CREATE TABLE MDL_CMS_CORD (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDCONDOC_UID uniqueidentifier NULL,
	LIVELLO__ING bigint NULL,
	POSIZION_ING bigint NULL,
	CODCAMPO_TXG varchar(255) NULL,
	TIPO_____TXC varchar(50) NULL,
	TIPOCAMP_ING bigint NULL,
	ORDERASC_SNG bit NULL
)
GO
CREATE TABLE MDL_CMS_CSTA (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDPAGINA_UID uniqueidentifier NULL,
	IDSEZION_UID uniqueidentifier NULL,
	IDPAGSEZ_UID uniqueidentifier NULL,
	NOME_____TXG varchar(255) NULL,
	HTMAUTOR_TXX varchar(max) NULL,
	POSIZION_ING bigint NULL,
	HTMAUTEN_TXX varchar(max) NULL,
	HTMLPREF_TXX varchar(max) NULL,
	HTML_____TXX varchar(max) NULL,
	IDHTML___TXG varchar(255) NULL,
	HTMLTAG__TXC varchar(50) NULL,
	CSS______TXX varchar(max) NULL,
	HTMLSUFF_TXX varchar(max) NULL,
	CLASHTML_TXG varchar(255) NULL
)
GO
CREATE TABLE MDL_CMS_CULT (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDINFO___UID uniqueidentifier NULL,
	IDGRUP___UID uniqueidentifier NULL,
	CODICE___TXG varchar(255) NULL
)
GO
CREATE TABLE MDL_CMS_DVCE (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDACCN___UID uniqueidentifier NULL,
	DEVICEID_TXG varchar(255) NULL,
	TYPE_____TXC varchar(1) NULL,
	OS_______TXG varchar(255) NULL,
	APPVERS__TXG varchar(255) NULL,
	DTCREAZ__DTR datetime2(7) NULL,
	DTATTIV__DTC datetime2(7) NULL,
	DTANNUL__DTC datetime2(7) NULL,
	DTBLOC___DTC datetime2(7) NULL
)
GO
CREATE TABLE MDL_CMS_FARR (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDFARU___UID uniqueidentifier NULL,
	IDRUOLO__UID uniqueidentifier NULL
)
GO
CREATE TABLE MDL_CMS_FARU (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	ABILITA__SNG bit NULL,
	ALLSITES_SNG bit NULL,
	ANONYMOU_SNG bit NULL,
	EVERYONE_SNG bit NULL,
	NOME_____TXG varchar(255) NULL,
	PASS_____SNG bit NULL,
	POSIZION_ING bigint NULL,
	APIPATH__TXG varchar(255) NULL
)
GO
CREATE TABLE MDL_CMS_FASI (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDFARU___UID uniqueidentifier NULL,
	IDSITW___UID uniqueidentifier NULL
)
GO
CREATE TABLE MDL_CMS_FDRR (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDFDRU___UID uniqueidentifier NULL,
	IDRUOLO__UID uniqueidentifier NULL
)
GO
CREATE TABLE MDL_CMS_FDRU (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDCLDC___UID uniqueidentifier NULL,
	ABILITA__SNG bit NULL,
	ALLSITES_SNG bit NULL,
	ANONYMOU_SNG bit NULL,
	EVERYONE_SNG bit NULL,
	NOME_____TXG varchar(255) NULL,
	PASS_____SNG bit NULL,
	POSIZION_ING bigint NULL,
	SQL______SQL varchar(max) NULL,
	CMPOCODE_TXG varchar(255) NULL,
	SQLRUOLI_SQL varchar(max) NULL
)
GO
CREATE TABLE MDL_CMS_FDSI (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDFDRU___UID uniqueidentifier NULL,
	IDSITW___UID uniqueidentifier NULL
)
GO
CREATE TABLE MDL_CMS_FFRR (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDFFRU___UID uniqueidentifier NULL,
	IDRUOLO__UID uniqueidentifier NULL
)
GO
CREATE TABLE MDL_CMS_FFRU (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	SQL______TXX varchar(max) NULL,
	CMPONOME_TXC varchar(12) NULL,
	SCHDNOME_TXG varchar(255) NULL,
	POSIZION_ING bigint NULL,
	PASS_____SNG bit NULL,
	RUOLO____TXC varchar(4) NULL,
	SQLRUOLI_TXX varchar(max) NULL,
	NOME_____TXG varchar(255) NULL,
	EVERYONE_SNG bit NULL,
	ALLSITES_SNG bit NULL,
	ANONYMOU_SNG bit NULL,
	ABILITA__SNG bit NULL
)
GO
CREATE TABLE MDL_CMS_FFSI (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDFFRU___UID uniqueidentifier NULL,
	IDSITW___UID uniqueidentifier NULL
)
GO
CREATE TABLE MDL_CMS_INPR (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDINFO___UID uniqueidentifier NULL,
	CODICE___TXC varchar(50) NULL,
	URL______TXG varchar(255) NULL,
	SCADGIOR_ING bigint NULL,
	ATTIVO___SNG bit NULL,
	QRYRUOLI_SQL varchar(max) NULL,
	USNAFREE_SNG bit NULL,
	IDTCON___UID uniqueidentifier NULL,
	NOME_____TXG varchar(255) NULL
)
GO
CREATE TABLE MDL_CMS_INVI (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDCONT___UID uniqueidentifier NULL,
	IDINPR___UID uniqueidentifier NULL,
	IDACCN___UID uniqueidentifier NULL,
	DTBOZZA__DTR datetime2(7) NULL,
	DTINVIO__DTC datetime2(7) NULL,
	DTREGIST_DTC datetime2(7) NULL,
	MSGOPZ___TXX varchar(max) NULL,
	DATASCAD_DTC datetime2(7) NULL
)
GO
CREATE TABLE MDL_CMS_IPRR (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDINPR___UID uniqueidentifier NULL,
	IDRUOL___UID uniqueidentifier NULL
)
GO
CREATE TABLE MDL_CMS_MACR (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDTEMPL__UID uniqueidentifier NULL,
	CODICE___TXG varchar(255) NULL,
	TESTO____TXX varchar(max) NULL
)
GO
CREATE TABLE MDL_CMS_MENU (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDMENU___UID uniqueidentifier NULL,
	IDSEZION_UID uniqueidentifier NULL,
	REGDATA__DTR datetime2(7) NULL,
	IDHTML___TXG varchar(255) NULL,
	HTMLTAG__TXC varchar(50) NULL,
	NOME_____TXG varchar(255) NULL,
	HTML_____TXX varchar(max) NULL,
	CSS______TXX varchar(max) NULL,
	LIVELLO__ING bigint NULL,
	RAMO_____SNG bit NULL,
	FOGLIA___SNG bit NULL,
	CLASHTML_TXG varchar(255) NULL,
	POSIZION_ING bigint NULL,
	HTMLSUF__TXX varchar(max) NULL
)
GO
CREATE TABLE MDL_CMS_NEWS (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	TESTO____TXX varchar(max) NULL,
	CLASHTML_TXG varchar(255) NULL,
	DATA_____DTC datetime2(7) NULL,
	CANALE___TXG varchar(255) NULL,
	IDHTML___TXG varchar(255) NULL,
	CODICE___TXG varchar(255) NULL,
	HTMLKEY__TXX varchar(max) NULL,
	NOMEURL__TXG varchar(255) NULL,
	TITOLO___TXC varchar(900) NULL,
	SOTTITOL_TXC varchar(900) NULL,
	ABSTRACT_TXX varchar(max) NULL,
	CATEGORI_TXG varchar(255) NULL,
	CSS______TXX varchar(max) NULL,
	FONTE____TXC varchar(50) NULL
)
GO
CREATE TABLE MDL_CMS_PAGN (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDTEMPL__UID uniqueidentifier NULL,
	IDPAGNMB_UID uniqueidentifier NULL,
	IDTEMPMB_UID uniqueidentifier NULL,
	HTML_____TXX varchar(max) NULL,
	REGDATA__DTR datetime2(7) NULL,
	NOME_____TXG varchar(255) NULL,
	PERCORSO_TXX varchar(max) NULL,
	CECLHTML_TXG varchar(255) NULL,
	HTMLTAG__TXC varchar(50) NULL,
	HTMLKEY__TXX varchar(max) NULL,
	IDHTML___TXG varchar(255) NULL,
	CEIDHTML_TXG varchar(255) NULL,
	HEADHTML_TXX varchar(max) NULL,
	HTMLTIT__TXX varchar(max) NULL,
	CEURL____TXG varchar(255) NULL,
	CSS______TXX varchar(max) NULL,
	CLASHTML_TXG varchar(255) NULL,
	ONLINE___SNG bit NULL,
	TTL______ING bigint NULL,
	SQLRUOLI_TXX varchar(max) NULL,
	HTMLDESC_TXX varchar(max) NULL,
	EVERYONE_SNG bit NULL
)
GO
CREATE TABLE MDL_CMS_PINT (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDRECO___UID uniqueidentifier NULL,
	IDACCN___UID uniqueidentifier NULL,
	CODICE___TXG varchar(255) NULL,
	DTCREAZ__DTR datetime2(7) NULL,
	DTSCAD___DTC datetime2(7) NULL,
	DTANNULL_DTC datetime2(7) NULL,
	DTCOMPL__DTC datetime2(7) NULL
)
GO
CREATE TABLE MDL_CMS_RCAP (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDTAPR___UID uniqueidentifier NULL,
	IDCAPP___UID uniqueidentifier NULL,
	IDRUOCMS_UID uniqueidentifier NULL
)
GO
CREATE TABLE MDL_CMS_RCDA (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDCONDMS_UID uniqueidentifier NULL,
	IDRUOLO__UID uniqueidentifier NULL,
	CODCAMPO_TXG varchar(255) NULL
)
GO
CREATE TABLE MDL_CMS_RCDD (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDCONDMS_UID uniqueidentifier NULL,
	IDRUOLO__UID uniqueidentifier NULL,
	LIVELLO__ING bigint NULL
)
GO
CREATE TABLE MDL_CMS_RISR (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	NOME_____TXG varchar(255) NULL
)
GO
CREATE TABLE MDL_CMS_RUAC (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDACCOUN_UID uniqueidentifier NULL,
	IDRUOLO__UID uniqueidentifier NULL,
	REGDATA__DTR datetime2(7) NULL
)
GO
CREATE TABLE MDL_CMS_RUAR (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDAREA___UID uniqueidentifier NULL,
	IDRUOLO__UID uniqueidentifier NULL
)
GO
CREATE TABLE MDL_CMS_RUCE (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDCONEXT_UID uniqueidentifier NULL,
	IDRUOLO__UID uniqueidentifier NULL
)
GO
CREATE TABLE MDL_CMS_RUCS (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDCONSTA_UID uniqueidentifier NULL,
	IDRUOLO__UID uniqueidentifier NULL
)
GO
CREATE TABLE MDL_CMS_RUME (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDMENU___UID uniqueidentifier NULL,
	IDRUOLO__UID uniqueidentifier NULL
)
GO
CREATE TABLE MDL_CMS_RUOL (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDINFO___UID uniqueidentifier NULL,
	CODICE___TXG varchar(255) NULL,
	NOME_____TXG varchar(255) NULL,
	REGDATA__DTR datetime2(7) NULL
)
GO
CREATE TABLE MDL_CMS_RUPA (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDRUOLO__UID uniqueidentifier NULL,
	IDPAGINA_UID uniqueidentifier NULL
)
GO
CREATE TABLE MDL_CMS_RURI (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDRISORS_UID uniqueidentifier NULL,
	IDRUOLO__UID uniqueidentifier NULL
)
GO
CREATE TABLE MDL_CMS_RUTE (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDTEMPL__UID uniqueidentifier NULL,
	IDRUOLO__UID uniqueidentifier NULL
)
GO
CREATE TABLE MDL_CMS_SEZN (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDTEMPL__UID uniqueidentifier NULL,
	NOME_____TXG varchar(255) NULL,
	CLASHTML_TXG varchar(255) NULL,
	HTMLPREF_TXX varchar(max) NULL,
	POSIZION_ING bigint NULL,
	CSS______TXX varchar(max) NULL,
	IDHTML___TXG varchar(255) NULL,
	REGDATA__DTR datetime2(7) NULL,
	HTMLTAG__TXC varchar(50) NULL,
	HTMLSUFF_TXX varchar(max) NULL,
	HTML_____TXX varchar(max) NULL
)
GO
CREATE TABLE MDL_CMS_SITW (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDPAGACC_UID uniqueidentifier NULL,
	IDPAGHOM_UID uniqueidentifier NULL,
	IDPAGLOG_UID uniqueidentifier NULL,
	IDPAGNOT_UID uniqueidentifier NULL,
	NOME_____TXG varchar(255) NULL,
	HTMLDESC_TXX varchar(max) NULL,
	URLCMS___TXG varchar(255) NULL,
	HTMLKEY__TXX varchar(max) NULL,
	HTMLTIT__TXX varchar(max) NULL,
	HOSTHEAD_TXG varchar(255) NULL,
	REGDATA__DTR datetime2(7) NULL,
	FORCESSL_SNG bit NULL,
	OTPWEB___SNG bit NULL
)
GO
CREATE TABLE MDL_CMS_STIL (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDTEMPL__UID uniqueidentifier NULL,
	NOME_____TXG varchar(255) NULL,
	CLASSE___TXG varchar(255) NULL,
	TAG______TXC varchar(50) NULL
)
GO
CREATE TABLE MDL_CMS_TAPP (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	TEMPCONF_TXX varchar(max) NULL,
	XSDCONF__TXX varchar(max) NULL,
	NOME_____TXG varchar(255) NULL
)
GO
CREATE TABLE MDL_CMS_TAPR (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDTAPP___UID uniqueidentifier NULL,
	NOME_____TXG varchar(255) NULL
)
GO
CREATE TABLE MDL_CMS_TEMP (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDPAGINA_UID uniqueidentifier NULL,
	IDSITWEB_UID uniqueidentifier NULL,
	IDPAGPIN_UID uniqueidentifier NULL,
	IDTEMPL__UID uniqueidentifier NULL,
	HTMLSUFF_TXX varchar(max) NULL,
	POSTXTPA_ING bigint NULL,
	REGDATA__DTR datetime2(7) NULL,
	HTMLPREF_TXX varchar(max) NULL,
	POSMEDIA_ING bigint NULL,
	HTMLKEY__TXX varchar(max) NULL,
	HTMLTAG__TXC varchar(50) NULL,
	HTMLTIT__TXX varchar(max) NULL,
	NOME_____TXG varchar(255) NULL,
	HTMLDESC_TXX varchar(max) NULL,
	IDHTMLPA_TXG varchar(255) NULL,
	HTMLHEAD_TXX varchar(max) NULL,
	CSS______TXX varchar(max) NULL,
	CLASHTMP_TXG varchar(255) NULL,
	MIMETYPE_TXG varchar(255) NULL,
	LIVELLO__ING bigint NULL
)
GO
