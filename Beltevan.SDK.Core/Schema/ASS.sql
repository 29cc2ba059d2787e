-- Generated from the entities' TableBinding/FieldBinding/FieldRule attributes (types as the platform's TypeManager maps them).
CREATE TABLE MDL_ASS_ACCN (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	SISTEMID_UID uniqueidentifier NULL,
	NOME_____TXG varchar(255) NULL,
	DOMINIO__TXG varchar(255) NULL,
	USERNAME_TXG varchar(255) NULL,
	PASSWORD_TXG varchar(255) NULL
)
GO
CREATE TABLE MDL_ASS_ALAR (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDAREA___UID uniqueidentifier NULL,
	FILEALLE_FLG uniqueidentifier NULL,
	DESCALLE_TXG varchar(255) NULL
)
GO
CREATE TABLE MDL_ASS_ALCM (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	COMPONID_UID uniqueidentifier NULL,
	REGDATA__DTR datetime2(7) NULL,
	DESCRIZ__TXG varchar(255) NULL,
	FILEALLE_FLG uniqueidentifier NULL
)
GO
CREATE TABLE MDL_ASS_ALDS (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	REGDATA__DTR datetime2(7) NULL,
	DISPID___UID uniqueidentifier NULL,
	DESCALLE_TXG varchar(255) NULL,
	FILEALLE_FLG uniqueidentifier NULL
)
GO
CREATE TABLE MDL_ASS_ALPC (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDPRTC___UID uniqueidentifier NULL,
	DESCALLE_TXG varchar(255) NULL,
	FILEALLE_FLG uniqueidentifier NULL
)
GO
CREATE TABLE MDL_ASS_ALPD (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDPRTD___UID uniqueidentifier NULL,
	FILEALLE_FLG uniqueidentifier NULL,
	DESCALLE_TXG varchar(255) NULL
)
GO
CREATE TABLE MDL_ASS_ALPS (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDPRTS___UID uniqueidentifier NULL,
	FILEALLE_FLG uniqueidentifier NULL,
	DESCALLE_TXG varchar(255) NULL
)
GO
CREATE TABLE MDL_ASS_ALSC (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	SISCONID_UID uniqueidentifier NULL,
	REGDATA__DTR datetime2(7) NULL,
	DESCRIZ__TXG varchar(255) NULL,
	FILEALLE_FLG uniqueidentifier NULL
)
GO
CREATE TABLE MDL_ASS_ALSM (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	SISTEMID_UID uniqueidentifier NULL,
	REGDATA__DTR datetime2(7) NULL,
	DESCRIZ__TXG varchar(255) NULL,
	FILEALLE_FLG uniqueidentifier NULL
)
GO
CREATE TABLE MDL_ASS_ALST (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	REGDATA__DTR datetime2(7) NULL,
	SITOID___UID uniqueidentifier NULL,
	DESCALLE_TXG varchar(255) NULL,
	FILEALLE_FLG uniqueidentifier NULL
)
GO
CREATE TABLE MDL_ASS_APPL (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDPRTC___UID uniqueidentifier NULL,
	IDTEST___UID uniqueidentifier NULL,
	IDPRTS___UID uniqueidentifier NULL,
	IDTIPSIS_UID uniqueidentifier NULL,
	IDTIPCOM_UID uniqueidentifier NULL
)
GO
CREATE TABLE MDL_ASS_AREA (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDCLICNT_UID uniqueidentifier NULL,
	ATTIVO___SNG bit NULL,
	NOME_____TXG varchar(255) NULL,
	NOTE_____TXX varchar(max) NULL
)
GO
CREATE TABLE MDL_ASS_CNSM (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	SISTEMID_UID uniqueidentifier NULL,
	TIPACCID_UID uniqueidentifier NULL,
	IPIND____TXG varchar(255) NULL,
	NOTE_____TXC varchar(900) NULL
)
GO
CREATE TABLE MDL_ASS_COMP (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDPRTC___UID uniqueidentifier NULL,
	DISPID___UID uniqueidentifier NULL,
	DESCRIZ__TXG varchar(255) NULL,
	SERNUM___TXG varchar(255) NULL,
	NOTE_____TXC varchar(900) NULL,
	ATTIVO___SNG bit NULL
)
GO
CREATE TABLE MDL_ASS_DISP (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	SITOID___UID uniqueidentifier NULL,
	IDPRTD___UID uniqueidentifier NULL,
	NOTE_____TXC varchar(900) NULL,
	NOME_____TXG varchar(255) NULL,
	ASSETTAG_TXG varchar(255) NULL,
	SERNUM___TXG varchar(255) NULL,
	DNSNOME__TXG varchar(255) NULL,
	ATTIVO___SNG bit NULL
)
GO
CREATE TABLE MDL_ASS_NETW (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	DISPID___UID uniqueidentifier NULL,
	IDCOMPON_UID uniqueidentifier NULL,
	IDRETE___UID uniqueidentifier NULL,
	NOME_____TXG varchar(255) NULL,
	IPIND____TXC varchar(15) NULL,
	MACADDR__TXC varchar(17) NULL,
	NOTE_____TXC varchar(900) NULL
)
GO
CREATE TABLE MDL_ASS_PNDS (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDDISPOS_UID uniqueidentifier NULL,
	IDPNTEST_UID uniqueidentifier NULL
)
GO
CREATE TABLE MDL_ASS_PNTS (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	CODICE___TXC varchar(50) NULL,
	DESCRIZI_TXG varchar(255) NULL,
	NOME_____TXG varchar(255) NULL,
	ATTIVO___SNG bit NULL
)
GO
CREATE TABLE MDL_ASS_PRTC (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDTPCM___UID uniqueidentifier NULL,
	NOME_____TXG varchar(255) NULL,
	PRODUTT__TXG varchar(255) NULL,
	PARTNUM__TXG varchar(255) NULL,
	MODELLO__TXG varchar(255) NULL,
	ATTIVO___SNG bit NULL
)
GO
CREATE TABLE MDL_ASS_PRTD (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDTPDS___UID uniqueidentifier NULL,
	PARTNUM__TXG varchar(255) NULL,
	ATTIVO___SNG bit NULL,
	PRODUTT__TXG varchar(255) NULL,
	MODELLO__TXG varchar(255) NULL
)
GO
CREATE TABLE MDL_ASS_PRTS (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDTPSM___UID uniqueidentifier NULL,
	NOME_____TXG varchar(255) NULL,
	PRODUTT__TXG varchar(255) NULL,
	VERSIONE_TXG varchar(255) NULL,
	ATTIVO___SNG bit NULL
)
GO
CREATE TABLE MDL_ASS_RETE (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDCLICNT_UID uniqueidentifier NULL,
	NOME_____TXG varchar(255) NULL,
	DESCRIZ__TXG varchar(255) NULL,
	NOTE_____TXX varchar(max) NULL,
	INDIRIZZ_TXG varchar(255) NULL,
	ATTIVA___SNG bit NULL
)
GO
CREATE TABLE MDL_ASS_RILE (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	DATARILE_DTC datetime2(7) NULL,
	TSCODICE_TXC varchar(50) NULL,
	VALORE___ING bigint NULL,
	ESEGUITO_SNG bit NULL,
	NOTE_____TXC varchar(900) NULL,
	IDSSTEST_UID uniqueidentifier NULL,
	IDDISPOS_UID uniqueidentifier NULL,
	TSVALRIF_TXG varchar(255) NULL,
	TSNOME___TXG varchar(255) NULL,
	TSISTRUZ_TXC varchar(900) NULL,
	TSPERIOD_ING bigint NULL,
	TSVALMIN_ING bigint NULL,
	TSVALMAX_ING bigint NULL,
	TSSOGCRI_ING bigint NULL,
	TSSOGATT_ING bigint NULL,
	IDTIPCOM_UID uniqueidentifier NULL,
	IDTIPSIS_UID uniqueidentifier NULL,
	IDTEST___UID uniqueidentifier NULL
)
GO
CREATE TABLE MDL_ASS_SACM (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDTPAS___UID uniqueidentifier NULL,
	IDCOMMES_UID uniqueidentifier NULL,
	IDCOMPON_UID uniqueidentifier NULL
)
GO
CREATE TABLE MDL_ASS_SADS (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDCOMMES_UID uniqueidentifier NULL,
	IDTPAS___UID uniqueidentifier NULL,
	IDDISPOS_UID uniqueidentifier NULL
)
GO
CREATE TABLE MDL_ASS_SASM (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDSISTEM_UID uniqueidentifier NULL,
	IDCOMMES_UID uniqueidentifier NULL,
	IDTPAS___UID uniqueidentifier NULL
)
GO
CREATE TABLE MDL_ASS_SIST (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDPRTS___UID uniqueidentifier NULL,
	DISPOSID_UID uniqueidentifier NULL,
	ATTIVO___SNG bit NULL,
	NOME_____TXG varchar(255) NULL,
	NOTE_____TXC varchar(900) NULL
)
GO
CREATE TABLE MDL_ASS_SITO (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	ATTIVO___SNG bit NULL,
	IDAREA___UID uniqueidentifier NULL,
	NOME_____TXG varchar(255) NULL,
	NOTE_____TXC varchar(900) NULL,
	INDIRIZZ_TXG varchar(255) NULL
)
GO
CREATE TABLE MDL_ASS_SSAC (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDTPCM___UID uniqueidentifier NULL,
	IDAREA___UID uniqueidentifier NULL,
	IDTPAS___UID uniqueidentifier NULL,
	IDCOMMES_UID uniqueidentifier NULL
)
GO
CREATE TABLE MDL_ASS_SSAD (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDTPAS___UID uniqueidentifier NULL,
	IDAREA___UID uniqueidentifier NULL,
	IDTPDS___UID uniqueidentifier NULL,
	IDCOMMES_UID uniqueidentifier NULL
)
GO
CREATE TABLE MDL_ASS_SSAS (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDCOMMES_UID uniqueidentifier NULL,
	IDTPAS___UID uniqueidentifier NULL,
	IDAREA___UID uniqueidentifier NULL,
	IDTPSM___UID uniqueidentifier NULL
)
GO
CREATE TABLE MDL_ASS_SSCC (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDTPCM___UID uniqueidentifier NULL,
	IDCOMMES_UID uniqueidentifier NULL,
	IDTPAS___UID uniqueidentifier NULL,
	IDCLICNT_UID uniqueidentifier NULL
)
GO
CREATE TABLE MDL_ASS_SSCD (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDTPDS___UID uniqueidentifier NULL,
	IDCOMMES_UID uniqueidentifier NULL,
	IDTPAS___UID uniqueidentifier NULL,
	IDCLICNT_UID uniqueidentifier NULL
)
GO
CREATE TABLE MDL_ASS_SSCM (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDCOMMES_UID uniqueidentifier NULL,
	IDTPCM___UID uniqueidentifier NULL,
	IDSITO___UID uniqueidentifier NULL,
	IDTPAS___UID uniqueidentifier NULL
)
GO
CREATE TABLE MDL_ASS_SSCS (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDCLICNT_UID uniqueidentifier NULL,
	IDTPAS___UID uniqueidentifier NULL,
	IDTPSM___UID uniqueidentifier NULL,
	IDCOMMES_UID uniqueidentifier NULL
)
GO
CREATE TABLE MDL_ASS_SSDS (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDTPAS___UID uniqueidentifier NULL,
	IDSITO___UID uniqueidentifier NULL,
	IDCOMMES_UID uniqueidentifier NULL,
	IDTPDS___UID uniqueidentifier NULL
)
GO
CREATE TABLE MDL_ASS_SSSM (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDTPAS___UID uniqueidentifier NULL,
	IDTPSM___UID uniqueidentifier NULL,
	IDSITO___UID uniqueidentifier NULL,
	IDCOMMES_UID uniqueidentifier NULL
)
GO
CREATE TABLE MDL_ASS_SSTS (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDCLICNT_UID uniqueidentifier NULL,
	DATACHSS_DTC datetime2(7) NULL,
	PROGRAMM_SNG bit NULL,
	NOME_____TXG varchar(255) NULL,
	IDOPERAT_COW uniqueidentifier NULL,
	REGDATA__DTR datetime2(7) NULL,
	NUMERO___ING bigint NULL,
	DATAEXEC_DTC datetime2(7) NULL,
	DOCFILID_FLG uniqueidentifier NULL
)
GO
CREATE TABLE MDL_ASS_SVPS (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDPRTS___UID uniqueidentifier NULL,
	IDTPSV___UID uniqueidentifier NULL
)
GO
CREATE TABLE MDL_ASS_SVSM (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDSISTEM_UID uniqueidentifier NULL,
	IDTPSV___UID uniqueidentifier NULL
)
GO
CREATE TABLE MDL_ASS_SVTS (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDTPSV___UID uniqueidentifier NULL,
	IDTPSM___UID uniqueidentifier NULL
)
GO
CREATE TABLE MDL_ASS_TEST (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	VALRIFER_TXG varchar(255) NULL,
	CODICE___TXC varchar(50) NULL,
	ISTRUZIO_TXC varchar(900) NULL,
	NOME_____TXG varchar(255) NULL,
	IDPNTEST_UID uniqueidentifier NULL,
	PERIODIC_ING bigint NULL,
	VALORMIN_ING bigint NULL,
	VALORMAX_ING bigint NULL,
	SOGLCRIT_ING bigint NULL,
	SOGLATTE_ING bigint NULL
)
GO
CREATE TABLE MDL_ASS_TPAC (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	REGDATA__DTR datetime2(7) NULL,
	NOME_____TXG varchar(255) NULL
)
GO
CREATE TABLE MDL_ASS_TPAS (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	NOME_____TXG varchar(255) NULL,
	CODICE___TXC varchar(50) NULL,
	DESCRIZ__TXG varchar(255) NULL,
	ATTIVO___SNG bit NULL
)
GO
CREATE TABLE MDL_ASS_TPCM (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	REGDATA__DTR datetime2(7) NULL,
	NOME_____TXG varchar(255) NULL
)
GO
CREATE TABLE MDL_ASS_TPDS (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	REGDATA__DTR datetime2(7) NULL,
	NOME_____TXG varchar(255) NULL
)
GO
CREATE TABLE MDL_ASS_TPSM (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	REGDATA__DTR datetime2(7) NULL,
	NOME_____TXG varchar(255) NULL
)
GO
CREATE TABLE MDL_ASS_TPSV (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	NOME_____TXG varchar(255) NULL,
	ATTIVO___SNG bit NULL
)
GO
CREATE TABLE MDL_ASS_TSDP (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDTSTIND_UID uniqueidentifier NULL,
	CODICEDP_TXC varchar(50) NULL,
	IDTSTDIP_UID uniqueidentifier NULL
)
GO
