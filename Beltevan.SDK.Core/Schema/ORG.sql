-- Generated from the entities' TableBinding/FieldBinding/FieldRule attributes (types as the platform's TypeManager maps them).
CREATE TABLE MDL_ORG_COFU (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDCOMM___UID uniqueidentifier NULL,
	IDFUNZ___UID uniqueidentifier NULL,
	RAPPRLIM_ING bigint NULL,
	RAPPRWAR_ING bigint NULL
)
GO
CREATE TABLE MDL_ORG_COMM (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDORGANO_UID uniqueidentifier NULL,
	IDINFO___UID uniqueidentifier NULL,
	IDCOMMIS_UID uniqueidentifier NULL,
	POSIZION_ING bigint NULL,
	NOME_____TXG varchar(255) NULL,
	PUBBLICO_SNG bit NULL,
	CODICE___TXG varchar(255) NULL,
	VERBAPER_TXX varchar(max) NULL,
	VERBCHIU_TXX varchar(max) NULL,
	VERODGVT_TXX varchar(max) NULL,
	VERODGNV_TXX varchar(max) NULL,
	RAPPRWAR_ING bigint NULL,
	RAPPRLIM_ING bigint NULL,
	RICHCOMP_SNG bit NULL,
	REQUICOM_TXX varchar(max) NULL,
	SELCOMOP_SNG bit NULL,
	AVVSELCM_TXX varchar(max) NULL,
	RIMCOMOP_SNG bit NULL,
	RIMCOMDL_SNG bit NULL,
	RIMDELOP_SNG bit NULL,
	CONGESCM_SNG bit NULL,
	CRMCOND__SQL varchar(max) NULL,
	CRMLOANA_SNG bit NULL,
	TESTCONV_TXX varchar(max) NULL,
	IDMODCON_UID uniqueidentifier NULL,
	URLCHKIN_TXG varchar(255) NULL,
	TESTDELE_TXX varchar(max) NULL,
	CONVOCC__EML varchar(254) NULL,
	IDLOGOSR_UID uniqueidentifier NULL,
	EXTGHOLD_SNG bit NULL
)
GO
CREATE TABLE MDL_ORG_COMP (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDCOMMIS_UID uniqueidentifier NULL,
	IDRAPPER_UID uniqueidentifier NULL,
	IDFUNZ___UID uniqueidentifier NULL,
	IDCONPER_UID uniqueidentifier NULL,
	IDCONTDL_UID uniqueidentifier NULL,
	POSIZION_ING bigint NULL,
	MOROVOTI_SNG bit NULL,
	VOTI_____NMC decimal(15,3) NULL
)
GO
CREATE TABLE MDL_ORG_FUNZ (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDFUNZ___UID uniqueidentifier NULL,
	IDINFO___UID uniqueidentifier NULL,
	IDORGANO_UID uniqueidentifier NULL,
	RAMO_____SNG bit NULL,
	PUBBLICO_SNG bit NULL,
	CODICE___TXG varchar(255) NULL,
	PLURNOME_TXG varchar(255) NULL,
	PERCORSO_TXG varchar(255) NULL,
	POSIZION_ING bigint NULL,
	FOGLIA___SNG bit NULL,
	LIVELLO__ING bigint NULL,
	MAXCOMFN_ING bigint NULL,
	NOME_____TXG varchar(255) NULL
)
GO
CREATE TABLE MDL_ORG_MCVZ (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDCOMM___UID uniqueidentifier NULL,
	NUMERO___ING bigint NULL,
	STRAORD__SNG bit NULL,
	GGPREAVV_ING bigint NULL,
	OREDACPR_ING bigint NULL,
	SGLVOTI__ALI decimal(6,2) NULL,
	SGLANDOR_TXC varchar(1) NULL,
	SGLAVDR__ALI decimal(6,2) NULL,
	SGLAVDAM_TXC varchar(1) NULL,
	SGLVOTAM_TXC varchar(1) NULL
)
GO
CREATE TABLE MDL_ORG_ORGN (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDINFO___UID uniqueidentifier NULL,
	IDCLAORG_UID uniqueidentifier NULL,
	NOME_____TXG varchar(255) NULL,
	PLURNOME_TXG varchar(255) NULL,
	PUBBLICO_SNG bit NULL,
	CODICE___TXG varchar(255) NULL
)
GO
CREATE TABLE MDL_ORG_PODG (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDRIUN___UID uniqueidentifier NULL,
	NUMERO___ING bigint NULL,
	OGGETTO__TXC varchar(1000) NULL,
	DTINIVOT_DTC datetime2(7) NULL,
	DTFINDIS_DTC datetime2(7) NULL
)
GO
CREATE TABLE MDL_ORG_PSCL (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDPODG___UID uniqueidentifier NULL,
	NUMERO___ING bigint NULL,
	NOME_____TXC varchar(50) NULL,
	TITOLO___TXC varchar(1000) NULL,
	DESCRIZ__TXX varchar(max) NULL
)
GO
CREATE TABLE MDL_ORG_RCON (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDRIUN___UID uniqueidentifier NULL,
	IDCONT___UID uniqueidentifier NULL,
	VOTI_____NMC decimal(15,3) NULL,
	VOTIMORO_NMC decimal(16,3) NULL,
	PRESIDEN_SNG bit NULL,
	SEGRETAR_SNG bit NULL,
	IDDOCCON_UID uniqueidentifier NULL
)
GO
CREATE TABLE MDL_ORG_RCPR (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDRCON___UID uniqueidentifier NULL,
	DATAENTR_DTC datetime2(7) NULL,
	DATAUSCI_DTC datetime2(7) NULL,
	IDCONTDE_UID uniqueidentifier NULL,
	NOME_____NOM varchar(50) NULL,
	COGNOME__COG varchar(50) NULL,
	IDFPTR___UID uniqueidentifier NULL,
	DELEMAIL_EML varchar(254) NULL
)
GO
CREATE TABLE MDL_ORG_RCPV (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDRCPR___UID uniqueidentifier NULL,
	IDPSCL___UID uniqueidentifier NULL,
	IDVTZN___UID uniqueidentifier NULL,
	ASTENUTO_SNG bit NULL
)
GO
CREATE TABLE MDL_ORG_RCVZ (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDRIUN___UID uniqueidentifier NULL,
	IDAPPU___UID uniqueidentifier NULL,
	GGPREAVV_ING bigint NULL,
	NUMERO___ING bigint NULL,
	OREDACPR_ING bigint NULL,
	SGLANDOR_TXC varchar(1) NULL,
	SGLAVDAM_TXC varchar(1) NULL,
	SGLAVDR__ALI decimal(6,2) NULL,
	SGLVOTAM_TXC varchar(1) NULL,
	SGLVOTI__ALI decimal(6,2) NULL
)
GO
CREATE TABLE MDL_ORG_RDEL (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDRIUN___UID uniqueidentifier NULL,
	IDDOCUM__UID uniqueidentifier NULL,
	IDRCONDN_UID uniqueidentifier NULL,
	IDRCONDT_UID uniqueidentifier NULL,
	VOTI_____NMC decimal(15,3) NULL,
	DTRITIRO_DTC datetime2(7) NULL
)
GO
CREATE TABLE MDL_ORG_RIUC (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDCONT___UID uniqueidentifier NULL,
	IDRIUN___UID uniqueidentifier NULL,
	RUOLO____TXC varchar(4) NULL
)
GO
CREATE TABLE MDL_ORG_RIUN (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDCOMM___UID uniqueidentifier NULL,
	IDRCVZ___UID uniqueidentifier NULL,
	DATAINIZ_DTC datetime2(7) NULL,
	STRAORD__SNG bit NULL,
	DATAFINE_DTC datetime2(7) NULL,
	NUMAVDIR_NMC decimal(15,3) NULL,
	NAVDIRDL_NMC decimal(15,3) NULL,
	NUMVOTI__NMC decimal(15,3) NULL,
	NVOTIDL__NMC decimal(15,3) NULL,
	APPRAVDR_NMC decimal(15,3) NULL,
	APAVDRDL_NMC decimal(15,3) NULL,
	APVOTIDL_NMC decimal(15,3) NULL,
	APPRVOTI_NMC decimal(15,3) NULL,
	VERBREAD_TXX varchar(max) NULL,
	VERBMOD__TXX varchar(max) NULL,
	VOTIMORO_NMC decimal(16,3) NULL,
	IDRAPPPR_UID uniqueidentifier NULL,
	IDVERBCO_UID uniqueidentifier NULL
)
GO
CREATE TABLE MDL_ORG_RUCO (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDCOMM___UID uniqueidentifier NULL,
	IDRUOL___UID uniqueidentifier NULL
)
GO
CREATE TABLE MDL_ORG_RUFU (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDRUCO___UID uniqueidentifier NULL,
	IDFUNZ___UID uniqueidentifier NULL
)
GO
CREATE TABLE MDL_ORG_TCAZ (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDCOMM___UID uniqueidentifier NULL,
	IDTCON___UID uniqueidentifier NULL,
	MITTENTE_EML varchar(254) NULL
)
GO
CREATE TABLE MDL_ORG_TCPE (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDCOMM___UID uniqueidentifier NULL,
	IDTCON___UID uniqueidentifier NULL,
	MITTENTE_EML varchar(254) NULL
)
GO
CREATE TABLE MDL_ORG_VTSC (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDVTZN___UID uniqueidentifier NULL,
	IDPSCL___UID uniqueidentifier NULL,
	NVOTANTI_NMC decimal(15,3) NULL,
	NVOTI____NMC decimal(15,3) NULL
)
GO
CREATE TABLE MDL_ORG_VTZN (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDPODG___UID uniqueidentifier NULL,
	IDPSCL___UID uniqueidentifier NULL,
	IDREPORT_UID uniqueidentifier NULL,
	DATAINIZ_DTC datetime2(7) NULL,
	DATAFINE_DTC datetime2(7) NULL,
	VALIDA___SNG bit NULL,
	NOMOTIV__TXX varchar(max) NULL,
	SIMOTIV__TXX varchar(max) NULL,
	NASTENUT_NMC decimal(15,3) NULL,
	NASTVOTI_NMC decimal(15,3) NULL,
	NPRESENT_NMC decimal(15,3) NULL,
	NPRESEDL_NMC decimal(15,3) NULL,
	NPREVOTI_NMC decimal(15,3) NULL,
	NPRVOTDL_NMC decimal(15,3) NULL,
	NVOTANTI_NMC decimal(15,3) NULL,
	NVOTANDL_NMC decimal(15,3) NULL,
	NVOTI____NMC decimal(15,3) NULL,
	NVOTIDL__NMC decimal(15,3) NULL,
	TIPOVOT__TXC varchar(1) NULL
)
GO
