-- Generated from the entities' TableBinding/FieldBinding/FieldRule attributes (types as the platform's TypeManager maps them).
CREATE TABLE SYS_WKF_MPTE (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDPROC___UID uniqueidentifier NULL,
	IDTENT___UID uniqueidentifier NULL,
	USERID___UID uniqueidentifier NULL,
	AGSEMPRE_SNG bit NULL,
	TIPOATTR_TXC varchar(1) NULL,
	QUERY____SQL varchar(max) NULL,
	ATTIVA___SNG bit NULL
)
GO
CREATE TABLE SYS_WKF_NDES (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDCONT___UID uniqueidentifier NULL,
	IDNOTI___UID uniqueidentifier NULL,
	IDUFFC___UID uniqueidentifier NULL,
	EMAIL1___SNG bit NULL,
	EMAIL2___SNG bit NULL,
	EMAIL3___SNG bit NULL,
	TIPODEST_TXC varchar(1) NULL,
	TPATTORE_TXC varchar(3) NULL,
	TPATONLY_SNG bit NULL,
	TPATRELA_TXC varchar(3) NULL,
	REGINCON_SQL varchar(max) NULL
)
GO
CREATE TABLE SYS_WKF_NDTC (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDNDES___UID uniqueidentifier NULL,
	IDTCON___UID uniqueidentifier NULL
)
GO
CREATE TABLE SYS_WKF_NINV (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDSREC___UID uniqueidentifier NULL,
	IDCONT___UID uniqueidentifier NULL,
	IDSRAG___UID uniqueidentifier NULL,
	PRIORITA_NMC decimal(1,0) NULL,
	LAVORATO_SNG bit NULL,
	FALLITO__SNG bit NULL,
	SUCCESSO_SNG bit NULL,
	ESCPRI___SNG bit NULL,
	DESTINAT_EML varchar(254) NULL,
	IDNOTIF__UID uniqueidentifier NULL,
	DATALAVZ_DTC datetime2(7) NULL,
	DATAFALL_DTC datetime2(7) NULL,
	DATASUCC_DTC datetime2(7) NULL,
	SOLLECIT_SNG bit NULL
)
GO
CREATE TABLE SYS_WKF_NOTI (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDSENT___UID uniqueidentifier NULL,
	IDTENT___UID uniqueidentifier NULL,
	IDMODL___UID uniqueidentifier NULL,
	IDSCTR___UID uniqueidentifier NULL,
	IDMODLS__UID uniqueidentifier NULL,
	NOME_____TXG varchar(255) NULL,
	MITTENTE_EML varchar(254) NULL,
	PRIORITA_NMC decimal(1,0) NULL,
	FPTRCAMP_TXG varchar(255) NULL,
	FPTRRUOL_TXG varchar(255) NULL,
	FPTRSQL__TXX varchar(max) NULL,
	SOLLORE__ING bigint NULL,
	SOLLNUM__ING bigint NULL,
	FIELDSQL_SQL varchar(max) NULL,
	TIPO_____TXC varchar(1) NULL,
	MODELSQL_SQL varchar(max) NULL
)
GO
CREATE TABLE SYS_WKF_PINV (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDPRCD___UID uniqueidentifier NULL,
	IDCONT___UID uniqueidentifier NULL,
	DESTINAT_EML varchar(254) NULL,
	ESCPRI___SNG bit NULL,
	FALLITO__SNG bit NULL,
	LAVORATO_SNG bit NULL,
	PRIORITA_NMC decimal(1,0) NULL,
	SUCCESSO_SNG bit NULL,
	IDPNOT___UID uniqueidentifier NULL,
	DATAFALL_DTC datetime2(7) NULL,
	DATALAVZ_DTC datetime2(7) NULL,
	DATASUCC_DTC datetime2(7) NULL,
	SOLLECIT_SNG bit NULL
)
GO
CREATE TABLE SYS_WKF_PNDS (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDPNOT___UID uniqueidentifier NULL,
	IDCONT___UID uniqueidentifier NULL,
	IDUFFC___UID uniqueidentifier NULL,
	EMAIL1___SNG bit NULL,
	EMAIL2___SNG bit NULL,
	EMAIL3___SNG bit NULL,
	TIPODEST_TXC varchar(1) NULL,
	TPATONLY_SNG bit NULL,
	TPATRELA_TXC varchar(3) NULL,
	TPATTORE_TXC varchar(3) NULL
)
GO
CREATE TABLE SYS_WKF_PNOT (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDPROC___UID uniqueidentifier NULL,
	IDMODL___UID uniqueidentifier NULL,
	IDSCTR___UID uniqueidentifier NULL,
	MITTENTE_EML varchar(254) NULL,
	NOME_____TXG varchar(255) NULL,
	PRIORITA_NMC decimal(1,0) NULL,
	FPTRSQL__SQL varchar(max) NULL,
	IDMODLS__UID uniqueidentifier NULL,
	SOLLNUM__ING bigint NULL,
	SOLLORE__ING bigint NULL,
	FIELDSQL_SQL varchar(max) NULL
)
GO
CREATE TABLE SYS_WKF_PRCD (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDPROC___UID uniqueidentifier NULL,
	NUMERO___ING bigint NULL,
	OGGETTO__TXG varchar(255) NULL,
	MNGRUSID_UID uniqueidentifier NULL
)
GO
CREATE TABLE SYS_WKF_PRMT (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDPRCD___UID uniqueidentifier NULL,
	IDTHRD___UID uniqueidentifier NULL,
	CODPROC__TXC varchar(50) NULL
)
GO
CREATE TABLE SYS_WKF_PROC (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	ATTIVA___SNG bit NULL,
	NOME_____TXG varchar(255) NULL,
	GSTNOCON_SNG bit NULL,
	CODICE___TXC varchar(50) NULL
)
GO
CREATE TABLE SYS_WKF_PRTE (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDTENT___UID uniqueidentifier NULL,
	IDPROC___UID uniqueidentifier NULL,
	PRIAVVIO_SNG bit NULL,
	FORMCODP_TXG varchar(255) NULL
)
GO
CREATE TABLE SYS_WKF_QAMB (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	NOME_____TXG varchar(255) NULL,
	CODICE___TXC varchar(50) NULL,
	ATTIVO___SNG bit NULL
)
GO
CREATE TABLE SYS_WKF_QMCT (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDQMOD___UID uniqueidentifier NULL,
	IDQAMB___UID uniqueidentifier NULL,
	NOME_____TXG varchar(255) NULL,
	DESCRIZ__TXX varchar(max) NULL,
	POSIZ____ING bigint NULL,
	VALMAX___ING bigint NULL,
	SOGLNEG__ING bigint NULL,
	NOTAOBBL_SNG bit NULL,
	NOTOBNEG_SNG bit NULL,
	OBBLIGAT_SNG bit NULL
)
GO
CREATE TABLE SYS_WKF_QMOD (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	NOME_____TXG varchar(255) NULL,
	ATTIVO___SNG bit NULL
)
GO
CREATE TABLE SYS_WKF_SACS (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDSENT___UID uniqueidentifier NULL,
	IDSTTO___UID uniqueidentifier NULL,
	NOME_____TXG varchar(255) NULL,
	TXTSQL___TXX varchar(max) NULL,
	ATTIVA___SNG bit NULL
)
GO
CREATE TABLE SYS_WKF_SALI (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDSENT___UID uniqueidentifier NULL,
	IDSTTO___UID uniqueidentifier NULL,
	NOME_____TXG varchar(255) NULL,
	DESCRIZ__TXX varchar(max) NULL,
	STNATIVO_TXC varchar(5) NULL,
	TRACHNAT_SNG bit NULL,
	IMPNATTR_SNG bit NULL,
	DISABSNT_SNG bit NULL,
	DISABSWF_SNG bit NULL
)
GO
CREATE TABLE SYS_WKF_SENT (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDSTTO___UID uniqueidentifier NULL,
	NOME_____TXG varchar(255) NULL,
	MODELMUN_TXC varchar(50) NULL,
	NOMETHRD_SQL varchar(max) NULL
)
GO
CREATE TABLE SYS_WKF_SQTR (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDSREC___UID uniqueidentifier NULL,
	POSIZ____ING bigint NULL,
	NOME_____TXG varchar(255) NULL,
	DESCRIZ__TXX varchar(max) NULL,
	NOTA_____TXX varchar(max) NULL,
	VALMAX___ING bigint NULL,
	SOGLNEG__ING bigint NULL,
	VALORE___ING bigint NULL,
	CODAMBIT_TXC varchar(50) NULL
)
GO
CREATE TABLE SYS_WKF_SRAG (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDSREC___UID uniqueidentifier NULL,
	TESTO____TXX varchar(max) NULL,
	DATAINVI_DTC datetime2(7) NULL
)
GO
CREATE TABLE SYS_WKF_SREC (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDRECO___UID uniqueidentifier NULL,
	IDSTTOPR_UID uniqueidentifier NULL,
	IDSTTO___UID uniqueidentifier NULL,
	IDTHRD___UID uniqueidentifier NULL,
	IDUSEINC_UID uniqueidentifier NULL,
	IDGRUINC_UID uniqueidentifier NULL,
	IDUFFINC_UID uniqueidentifier NULL,
	OWNER____OWN uniqueidentifier NULL,
	NOTE_____TXX varchar(max) NULL,
	MESALERT_TXX varchar(max) NULL,
	REGDATA__DTR datetime2(7) NULL,
	FIRSTSTT_SNG bit NULL,
	LASTSTT__SNG bit NULL,
	ORDINAL1_ING bigint NULL,
	ORDINAL2_ING bigint NULL,
	INCRUOLO_TXC varchar(3) NULL
)
GO
CREATE TABLE SYS_WKF_STTO (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	CODICE___TXC varchar(5) NULL,
	NOME_____TXG varchar(255) NULL,
	ATTIVO___SNG bit NULL,
	TERMINAL_SNG bit NULL,
	DESCRIZ__TXG varchar(255) NULL,
	ICONA____TXG varchar(255) NULL,
	COLORE___ING bigint NULL
)
GO
CREATE TABLE SYS_WKF_TCON (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDTENT___UID uniqueidentifier NULL,
	ATTIVA___SNG bit NULL,
	NOME_____TXG varchar(255) NULL,
	TXTSQL___TXX varchar(max) NULL,
	TIPO_____TXC varchar(1) NULL
)
GO
CREATE TABLE SYS_WKF_TELP (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDTENT___UID uniqueidentifier NULL,
	NOME_____TXG varchar(255) NULL,
	QRYPRCDM_SQL varchar(max) NULL,
	PRIORITA_ING bigint NULL
)
GO
CREATE TABLE SYS_WKF_TEMS (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDTENT___UID uniqueidentifier NULL,
	NOME_____TXG varchar(255) NULL,
	METODO___TXG varchar(255) NULL,
	CUSTDATA_TXX varchar(max) NULL,
	POSIZION_ING bigint NULL,
	ABILITAT_SNG bit NULL
)
GO
CREATE TABLE SYS_WKF_TENT (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDSTTODS_UID uniqueidentifier NULL,
	IDSENT___UID uniqueidentifier NULL,
	IDSTTOPR_UID uniqueidentifier NULL,
	IDQMOD___UID uniqueidentifier NULL,
	IDUSEINC_UID uniqueidentifier NULL,
	IDGRUINC_UID uniqueidentifier NULL,
	IDUFFINC_UID uniqueidentifier NULL,
	PRIORITA_ING bigint NULL,
	TXTSQL___TXX varchar(max) NULL,
	MESALERT_TXX varchar(max) NULL,
	ABILITAT_SNG bit NULL,
	AZNOME___TXG varchar(255) NULL,
	AZDESCR__TXX varchar(max) NULL,
	NOTAOBBL_SNG bit NULL,
	INCRUOLO_TXC varchar(3) NULL,
	TXSQLINC_SQL varchar(max) NULL
)
GO
CREATE TABLE SYS_WKF_THRD (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDSRECCR_UID uniqueidentifier NULL,
	IDSRECUL_UID uniqueidentifier NULL,
	NOME_____TXG varchar(255) NULL
)
GO
CREATE TABLE SYS_WKF_TRIG (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	MODELNUM_TXC varchar(23) NULL,
	CREATE___SNG bit NULL,
	UPDATE___SNG bit NULL,
	DELETE___SNG bit NULL,
	TXTSQL___TXX varchar(max) NULL
)
GO
