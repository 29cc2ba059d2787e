-- Generated from the entities' TableBinding/FieldBinding/FieldRule attributes (types as the platform's TypeManager maps them).
CREATE TABLE MDL_ACQ_ALCN (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDFPTR___UID uniqueidentifier NULL,
	IDCNTR___UID uniqueidentifier NULL,
	TIPO_____TXC varchar(1) NULL,
	NOME_____TXG varchar(255) NULL,
	NUMERO___ING bigint NULL
)
GO
CREATE TABLE MDL_ACQ_CLUO (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	ATTIVO___SNG bit NULL,
	NOME_____TXG varchar(255) NULL,
	PREDEFIN_SNG bit NULL
)
GO
CREATE TABLE MDL_ACQ_CNAR (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDCNTR___UID uniqueidentifier NULL,
	IDAREA___UID uniqueidentifier NULL
)
GO
CREATE TABLE MDL_ACQ_CNTR (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDFORN___UID uniqueidentifier NULL,
	IDDOCUM__UID uniqueidentifier NULL,
	IDCNTRAQ_UID uniqueidentifier NULL,
	IDCNTRCN_UID uniqueidentifier NULL,
	IDUSRICH_UID uniqueidentifier NULL,
	DATAINIZ_DTC datetime2(7) NULL,
	DATAFINE_DTC datetime2(7) NULL,
	NOME_____TXG varchar(255) NULL,
	GGRECESS_ING bigint NULL,
	GGDISDET_ING bigint NULL,
	GGALDISD_ING bigint NULL,
	TIPO_____TXC varchar(2) NULL,
	DTBOZZA__DTR datetime2(7) NULL,
	DTAPPRO__DTC datetime2(7) NULL,
	DTARCH___DTC datetime2(7) NULL,
	DATERMAD_DTG date NULL,
	RINNAUTO_SNG bit NULL,
	CODISDET_TXC varchar(100) NULL,
	NOTE_____TXX varchar(max) NULL,
	GGALSCAD_ING bigint NULL,
	DTDISDET_DTG date NULL,
	GGALRECE_ING bigint NULL,
	DURINNOV_ING bigint NULL,
	UMRINNOV_TXC varchar(255) NULL,
	RIFINT___TXG varchar(255) NULL,
	NUMERO___ING bigint NULL,
	RISERVAT_SNG bit NULL,
	IMPORTO__IMP decimal(15,2) NULL
)
GO
CREATE TABLE MDL_ACQ_GIPR (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	CODICE___TXG varchar(255) NULL,
	NOME_____TXG varchar(255) NULL,
	ATTIVO___SNG bit NULL
)
GO
CREATE TABLE MDL_ACQ_MISS (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDVALUAN_UID uniqueidentifier NULL,
	IDRESPON_UID uniqueidentifier NULL,
	IDNAZION_UID uniqueidentifier NULL,
	OGGETTO__TXG varchar(255) NULL,
	MOTIVO___TXX varchar(max) NULL,
	LUOGO____TXG varchar(255) NULL,
	DATAINIZ_DTC datetime2(7) NULL,
	DATAFINE_DTC datetime2(7) NULL,
	NUMEROGG_ING bigint NULL,
	RCANTCON_SNG bit NULL,
	ANTICIPO_IMP decimal(15,2) NULL,
	TRASPAND_TXG varchar(255) NULL,
	TRASPRIT_TXG varchar(255) NULL,
	NOTE_____TXX varchar(max) NULL,
	SUGALLOG_TXX varchar(max) NULL,
	BUDGSTIM_IMP decimal(15,2) NULL,
	OUTBUDG__SNG bit NULL,
	NUMERO___ING bigint NULL,
	CAMBEURO_NMC decimal(18,5) NULL,
	DTRICH___DTC datetime2(7) NULL,
	DTLAVOR__DTC datetime2(7) NULL,
	DTAPPROV_DTC datetime2(7) NULL,
	DTANNULL_DTC datetime2(7) NULL,
	RICASSIC_SNG bit NULL,
	PANDORAR_TXC varchar(50) NULL,
	PRITORAR_TXC varchar(50) NULL,
	DTRIFIUT_DTC datetime2(7) NULL,
	DTBOZZA__DTC datetime2(7) NULL,
	DTCOMPL__DTC datetime2(7) NULL,
	IDGIPR___UID uniqueidentifier NULL,
	ALLOGGIO_SNG bit NULL,
	CITTAPAR_TXG varchar(255) NULL,
	CITTAARR_TXG varchar(255) NULL,
	CITTRPAR_TXG varchar(255) NULL,
	CITTRARR_TXG varchar(255) NULL,
	SERVRICH_TXX varchar(max) NULL
)
GO
CREATE TABLE MDL_ACQ_NTSP (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDMISS___UID uniqueidentifier NULL,
	IDREPORT_UID uniqueidentifier NULL,
	IDUSERRC_UID uniqueidentifier NULL,
	DATA_____DTC datetime2(7) NULL,
	IMPTOTAL_IMP decimal(15,2) NULL,
	NUMERO___ING bigint NULL,
	DTRICH___DTC datetime2(7) NULL,
	DTLAVOR__DTC datetime2(7) NULL,
	DTAPPROV_DTC datetime2(7) NULL,
	DTANNULL_DTC datetime2(7) NULL,
	DTRIFIUT_DTC datetime2(7) NULL,
	IMPAPPR__IMP decimal(15,2) NULL,
	DTBOZZA__DTC datetime2(7) NULL,
	DTCOMPL__DTC datetime2(7) NULL,
	IMPRIMB__IMP decimal(15,2) NULL,
	IMPRESAN_IMP decimal(15,2) NULL
)
GO
CREATE TABLE MDL_ACQ_NTVC (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDNTSP___UID uniqueidentifier NULL,
	IDTPSP___UID uniqueidentifier NULL,
	IDVALU___UID uniqueidentifier NULL,
	IMPEURO__IMP decimal(15,2) NULL,
	IMPVALE__IMP decimal(15,2) NULL,
	NUMPERS__ING bigint NULL,
	NOTE_____TXX varchar(max) NULL,
	IMPRETT__IMP decimal(15,2) NULL,
	IMPMASS__IMP decimal(15,2) NULL,
	DESCPERS_TXX varchar(max) NULL,
	DTRICH___DTC datetime2(7) NULL,
	DTAPPROV_DTC datetime2(7) NULL,
	DTANNULL_DTC datetime2(7) NULL,
	DTRIFIUT_DTC datetime2(7) NULL,
	DTBOZZA__DTC datetime2(7) NULL,
	CAMBEURO_NMC decimal(18,5) NULL
)
GO
CREATE TABLE MDL_ACQ_OPAG (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDTPAG___UID uniqueidentifier NULL,
	IDORDN___UID uniqueidentifier NULL,
	IDPREVRF_UID uniqueidentifier NULL,
	IDOSAL___UID uniqueidentifier NULL,
	MODFATT__TXC varchar(1) NULL,
	POSTICIP_SNG bit NULL,
	PERMESI__ING bigint NULL,
	SALDESCR_TXG varchar(255) NULL,
	CODICIVA_TXG varchar(255) NULL,
	DESCRIVA_TXG varchar(255) NULL,
	COMPLET__SNG bit NULL,
	PREVIS___SNG bit NULL,
	DTINIRIF_DTC datetime2(7) NULL,
	DTFINRIF_DTC datetime2(7) NULL,
	DTPAGAM__DTC datetime2(7) NULL,
	IMPORTO__IMP decimal(15,2) NULL,
	IVATOTAL_IMP decimal(15,2) NULL,
	RATEOIVA_ALI decimal(6,2) NULL,
	IMPNETTO_IMP decimal(15,2) NULL
)
GO
CREATE TABLE MDL_ACQ_ORCT (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDORDN___UID uniqueidentifier NULL,
	IDCNTRIC_UID uniqueidentifier NULL
)
GO
CREATE TABLE MDL_ACQ_ORDN (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDFORN___UID uniqueidentifier NULL,
	IDCOMM___UID uniqueidentifier NULL,
	IDCNTRCN_UID uniqueidentifier NULL,
	NUMERO___ING bigint NULL,
	NUMINPDA_TXC varchar(50) NULL,
	DATAEMIS_DTC datetime2(7) NULL,
	DATADECO_DTC datetime2(7) NULL,
	RIFERIM__TXC varchar(50) NULL,
	OGGETTO__TXG varchar(255) NULL,
	IMPORTO__IMP decimal(15,2) NULL,
	IMPNETTO_IMP decimal(15,2) NULL,
	IMPIVA___IMP decimal(15,2) NULL,
	DIFFIVA__IMP decimal(15,2) NULL
)
GO
CREATE TABLE MDL_ACQ_ORRG (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDORDN___UID uniqueidentifier NULL,
	IDPRRG___UID uniqueidentifier NULL,
	DESCRIZ__TXX varchar(max) NULL,
	CODICE___TXC varchar(50) NULL,
	IMPUNIT__IMP decimal(18,5) NULL,
	QUANTITA_NMC decimal(15,2) NULL,
	IMPTOTAL_IMP decimal(15,2) NULL,
	CODICIVA_TXG varchar(255) NULL,
	DESCRIVA_TXG varchar(255) NULL,
	IVATOTAL_IMP decimal(15,2) NULL,
	RATEOIVA_ALI decimal(6,2) NULL
)
GO
CREATE TABLE MDL_ACQ_OSAL (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDORDN___UID uniqueidentifier NULL,
	DESCRIZ__TXX varchar(max) NULL,
	DTSTIMA__DTC datetime2(7) NULL,
	DTEFFETT_DTC datetime2(7) NULL
)
GO
CREATE TABLE MDL_ACQ_PPAG (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IMPORTO__IMP decimal(15,2) NULL,
	IDTPAG___UID uniqueidentifier NULL,
	IDPREV___UID uniqueidentifier NULL,
	IDPSAL___UID uniqueidentifier NULL,
	MODFATT__TXC varchar(1) NULL,
	PERMESI__ING bigint NULL,
	POSTICIP_SNG bit NULL,
	SALDESCR_TXG varchar(255) NULL,
	IMPNETTO_IMP decimal(15,2) NULL,
	IVATOTAL_IMP decimal(15,2) NULL,
	RATEOIVA_ALI decimal(6,2) NULL,
	CODICIVA_TXG varchar(255) NULL,
	DESCRIVA_TXG varchar(255) NULL,
	DTFINRIF_DTC datetime2(7) NULL,
	DTINIRIF_DTC datetime2(7) NULL,
	DTPAGAM__DTC datetime2(7) NULL,
	PREVIS___SNG bit NULL
)
GO
CREATE TABLE MDL_ACQ_PREV (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDRDAC___UID uniqueidentifier NULL,
	IDPROT___UID uniqueidentifier NULL,
	IDFORN___UID uniqueidentifier NULL,
	IDCNTR___UID uniqueidentifier NULL,
	NUMERO___TXC varchar(50) NULL,
	DATA_____DTC datetime2(7) NULL,
	DESCRIZ__TXX varchar(max) NULL,
	DATAFVAL_DTC datetime2(7) NULL,
	FORNOPRE_SNG bit NULL,
	FORNDESC_TXX varchar(max) NULL,
	IMPTOTAL_IMP decimal(15,2) NULL,
	IMPORDIN_IMP decimal(15,2) NULL,
	IMPNETTO_IMP decimal(15,2) NULL,
	IMPIVA___IMP decimal(15,2) NULL,
	DIFFIVA__IMP decimal(15,2) NULL
)
GO
CREATE TABLE MDL_ACQ_PRRG (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDPREV___UID uniqueidentifier NULL,
	DESCRIZ__TXX varchar(max) NULL,
	CODICE___TXC varchar(50) NULL,
	IMPTOTAL_IMP decimal(15,2) NULL,
	IMPUNIT__IMP decimal(18,5) NULL,
	QUANTITA_NMC decimal(15,2) NULL,
	CODICIVA_TXG varchar(255) NULL,
	DESCRIVA_TXG varchar(255) NULL,
	IVATOTAL_IMP decimal(15,2) NULL,
	RATEOIVA_ALI decimal(6,2) NULL
)
GO
CREATE TABLE MDL_ACQ_PSAL (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDPREV___UID uniqueidentifier NULL,
	DESCRIZ__TXX varchar(max) NULL,
	DTEFFETT_DTC datetime2(7) NULL,
	DTSTIMA__DTC datetime2(7) NULL
)
GO
CREATE TABLE MDL_ACQ_RDAC (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDAREA___UID uniqueidentifier NULL,
	IDCOMM___UID uniqueidentifier NULL,
	IDORDN___UID uniqueidentifier NULL,
	IDCLUO___UID uniqueidentifier NULL,
	RIFERIM__TXC varchar(50) NULL,
	NUMERO___ING bigint NULL,
	DESCRIZ__TXX varchar(max) NULL,
	OGGETTO__TXG varchar(255) NULL,
	IMPSTIM__IMP decimal(15,2) NULL,
	OUTBUDG__SNG bit NULL,
	RICHPREV_SNG bit NULL,
	CONSDATA_DTC datetime2(7) NULL,
	CONSLUOG_TXX varchar(max) NULL,
	CONSDTFN_DTC datetime2(7) NULL,
	DTNODETE_SNG bit NULL,
	FORNDESC_TXX varchar(max) NULL,
	NUMINPDA_TXC varchar(50) NULL,
	NONCONF__TXX varchar(max) NULL,
	IMPPRAPP_IMP decimal(15,2) NULL,
	IMPPRORD_IMP decimal(15,2) NULL
)
GO
CREATE TABLE MDL_ACQ_RDCC (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDCNCO___UID uniqueidentifier NULL,
	IDEPER___UID uniqueidentifier NULL,
	IDCVOC___UID uniqueidentifier NULL,
	IDDOCAPP_UID uniqueidentifier NULL,
	IDRECO___UID uniqueidentifier NULL,
	IMPORTO__IMP decimal(15,2) NULL,
	AUTCCNEG_SNG bit NULL,
	QUOTA____ALI decimal(6,2) NULL,
	FRAZNUM__ING bigint NULL,
	FRAZDEN__ING bigint NULL,
	ARROTOND_IMP decimal(15,2) NULL
)
GO
CREATE TABLE MDL_ACQ_RDFC (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDRDAC___UID uniqueidentifier NULL,
	IDFORN___UID uniqueidentifier NULL
)
GO
CREATE TABLE MDL_ACQ_RIMB (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDRRIM___UID uniqueidentifier NULL,
	IDNTSP___UID uniqueidentifier NULL
)
GO
CREATE TABLE MDL_ACQ_RRIM (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDDOCXLS_UID uniqueidentifier NULL,
	DTINIRIF_DTC datetime2(7) NULL,
	DTFINRIF_DTC datetime2(7) NULL,
	DTBOZZA__DTR datetime2(7) NULL,
	DTCOMPL__DTC datetime2(7) NULL
)
GO
CREATE TABLE MDL_ACQ_TMTR (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	NOME_____TXC varchar(25) NULL,
	CODICE___TXG varchar(255) NULL,
	ATTIVO___SNG bit NULL
)
GO
CREATE TABLE MDL_ACQ_TPSP (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	CODICE___TXC varchar(50) NULL,
	NOME_____TXG varchar(255) NULL,
	MAXGENER_IMP decimal(15,2) NULL,
	MAXPROCP_IMP decimal(15,2) NULL
)
GO
