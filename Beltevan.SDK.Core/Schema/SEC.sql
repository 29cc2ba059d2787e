-- Generated from the entities' TableBinding/FieldBinding/FieldRule attributes (types as the platform's TypeManager maps them).
CREATE TABLE SYS_SEC_CLPR (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDCLASOB_UID uniqueidentifier NULL,
	IDPRIVI__UID uniqueidentifier NULL,
	DATACREA_DTR datetime2(7) NULL,
	SISTEMA__SNG bit NULL
)
GO
CREATE TABLE SYS_SEC_CLVI (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDOBJC___UID uniqueidentifier NULL,
	IDCLPR___UID uniqueidentifier NULL,
	GRUPESCL_SNG bit NULL
)
GO
CREATE TABLE SYS_SEC_DROP (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	SCHDNOME_TXC varchar(12) NULL,
	DATA01___TXX varchar(max) NULL,
	DATA02___TXX varchar(max) NULL,
	DATA03___TXX varchar(max) NULL,
	DATA04___TXX varchar(max) NULL,
	DATA05___TXX varchar(max) NULL,
	DATA06___TXX varchar(max) NULL,
	DATA07___TXX varchar(max) NULL,
	DATA09___TXX varchar(max) NULL,
	DATA08___TXX varchar(max) NULL,
	DATA10___TXX varchar(max) NULL,
	RECOID___UID uniqueidentifier NULL,
	CAUSALE__TXG varchar(255) NULL,
	IDACCN___UID uniqueidentifier NULL,
	IDUSER___UID uniqueidentifier NULL
)
GO
CREATE TABLE SYS_SEC_FIRM (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDUSER___UID uniqueidentifier NULL,
	DESTRECO_UID uniqueidentifier NULL,
	DESTCMPO_TXC varchar(12) NULL,
	DESTRUOL_TXC varchar(4) NULL,
	DATASCAD_DTC datetime2(7) NULL,
	FILEPATH_TXG varchar(255) NULL,
	SIGNNAME_TXG varchar(255) NULL,
	DTBOZZA__DTR datetime2(7) NULL,
	DTATTESA_DTC datetime2(7) NULL,
	DTFIRMA__DTC datetime2(7) NULL,
	DTSCADUT_DTC datetime2(7) NULL,
	DTJOIN___DTC datetime2(7) NULL,
	DTJOINER_DTC datetime2(7) NULL,
	OGGETTO__TXG varchar(255) NULL,
	PROCESSO_TXG varchar(255) NULL,
	RUOLO____TXG varchar(255) NULL,
	DESTSTNT_TXC varchar(5) NULL,
	DESTSTWK_TXC varchar(5) NULL,
	JOINERR__TXX varchar(max) NULL,
	DTINPREP_DTC datetime2(7) NULL,
	DTPREPER_DTC datetime2(7) NULL,
	IDFPTRIN_UID uniqueidentifier NULL,
	IDFPTROU_UID uniqueidentifier NULL
)
GO
CREATE TABLE SYS_SEC_GRUP (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDINFO___UID uniqueidentifier NULL,
	NOME_____TXG varchar(255) NULL,
	DESCR____TXG varchar(255) NULL,
	MAXCOMP__ING bigint NULL
)
GO
CREATE TABLE SYS_SEC_OBCL (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	NOME_____TXG varchar(255) NULL,
	DATACREA_DTR datetime2(7) NULL,
	SISTEMA__SNG bit NULL
)
GO
CREATE TABLE SYS_SEC_OBGR (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	DATACREA_DTR datetime2(7) NULL,
	SISTEMA__SNG bit NULL,
	IDOBJC___UID uniqueidentifier NULL,
	IDGRUP___UID uniqueidentifier NULL,
	IDPRIV___UID uniqueidentifier NULL
)
GO
CREATE TABLE SYS_SEC_OBJC (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	DATACREA_DTR datetime2(7) NULL,
	CODICE___TXG varchar(255) NULL,
	IDCLASSE_UID uniqueidentifier NULL,
	SISTEMA__SNG bit NULL,
	DESCR____TXG varchar(255) NULL
)
GO
CREATE TABLE SYS_SEC_OTPA (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDRECO___UID uniqueidentifier NULL,
	DTGENER__DTC datetime2(7) NULL,
	CODSEGRT_TXG varchar(255) NULL,
	ULTIMPIN_TXC varchar(6) NULL,
	JOINTOKN_UID uniqueidentifier NULL,
	JOINDATA_DTC datetime2(7) NULL
)
GO
CREATE TABLE SYS_SEC_OTPC (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDOTPT___UID uniqueidentifier NULL,
	OTPNUM___NMC decimal(6,0) NULL,
	DTSCADEN_DTC datetime2(7) NULL,
	DTCREAZ__DTR datetime2(7) NULL,
	DTANNUL__DTC datetime2(7) NULL,
	DTVERIF__DTC datetime2(7) NULL,
	TRYCOUNT_ING bigint NULL,
	CANALE___TXC varchar(1) NULL
)
GO
CREATE TABLE SYS_SEC_OTPT (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDRECO___UID uniqueidentifier NULL,
	CODICE___TXG varchar(255) NULL,
	DTCREAZ__DTR datetime2(7) NULL,
	DTSCAD___DTC datetime2(7) NULL,
	DTANNULL_DTC datetime2(7) NULL,
	DTCOMPL__DTC datetime2(7) NULL,
	NUMCELL__CEL varchar(50) NULL,
	EMAIL____EML varchar(254) NULL,
	TRYCOUNT_ING bigint NULL,
	CANALE___TXC varchar(1) NULL,
	NOME_____TXG varchar(255) NULL,
	TEMPDATA_TXE varchar(max) NULL
)
GO
CREATE TABLE SYS_SEC_PRFG (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDGRUP___UID uniqueidentifier NULL,
	IDPRFI___UID uniqueidentifier NULL
)
GO
CREATE TABLE SYS_SEC_PRFI (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	DESTCMPO_TXC varchar(12) NULL,
	DESTRUOL_TXC varchar(4) NULL,
	DESTSTNT_TXC varchar(5) NULL,
	DESTSTWK_TXC varchar(5) NULL,
	PROCESSO_TXG varchar(255) NULL,
	RUOLO____TXG varchar(255) NULL,
	EXTDEST__TXG varchar(255) NULL,
	CMPOAPPL_TXC varchar(12) NULL,
	RUOLAPPL_TXC varchar(4) NULL,
	MODELMUN_TXC varchar(50) NULL,
	ATTIVO___SNG bit NULL,
	SQLOGGET_SQL varchar(max) NULL,
	SQLLKUSR_SQL varchar(max) NULL,
	OREATTES_ING bigint NULL,
	SQLRECDE_SQL varchar(max) NULL,
	NOME_____TXG varchar(255) NULL,
	CODICE___TXC varchar(50) NULL,
	NOMEDES__TXG varchar(255) NULL
)
GO
CREATE TABLE SYS_SEC_PRIV (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	CODICE___TXG varchar(255) NULL,
	SISTEMA__SNG bit NULL,
	DATACREA_DTR datetime2(7) NULL,
	DESCR____TXG varchar(255) NULL
)
GO
CREATE TABLE SYS_SEC_RCOW (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDRECORD_UID uniqueidentifier NULL,
	GRUPID___UID uniqueidentifier NULL,
	USERID___UID uniqueidentifier NULL
)
GO
CREATE TABLE SYS_SEC_RECO (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDRECWKF_UID uniqueidentifier NULL,
	IDSTTOUL_UID uniqueidentifier NULL,
	IDSTTARB_UID uniqueidentifier NULL,
	IDVOLU___UID uniqueidentifier NULL,
	IDARCENV_UID uniqueidentifier NULL,
	IDPLCY___UID uniqueidentifier NULL,
	IDUSERSN_UID uniqueidentifier NULL,
	IDACCNSN_UID uniqueidentifier NULL,
	DELETE___SNG bit NULL,
	OWNER____OWN uniqueidentifier NULL,
	REGDATA__DTR datetime2(7) NULL,
	DTULTMOD_DTC datetime2(7) NULL,
	ISACL____SNG bit NULL,
	SCHDNOME_TXG varchar(255) NULL,
	SCHDMODN_TXG varchar(255) NULL,
	DTGARBAG_DTC datetime2(7) NULL,
	DEFAULT__SNG bit NULL,
	SISTEMA__SNG bit NULL,
	ARCSUMRY_TXX varchar(max) NULL,
	ARCERROR_TXX varchar(max) NULL,
	STNATIVO_TXC varchar(5) NULL,
	CAUSCANC_TXG varchar(255) NULL,
	DTSTNATV_DTC datetime2(7) NULL,
	TALKID___TXG varchar(255) NULL
)
GO
CREATE TABLE SYS_SEC_RLOG (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDRECORD_UID uniqueidentifier NULL,
	IDACCN___UID uniqueidentifier NULL,
	DATA_____DTR datetime2(7) NULL,
	XMLDOC___TXX varchar(max) NULL,
	TIPO_____TXG varchar(255) NULL,
	USERID___UID uniqueidentifier NULL,
	STNATIVO_TXC varchar(5) NULL,
	NOTE_____TXX varchar(max) NULL
)
GO
CREATE TABLE SYS_SEC_SESS (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDUSER___UID uniqueidentifier NULL,
	ISADMIN__SNG bit NULL,
	DATAFINE_DTC datetime2(7) NULL,
	DATACREA_DTR datetime2(7) NULL,
	HOSTNAME_TXG varchar(255) NULL
)
GO
CREATE TABLE SYS_SEC_TIST (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDTSPR___UID uniqueidentifier NULL,
	IDUSER___UID uniqueidentifier NULL,
	IDRECO___UID uniqueidentifier NULL,
	TSRDATA__TXX varchar(max) NULL,
	HASH_____TXX varchar(max) NULL,
	DATA_____DTC datetime2(7) NULL,
	SERIAL___TXG varchar(255) NULL
)
GO
CREATE TABLE SYS_SEC_TSPR (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	ATTIVO___SNG bit NULL,
	NOME_____TXG varchar(255) NULL,
	CODICE___TXC varchar(50) NULL,
	URL______TXG varchar(255) NULL,
	PASSWORD_TXE varchar(max) NULL,
	USERNAME_TXG varchar(255) NULL,
	PLCYOID__TXX varchar(max) NULL
)
GO
CREATE TABLE SYS_SEC_UCOM (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDUFFC___UID uniqueidentifier NULL,
	IDUSER___UID uniqueidentifier NULL,
	RUOLO____TXC varchar(3) NULL,
	DATAFINE_DTC datetime2(7) NULL,
	DATAINIZ_DTC datetime2(7) NULL
)
GO
CREATE TABLE SYS_SEC_UFFC (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	DATAINIZ_DTC datetime2(7) NULL,
	DATAFINE_DTC datetime2(7) NULL,
	SIGLA____TXC varchar(50) NULL,
	NOME_____TXG varchar(255) NULL,
	RDAALLCC_SNG bit NULL,
	CNTALLAR_SNG bit NULL
)
GO
CREATE TABLE SYS_SEC_USER (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	TIPO_____TXC varchar(1) NULL,
	CHANGEPW_SNG bit NULL,
	SISTEMA__SNG bit NULL,
	PASSWORD_TXG varchar(255) NULL,
	PASSCREA_DTC datetime2(7) NULL,
	USERNAME_TXG varchar(255) NULL,
	ISLOCKED_SNG bit NULL,
	LASTPWD2_TXG varchar(255) NULL,
	LASTPWD1_TXG varchar(255) NULL,
	ISADMIN__SNG bit NULL,
	USERCREA_DTR datetime2(7) NULL,
	TRUSTED__TXG varchar(255) NULL,
	PWDNEXP__SNG bit NULL,
	FULLNAME_TXG varchar(255) NULL,
	EMAIL____EML varchar(254) NULL,
	IDCONTAT_UID uniqueidentifier NULL,
	LASTPWD3_TXG varchar(255) NULL,
	PIN______TXG varchar(255) NULL,
	OTPWIN___SNG bit NULL,
	OTPWEB___SNG bit NULL,
	WINPASSW_TXG varchar(255) NULL,
	DTWINPAS_DTC datetime2(7) NULL,
	DTWINIAE_DTC datetime2(7) NULL,
	FIRMFOLD_TXG varchar(255) NULL
)
GO
CREATE TABLE SYS_SEC_USGR (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	DATACREA_DTR datetime2(7) NULL,
	IDGRUPPO_UID uniqueidentifier NULL,
	IDUSER___UID uniqueidentifier NULL,
	SISTEMA__SNG bit NULL
)
GO
CREATE TABLE SYS_SEC_UVER (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDUFFC___UID uniqueidentifier NULL,
	IDUFFCDP_UID uniqueidentifier NULL,
	DATAINIZ_DTC datetime2(7) NULL,
	DATAFINE_DTC datetime2(7) NULL
)
GO
