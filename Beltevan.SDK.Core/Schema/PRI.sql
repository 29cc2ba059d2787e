-- Generated from the entities' TableBinding/FieldBinding/FieldRule attributes (types as the platform's TypeManager maps them).
CREATE TABLE MDL_PRI_CTPR (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDTMRR___UID uniqueidentifier NULL,
	CODICE___TXC varchar(50) NULL,
	NOME_____TXG varchar(255) NULL,
	ATTIVO___SNG bit NULL
)
GO
CREATE TABLE MDL_PRI_DPIA (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDRGTT___UID uniqueidentifier NULL,
	NOME_____TXG varchar(255) NULL,
	CONRESP__TXX varchar(max) NULL,
	CONSTAND_TXX varchar(max) NULL,
	CONCVITA_TXX varchar(max) NULL,
	CONRSUPP_TXX varchar(max) NULL,
	PRISCOPI_TXX varchar(max) NULL,
	PRIRDATI_TXX varchar(max) NULL,
	PRIEDATI_TXX varchar(max) NULL,
	PRIPCONS_TXX varchar(max) NULL,
	PRIINFOR_TXX varchar(max) NULL,
	PRICONIN_TXX varchar(max) NULL,
	PRIDIRAC_TXX varchar(max) NULL,
	PRIDIROB_TXX varchar(max) NULL,
	PRIDIRLM_TXX varchar(max) NULL,
	PRIOBRES_TXX varchar(max) NULL,
	PRITRASF_TXX varchar(max) NULL
)
GO
CREATE TABLE MDL_PRI_ICAN (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDINFO___UID uniqueidentifier NULL,
	IDTTER___UID uniqueidentifier NULL,
	TESTO____TXX varchar(max) NULL
)
GO
CREATE TABLE MDL_PRI_ICAT (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	NOME_____TXG varchar(255) NULL
)
GO
CREATE TABLE MDL_PRI_IDAT (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDTDAT___UID uniqueidentifier NULL,
	IDINFO___UID uniqueidentifier NULL
)
GO
CREATE TABLE MDL_PRI_IDES (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDINFO___UID uniqueidentifier NULL,
	IDTCDS___UID uniqueidentifier NULL,
	TESTO____TXX varchar(max) NULL
)
GO
CREATE TABLE MDL_PRI_ILEG (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDINFO___UID uniqueidentifier NULL,
	IDTBLG___UID uniqueidentifier NULL,
	TESTO____TXX varchar(max) NULL
)
GO
CREATE TABLE MDL_PRI_INFO (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDMODELL_UID uniqueidentifier NULL,
	IDMODL___UID uniqueidentifier NULL,
	IDICAT___UID uniqueidentifier NULL,
	PRIORITA_ING bigint NULL,
	URL______TXG varchar(255) NULL,
	GGTERMIN_ING bigint NULL,
	NOME_____TXG varchar(255) NULL,
	CODICE___TXC varchar(50) NULL
)
GO
CREATE TABLE MDL_PRI_INFV (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDINFO___UID uniqueidentifier NULL,
	IDFPTR___UID uniqueidentifier NULL,
	DATAFINE_DTC datetime2(7) NULL,
	TESTO____TXX varchar(max) NULL,
	VERSIONE_ING bigint NULL,
	DATAINIZ_DTC datetime2(7) NULL
)
GO
CREATE TABLE MDL_PRI_INPR (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	DATAINIZ_DTC datetime2(7) NULL,
	DATAFINE_DTC datetime2(7) NULL,
	RESNOTA__TXX varchar(max) NULL,
	RESEMAIL_EML varchar(254) NULL,
	RESPEC___EML varchar(254) NULL,
	RESINDIR_TXG varchar(255) NULL,
	RESNOME__TXG varchar(255) NULL,
	RESTELEF_TEL varchar(50) NULL,
	TITEMAIL_EML varchar(254) NULL,
	TITINDIR_TXG varchar(255) NULL,
	TITNOME__TXG varchar(255) NULL,
	TITPEC___EML varchar(254) NULL,
	TITTELEF_TEL varchar(50) NULL
)
GO
CREATE TABLE MDL_PRI_INSC (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDSCTR___UID uniqueidentifier NULL,
	IDINFO___UID uniqueidentifier NULL,
	DURATAGG_ING bigint NULL,
	OBBLIGAT_SNG bit NULL,
	RICHIEST_SNG bit NULL,
	POSIZION_ING bigint NULL
)
GO
CREATE TABLE MDL_PRI_ITPO (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDINFO___UID uniqueidentifier NULL,
	IDTPOR___UID uniqueidentifier NULL,
	TESTO____TXX varchar(max) NULL
)
GO
CREATE TABLE MDL_PRI_LATT (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDLAUT___UID uniqueidentifier NULL,
	IDTATT___UID uniqueidentifier NULL,
	TESTO____TXX varchar(max) NULL
)
GO
CREATE TABLE MDL_PRI_LAUT (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	NOME_____TXG varchar(255) NULL
)
GO
CREATE TABLE MDL_PRI_LAUV (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDLAUT___UID uniqueidentifier NULL,
	IDFPTR___UID uniqueidentifier NULL,
	DATAFINE_DTC datetime2(7) NULL,
	DATAINIZ_DTC datetime2(7) NULL,
	TESTO____TXX varchar(max) NULL,
	VERSIONE_ING bigint NULL
)
GO
CREATE TABLE MDL_PRI_LDPE (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDTDAT___UID uniqueidentifier NULL,
	IDLAUT___UID uniqueidentifier NULL,
	TESTO____TXX varchar(max) NULL
)
GO
CREATE TABLE MDL_PRI_LFIN (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDSCTR___UID uniqueidentifier NULL,
	IDLAUT___UID uniqueidentifier NULL,
	TESTO____TXX varchar(max) NULL
)
GO
CREATE TABLE MDL_PRI_LINT (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDLAUT___UID uniqueidentifier NULL,
	IDTCIN___UID uniqueidentifier NULL,
	TESTO____TXX varchar(max) NULL
)
GO
CREATE TABLE MDL_PRI_NCAN (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDTTER___UID uniqueidentifier NULL,
	IDNOSC___UID uniqueidentifier NULL,
	TESTO____TXX varchar(max) NULL
)
GO
CREATE TABLE MDL_PRI_NDPE (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDTDAT___UID uniqueidentifier NULL,
	IDNOSC___UID uniqueidentifier NULL,
	TESTO____TXX varchar(max) NULL
)
GO
CREATE TABLE MDL_PRI_NFIN (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDSCTR___UID uniqueidentifier NULL,
	IDNOSC___UID uniqueidentifier NULL,
	TESTO____TXX varchar(max) NULL
)
GO
CREATE TABLE MDL_PRI_NINT (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDTCIN___UID uniqueidentifier NULL,
	IDNOSC___UID uniqueidentifier NULL,
	TESTO____TXX varchar(max) NULL
)
GO
CREATE TABLE MDL_PRI_NOMC (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDCONT___UID uniqueidentifier NULL,
	IDFPTR___UID uniqueidentifier NULL,
	IDTMRR___UID uniqueidentifier NULL,
	NOME_____TXG varchar(255) NULL,
	DATAINIZ_DTC datetime2(7) NULL,
	DATATERM_DTC datetime2(7) NULL,
	RIFERIM__TXG varchar(255) NULL,
	CLASSIF__TXC varchar(12) NULL,
	DIREZION_TXC varchar(1) NULL,
	DATAACCE_DTC datetime2(7) NULL,
	DATARIF__DTC datetime2(7) NULL,
	DATAINRI_DTC datetime2(7) NULL
)
GO
CREATE TABLE MDL_PRI_NOSC (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDNOMC___UID uniqueidentifier NULL,
	CODICE___TXC varchar(50) NULL,
	NOME_____TXG varchar(255) NULL
)
GO
CREATE TABLE MDL_PRI_PFAS (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDPROC___UID uniqueidentifier NULL,
	DATA_____DTC datetime2(7) NULL,
	TESTO____TXX varchar(max) NULL
)
GO
CREATE TABLE MDL_PRI_PROC (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDCONT___UID uniqueidentifier NULL,
	DATAINIZ_DTC datetime2(7) NULL,
	DATAFINE_DTC datetime2(7) NULL,
	TIPO_____TXC varchar(5) NULL
)
GO
CREATE TABLE MDL_PRI_RCAN (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDCTPR___UID uniqueidentifier NULL,
	IDTTER___UID uniqueidentifier NULL,
	TESTO____TXX varchar(max) NULL
)
GO
CREATE TABLE MDL_PRI_RDPE (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDCTPR___UID uniqueidentifier NULL,
	IDTDAT___UID uniqueidentifier NULL,
	TESTO____TXX varchar(max) NULL
)
GO
CREATE TABLE MDL_PRI_REGT (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDFPTRRE_UID uniqueidentifier NULL,
	VERSIONE_ING bigint NULL
)
GO
CREATE TABLE MDL_PRI_RFIN (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDCTPR___UID uniqueidentifier NULL,
	IDSCTR___UID uniqueidentifier NULL,
	TESTO____TXX varchar(max) NULL
)
GO
CREATE TABLE MDL_PRI_RGTT (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	CODICE___TXC varchar(50) NULL,
	NOME_____TXG varchar(255) NULL
)
GO
CREATE TABLE MDL_PRI_RINT (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDCTPR___UID uniqueidentifier NULL,
	IDTCIN___UID uniqueidentifier NULL,
	TESTO____TXX varchar(max) NULL
)
GO
CREATE TABLE MDL_PRI_SAUT (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDSOTT___UID uniqueidentifier NULL,
	IDINSC___UID uniqueidentifier NULL,
	DATAAUTO_DTC datetime2(7) NULL,
	DATASCAD_DTC datetime2(7) NULL,
	DATACANC_DTC datetime2(7) NULL
)
GO
CREATE TABLE MDL_PRI_SCTR (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	CODICE___TXC varchar(50) NULL,
	TESTO____TXX varchar(max) NULL
)
GO
CREATE TABLE MDL_PRI_SINV (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDSOTT___UID uniqueidentifier NULL,
	TIPO_____ING bigint NULL,
	EMAILDES_EML varchar(254) NULL,
	DATAMESS_DTC datetime2(7) NULL,
	OGGMODEL_TXG varchar(255) NULL,
	IDMESS___UID uniqueidentifier NULL
)
GO
CREATE TABLE MDL_PRI_SLAU (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDCONT___UID uniqueidentifier NULL,
	IDLAUT___UID uniqueidentifier NULL,
	IDFPTR___UID uniqueidentifier NULL,
	IDSLAUTR_UID uniqueidentifier NULL,
	DATASOTT_DTC datetime2(7) NULL,
	DATATERM_DTC datetime2(7) NULL,
	RIFERIM__TXG varchar(255) NULL
)
GO
CREATE TABLE MDL_PRI_SOTT (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDINFO___UID uniqueidentifier NULL,
	IDFPTR___UID uniqueidentifier NULL,
	IDCONTAT_UID uniqueidentifier NULL,
	IDSOTTTR_UID uniqueidentifier NULL,
	RUOLOTIT_TXC varchar(1) NULL,
	MEZZO____TXG varchar(255) NULL,
	DATASOTT_DTC datetime2(7) NULL,
	DATITRAN_TXG varchar(255) NULL,
	DATATERM_DTC datetime2(7) NULL
)
GO
CREATE TABLE MDL_PRI_TATT (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	ATTIVO___SNG bit NULL,
	CODICE___TXC varchar(50) NULL,
	NOME_____TXG varchar(255) NULL
)
GO
CREATE TABLE MDL_PRI_TBLG (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	ATTIVO___SNG bit NULL,
	CODICE___TXC varchar(50) NULL,
	NOME_____TXG varchar(255) NULL
)
GO
CREATE TABLE MDL_PRI_TCAN (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDRGTT___UID uniqueidentifier NULL,
	IDTTER___UID uniqueidentifier NULL,
	TESTO____TXX varchar(max) NULL
)
GO
CREATE TABLE MDL_PRI_TCDS (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	ATTIVO___SNG bit NULL,
	CODICE___TXC varchar(50) NULL,
	NOME_____TXG varchar(255) NULL
)
GO
CREATE TABLE MDL_PRI_TCIN (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDGRUP___UID uniqueidentifier NULL,
	ATTIVO___SNG bit NULL,
	CODICE___TXC varchar(50) NULL,
	NOME_____TXG varchar(255) NULL
)
GO
CREATE TABLE MDL_PRI_TDAT (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	ATTIVO___SNG bit NULL,
	NOME_____TXG varchar(255) NULL,
	CODICE___ING bigint NULL,
	TIPO_____TXC varchar(1) NULL
)
GO
CREATE TABLE MDL_PRI_TDCN (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDTDES___UID uniqueidentifier NULL,
	IDCONT___UID uniqueidentifier NULL,
	RUOLO____TXC varchar(1) NULL
)
GO
CREATE TABLE MDL_PRI_TDES (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDRGTT___UID uniqueidentifier NULL,
	IDTCDS___UID uniqueidentifier NULL,
	TESTO____TXX varchar(max) NULL
)
GO
CREATE TABLE MDL_PRI_TDPE (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDRGTT___UID uniqueidentifier NULL,
	IDTDAT___UID uniqueidentifier NULL,
	TESTO____TXX varchar(max) NULL
)
GO
CREATE TABLE MDL_PRI_TFIN (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDRGTT___UID uniqueidentifier NULL,
	IDSCTR___UID uniqueidentifier NULL,
	TESTO____TXX varchar(max) NULL
)
GO
CREATE TABLE MDL_PRI_TINT (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDRGTT___UID uniqueidentifier NULL,
	IDTCIN___UID uniqueidentifier NULL,
	TESTO____TXX varchar(max) NULL
)
GO
CREATE TABLE MDL_PRI_TLEG (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDRGTT___UID uniqueidentifier NULL,
	IDTBLG___UID uniqueidentifier NULL,
	TESTO____TXX varchar(max) NULL
)
GO
CREATE TABLE MDL_PRI_TMIS (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	ATTIVO___SNG bit NULL,
	CODICE___TXC varchar(50) NULL,
	NOME_____TXG varchar(255) NULL,
	CATEGOR__TXC varchar(1) NULL,
	DEFINIZ__TXX varchar(max) NULL,
	ISTRUZ___TXX varchar(max) NULL
)
GO
CREATE TABLE MDL_PRI_TMRR (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	ATTIVO___SNG bit NULL,
	NOME_____TXG varchar(255) NULL
)
GO
CREATE TABLE MDL_PRI_TPOR (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	ATTIVO___SNG bit NULL,
	CODICE___TXC varchar(50) NULL,
	NOME_____TXG varchar(255) NULL,
	GARANZIE_TXX varchar(max) NULL
)
GO
CREATE TABLE MDL_PRI_TSIC (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDRGTT___UID uniqueidentifier NULL,
	IDTMIS___UID uniqueidentifier NULL,
	TESTO____TXX varchar(max) NULL
)
GO
CREATE TABLE MDL_PRI_TTER (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	ATTIVO___SNG bit NULL,
	NOME_____TXG varchar(255) NULL,
	CODICE___TXC varchar(50) NULL
)
GO
CREATE TABLE MDL_PRI_TTPO (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDRGTT___UID uniqueidentifier NULL,
	IDTPOR___UID uniqueidentifier NULL,
	TESTO____TXX varchar(max) NULL
)
GO
