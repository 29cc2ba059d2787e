-- Generated from the entities' TableBinding/FieldBinding/FieldRule attributes (types as the platform's TypeManager maps them).
CREATE TABLE MDL_CNT_ATEC (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDATES___UID uniqueidentifier NULL,
	ATTIVO___SNG bit NULL,
	TITOLO___TXG varchar(255) NULL,
	DESCRIZ__TXX varchar(max) NULL,
	DIVISION_TXC varchar(2) NULL,
	GRUPPO___TXC varchar(2) NULL,
	CLASSE___TXC varchar(2) NULL,
	CATEGOR__TXC varchar(2) NULL,
	SOTTOCAT_TXC varchar(2) NULL
)
GO
CREATE TABLE MDL_CNT_ATES (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	ATTIVA___SNG bit NULL,
	CODICE___TXC varchar(255) NULL,
	TITOLO___TXG varchar(255) NULL,
	DESCRIZ__TXX varchar(max) NULL
)
GO
CREATE TABLE MDL_CNT_CAFF (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	NOME_____TXG varchar(255) NULL
)
GO
CREATE TABLE MDL_CNT_CAMM (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	ANNO_____ING bigint NULL,
	IMPORTO__IMP decimal(15,2) NULL,
	IDCESPIT_UID uniqueidentifier NULL
)
GO
CREATE TABLE MDL_CNT_CATE (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	NOME_____TXG varchar(255) NULL,
	COEFFAMM_NMC decimal(15,2) NULL,
	RIFENORM_TXG varchar(255) NULL,
	CODICE___TXG varchar(255) NULL,
	DATAINIZ_DTC datetime2(7) NULL,
	DATAFINE_DTC datetime2(7) NULL
)
GO
CREATE TABLE MDL_CNT_CEAF (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDAFFID__UID uniqueidentifier NULL,
	DATA_____DTG date NULL,
	NOTE_____TXX varchar(max) NULL,
	IDCESPIT_UID uniqueidentifier NULL
)
GO
CREATE TABLE MDL_CNT_CECL (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	DESCRIZ__TXG varchar(255) NULL,
	ATTIVO___SNG bit NULL,
	CLASSE___TXC varchar(10) NULL,
	VOCE_____TXC varchar(10) NULL,
	SOTTVOCE_TXC varchar(10) NULL
)
GO
CREATE TABLE MDL_CNT_CESP (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDCATEG__UID uniqueidentifier NULL,
	NOME_____TXG varchar(255) NULL,
	NUMERO___ING bigint NULL,
	PRODUTT__TXG varchar(255) NULL,
	MODELLO__TXG varchar(255) NULL,
	NUMSERIE_TXG varchar(255) NULL,
	DATAACQ__DTC datetime2(7) NULL,
	DATAVEN__DTC datetime2(7) NULL,
	IMPACQUI_IMP decimal(15,2) NULL,
	IMPABILE_IMP decimal(15,2) NULL,
	IMPATATO_IMP decimal(15,2) NULL,
	IMPAMRES_IMP decimal(15,2) NULL,
	IMPVEND__IMP decimal(15,2) NULL,
	IMPPLUSV_IMP decimal(15,2) NULL,
	COEFFCAT_NMC decimal(15,2) NULL,
	COEFDPEF_NMC decimal(15,2) NULL
)
GO
CREATE TABLE MDL_CNT_CFAR (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDCESPIT_UID uniqueidentifier NULL,
	IDRGFATT_UID uniqueidentifier NULL
)
GO
CREATE TABLE MDL_CNT_CFPR (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDCESPIT_UID uniqueidentifier NULL,
	IDRGFPAS_UID uniqueidentifier NULL
)
GO
CREATE TABLE MDL_CNT_CGRU (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	ATTIVO___SNG bit NULL,
	NOME_____TXG varchar(255) NULL,
	CODICE___TXC varchar(50) NULL
)
GO
CREATE TABLE MDL_CNT_CMVC (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDCGRU___UID uniqueidentifier NULL,
	ATTIVO___SNG bit NULL,
	CODICE___TXC varchar(50) NULL,
	NOME_____TXG varchar(255) NULL
)
GO
CREATE TABLE MDL_CNT_CSTA (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDCESPIT_UID uniqueidentifier NULL,
	REGDATA__DTR datetime2(7) NULL,
	STATO____TXC varchar(50) NULL,
	NOTE_____TXX varchar(max) NULL
)
GO
CREATE TABLE MDL_CNT_CUST (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDCONTAT_UID uniqueidentifier NULL,
	PACODDES_TXC varchar(7) NULL,
	CLIECODI_TXG varchar(255) NULL,
	DATAINIZ_DTC datetime2(7) NULL,
	PARTNER__SNG bit NULL,
	DATAFINE_DTC datetime2(7) NULL,
	CLIECDIN_ING bigint NULL,
	PAPECDES_EML varchar(254) NULL,
	PAPUBAMM_SNG bit NULL,
	SECTOKEN_TXX varchar(max) NULL
)
GO
CREATE TABLE MDL_CNT_CVOC (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDCMVC___UID uniqueidentifier NULL,
	IDCECL___UID uniqueidentifier NULL,
	IDSPCL___UID uniqueidentifier NULL,
	NOME_____TXG varchar(255) NULL,
	ATTIVO___SNG bit NULL,
	CODICE___TXC varchar(50) NULL,
	DETRAIVA_ALI decimal(6,2) NULL,
	DEDUCCOS_ALI decimal(6,2) NULL
)
GO
CREATE TABLE MDL_CNT_DDPR (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDTIPO___UID uniqueidentifier NULL,
	IDCONT___UID uniqueidentifier NULL,
	DATA_____DTC datetime2(7) NULL,
	NOME_____TXG varchar(255) NULL,
	IDDOCUME_FLG uniqueidentifier NULL,
	DATAFINE_DTC datetime2(7) NULL,
	IMPORMAG_IMP decimal(15,2) NULL,
	PERCEMAG_ALI decimal(6,2) NULL
)
GO
CREATE TABLE MDL_CNT_DDRI (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDCNRI___UID uniqueidentifier NULL,
	IDDDVR___UID uniqueidentifier NULL,
	PERCENT__ALI decimal(6,2) NULL
)
GO
CREATE TABLE MDL_CNT_DDVR (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDDDPR___UID uniqueidentifier NULL,
	IMPORTO__IMP decimal(15,2) NULL,
	IDRVOC___UID uniqueidentifier NULL,
	PERCENT__ALI decimal(6,2) NULL
)
GO
CREATE TABLE MDL_CNT_DIVA (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDDOCPDF_UID uniqueidentifier NULL,
	PERINIZ__DTC datetime2(7) NULL,
	PERFINE__DTC datetime2(7) NULL,
	DTBOZZA__DTC datetime2(7) NULL,
	DTEMISS__DTC datetime2(7) NULL,
	DTCOMPIL_DTC datetime2(7) NULL,
	AIMPODED_IMP decimal(15,2) NULL,
	AIMPOIND_IMP decimal(15,2) NULL,
	AIVADETR_IMP decimal(15,2) NULL,
	AIVAINDE_IMP decimal(15,2) NULL,
	VIMPONIB_IMP decimal(15,2) NULL,
	VIMPOSTA_IMP decimal(15,2) NULL,
	TOTALIVA_IMP decimal(15,2) NULL
)
GO
CREATE TABLE MDL_CNT_DPCO (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDCNCO___UID uniqueidentifier NULL,
	IDDPVC___UID uniqueidentifier NULL,
	PERCENT__ALI decimal(6,2) NULL
)
GO
CREATE TABLE MDL_CNT_DPON (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDTIPO___UID uniqueidentifier NULL,
	IDCONT___UID uniqueidentifier NULL,
	NOME_____TXG varchar(255) NULL,
	DATA_____DTC datetime2(7) NULL,
	IDDOCUME_FLG uniqueidentifier NULL,
	DATAFINE_DTC datetime2(7) NULL,
	PERCEMAG_ALI decimal(6,2) NULL,
	IMPORMAG_IMP decimal(15,2) NULL
)
GO
CREATE TABLE MDL_CNT_DPVC (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDDPON___UID uniqueidentifier NULL,
	IDCVOC___UID uniqueidentifier NULL,
	PERCENT__ALI decimal(6,2) NULL,
	IMPORTO__IMP decimal(15,2) NULL
)
GO
CREATE TABLE MDL_CNT_FACI (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	ALIQIVA__ALI decimal(6,2) NULL,
	REGDATA__DTR datetime2(7) NULL,
	CODIVA___TXG varchar(255) NULL,
	DECSRIVA_TXG varchar(255) NULL
)
GO
CREATE TABLE MDL_CNT_FAIM (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDFARG___UID uniqueidentifier NULL,
	IDRVOC___UID uniqueidentifier NULL,
	IVA______IMP decimal(15,2) NULL,
	IMPTOTAL_IMP decimal(15,2) NULL,
	IMPONIBI_IMP decimal(15,2) NULL,
	IDSPCLAC_UID uniqueidentifier NULL,
	IDSPCLAE_UID uniqueidentifier NULL
)
GO
CREATE TABLE MDL_CNT_FAIO (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDFARG___UID uniqueidentifier NULL,
	IDCORG___UID uniqueidentifier NULL,
	IMPORTO__IMP decimal(15,2) NULL
)
GO
CREATE TABLE MDL_CNT_FAIR (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDFAIM___UID uniqueidentifier NULL,
	IDCNRI___UID uniqueidentifier NULL,
	IMPORTO__IMP decimal(15,2) NULL
)
GO
CREATE TABLE MDL_CNT_FARG (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	RATEOIVA_ALI decimal(6,2) NULL,
	MAGGIOR3_ALI decimal(6,2) NULL,
	IMDAIMPU_IMP decimal(15,2) NULL,
	MAGGIOR1_ALI decimal(6,2) NULL,
	NONIMTOT_IMP decimal(15,2) NULL,
	SCONTO2__ALI decimal(6,2) NULL,
	IMPONTOT_IMP decimal(15,2) NULL,
	IVATOTAL_IMP decimal(15,2) NULL,
	IMPORUNI_IMP decimal(18,5) NULL,
	MAGGIOR2_ALI decimal(6,2) NULL,
	SCONTO1__ALI decimal(6,2) NULL,
	SCONTO3__ALI decimal(6,2) NULL,
	FATTIVID_UID uniqueidentifier NULL,
	ESIGIVA__TXC varchar(1) NULL,
	UNMISURA_TXC varchar(10) NULL,
	DATAINRF_DTC datetime2(7) NULL,
	DESCRIVA_TXG varchar(255) NULL,
	CODICIVA_TXG varchar(255) NULL,
	DATAFNRF_DTC datetime2(7) NULL,
	POSGRUPP_ING bigint NULL,
	RITACCON_SNG bit NULL,
	CAUSGRUP_TXG varchar(255) NULL,
	NATURALN_TXC varchar(4) NULL,
	CAUSALE__TXG varchar(255) NULL,
	RIFAMMIN_TXC varchar(20) NULL,
	RIFNORMA_TXC varchar(100) NULL,
	POSINGRU_ING bigint NULL,
	QUANTITA_ING bigint NULL,
	NUMLINEA_ING bigint NULL
)
GO
CREATE TABLE MDL_CNT_FART (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	FATTIVID_UID uniqueidentifier NULL,
	CODPAGAM_TXC varchar(60) NULL,
	ISTFINAN_TXC varchar(80) NULL,
	TERDTRIF_DTC datetime2(7) NULL,
	MODPAGAM_TXC varchar(4) NULL,
	CODUFFPS_TXC varchar(20) NULL,
	REGDATA__DTR datetime2(7) NULL,
	DATA_____DTC datetime2(7) NULL,
	QUINOME__NOM varchar(50) NULL,
	ANTSCONT_IMP decimal(15,2) NULL,
	ANTDTLIM_DTC datetime2(7) NULL,
	PENIMPOR_IMP decimal(15,2) NULL,
	TERGIORN_ING bigint NULL,
	BIC______TXC varchar(11) NULL,
	BENEFIC__TXC varchar(200) NULL,
	QUITITOL_TXC varchar(10) NULL,
	IMPORTO__IMP decimal(15,2) NULL,
	QUICODFS_CFS varchar(16) NULL,
	IBAN_____IBA char(34) NULL,
	QUICOGN__COG varchar(50) NULL,
	PENDTDEC_DTC datetime2(7) NULL
)
GO
CREATE TABLE MDL_CNT_FAST (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDFARG___UID uniqueidentifier NULL,
	IDFARGRF_UID uniqueidentifier NULL,
	IVA______IMP decimal(15,2) NULL,
	IMPONIB__IMP decimal(15,2) NULL,
	NONIMPON_IMP decimal(15,2) NULL
)
GO
CREATE TABLE MDL_CNT_FATT (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	CPAPDTIS_DTC datetime2(7) NULL,
	CPAPNMIS_TXC varchar(60) NULL,
	CPAPNOME_TXC varchar(60) NULL,
	CPAPPROV_PRV char(2) NULL,
	CPCAPSOC_IMP decimal(15,2) NULL,
	CPCOEORI_TXC varchar(17) NULL,
	CPCOGNOM_COG varchar(50) NULL,
	CPDENSOC_DNM varchar(255) NULL,
	CPDTFINE_DTC datetime2(7) NULL,
	CPDTINIZ_DTC datetime2(7) NULL,
	CPEMAIL__EML varchar(254) NULL,
	CPFAX____FAX varchar(50) NULL,
	CPIDCFIS_CFS varchar(16) NULL,
	CPIDPAES_TXC varchar(2) NULL,
	CPIDPIVA_IVA char(11) NULL,
	CPNOME___NOM varchar(50) NULL,
	CPRIFAMM_TXC varchar(20) NULL,
	CPREANUM_REA varchar(16) NULL,
	CPREAUFF_PRV char(2) NULL,
	CPREGFIS_TXC varchar(4) NULL,
	CPSEDCAP_CAP char(5) NULL,
	CPSEDCOM_CIT varchar(50) NULL,
	CPSEDIND_IND varchar(255) NULL,
	CPSEDNAZ_NZE varchar(50) NULL,
	CPSEDPRO_PRV char(2) NULL,
	CPSOCUNI_TXC varchar(2) NULL,
	CPSTALIQ_TXC varchar(2) NULL,
	CPTELEFO_TEL varchar(50) NULL,
	CPTITOLO_TXC varchar(50) NULL,
	CAUSALE__TXX varchar(max) NULL,
	CLIEINDI_IND varchar(255) NULL,
	CLIECAP__CAP char(5) NULL,
	CLIECITT_CIT varchar(50) NULL,
	CLIEPROV_TXC varchar(2) NULL,
	CLIENAZI_NZE varchar(50) NULL,
	CLIECFIS_CFS varchar(16) NULL,
	CLIEPIVA_IVA char(11) NULL,
	CLIECDIN_ING bigint NULL,
	CODCLIEN_TXG varchar(255) NULL,
	CLIDPAES_TXC varchar(2) NULL,
	CLCODDES_TXC varchar(7) NULL,
	CLCOEORI_TXC varchar(17) NULL,
	CLPECDES_EML varchar(254) NULL,
	CLPUBAMM_SNG bit NULL,
	DTPATRAS_DTC datetime2(7) NULL,
	DTPACONS_DTC datetime2(7) NULL,
	DTPAMDIS_DTC datetime2(7) NULL,
	PADESCMC_TXX varchar(max) NULL,
	CLIENOME_TXG varchar(255) NULL,
	DATA_____DTC datetime2(7) NULL,
	REGDATA__DTR datetime2(7) NULL,
	DOCALXML_SNG bit NULL,
	DOCFILID_FLG uniqueidentifier NULL,
	CODICOMM_UID uniqueidentifier NULL,
	CLIENTID_UID uniqueidentifier NULL,
	IDSEZN___UID uniqueidentifier NULL,
	IDAUFPAS_UID uniqueidentifier NULL,
	IDPAXML__UID uniqueidentifier NULL,
	IDPAHTML_UID uniqueidentifier NULL,
	IDPAP7M__UID uniqueidentifier NULL,
	IDPAXMLT_UID uniqueidentifier NULL,
	INFOMESS_TXC varchar(900) NULL,
	INFOPAGA_TXC varchar(900) NULL,
	TIPODOCM_TXC varchar(4) NULL,
	PRGINVIO_ING bigint NULL,
	NUMERO___ING bigint NULL,
	IMPTOTAL_IMP decimal(15,2) NULL,
	IMDAIMPU_IMP decimal(15,2) NULL,
	IMPONIBI_IMP decimal(15,2) NULL,
	IVA______IMP decimal(15,2) NULL,
	NONIMPON_IMP decimal(15,2) NULL
)
GO
CREATE TABLE MDL_CNT_FOAT (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDFORN___UID uniqueidentifier NULL,
	IDATEC___UID uniqueidentifier NULL
)
GO
CREATE TABLE MDL_CNT_FODO (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDFORN___UID uniqueidentifier NULL,
	IDTPDO___UID uniqueidentifier NULL,
	IDFPTR___UID uniqueidentifier NULL,
	DATADOC__DTC datetime2(7) NULL,
	DATASCAD_DTC datetime2(7) NULL,
	DESCRIZ__TXX varchar(max) NULL
)
GO
CREATE TABLE MDL_CNT_FORN (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDCONTAT_UID uniqueidentifier NULL,
	IDCONTRA_UID uniqueidentifier NULL,
	IDTPAG___UID uniqueidentifier NULL,
	FORNCDIN_ING bigint NULL,
	FORNCODI_TXG varchar(255) NULL,
	PACODDES_TXC varchar(7) NULL,
	PAPECDES_EML varchar(254) NULL,
	REGIMEFS_TXC varchar(4) NULL,
	STRATEG__SNG bit NULL,
	ATTIVO___SNG bit NULL
)
GO
CREATE TABLE MDL_CNT_FORQ (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDFORN___UID uniqueidentifier NULL,
	IDQCQS___UID uniqueidentifier NULL,
	VALTESTO_TXX varchar(max) NULL,
	VALDECIM_NMC decimal(15,2) NULL,
	NONAPPL__SNG bit NULL
)
GO
CREATE TABLE MDL_CNT_FPAS (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	FORNID___UID uniqueidentifier NULL,
	IDPAXML__UID uniqueidentifier NULL,
	IDPAHTML_UID uniqueidentifier NULL,
	IDPAP7M__UID uniqueidentifier NULL,
	IDSEZP___UID uniqueidentifier NULL,
	FORNCDIN_ING bigint NULL,
	FORNNOME_TXG varchar(255) NULL,
	FORNCITT_CIT varchar(50) NULL,
	FORNCFIS_CFS varchar(16) NULL,
	FORNPROV_TXC varchar(2) NULL,
	DOCFILID_FLG uniqueidentifier NULL,
	FORNPIVA_IVA char(11) NULL,
	FORNINDI_IND varchar(255) NULL,
	FORNNAZI_NZE varchar(50) NULL,
	FORNCAP__CAP char(5) NULL,
	DATA_____DTC datetime2(7) NULL,
	REGDATA__DTR datetime2(7) NULL,
	NONIMPON_IMP decimal(15,2) NULL,
	IMPTOTAL_IMP decimal(15,2) NULL,
	FORNCODI_TXG varchar(255) NULL,
	IMDAPAGA_IMP decimal(15,2) NULL,
	IMPONIBI_IMP decimal(15,2) NULL,
	IVA______IMP decimal(15,2) NULL,
	IMDAIMPU_IMP decimal(15,2) NULL,
	IMDARATZ_IMP decimal(15,2) NULL,
	IMPUORDN_IMP decimal(15,2) NULL,
	NUMERO___TXG varchar(255) NULL,
	TIPODOCM_TXC varchar(4) NULL,
	FORNREGF_TXC varchar(4) NULL,
	FORNMAIL_EML varchar(254) NULL,
	FORNTELE_TEL varchar(50) NULL,
	FORNTFAX_FAX varchar(50) NULL,
	FORNIDPS_TXC varchar(2) NULL,
	CLIEIDPS_TXC varchar(2) NULL,
	CLIEPIVA_IVA char(11) NULL,
	CLIECFIS_CFS varchar(16) NULL,
	CLIENOME_TXG varchar(255) NULL,
	CLIEPEC__EML varchar(254) NULL,
	CLIEINDI_IND varchar(255) NULL,
	CLIECITT_CIT varchar(50) NULL,
	CLIEPROV_TXC varchar(2) NULL,
	CLIECAP__CAP char(5) NULL,
	CLIENAZI_TXC varchar(2) NULL,
	TISENOME_TXG varchar(255) NULL,
	TISEIDPS_TXC varchar(2) NULL,
	TISEPIVA_IVA char(11) NULL,
	TISECFIS_CFS varchar(16) NULL,
	CLIECDES_TXC varchar(7) NULL,
	ART73____SNG bit NULL,
	BOLLOVIR_SNG bit NULL,
	BOLLOIMP_IMP decimal(15,2) NULL,
	CAUSALE__TXX varchar(max) NULL,
	CARICXML_SNG bit NULL,
	SOGGEMIT_TXC varchar(2) NULL,
	DRTTIPO__TXC varchar(4) NULL,
	DRTCAUPG_TXC varchar(2) NULL,
	DRTALIVA_NMC decimal(17,4) NULL,
	DRTIMPOR_NMC decimal(18,5) NULL,
	XMLLOG___TXX varchar(max) NULL,
	DTBOZZA__DTC datetime2(7) NULL,
	DTCOMPLE_DTC datetime2(7) NULL,
	DTINAUTO_DTC datetime2(7) NULL,
	DTAUTORI_DTC datetime2(7) NULL,
	DTPAGATO_DTC datetime2(7) NULL,
	DTNOPAGA_DTC datetime2(7) NULL,
	NUMPROT__ING bigint NULL,
	DATARICE_DTC datetime2(7) NULL,
	IDPAMETA_UID uniqueidentifier NULL
)
GO
CREATE TABLE MDL_CNT_FPCC (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDEPER___UID uniqueidentifier NULL,
	IDCNCO___UID uniqueidentifier NULL,
	IDCVOC___UID uniqueidentifier NULL,
	IDRECO___UID uniqueidentifier NULL,
	IMPORTO__IMP decimal(15,2) NULL
)
GO
CREATE TABLE MDL_CNT_FPCP (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDFPAS___UID uniqueidentifier NULL,
	ALCASSA__NMC decimal(17,4) NULL,
	ALIQIVA__NMC decimal(17,4) NULL,
	IMPCONTR_NMC decimal(18,5) NULL,
	IMPONCAS_NMC decimal(18,5) NULL,
	NATURABN_TXC varchar(4) NULL,
	RIFAMMIN_TXC varchar(20) NULL,
	TIPO_____TXC varchar(4) NULL,
	RITENUTA_SNG bit NULL
)
GO
CREATE TABLE MDL_CNT_FPDR (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDFPAS___UID uniqueidentifier NULL,
	IMPOSTA__IMP decimal(15,2) NULL,
	IVA______ALI decimal(6,2) NULL,
	ARROTOND_IMP decimal(15,2) NULL,
	IMPONIB__IMP decimal(15,2) NULL,
	RIFNORMA_TXC varchar(100) NULL,
	ESIGIVA__TXC varchar(1) NULL,
	NATURA___TXC varchar(4) NULL,
	SPESEACC_IMP decimal(15,2) NULL
)
GO
CREATE TABLE MDL_CNT_FPIC (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDFPIM___UID uniqueidentifier NULL,
	IDCNCO___UID uniqueidentifier NULL,
	IMPORTO__IMP decimal(15,2) NULL
)
GO
CREATE TABLE MDL_CNT_FPIM (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	CVOCID___UID uniqueidentifier NULL,
	FPRGID___UID uniqueidentifier NULL,
	IMPONIBI_IMP decimal(15,2) NULL,
	IMPTOTAL_IMP decimal(15,2) NULL,
	IVA______IMP decimal(15,2) NULL,
	DETRAIVA_IMP decimal(15,2) NULL,
	DEDUCCOS_IMP decimal(15,2) NULL
)
GO
CREATE TABLE MDL_CNT_FPIO (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDFPRG___UID uniqueidentifier NULL,
	IDORRGAC_UID uniqueidentifier NULL,
	IMPORTO__IMP decimal(15,2) NULL
)
GO
CREATE TABLE MDL_CNT_FPPG (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDOPAG___UID uniqueidentifier NULL,
	IDFPAS___UID uniqueidentifier NULL,
	IDORDN___UID uniqueidentifier NULL,
	IDDOCCON_UID uniqueidentifier NULL,
	IMPORTO__IMP decimal(15,2) NULL,
	COMPLPAG_SNG bit NULL
)
GO
CREATE TABLE MDL_CNT_FPRG (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	FPASID___UID uniqueidentifier NULL,
	NATURALN_TXC varchar(4) NULL,
	NUMERO___ING bigint NULL,
	ARTCODIC_TXG varchar(255) NULL,
	REGDATA__DTR datetime2(7) NULL,
	QUANTITA_NMC decimal(15,2) NULL,
	IMDAIMPU_IMP decimal(15,2) NULL,
	IMPUNNET_NMC decimal(18,5) NULL,
	CODICIVA_TXG varchar(255) NULL,
	NONIMTOT_IMP decimal(15,2) NULL,
	RATEOIVA_ALI decimal(6,2) NULL,
	ARTDESCR_TXG varchar(255) NULL,
	IMPONTOT_IMP decimal(15,2) NULL,
	DATAFNRF_DTC datetime2(7) NULL,
	DATAINRF_DTC datetime2(7) NULL,
	IMPUORDN_IMP decimal(15,2) NULL,
	DESCRIVA_TXG varchar(255) NULL,
	RIFAMMIN_TXC varchar(20) NULL,
	RITACCON_SNG bit NULL,
	UNMISURA_TXC varchar(10) NULL,
	MAGGIOR1_ALI decimal(6,2) NULL,
	MAGGIOR2_ALI decimal(6,2) NULL,
	MAGGIOR3_ALI decimal(6,2) NULL,
	SCONTO1__ALI decimal(6,2) NULL,
	SCONTO2__ALI decimal(6,2) NULL,
	SCONTO3__ALI decimal(6,2) NULL,
	IVATOTAL_IMP decimal(15,2) NULL,
	DATIGEST_TXX varchar(max) NULL,
	RIFORDIN_TXG varchar(255) NULL
)
GO
CREATE TABLE MDL_CNT_FPRT (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	FPASID___UID uniqueidentifier NULL,
	REGDATA__DTR datetime2(7) NULL,
	DATA_____DTC datetime2(7) NULL,
	IMPORTO__IMP decimal(15,2) NULL,
	IMDAPAGA_IMP decimal(15,2) NULL,
	ANTDTLIM_DTC datetime2(7) NULL,
	ANTSCONT_IMP decimal(15,2) NULL,
	BENEFIC__TXC varchar(200) NULL,
	BIC______TXC varchar(11) NULL,
	CODPAGAM_TXC varchar(60) NULL,
	CODUFFPS_TXC varchar(20) NULL,
	IBAN_____IBA char(34) NULL,
	ISTFINAN_TXC varchar(80) NULL,
	MODPAGAM_TXC varchar(4) NULL,
	PENDTDEC_DTC datetime2(7) NULL,
	PENIMPOR_IMP decimal(15,2) NULL,
	QUICODFS_CFS varchar(16) NULL,
	QUICOGN__COG varchar(50) NULL,
	QUINOME__NOM varchar(50) NULL,
	QUITITOL_TXC varchar(10) NULL,
	TERDTRIF_DTC datetime2(7) NULL,
	TERGIORN_ING bigint NULL
)
GO
CREATE TABLE MDL_CNT_FPST (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDFPRG___UID uniqueidentifier NULL,
	IDFPRGRF_UID uniqueidentifier NULL,
	IMPONIB__IMP decimal(15,2) NULL,
	IVA______IMP decimal(18,5) NULL,
	NONIMPON_IMP decimal(15,2) NULL
)
GO
CREATE TABLE MDL_CNT_INCA (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDRATATX_UID uniqueidentifier NULL,
	IDSTOMOV_UID uniqueidentifier NULL,
	IDRATAFP_UID uniqueidentifier NULL,
	IDRATAFA_UID uniqueidentifier NULL,
	IDMOVIME_UID uniqueidentifier NULL,
	IDRONE___UID uniqueidentifier NULL,
	IDRPRO___UID uniqueidentifier NULL,
	IMPORTO__IMP decimal(15,2) NULL,
	REGDATA__DTR datetime2(7) NULL
)
GO
CREATE TABLE MDL_CNT_INFS (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDNCNT___UID uniqueidentifier NULL,
	SEDEPROV_UID uniqueidentifier NULL,
	REAUFFPR_UID uniqueidentifier NULL,
	APPROVIN_UID uniqueidentifier NULL,
	FAX______FAX varchar(50) NULL,
	REASOCUN_TXC varchar(2) NULL,
	IDFISIVA_IVA char(11) NULL,
	MODPAGAM_TXC varchar(4) NULL,
	PFNOME___NOM varchar(50) NULL,
	RIFAMMIN_TXC varchar(20) NULL,
	EMAIL____EML varchar(254) NULL,
	REACAPSC_IMP decimal(15,2) NULL,
	REASTLIQ_TXC varchar(2) NULL,
	DATAINIZ_DTC datetime2(7) NULL,
	IDPAESE__TXC varchar(2) NULL,
	INFOPAGA_TXC varchar(900) NULL,
	SEDCOMUN_CIT varchar(50) NULL,
	PFTITOLO_TXC varchar(50) NULL,
	PFCOGNOM_COG varchar(50) NULL,
	CODEORI__TXC varchar(17) NULL,
	TELEFONO_TEL varchar(50) NULL,
	APDATAIS_DTC datetime2(7) NULL,
	SEDCAP___CAP char(5) NULL,
	REGIMEFS_TXC varchar(4) NULL,
	REGDATA__DTR datetime2(7) NULL,
	REANUMIS_REA varchar(16) NULL,
	DATAFINE_DTC datetime2(7) NULL,
	DENOMSOC_DNM varchar(255) NULL,
	SEDNAZIO_NZE varchar(50) NULL,
	SEDINDIR_IND varchar(255) NULL,
	IDCODFIS_CFS varchar(16) NULL,
	APNOME___TXC varchar(60) NULL,
	APNUMISC_TXC varchar(60) NULL,
	PACODDES_TXC varchar(7) NULL,
	PAPECDES_EML varchar(254) NULL
)
GO
CREATE TABLE MDL_CNT_MOVM (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	TMOVID___UID uniqueidentifier NULL,
	IDMVGIRO_UID uniqueidentifier NULL,
	NCNTID___UID uniqueidentifier NULL,
	NUMTRANS_TXG varchar(255) NULL,
	PROGRESS_ING bigint NULL,
	SPESE____IMP decimal(15,2) NULL,
	IMPORTO__IMP decimal(15,2) NULL,
	SALDO____IMP decimal(15,2) NULL,
	RIFERIM__TXC varchar(900) NULL,
	CAUSALE__TXC varchar(900) NULL,
	DATAMOVM_DTC datetime2(7) NULL,
	DOCFILID_FLG uniqueidentifier NULL,
	QUIFILID_FLG uniqueidentifier NULL
)
GO
CREATE TABLE MDL_CNT_NCNT (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	TCNTID___UID uniqueidentifier NULL,
	IMORDTOP_SNG bit NULL,
	IMDESCOL_ING bigint NULL,
	IBAN_____TXC varchar(27) NULL,
	IMCODCOL_ING bigint NULL,
	NOME_____TXG varchar(255) NULL,
	IMDATCOL_ING bigint NULL,
	NUMERO___TXG varchar(255) NULL,
	IMINRIGA_ING bigint NULL,
	IMULRIGA_ING bigint NULL,
	IMIMPCOL_ING bigint NULL,
	ISTFINAN_TXG varchar(255) NULL,
	BICSWIFT_TXC varchar(11) NULL,
	IDCOGI___UID uniqueidentifier NULL
)
GO
CREATE TABLE MDL_CNT_NMOV (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	CODICE___TXC varchar(50) NULL,
	IDCONTO__UID uniqueidentifier NULL,
	IDTIPMOV_UID uniqueidentifier NULL
)
GO
CREATE TABLE MDL_CNT_ONER (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDDOCPRE_UID uniqueidentifier NULL,
	IDDOCUM__UID uniqueidentifier NULL,
	IDEPER___UID uniqueidentifier NULL,
	NOME_____TXG varchar(255) NULL,
	RIFPERFI_DTC datetime2(7) NULL,
	RIFPERIN_DTC datetime2(7) NULL,
	IMPORTO__IMP decimal(15,2) NULL,
	IMPORMAG_IMP decimal(15,2) NULL
)
GO
CREATE TABLE MDL_CNT_ONIC (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDONIM___UID uniqueidentifier NULL,
	IDCNCO___UID uniqueidentifier NULL,
	IMPORTO__IMP decimal(15,2) NULL
)
GO
CREATE TABLE MDL_CNT_ONIM (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDONER___UID uniqueidentifier NULL,
	IDCVOC___UID uniqueidentifier NULL,
	IMPORTO__IMP decimal(15,2) NULL
)
GO
CREATE TABLE MDL_CNT_PRAT (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDPRDO___UID uniqueidentifier NULL,
	IDATEC___UID uniqueidentifier NULL
)
GO
CREATE TABLE MDL_CNT_PRDO (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	ATTIVO___SNG bit NULL,
	NOME_____TXG varchar(255) NULL,
	ITALIA___SNG bit NULL,
	COMUNIT__SNG bit NULL,
	EXTRAUE__SNG bit NULL,
	FORNSTRG_SNG bit NULL,
	SIGLENAZ_TXG varchar(255) NULL,
	FORNNOST_SNG bit NULL
)
GO
CREATE TABLE MDL_CNT_PRIC (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDCNRI___UID uniqueidentifier NULL,
	IDPRIM___UID uniqueidentifier NULL,
	IMPORTO__IMP decimal(15,2) NULL
)
GO
CREATE TABLE MDL_CNT_PRIM (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDPROV___UID uniqueidentifier NULL,
	IDRVOC___UID uniqueidentifier NULL,
	IMPORTO__IMP decimal(15,2) NULL
)
GO
CREATE TABLE MDL_CNT_PROV (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDDOCPRO_UID uniqueidentifier NULL,
	IMPORTO__IMP decimal(15,2) NULL,
	IDDOCUM__UID uniqueidentifier NULL,
	IDEPER___UID uniqueidentifier NULL,
	RIFPERIN_DTC datetime2(7) NULL,
	NOME_____TXG varchar(255) NULL,
	RIFPERFI_DTC datetime2(7) NULL,
	IMPORMAG_IMP decimal(15,2) NULL
)
GO
CREATE TABLE MDL_CNT_PRQS (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDPRDO___UID uniqueidentifier NULL,
	IDQCQS___UID uniqueidentifier NULL,
	OBBLIGAT_SNG bit NULL
)
GO
CREATE TABLE MDL_CNT_PRTP (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDPRDO___UID uniqueidentifier NULL,
	IDTPDO___UID uniqueidentifier NULL,
	OBBLIGAT_SNG bit NULL
)
GO
CREATE TABLE MDL_CNT_QCAP (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	POSIZION_ING bigint NULL,
	TITOLO___TXG varchar(255) NULL,
	DESCRIZ__TXX varchar(max) NULL
)
GO
CREATE TABLE MDL_CNT_QCQS (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDQCAP___UID uniqueidentifier NULL,
	IDQCQS___UID uniqueidentifier NULL,
	POSIZION_ING bigint NULL,
	DOMANDA__TXX varchar(max) NULL,
	DESCRIZ__TXX varchar(max) NULL,
	TIPO_____ING bigint NULL,
	VALMIN___NMC decimal(15,2) NULL,
	VALMAX___NMC decimal(15,2) NULL,
	ELENPRED_TXX varchar(max) NULL,
	NAADMIT__SNG bit NULL,
	VALMINDP_NMC decimal(15,2) NULL,
	VALMAXDP_NMC decimal(15,2) NULL
)
GO
CREATE TABLE MDL_CNT_RDDP (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDDDPR___UID uniqueidentifier NULL,
	IMPORTO__IMP decimal(15,2) NULL,
	PERCENT__ALI decimal(6,2) NULL,
	IDCONTCR_UID uniqueidentifier NULL,
	IDCONTDE_UID uniqueidentifier NULL,
	IDNCNTCR_UID uniqueidentifier NULL,
	IDNCNTDE_UID uniqueidentifier NULL,
	CODICE___TXC varchar(50) NULL,
	DERIVATA_SNG bit NULL,
	GGANTPOS_ING bigint NULL,
	NOME_____TXG varchar(255) NULL,
	POSTICIP_SNG bit NULL
)
GO
CREATE TABLE MDL_CNT_RDPO (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDDPON___UID uniqueidentifier NULL,
	IMPORTO__IMP decimal(15,2) NULL,
	PERCENT__ALI decimal(6,2) NULL,
	IDNCNTDE_UID uniqueidentifier NULL,
	IDTIPODE_UID uniqueidentifier NULL,
	IDCONTDE_UID uniqueidentifier NULL,
	IDCONTCR_UID uniqueidentifier NULL,
	IDNCNTCR_UID uniqueidentifier NULL,
	IDTIPOCR_UID uniqueidentifier NULL,
	DERIVATA_SNG bit NULL,
	POSTICIP_SNG bit NULL,
	GGANTPOS_ING bigint NULL,
	NOME_____TXG varchar(255) NULL,
	CODICE___TXC varchar(50) NULL
)
GO
CREATE TABLE MDL_CNT_RGRU (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	ATTIVO___SNG bit NULL,
	NOME_____TXG varchar(255) NULL,
	CODICE___TXC varchar(50) NULL
)
GO
CREATE TABLE MDL_CNT_RMVC (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDRGRU___UID uniqueidentifier NULL,
	ATTIVO___SNG bit NULL,
	CODICE___TXC varchar(50) NULL,
	NOME_____TXG varchar(255) NULL
)
GO
CREATE TABLE MDL_CNT_RONE (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDONER___UID uniqueidentifier NULL,
	IDNCNTDE_UID uniqueidentifier NULL,
	IDNCNTCR_UID uniqueidentifier NULL,
	IDCONTDE_UID uniqueidentifier NULL,
	IDCONTCR_UID uniqueidentifier NULL,
	IDTIPODE_UID uniqueidentifier NULL,
	IDTIPOCR_UID uniqueidentifier NULL,
	DERIVATA_SNG bit NULL,
	DATARIF__DTC datetime2(7) NULL,
	NOME_____TXG varchar(255) NULL,
	CODICE___TXC varchar(50) NULL,
	IMPORTO__IMP decimal(15,2) NULL
)
GO
CREATE TABLE MDL_CNT_RPRO (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDPROV___UID uniqueidentifier NULL,
	IDCONTCR_UID uniqueidentifier NULL,
	IDCONTDE_UID uniqueidentifier NULL,
	IDNCNTCR_UID uniqueidentifier NULL,
	IDNCNTDE_UID uniqueidentifier NULL,
	CODICE___TXC varchar(50) NULL,
	DATARIF__DTC datetime2(7) NULL,
	DERIVATA_SNG bit NULL,
	NOME_____TXG varchar(255) NULL,
	IMPORTO__IMP decimal(15,2) NULL
)
GO
CREATE TABLE MDL_CNT_RVOC (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDRMVC___UID uniqueidentifier NULL,
	IDCECL___UID uniqueidentifier NULL,
	IDSPCL___UID uniqueidentifier NULL,
	ATTIVO___SNG bit NULL,
	NOME_____TXG varchar(255) NULL,
	CODICE___TXC varchar(50) NULL
)
GO
CREATE TABLE MDL_CNT_SEZN (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	NOME_____TXG varchar(255) NULL,
	CODICE___TXC varchar(10) NULL,
	TIPIDOC__TXG varchar(255) NULL,
	ATTIVO___SNG bit NULL
)
GO
CREATE TABLE MDL_CNT_SEZP (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	ATTIVO___SNG bit NULL,
	CODICE___TXC varchar(10) NULL,
	NOME_____TXG varchar(255) NULL,
	TIPIDOC__TXG varchar(255) NULL
)
GO
CREATE TABLE MDL_CNT_SPCL (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	ATTIVO___SNG bit NULL,
	CLASSE___TXC varchar(10) NULL,
	DESCRIZ__TXG varchar(255) NULL,
	SOTTVOCE_TXC varchar(10) NULL,
	VOCE_____TXC varchar(10) NULL,
	SUB______TXC varchar(10) NULL,
	TIPO_____TXC varchar(1) NULL
)
GO
CREATE TABLE MDL_CNT_TCNT (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	NOME_____TXG varchar(255) NULL
)
GO
CREATE TABLE MDL_CNT_TION (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	NOME_____TXG varchar(255) NULL
)
GO
CREATE TABLE MDL_CNT_TMOV (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	NOME_____TXG varchar(255) NULL
)
GO
CREATE TABLE MDL_CNT_TPAG (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	NOME_____TXG varchar(255) NULL,
	GIORNI___ING bigint NULL,
	FINEMESE_SNG bit NULL,
	PREDEFIN_SNG bit NULL
)
GO
CREATE TABLE MDL_CNT_TPDO (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	ATTIVO___SNG bit NULL,
	NOME_____TXG varchar(255) NULL,
	DURATAGG_ING bigint NULL
)
GO
CREATE TABLE MDL_CNT_TPRO (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	NOME_____TXG varchar(255) NULL
)
GO
CREATE TABLE MDL_CNT_VALU (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	NOME_____TXG varchar(255) NULL,
	CODICE___TXC varchar(3) NULL,
	ATTIVA___SNG bit NULL,
	PAESIUSO_TXX varchar(max) NULL
)
GO
