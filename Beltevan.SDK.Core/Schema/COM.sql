-- Generated from the entities' TableBinding/FieldBinding/FieldRule attributes (types as the platform's TypeManager maps them).
CREATE TABLE MDL_COM_ALPT (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDPTAR___UID uniqueidentifier NULL,
	IDFPTR___UID uniqueidentifier NULL,
	DESCRIZ__TXX varchar(max) NULL
)
GO
CREATE TABLE MDL_COM_ARAL (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDARTC___UID uniqueidentifier NULL,
	IDFPTR___UID uniqueidentifier NULL,
	DESCRIZ__TXG varchar(255) NULL
)
GO
CREATE TABLE MDL_COM_ARFO (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDFORN___UID uniqueidentifier NULL,
	IDARTC___UID uniqueidentifier NULL,
	DATA_____DTC datetime2(7) NULL,
	PREZZO___IMP decimal(15,2) NULL
)
GO
CREATE TABLE MDL_COM_ARTC (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDPSER___UID uniqueidentifier NULL,
	IDFPTRIM_UID uniqueidentifier NULL,
	IDCART___UID uniqueidentifier NULL,
	IDUNMI___UID uniqueidentifier NULL,
	PARTNUMB_TXC varchar(50) NULL,
	MODELLO__TXG varchar(255) NULL,
	DESCRIZ__TXX varchar(max) NULL,
	CODICEPR_TXC varchar(50) NULL,
	CODICEIN_TXC varchar(50) NULL,
	NOME_____TXG varchar(255) NULL,
	PREZLIST_IMP decimal(15,2) NULL,
	SCONPREZ_ALI decimal(6,2) NULL,
	PREZSCON_IMP decimal(15,2) NULL,
	DATAPREZ_DTC datetime2(7) NULL
)
GO
CREATE TABLE MDL_COM_CANA (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDMERCAT_UID uniqueidentifier NULL,
	SCONTO___ALI decimal(6,2) NULL,
	REGDATE__DTR datetime2(7) NULL,
	NOME_____TXG varchar(255) NULL
)
GO
CREATE TABLE MDL_COM_CART (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDSCAT___UID uniqueidentifier NULL,
	IDUNMI___UID uniqueidentifier NULL,
	CODICE___TXC varchar(50) NULL,
	NOME_____TXG varchar(255) NULL,
	PREZZOST_IMP decimal(15,2) NULL,
	COSTOST__IMP decimal(15,2) NULL
)
GO
CREATE TABLE MDL_COM_CATE (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	NOME_____TXG varchar(255) NULL,
	CODICE___TXC varchar(50) NULL
)
GO
CREATE TABLE MDL_COM_COAC (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDCOMM___UID uniqueidentifier NULL,
	IDACCN___UID uniqueidentifier NULL
)
GO
CREATE TABLE MDL_COM_COMM (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDPIATAR_UID uniqueidentifier NULL,
	IDCLIENT_UID uniqueidentifier NULL,
	IDCONTAF_UID uniqueidentifier NULL,
	DATAINIZ_DTC datetime2(7) NULL,
	NUMERO___ING bigint NULL,
	DATACHIU_DTC datetime2(7) NULL,
	REGDATA__DTR datetime2(7) NULL,
	CODICOMM_TXG varchar(255) NULL,
	NOTE_____TXX varchar(max) NULL,
	INFOPAGA_TXC varchar(900) NULL,
	NOME_____TXG varchar(255) NULL,
	OPENTALL_SNG bit NULL,
	ANNO_____ING bigint NULL
)
GO
CREATE TABLE MDL_COM_CORD (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDCOMM___UID uniqueidentifier NULL,
	IDPROT___UID uniqueidentifier NULL,
	IDUSERRG_UID uniqueidentifier NULL,
	NUMERO___ING bigint NULL,
	RIFERIM__TXG varchar(255) NULL,
	OGGETTO__TXG varchar(255) NULL,
	DATAINIZ_DTC datetime2(7) NULL,
	DATAFINE_DTC datetime2(7) NULL,
	EROGAPIA_ING bigint NULL,
	SALERASS_ING bigint NULL,
	SALERACM_ING bigint NULL,
	VALECPIA_IMP decimal(15,2) NULL,
	SALECASS_IMP decimal(15,2) NULL,
	SALECACM_IMP decimal(15,2) NULL,
	SALECREL_ALI decimal(6,2) NULL,
	SALERREL_ALI decimal(6,2) NULL,
	SALECRCM_ALI decimal(6,2) NULL,
	SALERRCM_ALI decimal(6,2) NULL,
	TCONTRCM_IMP decimal(15,2) NULL,
	TEROGCMM_ING bigint NULL,
	TULAVINI_ING bigint NULL,
	TULAVFIN_ING bigint NULL,
	DTBOZZA__DTR datetime2(7) NULL,
	DTRIESAM_DTC datetime2(7) NULL,
	DTRIFIUT_DTC datetime2(7) NULL,
	DTACCETT_DTC datetime2(7) NULL,
	DTPIANIF_DTC datetime2(7) NULL,
	DTESECUZ_DTC datetime2(7) NULL,
	DTCOMPLE_DTC datetime2(7) NULL,
	DTSOSPEN_DTC datetime2(7) NULL,
	DTANNULL_DTC datetime2(7) NULL,
	RIESRESP_TXG varchar(255) NULL,
	RIESTEST_TXX varchar(max) NULL,
	DTPOSTVN_DTC datetime2(7) NULL
)
GO
CREATE TABLE MDL_COM_CORF (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDCORD___UID uniqueidentifier NULL,
	IDCONT___UID uniqueidentifier NULL
)
GO
CREATE TABLE MDL_COM_CORG (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDCORD___UID uniqueidentifier NULL,
	IDOFRV___UID uniqueidentifier NULL,
	DESCRIZ__TXX varchar(max) NULL,
	IMPTOTAL_IMP decimal(15,2) NULL,
	IMPUNIT__IMP decimal(15,2) NULL,
	QUANTITA_NMC decimal(15,2) NULL
)
GO
CREATE TABLE MDL_COM_CORP (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDCORD___UID uniqueidentifier NULL,
	IDTPAG___UID uniqueidentifier NULL,
	MODFATT__TXC varchar(1) NULL,
	PERMESI__ING bigint NULL,
	POSTICIP_SNG bit NULL,
	SALDESCR_TXG varchar(255) NULL,
	IMPORTO__IMP decimal(15,2) NULL
)
GO
CREATE TABLE MDL_COM_CVAR (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDPTAR___UID uniqueidentifier NULL,
	NOME_____TXG varchar(255) NULL,
	POSITION_ING bigint NULL,
	DATAFNRF_DTC datetime2(7) NULL,
	POSGRUP__ING bigint NULL,
	DATAINRF_DTC datetime2(7) NULL,
	STIMA____SNG bit NULL,
	NOMEGRUP_TXG varchar(255) NULL,
	CODICIVA_TXG varchar(255) NULL
)
GO
CREATE TABLE MDL_COM_CVAT (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDCVAR___UID uniqueidentifier NULL,
	QTASCATT_ING bigint NULL,
	QTAMINIM_ING bigint NULL,
	CODICE___TXC varchar(50) NULL,
	IMPORARI_IMP decimal(15,2) NULL,
	IMPBASE__IMP decimal(15,2) NULL
)
GO
CREATE TABLE MDL_COM_CVER (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDCVAT___UID uniqueidentifier NULL,
	IDEVER___UID uniqueidentifier NULL,
	INDICE___ING bigint NULL
)
GO
CREATE TABLE MDL_COM_CVES (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDCVAT___UID uniqueidentifier NULL,
	IDESIT___UID uniqueidentifier NULL,
	INDICE___ING bigint NULL
)
GO
CREATE TABLE MDL_COM_CVLI (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDCVAT___UID uniqueidentifier NULL,
	IDLINT___UID uniqueidentifier NULL,
	INDICE___ING bigint NULL
)
GO
CREATE TABLE MDL_COM_ESIT (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	ATTIVO___SNG bit NULL,
	CODICE___TXC varchar(50) NULL,
	DESCRIZ__TXC varchar(900) NULL,
	NOME_____TXG varchar(255) NULL
)
GO
CREATE TABLE MDL_COM_LINT (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	ATTIVO___SNG bit NULL,
	CODICE___TXC varchar(50) NULL,
	NOME_____TXG varchar(255) NULL,
	DESCRIZ__TXC varchar(900) NULL,
	MINPRCAR_ING bigint NULL,
	MINCHIUS_ING bigint NULL,
	FSORALUN_TXG varchar(255) NULL,
	FSORAMAR_TXG varchar(255) NULL,
	FSORAMER_TXG varchar(255) NULL,
	FSORAGIO_TXG varchar(255) NULL,
	FSORAVEN_TXG varchar(255) NULL,
	FSORASAB_TXG varchar(255) NULL,
	FSORADOM_TXG varchar(255) NULL,
	FSORAFES_TXG varchar(255) NULL
)
GO
CREATE TABLE MDL_COM_MERC (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	REGDATE__DTR datetime2(7) NULL,
	NOME_____TXG varchar(255) NULL,
	CODICE___TXC varchar(5) NULL
)
GO
CREATE TABLE MDL_COM_OFAG (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDOFAS___UID uniqueidentifier NULL,
	TIPO_____TXC varchar(3) NULL,
	TESTO____TXX varchar(max) NULL,
	PESOSAL__ALI decimal(6,2) NULL,
	EROGZMIN_ING bigint NULL,
	DATA_____DTC datetime2(7) NULL
)
GO
CREATE TABLE MDL_COM_OFAR (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDOFAS___UID uniqueidentifier NULL,
	IDCONT___UID uniqueidentifier NULL
)
GO
CREATE TABLE MDL_COM_OFAS (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDCORD___UID uniqueidentifier NULL,
	CODICE___TXC varchar(50) NULL,
	NOME_____TXG varchar(255) NULL,
	DESCRIZ__TXX varchar(max) NULL,
	DURATMIN_ING bigint NULL,
	DATAINIZ_DTC datetime2(7) NULL,
	DATAFINE_DTC datetime2(7) NULL,
	DATASCAD_DTC datetime2(7) NULL,
	RICHCOLL_SNG bit NULL,
	VALORE___IMP decimal(15,2) NULL,
	ERLAVNUM_ING bigint NULL,
	ERLAVPER_ALI decimal(6,2) NULL,
	SALPERC__ALI decimal(6,2) NULL,
	DTBOZZA__DTR datetime2(7) NULL,
	DTAPPROV_DTC datetime2(7) NULL,
	DTLAVORZ_DTC datetime2(7) NULL,
	DTANNULL_DTC datetime2(7) NULL,
	DTCOMPL__DTC datetime2(7) NULL,
	NUMADDET_ING bigint NULL
)
GO
CREATE TABLE MDL_COM_OFDP (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDOFASFG_UID uniqueidentifier NULL,
	IDOFASPD_UID uniqueidentifier NULL,
	EREDANNU_SNG bit NULL,
	INIZFDIP_SNG bit NULL
)
GO
CREATE TABLE MDL_COM_OFFR (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	COMMESID_UID uniqueidentifier NULL,
	CODICE___TXC varchar(50) NULL,
	OGGETTO__TXG varchar(255) NULL,
	REGDATA__DTR datetime2(7) NULL,
	NUMERO___ING bigint NULL,
	DTTRATTA_DTC datetime2(7) NULL,
	DTACCETT_DTC datetime2(7) NULL,
	DTCHIRIF_DTC datetime2(7) NULL,
	DTCHISCA_DTC datetime2(7) NULL,
	DTANNULL_DTC datetime2(7) NULL
)
GO
CREATE TABLE MDL_COM_OFMO (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	NOME_____TXG varchar(255) NULL,
	DEFAULT__SNG bit NULL,
	ATTIVO___SNG bit NULL,
	IDFILE___FLG uniqueidentifier NULL
)
GO
CREATE TABLE MDL_COM_OFRG (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDOFRV___UID uniqueidentifier NULL,
	CODICE___TXC varchar(50) NULL,
	TITOLO___TXG varchar(255) NULL,
	DESCRIZ__TXX varchar(max) NULL,
	NUMERO___ING bigint NULL,
	QUANTITA_NMC decimal(15,2) NULL
)
GO
CREATE TABLE MDL_COM_OFRP (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDOFRV___UID uniqueidentifier NULL,
	IDTPAG___UID uniqueidentifier NULL,
	MODFATT__TXC varchar(1) NULL,
	PERMESI__ING bigint NULL,
	POSTICIP_SNG bit NULL,
	SALDESCR_TXG varchar(255) NULL,
	IMPORTO__IMP decimal(15,2) NULL
)
GO
CREATE TABLE MDL_COM_OFRV (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	OFFERTID_UID uniqueidentifier NULL,
	IDPROT___UID uniqueidentifier NULL,
	IDPROTUS_UID uniqueidentifier NULL,
	IDPROTRC_UID uniqueidentifier NULL,
	IDPROTRF_UID uniqueidentifier NULL,
	PDFFILID_FLG uniqueidentifier NULL,
	DATA_____DTC datetime2(7) NULL,
	NUMERO___ING bigint NULL,
	DOCFILID_FLG uniqueidentifier NULL,
	ATTIVA___SNG bit NULL,
	DATASCAD_DTC datetime2(7) NULL,
	DTINIDEC_DTC datetime2(7) NULL,
	DTFINDEC_DTC datetime2(7) NULL,
	DTBOZZA__DTR datetime2(7) NULL,
	DTINVIO__DTC datetime2(7) NULL,
	DTACCETT_DTC datetime2(7) NULL,
	DTSCADUT_DTC datetime2(7) NULL,
	DTRIFIUT_DTC datetime2(7) NULL,
	DTANNULL_DTC datetime2(7) NULL,
	IMPSTIMA_IMP decimal(15,2) NULL,
	IMPORDIN_IMP decimal(15,2) NULL
)
GO
CREATE TABLE MDL_COM_ORGP (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDOFRG___UID uniqueidentifier NULL,
	IDPACK___UID uniqueidentifier NULL,
	QUANTITA_NMC decimal(15,2) NULL
)
GO
CREATE TABLE MDL_COM_ORPA (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDORGP___UID uniqueidentifier NULL,
	IDCART___UID uniqueidentifier NULL,
	IDORPARF_UID uniqueidentifier NULL,
	CODALTER_TXC varchar(50) NULL,
	CODOPZ___TXC varchar(50) NULL,
	CODOPZNL_TXC varchar(255) NULL,
	QUANTITA_NMC decimal(15,2) NULL
)
GO
CREATE TABLE MDL_COM_ORPS (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDSERV___UID uniqueidentifier NULL,
	IDORGP___UID uniqueidentifier NULL,
	IDORPSRF_UID uniqueidentifier NULL,
	CODALTER_TXC varchar(50) NULL,
	CODOPZ___TXC varchar(50) NULL,
	CODOPZNL_TXC varchar(255) NULL,
	QUANTITA_NMC decimal(15,2) NULL
)
GO
CREATE TABLE MDL_COM_PACA (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDPACK___UID uniqueidentifier NULL,
	IDCART___UID uniqueidentifier NULL,
	CODALTER_TXC varchar(50) NULL,
	CODOPZ___TXC varchar(50) NULL,
	CODOPZNL_TXC varchar(255) NULL,
	PREALTER_SNG bit NULL,
	QUANTITA_NMC decimal(15,2) NULL
)
GO
CREATE TABLE MDL_COM_PACK (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	DESCRIZ__TXX varchar(max) NULL,
	CODICE___TXC varchar(50) NULL,
	NOME_____TXG varchar(255) NULL
)
GO
CREATE TABLE MDL_COM_PASE (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDPACK___UID uniqueidentifier NULL,
	IDSERV___UID uniqueidentifier NULL,
	CODALTER_TXC varchar(50) NULL,
	CODOPZ___TXC varchar(50) NULL,
	CODOPZNL_TXC varchar(255) NULL,
	PREALTER_SNG bit NULL,
	QUANTITA_NMC decimal(15,2) NULL
)
GO
CREATE TABLE MDL_COM_PLAL (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDPLIN___UID uniqueidentifier NULL,
	IDFPTR___UID uniqueidentifier NULL,
	DESCRIZ__TXG varchar(255) NULL
)
GO
CREATE TABLE MDL_COM_PLIN (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDPRDR___UID uniqueidentifier NULL,
	CODICE___TXC varchar(50) NULL,
	NOME_____TXG varchar(255) NULL
)
GO
CREATE TABLE MDL_COM_PRAL (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDPRDR___UID uniqueidentifier NULL,
	IDFPTR___UID uniqueidentifier NULL,
	DESCRIZ__TXG varchar(255) NULL
)
GO
CREATE TABLE MDL_COM_PRDR (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDCONT___UID uniqueidentifier NULL,
	CODMAN___TXC varchar(50) NULL,
	CODAUT___ING bigint NULL,
	ATTIVO___SNG bit NULL
)
GO
CREATE TABLE MDL_COM_PSAL (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDFPTR___UID uniqueidentifier NULL,
	IDPSER___UID uniqueidentifier NULL,
	DESCRIZ__TXG varchar(255) NULL
)
GO
CREATE TABLE MDL_COM_PSER (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDPLIN___UID uniqueidentifier NULL,
	NOME_____TXG varchar(255) NULL,
	CODICE___TXC varchar(50) NULL
)
GO
CREATE TABLE MDL_COM_PTAR (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	CONDIZIO_NOT varchar(8000) NULL,
	NOME_____TXG varchar(255) NULL
)
GO
CREATE TABLE MDL_COM_SCAT (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDCATE___UID uniqueidentifier NULL,
	CODICE___TXC varchar(50) NULL,
	NOME_____TXG varchar(255) NULL
)
GO
CREATE TABLE MDL_COM_SEFO (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDFORN___UID uniqueidentifier NULL,
	IDSERV___UID uniqueidentifier NULL,
	DATA_____DTC datetime2(7) NULL,
	PREZZO___IMP decimal(15,2) NULL
)
GO
CREATE TABLE MDL_COM_SERV (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDUNMI___UID uniqueidentifier NULL,
	CODICE___TXC varchar(50) NULL,
	NOME_____TXG varchar(255) NULL,
	PREZZOST_IMP decimal(15,2) NULL
)
GO
CREATE TABLE MDL_COM_TFIX (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	CREAZREC_DTR datetime2(7) NULL,
	NOME_____TXG varchar(255) NULL,
	INTERMEN_ING bigint NULL
)
GO
CREATE TABLE MDL_COM_UNMI (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	REGDATA__DTR datetime2(7) NULL,
	NOME_____TXG varchar(255) NULL
)
GO
CREATE TABLE MDL_COM_UTEN (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDMERCAT_UID uniqueidentifier NULL,
	REGDATE__DTR datetime2(7) NULL,
	SCONTO___ALI decimal(6,2) NULL,
	NOME_____TXG varchar(255) NULL,
	TERMS____TXX varchar(max) NULL
)
GO
