-- Generated from the entities' TableBinding/FieldBinding/FieldRule attributes (types as the platform's TypeManager maps them).
CREATE TABLE MDL_RIL_CELL (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDGRUPPO_UID uniqueidentifier NULL,
	CODICE___TXC varchar(50) NULL,
	XORDINAL_ING bigint NULL,
	YORDINAL_ING bigint NULL,
	READONLY_SNG bit NULL,
	INVARIAN_TXG varchar(255) NULL,
	TIPODATO_ING bigint NULL,
	INTESTAZ_SNG bit NULL,
	VALPRED__TXG varchar(255) NULL,
	HELP_____TXX varchar(max) NULL
)
GO
CREATE TABLE MDL_RIL_CVAL (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDCELLA__UID uniqueidentifier NULL,
	IDRILEV__UID uniqueidentifier NULL,
	VALDEC___NMC decimal(13,3) NULL,
	CMCORRET_SNG bit NULL,
	VALSTROV_TXG varchar(255) NULL,
	CMCOMPIL_SNG bit NULL,
	VALDECOV_NMC decimal(13,3) NULL,
	VALSTR___TXG varchar(255) NULL,
	VALDATOV_DTC datetime2(7) NULL,
	VALNUMOV_ING bigint NULL,
	VALNUM___ING bigint NULL,
	VALDAT___DTC datetime2(7) NULL
)
GO
CREATE TABLE MDL_RIL_GRUP (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDSEZION_UID uniqueidentifier NULL,
	NOTE_____TXX varchar(max) NULL,
	VALIDSQL_TXX varchar(max) NULL,
	TIPOCAMP_TXC varchar(1) NULL,
	POSIZION_ING bigint NULL,
	TESTO____TXX varchar(max) NULL,
	NUMRIGHE_ING bigint NULL,
	NUMCOLON_ING bigint NULL,
	TITOLO___TXG varchar(255) NULL,
	CODICE___TXC varchar(50) NULL,
	ATTIVO___SNG bit NULL
)
GO
CREATE TABLE MDL_RIL_QCOD (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDRILEV__UID uniqueidentifier NULL,
	IDQCON___UID uniqueidentifier NULL,
	IDMESSAG_UID uniqueidentifier NULL
)
GO
CREATE TABLE MDL_RIL_QCON (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDQUEST__UID uniqueidentifier NULL,
	ALLELAB__SNG bit NULL,
	DTINVIO__DTC datetime2(7) NULL,
	OGGETTO__TXG varchar(255) NULL,
	TESTO____TXX varchar(max) NULL,
	MITTENTE_TXG varchar(255) NULL,
	REPLYTO__TXG varchar(255) NULL
)
GO
CREATE TABLE MDL_RIL_QIND (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDQINV___UID uniqueidentifier NULL,
	EMAIL1AZ_EML varchar(254) NULL,
	NOME_____NOM varchar(50) NULL,
	IDACCCMS_UID uniqueidentifier NULL,
	IDMESSAG_UID uniqueidentifier NULL,
	EMAIL____EML varchar(254) NULL,
	DENOMIN__DNM varchar(255) NULL,
	EMAIL2AZ_EML varchar(254) NULL,
	COGNOME__COG varchar(50) NULL,
	USERNAME_TXG varchar(255) NULL,
	EMAIL3AZ_EML varchar(254) NULL
)
GO
CREATE TABLE MDL_RIL_QINV (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDQUEST__UID uniqueidentifier NULL,
	OGGETTO__TXG varchar(255) NULL,
	REPLYTO__TXG varchar(255) NULL,
	MITTENTE_TXG varchar(255) NULL,
	TESTO____TXX varchar(max) NULL,
	DTINVIO__DTC datetime2(7) NULL
)
GO
CREATE TABLE MDL_RIL_QRUO (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDQUEST__UID uniqueidentifier NULL,
	IDRUOCMS_UID uniqueidentifier NULL
)
GO
CREATE TABLE MDL_RIL_QSOD (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDQIND___UID uniqueidentifier NULL,
	IDQSOL___UID uniqueidentifier NULL,
	IDMESSAG_UID uniqueidentifier NULL
)
GO
CREATE TABLE MDL_RIL_QSOL (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDQUEST__UID uniqueidentifier NULL,
	TESTO____TXX varchar(max) NULL,
	DTINVIO__DTC datetime2(7) NULL,
	MITTENTE_TXG varchar(255) NULL,
	OGGETTO__TXG varchar(255) NULL,
	REPLYTO__TXG varchar(255) NULL
)
GO
CREATE TABLE MDL_RIL_QUES (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDINFORC_UID uniqueidentifier NULL,
	IDGRUPRC_UID uniqueidentifier NULL,
	IDTAGS___UID uniqueidentifier NULL,
	INFORMAZ_TXX varchar(max) NULL,
	CODICE___TXG varchar(255) NULL,
	EMAILACC_SNG bit NULL,
	TESTOCON_TXX varchar(max) NULL,
	VALIDSQL_TXX varchar(max) NULL,
	EMAIL3___SNG bit NULL,
	REGBLOCC_SNG bit NULL,
	EMAIL2___SNG bit NULL,
	CODORG___TXG varchar(255) NULL,
	EMAIL1___SNG bit NULL,
	CONTELEF_TEL varchar(50) NULL,
	DATAFINE_DTC datetime2(7) NULL,
	DATAINIZ_DTC datetime2(7) NULL,
	NOME_____TXG varchar(255) NULL,
	CONEMAIL_EML varchar(254) NULL,
	INTRO____TXX varchar(max) NULL,
	MAPPASQL_TXX varchar(max) NULL
)
GO
CREATE TABLE MDL_RIL_RCAP (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDRSEZ___UID uniqueidentifier NULL,
	POSIZION_ING bigint NULL,
	TITOLO___TXG varchar(255) NULL,
	INVISIB__SNG bit NULL,
	INNPREF__TXX varchar(max) NULL,
	INNSUFF__TXX varchar(max) NULL,
	OUTPREF__TXX varchar(max) NULL,
	OUTSUFF__TXX varchar(max) NULL,
	CDZAND___SNG bit NULL
)
GO
CREATE TABLE MDL_RIL_RCCP (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDRCAP___UID uniqueidentifier NULL,
	IDRCON___UID uniqueidentifier NULL
)
GO
CREATE TABLE MDL_RIL_RCON (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDREPO___UID uniqueidentifier NULL,
	IDSPDS___UID uniqueidentifier NULL,
	TIPO_____TXC varchar(10) NULL,
	NOME_____TXG varchar(255) NULL,
	TXTSQL___TXX varchar(max) NULL,
	PARSQL___TXX varchar(max) NULL,
	VALTESTO_TXX varchar(max) NULL,
	VALBOOL__SNG bit NULL,
	VALMINNM_NMC decimal(15,2) NULL,
	VALMAXNM_NMC decimal(15,2) NULL,
	VALNOPRE_SNG bit NULL,
	VALNOAPP_SNG bit NULL,
	VALNODIS_SNG bit NULL,
	VALVALUT_SNG bit NULL,
	VALPRES__SNG bit NULL,
	VALMAGZE_SNG bit NULL
)
GO
CREATE TABLE MDL_RIL_RCSG (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDRSEG___UID uniqueidentifier NULL,
	IDRCON___UID uniqueidentifier NULL
)
GO
CREATE TABLE MDL_RIL_RCSZ (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDRSEZ___UID uniqueidentifier NULL,
	IDRCON___UID uniqueidentifier NULL
)
GO
CREATE TABLE MDL_RIL_REPO (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDQUES___UID uniqueidentifier NULL,
	CODICE___TXC varchar(50) NULL,
	TITOLO___TXG varchar(255) NULL,
	URL______TXG varchar(255) NULL
)
GO
CREATE TABLE MDL_RIL_RILE (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDELABOR_UID uniqueidentifier NULL,
	IDACCCMS_UID uniqueidentifier NULL,
	IDSEZION_UID uniqueidentifier NULL,
	IDQUEST__UID uniqueidentifier NULL,
	IDREPORT_UID uniqueidentifier NULL,
	IDCONT___UID uniqueidentifier NULL,
	TELEFONO_TEL varchar(50) NULL,
	COGNOME__COG varchar(50) NULL,
	RUOLO____TXG varchar(255) NULL,
	DATACHIU_DTC datetime2(7) NULL,
	NOTE_____TXX varchar(max) NULL,
	DTULDOWN_DTC datetime2(7) NULL,
	EMAIL____EML varchar(254) NULL,
	AZIENDA__DNM varchar(255) NULL,
	NOME_____NOM varchar(50) NULL,
	CITTA____CIT varchar(50) NULL,
	DTPRDOWN_DTC datetime2(7) NULL,
	DATAVRFC_DTC datetime2(7) NULL
)
GO
CREATE TABLE MDL_RIL_RIND (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDREPO___UID uniqueidentifier NULL,
	IDSPDS___UID uniqueidentifier NULL,
	TIPO_____TXC varchar(10) NULL,
	TXTSQL___TXX varchar(max) NULL,
	PARSQL___TXX varchar(max) NULL,
	FORMATO__TXG varchar(255) NULL,
	NOME_____TXG varchar(255) NULL
)
GO
CREATE TABLE MDL_RIL_RQRF (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDREPO___UID uniqueidentifier NULL,
	IDQUES___UID uniqueidentifier NULL,
	CODICE___TXC varchar(50) NULL
)
GO
CREATE TABLE MDL_RIL_RRCO (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDRCON___UID uniqueidentifier NULL,
	IDRREP___UID uniqueidentifier NULL
)
GO
CREATE TABLE MDL_RIL_RREP (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDRILE___UID uniqueidentifier NULL,
	IDREPO___UID uniqueidentifier NULL,
	TXTHTML__TXX varchar(max) NULL,
	DATACOMP_DTC datetime2(7) NULL,
	TXTERROR_TXX varchar(max) NULL,
	DTPRDOWN_DTC datetime2(7) NULL,
	DTULDOWN_DTC datetime2(7) NULL
)
GO
CREATE TABLE MDL_RIL_RRIN (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDRREP___UID uniqueidentifier NULL,
	IDRIND___UID uniqueidentifier NULL,
	VALTESTO_TXX varchar(max) NULL
)
GO
CREATE TABLE MDL_RIL_RSEG (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDFPTRIM_UID uniqueidentifier NULL,
	IDRCAP___UID uniqueidentifier NULL,
	IDRIND___UID uniqueidentifier NULL,
	TIPO_____TXC varchar(10) NULL,
	POSIZION_ING bigint NULL,
	TXTHTML__TXX varchar(max) NULL,
	DIDASCAL_TXG varchar(255) NULL,
	PREFISSO_TXX varchar(max) NULL,
	SUFFISSO_TXX varchar(max) NULL,
	CDZAND___SNG bit NULL,
	UNITAMIS_TXC varchar(50) NULL,
	VISPRESU_SNG bit NULL
)
GO
CREATE TABLE MDL_RIL_RSEZ (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDREPO___UID uniqueidentifier NULL,
	TITOLO___TXG varchar(255) NULL,
	POSIZION_ING bigint NULL,
	INNPREF__TXX varchar(max) NULL,
	INNSUFF__TXX varchar(max) NULL,
	OUTPREF__TXX varchar(max) NULL,
	OUTSUFF__TXX varchar(max) NULL,
	CDZAND___SNG bit NULL
)
GO
CREATE TABLE MDL_RIL_SEZN (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDQUEST__UID uniqueidentifier NULL,
	POSIZION_ING bigint NULL,
	TITOLO___TXG varchar(255) NULL,
	VALIDSQL_TXX varchar(max) NULL,
	TESTO____TXX varchar(max) NULL
)
GO
CREATE TABLE MDL_RIL_SPDS (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDSPDSDD_UID uniqueidentifier NULL,
	IDSPDSRF_UID uniqueidentifier NULL,
	IDGRUPPO_UID uniqueidentifier NULL,
	CODICE___TXC varchar(50) NULL,
	CONDDIP__TXG varchar(255) NULL,
	POSIZION_ING bigint NULL,
	MAXCARAT_ING bigint NULL,
	UNITAMIS_TXG varchar(255) NULL,
	TIPO_____ING bigint NULL,
	HELP_____TXX varchar(max) NULL,
	NOME_____TXG varchar(255) NULL,
	MULTILIN_SNG bit NULL,
	OBBLIGAT_SNG bit NULL,
	VALORI___TXX varchar(max) NULL,
	VALORIRA_SNG bit NULL,
	SCELMULT_SNG bit NULL,
	PERMETND_SNG bit NULL,
	PERMETNA_SNG bit NULL
)
GO
CREATE TABLE MDL_RIL_SPEC (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDSPDS___UID uniqueidentifier NULL,
	IDRILEV__UID uniqueidentifier NULL,
	VALFILE__UID uniqueidentifier NULL,
	VALPERC__NMC decimal(5,2) NULL,
	VALIMPOR_IMP decimal(15,2) NULL,
	VALINTER_ING bigint NULL,
	VALSINO__SNG bit NULL,
	VALTESTO_TXX varchar(max) NULL,
	NOTAPPLI_SNG bit NULL,
	NOTAVAIL_SNG bit NULL
)
GO
CREATE TABLE MDL_RIL_TAGS (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	NOME_____TXG varchar(255) NULL,
	CODICE___TXC varchar(50) NULL
)
GO
