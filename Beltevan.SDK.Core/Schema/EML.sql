-- Generated from the entities' TableBinding/FieldBinding/FieldRule attributes (types as the platform's TypeManager maps them).
CREATE TABLE MDL_EML_BLKI (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDBLKL___UID uniqueidentifier NULL,
	INDIRIZ__EML varchar(254) NULL,
	NOTA_____TXX varchar(max) NULL
)
GO
CREATE TABLE MDL_EML_BLKL (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	NOME_____TXG varchar(255) NULL
)
GO
CREATE TABLE MDL_EML_CANA (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDREGOLA_UID uniqueidentifier NULL,
	OPERQRY__TXC varchar(50) NULL,
	REGDATA__DTR datetime2(7) NULL,
	CAMPO____TXC varchar(50) NULL,
	VALORE___TXG varchar(255) NULL
)
GO
CREATE TABLE MDL_EML_CGRU (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDREGOLA_UID uniqueidentifier NULL,
	OPERQRY__TXC varchar(50) NULL,
	REGDATA__DTR datetime2(7) NULL,
	IDGRUPPO_UID uniqueidentifier NULL
)
GO
CREATE TABLE MDL_EML_CORG (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	OPERQRY__TXC varchar(50) NULL,
	REGDATA__DTR datetime2(7) NULL,
	IDREGOLA_UID uniqueidentifier NULL,
	IDCOMMIS_UID uniqueidentifier NULL,
	IDFUNZ___UID uniqueidentifier NULL
)
GO
CREATE TABLE MDL_EML_CRAP (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	CAMPO____TXC varchar(50) NULL,
	VALORE___TXG varchar(255) NULL,
	IDREGOLA_UID uniqueidentifier NULL,
	OPERQRY__TXC varchar(50) NULL,
	REGDATA__DTR datetime2(7) NULL
)
GO
CREATE TABLE MDL_EML_INVI (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDSESS___UID uniqueidentifier NULL,
	IDCONT___UID uniqueidentifier NULL,
	DESTMAIL_EML varchar(254) NULL,
	ESCPRI___SNG bit NULL,
	AZCITTA__CIT varchar(50) NULL,
	LAVORATO_SNG bit NULL,
	FALLITO__SNG bit NULL,
	DESTSETT_TXG varchar(255) NULL,
	SUCCESS__SNG bit NULL,
	DESTTITL_TXG varchar(255) NULL,
	AZIENDA__DNM varchar(255) NULL,
	DESTCOGN_COG varchar(50) NULL,
	DESTQUAL_TXG varchar(255) NULL,
	DESTNOME_NOM varchar(50) NULL,
	ESCTRATT_SNG bit NULL,
	ESCBLKL__SNG bit NULL
)
GO
CREATE TABLE MDL_EML_LICO (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDLISTA__UID uniqueidentifier NULL,
	IDCONTAT_UID uniqueidentifier NULL
)
GO
CREATE TABLE MDL_EML_LIST (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	EMLPERS3_SNG bit NULL,
	EMLAZRP3_SNG bit NULL,
	EMLRAPP__SNG bit NULL,
	EMLAZND1_SNG bit NULL,
	EMLAZND2_SNG bit NULL,
	EMLPERS1_SNG bit NULL,
	EMLAZPE2_SNG bit NULL,
	EMLPEAZ2_SNG bit NULL,
	EMLAZPE1_SNG bit NULL,
	NOME_____TXG varchar(255) NULL,
	PUBBLICA_SNG bit NULL,
	EMLPEAZ3_SNG bit NULL,
	EMLAZRP2_SNG bit NULL,
	EMLAZRP1_SNG bit NULL,
	EMLAZND3_SNG bit NULL,
	EMLPEAZ1_SNG bit NULL,
	REGDATA__DTR datetime2(7) NULL,
	EMLPERS2_SNG bit NULL,
	EMLAZPE3_SNG bit NULL,
	DESCRIZ__TXG varchar(255) NULL,
	EMLRAPP2_SNG bit NULL,
	EMLRAPP3_SNG bit NULL
)
GO
CREATE TABLE MDL_EML_LITC (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDLIST___UID uniqueidentifier NULL,
	IDTCON___UID uniqueidentifier NULL,
	APPLICAB_TXC varchar(2) NULL
)
GO
CREATE TABLE MDL_EML_MITT (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	INDREPL__UID uniqueidentifier NULL,
	INDIRIZZ_EML varchar(254) NULL,
	ATTIVO___SNG bit NULL,
	PREDEFIN_SNG bit NULL
)
GO
CREATE TABLE MDL_EML_MODL (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	MITTENTE_TXG varchar(255) NULL,
	REGDATA__DTR datetime2(7) NULL,
	PUBBLICO_SNG bit NULL,
	TESTO____TXX varchar(max) NULL,
	OGGETTO__TXG varchar(255) NULL,
	PREDEFIN_SNG bit NULL,
	AMBITAPP_TXC varchar(4) NULL,
	NOME_____TXG varchar(255) NULL,
	ATTIVO___SNG bit NULL,
	OWNER____OWN uniqueidentifier NULL,
	CODICE___TXC varchar(50) NULL
)
GO
CREATE TABLE MDL_EML_PSES (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDSESS___UID uniqueidentifier NULL,
	NOME_____TXG varchar(255) NULL,
	ATTIVO___SNG bit NULL,
	PRIORITA_ING bigint NULL
)
GO
CREATE TABLE MDL_EML_REPL (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	INDIRIZZ_EML varchar(254) NULL,
	PREDEFIN_SNG bit NULL,
	ATTIVO___SNG bit NULL
)
GO
CREATE TABLE MDL_EML_RULE (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	NOME_____TXG varchar(255) NULL,
	REGDATA__DTR datetime2(7) NULL,
	TIPO_____TXC varchar(50) NULL,
	CONORAND_SNG bit NULL,
	IDLISTA__UID uniqueidentifier NULL
)
GO
CREATE TABLE MDL_EML_SECO (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	SESSID___UID uniqueidentifier NULL,
	CONTID___UID uniqueidentifier NULL,
	TCONID1__UID uniqueidentifier NULL,
	TCONID2__UID uniqueidentifier NULL,
	TCONID3__UID uniqueidentifier NULL
)
GO
CREATE TABLE MDL_EML_SELI (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDLISTA__UID uniqueidentifier NULL,
	IDSESS___UID uniqueidentifier NULL,
	REGDATA__DTR datetime2(7) NULL
)
GO
CREATE TABLE MDL_EML_SESS (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDINSC___UID uniqueidentifier NULL,
	IDSCTR___UID uniqueidentifier NULL,
	IDBLKL___UID uniqueidentifier NULL,
	DATASPED_DTC datetime2(7) NULL,
	OGGETTO__TXG varchar(255) NULL,
	TESTO____TXX varchar(max) NULL,
	REPLYTO__SNG bit NULL,
	REGDATA__DTR datetime2(7) NULL,
	EMLMITT__EML varchar(254) NULL,
	MODELLO__SNG bit NULL,
	REPLINDI_EML varchar(254) NULL,
	HTMLTEXT_SNG bit NULL,
	PRIORITA_NMC decimal(1,0) NULL,
	UNICOEML_SNG bit NULL
)
GO
CREATE TABLE MDL_EML_SIGN (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	REGDATA__DTR datetime2(7) NULL,
	NOME_____TXG varchar(255) NULL,
	MITTENTE_TXG varchar(255) NULL,
	TESTO____TXX varchar(max) NULL,
	OWNER____OWN uniqueidentifier NULL,
	PUBBLICA_SNG bit NULL,
	PREDEFIN_SNG bit NULL
)
GO
