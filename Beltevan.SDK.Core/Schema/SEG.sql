-- Generated from the entities' TableBinding/FieldBinding/FieldRule attributes (types as the platform's TypeManager maps them).
CREATE TABLE MDL_SEG_CNGR (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	GRUPID___UID uniqueidentifier NULL,
	CONTID___UID uniqueidentifier NULL
)
GO
CREATE TABLE MDL_SEG_CONT (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	AZCOMUNE_CIT varchar(50) NULL,
	INDIR1___IND varchar(255) NULL,
	CITTA1___CIT varchar(50) NULL,
	CAP1_____CAP char(5) NULL,
	NAZIONE1_NZE varchar(50) NULL,
	INDIR2___IND varchar(255) NULL,
	CITTA2___CIT varchar(50) NULL,
	CAP2_____CAP char(5) NULL,
	NAZIONE2_NZE varchar(50) NULL,
	PROV1____UID uniqueidentifier NULL,
	PROV2____UID uniqueidentifier NULL,
	EMAIL1___EML varchar(254) NULL,
	EMAIL2___EML varchar(254) NULL,
	EMAIL3___EML varchar(254) NULL,
	PEC______EML varchar(254) NULL,
	TELEF1___TEL varchar(50) NULL,
	TELEF2___TEL varchar(50) NULL,
	TELEF3___TEL varchar(50) NULL,
	MOBILE1__CEL varchar(50) NULL,
	MOBILE2__CEL varchar(50) NULL,
	FAX1_____FAX varchar(50) NULL,
	FAX2_____FAX varchar(50) NULL,
	WEB1_____TXG varchar(255) NULL,
	WEB2_____TXG varchar(255) NULL,
	IDREGP___UID uniqueidentifier NULL,
	IBAN1____IBA char(34) NULL,
	DATOBLIO_DTC datetime2(7) NULL,
	FORMASOC_TXG varchar(255) NULL,
	AZNDNOME_DNM varchar(255) NULL,
	PERSSESS_SEX char(1) NULL,
	PERSCOGN_COG varchar(50) NULL,
	HASH_____TXG varchar(255) NULL,
	REA______REA varchar(16) NULL,
	CODFISC__CFS varchar(16) NULL,
	PRIDTCON_DTC datetime2(7) NULL,
	IDPAESE__TXC varchar(2) NULL,
	PERSTITL_TXG varchar(255) NULL,
	PERSNOME_NOM varchar(50) NULL,
	TIPO_____TXC varchar(1) NULL,
	IBAN2____IBA char(34) NULL,
	SIGLA____TXG varchar(255) NULL,
	CODEORI__TXC varchar(17) NULL,
	PRISTATO_ING bigint NULL,
	IVAPART__IVA char(11) NULL,
	NOTE_____NOT varchar(8000) NULL,
	PERSDNAS_DTN date NULL,
	PRIULAGG_DTC datetime2(7) NULL,
	CODCLIEN_TXG varchar(255) NULL,
	REGDATA__DTR datetime2(7) NULL,
	PUBBLICO_SNG bit NULL,
	TIPOHOLD_TXC varchar(1) NULL,
	TIPOPART_TXC varchar(1) NULL,
	DTINCOM__DTC datetime2(7) NULL,
	DTCOMPL__DTC datetime2(7) NULL,
	IDLOGO___UID uniqueidentifier NULL
)
GO
CREATE TABLE MDL_SEG_FUNZ (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	NOME_____TXG varchar(255) NULL,
	ABBREV___TXC varchar(50) NULL
)
GO
CREATE TABLE MDL_SEG_GRUP (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDINFO___UID uniqueidentifier NULL,
	IDGRUPFH_UID uniqueidentifier NULL,
	NOME_____TXG varchar(255) NULL,
	CODICE___TXC varchar(50) NULL,
	TIPO_____TXC varchar(1) NULL
)
GO
CREATE TABLE MDL_SEG_HOLD (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDAZHOLD_UID uniqueidentifier NULL,
	IDAZPART_UID uniqueidentifier NULL,
	QUOTA____ALI decimal(6,2) NULL,
	CONTROL__SNG bit NULL,
	NOTE_____TXX varchar(max) NULL
)
GO
CREATE TABLE MDL_SEG_PRAF (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	PROTID___UID uniqueidentifier NULL,
	NOTE_____TXX varchar(max) NULL,
	INDICE___ING bigint NULL,
	USERID___UID uniqueidentifier NULL,
	AFFPRINC_SNG bit NULL,
	IDPRAP___UID uniqueidentifier NULL
)
GO
CREATE TABLE MDL_SEG_PRAP (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	AFFCONID_UID uniqueidentifier NULL,
	NOMECOMP_TXC varchar(50) NULL,
	GRUPID___UID uniqueidentifier NULL,
	DISABILI_SNG bit NULL,
	USERID___UID uniqueidentifier NULL
)
GO
CREATE TABLE MDL_SEG_PRAU (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	ESTCONID_UID uniqueidentifier NULL,
	DISABILI_SNG bit NULL,
	NOMECOMP_TXC varchar(50) NULL,
	USERID___UID uniqueidentifier NULL,
	GRUPID___UID uniqueidentifier NULL
)
GO
CREATE TABLE MDL_SEG_PRCL (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	NOME_____TXG varchar(255) NULL
)
GO
CREATE TABLE MDL_SEG_PRDA (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	NOME_____TXG varchar(255) NULL
)
GO
CREATE TABLE MDL_SEG_PRDS (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	PROTID___UID uniqueidentifier NULL,
	TINVID___UID uniqueidentifier NULL,
	NOTE_____TXX varchar(max) NULL,
	EMAIL2___EML varchar(254) NULL,
	DESCONID_UID uniqueidentifier NULL,
	FAX2_____FAX varchar(50) NULL,
	FAX1_____FAX varchar(50) NULL,
	INDIRIZZ_IND varchar(255) NULL,
	REGDATA__DTR datetime2(7) NULL,
	RIFERIME_TXG varchar(255) NULL,
	PERSCOGN_COG varchar(50) NULL,
	PERSNOME_NOM varchar(50) NULL,
	AZNDDENM_DNM varchar(255) NULL,
	NAZIONE__NZE varchar(50) NULL,
	PERSTITO_TXG varchar(255) NULL,
	CITTA____CIT varchar(50) NULL,
	AZNDSIGL_TXG varchar(255) NULL,
	PROVINC__TXC varchar(2) NULL,
	CAP______CAP char(5) NULL,
	INDICE___ING bigint NULL,
	EMAIL1___EML varchar(254) NULL
)
GO
CREATE TABLE MDL_SEG_PRES (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	INDICE___ING bigint NULL,
	NOTE_____TXX varchar(max) NULL,
	USERID___UID uniqueidentifier NULL,
	PROTID___UID uniqueidentifier NULL,
	IDPRAU___UID uniqueidentifier NULL
)
GO
CREATE TABLE MDL_SEG_PRFS (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDPRFU___UID uniqueidentifier NULL,
	IDSETT___UID uniqueidentifier NULL,
	UNIVOCA__SNG bit NULL,
	POSIZION_ING bigint NULL
)
GO
CREATE TABLE MDL_SEG_PRFU (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDPRCL___UID uniqueidentifier NULL,
	IDFUNZ___UID uniqueidentifier NULL,
	UNIVOCA__SNG bit NULL,
	POSIZION_ING bigint NULL
)
GO
CREATE TABLE MDL_SEG_PROT (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	TDOCID___UID uniqueidentifier NULL,
	IDDESAST_UID uniqueidentifier NULL,
	IDPROT___UID uniqueidentifier NULL,
	TRICID___UID uniqueidentifier NULL,
	PROVINC__TXC varchar(2) NULL,
	PROTNUME_ING bigint NULL,
	DOCNUMER_TXG varchar(255) NULL,
	LISTAFFI_TXG varchar(255) NULL,
	ENTCOGN__COG varchar(50) NULL,
	PROTTIPO_TXC varchar(1) NULL,
	ENTNAZ___NZE varchar(50) NULL,
	LISTESTE_TXG varchar(255) NULL,
	ENTCONID_UID uniqueidentifier NULL,
	ENTTITOL_TXG varchar(255) NULL,
	RIFERIME_TXG varchar(255) NULL,
	DOCOGGET_TXG varchar(255) NULL,
	COWNER___COW uniqueidentifier NULL,
	DESAST___TXG varchar(255) NULL,
	DOCDATA__DTC datetime2(7) NULL,
	ENTNOME__NOM varchar(50) NULL,
	DOCNOTE__TXG varchar(255) NULL,
	DOCFILID_FLG uniqueidentifier NULL,
	ENTCAP___CAP char(5) NULL,
	PROTDATA_DTR datetime2(7) NULL,
	ENTDENOM_DNM varchar(255) NULL,
	PROTANNU_DTC datetime2(7) NULL,
	OWNER____OWN uniqueidentifier NULL,
	ENTCITTA_CIT varchar(50) NULL,
	ENTINDIR_IND varchar(255) NULL,
	ENTDTRIC_DTC datetime2(7) NULL,
	EMERNUM__ING bigint NULL,
	EMERDATA_DTC datetime2(7) NULL
)
GO
CREATE TABLE MDL_SEG_PRRU (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDPRCL___UID uniqueidentifier NULL,
	IDRUOL___UID uniqueidentifier NULL
)
GO
CREATE TABLE MDL_SEG_RAPP (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDAZIEND_UID uniqueidentifier NULL,
	IDPRIVAT_UID uniqueidentifier NULL,
	IDPRCL___UID uniqueidentifier NULL,
	IDFUNZ___UID uniqueidentifier NULL,
	IDSETT___UID uniqueidentifier NULL,
	COLEML3A_SNG bit NULL,
	EMAIL____EML varchar(254) NULL,
	EMAIL2___EML varchar(254) NULL,
	QUALIFIC_TXG varchar(255) NULL,
	FAX______FAX varchar(50) NULL,
	TELEFONO_TEL varchar(50) NULL,
	EMAIL3___EML varchar(254) NULL,
	NOTE_____TXX varchar(max) NULL,
	HASH_____TXG varchar(255) NULL,
	REGDATA__DTR datetime2(7) NULL,
	COLEML1A_SNG bit NULL,
	COLEML2A_SNG bit NULL,
	SETTORE__TXG varchar(255) NULL,
	TITTRATT_SNG bit NULL
)
GO
CREATE TABLE MDL_SEG_RAQU (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDRAPP___UID uniqueidentifier NULL,
	IDPRCL___UID uniqueidentifier NULL,
	IDFUNZ___UID uniqueidentifier NULL,
	IDSETT___UID uniqueidentifier NULL,
	EMAIL____EML varchar(254) NULL,
	FAX______FAX varchar(50) NULL,
	NOTE_____TXX varchar(max) NULL,
	TELEFONO_TEL varchar(50) NULL
)
GO
CREATE TABLE MDL_SEG_REGP (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	AZNDNOME_DNM varchar(255) NULL,
	EMAIL1___EML varchar(254) NULL,
	FAX1_____FAX varchar(50) NULL,
	PEC______EML varchar(254) NULL,
	PERSCOGN_COG varchar(50) NULL,
	PERSDNAS_DTN date NULL,
	PERSNOME_NOM varchar(50) NULL,
	PERSSESS_SEX char(1) NULL,
	PERSTITL_TXG varchar(255) NULL,
	TELEF1___TEL varchar(50) NULL,
	TELEF2___TEL varchar(50) NULL,
	CAP______CAP char(5) NULL,
	COMUNE___CIT varchar(50) NULL,
	NAZIONE__NZE varchar(50) NULL,
	PROVINC__TXC varchar(50) NULL,
	REGIONE__TXC varchar(50) NULL,
	STATO____NZE varchar(50) NULL,
	VIAPIAZZ_IND varchar(255) NULL,
	DATAVERI_DTC datetime2(7) NULL,
	DATITRAN_TXX varchar(max) NULL,
	QUALIFIC_TXG varchar(255) NULL,
	SETTORE__TXG varchar(255) NULL,
	REGDATA__TXX varchar(max) NULL
)
GO
CREATE TABLE MDL_SEG_REMG (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDREGCAR_UID uniqueidentifier NULL,
	OGGETTO__TXG varchar(255) NULL,
	DATAINIZ_DTC datetime2(7) NULL,
	DATAFINE_DTC datetime2(7) NULL,
	DTINIRIC_DTR datetime2(7) NULL,
	NUMPRINI_ING bigint NULL,
	NUMPRFIN_ING bigint NULL,
	DTPRINIZ_DTC datetime2(7) NULL,
	DTPRFINE_DTC datetime2(7) NULL,
	DTFINRIC_DTC datetime2(7) NULL
)
GO
CREATE TABLE MDL_SEG_SETT (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	ABBREV___TXC varchar(50) NULL,
	NOME_____TXG varchar(255) NULL
)
GO
CREATE TABLE MDL_SEG_TCAN (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	NOME_____TXG varchar(255) NULL
)
GO
CREATE TABLE MDL_SEG_TDOC (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	NOME_____TXG varchar(255) NULL
)
GO
CREATE TABLE MDL_SEG_TINV (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	TCANID___UID uniqueidentifier NULL,
	NOME_____TXG varchar(255) NULL
)
GO
CREATE TABLE MDL_SEG_TRIC (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	TCANID___UID uniqueidentifier NULL,
	NOME_____TXG varchar(255) NULL
)
GO
CREATE TABLE MDL_SEG_WEBD (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDCONT___UID uniqueidentifier NULL,
	TIPO_____TXG varchar(255) NULL,
	WEBDATA__TXX varchar(max) NULL,
	DATAVERI_DTC datetime2(7) NULL,
	DATITRAN_TXX varchar(max) NULL
)
GO
