-- Generated from the entities' TableBinding/FieldBinding/FieldRule attributes (types as the platform's TypeManager maps them).
CREATE TABLE MDL_SUP_ATAT (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDATTIV__UID uniqueidentifier NULL,
	IDATTDIP_UID uniqueidentifier NULL
)
GO
CREATE TABLE MDL_SUP_ATME (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDMERCAT_UID uniqueidentifier NULL,
	IDATTIV__UID uniqueidentifier NULL,
	TERMS____TXX varchar(max) NULL,
	NOME_____TXG varchar(255) NULL,
	SINTESI__TXC varchar(999) NULL,
	DESCRIZ__TXX varchar(max) NULL
)
GO
CREATE TABLE MDL_SUP_ATTI (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDMODNUM_UID uniqueidentifier NULL,
	IDPIASUP_UID uniqueidentifier NULL,
	PREZZO___IMP decimal(15,2) NULL,
	COSTO____IMP decimal(15,2) NULL,
	CODICE___TXC varchar(8) NULL,
	INDICE___ING bigint NULL,
	NOME_____TXG varchar(255) NULL
)
GO
CREATE TABLE MDL_SUP_BEBE (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDBENEF__UID uniqueidentifier NULL,
	IDBENDIP_UID uniqueidentifier NULL
)
GO
CREATE TABLE MDL_SUP_BEME (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDBENEF__UID uniqueidentifier NULL,
	IDMERCAT_UID uniqueidentifier NULL,
	DESCRIZ__TXX varchar(max) NULL,
	NOME_____TXG varchar(255) NULL,
	TERMS____TXX varchar(max) NULL,
	SINTESI__TXC varchar(999) NULL
)
GO
CREATE TABLE MDL_SUP_BENE (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDPIASUP_UID uniqueidentifier NULL,
	IDTIPBEN_UID uniqueidentifier NULL,
	IDMODNUM_UID uniqueidentifier NULL,
	INDICE___ING bigint NULL,
	NOME_____TXG varchar(255) NULL,
	CODICE___TXC varchar(8) NULL,
	COSTO____IMP decimal(15,2) NULL,
	PREZZO___IMP decimal(15,2) NULL
)
GO
CREATE TABLE MDL_SUP_PAAT (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDATTIV__UID uniqueidentifier NULL,
	IDPACK___UID uniqueidentifier NULL,
	IDPARTNM_UID uniqueidentifier NULL,
	QUANTITA_ING bigint NULL
)
GO
CREATE TABLE MDL_SUP_PABE (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDPARTNM_UID uniqueidentifier NULL,
	IDPACK___UID uniqueidentifier NULL,
	IDBENEF__UID uniqueidentifier NULL,
	QUANTITA_ING bigint NULL
)
GO
CREATE TABLE MDL_SUP_PACK (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDMERCAT_UID uniqueidentifier NULL,
	IDPARTNU_UID uniqueidentifier NULL,
	SCONPACK_ALI decimal(6,2) NULL,
	VALOPACK_IMP decimal(15,2) NULL,
	CANALE3__UID uniqueidentifier NULL,
	QUOTASUI_ALI decimal(6,2) NULL,
	UTENZA2__UID uniqueidentifier NULL,
	CANALE1__UID uniqueidentifier NULL,
	CRUT1CN2_IMP decimal(15,2) NULL,
	SCOPACK2_ALI decimal(6,2) NULL,
	UTENZA1__UID uniqueidentifier NULL,
	IDMODNUM_UID uniqueidentifier NULL,
	PRUT1CN1_IMP decimal(15,2) NULL,
	CANALE2__UID uniqueidentifier NULL,
	PRUTENZ2_IMP decimal(15,2) NULL,
	CRUT2CN1_IMP decimal(15,2) NULL,
	PRUT2CN2_IMP decimal(15,2) NULL,
	SCUT2CN3_ALI decimal(6,2) NULL,
	PRLIPACK_IMP decimal(15,2) NULL,
	CRUT2CN2_IMP decimal(15,2) NULL,
	SCUT3CN3_ALI decimal(6,2) NULL,
	COSTPACK_IMP decimal(15,2) NULL,
	PRUTENZ1_IMP decimal(15,2) NULL,
	SCUTENZ3_ALI decimal(6,2) NULL,
	PRUT3CN2_IMP decimal(15,2) NULL,
	PRUT1CN2_IMP decimal(15,2) NULL,
	SCUTENZ2_ALI decimal(6,2) NULL,
	SCUT2CN1_ALI decimal(6,2) NULL,
	CRUT3CN3_IMP decimal(15,2) NULL,
	SCUT1CN3_ALI decimal(6,2) NULL,
	CRUT3CN2_IMP decimal(15,2) NULL,
	PRUT2CN3_IMP decimal(15,2) NULL,
	CRUT3CN1_IMP decimal(15,2) NULL,
	SCUT1CN1_ALI decimal(6,2) NULL,
	VALRFSUI_IMP decimal(15,2) NULL,
	SCUTENZ1_ALI decimal(6,2) NULL,
	PRUT3CN3_IMP decimal(15,2) NULL,
	CRUT1CN1_IMP decimal(15,2) NULL,
	SCUT1CN2_ALI decimal(6,2) NULL,
	VALATTIV_IMP decimal(15,2) NULL,
	CRUT2CN3_IMP decimal(15,2) NULL,
	PRUT2CN1_IMP decimal(15,2) NULL,
	SCUT2CN2_ALI decimal(6,2) NULL,
	PREZPACK_IMP decimal(15,2) NULL,
	CRUT1CN3_IMP decimal(15,2) NULL,
	PRUT1CN3_IMP decimal(15,2) NULL,
	SCUT3CN1_ALI decimal(6,2) NULL,
	PRUT3CN1_IMP decimal(15,2) NULL,
	UTENZA3__UID uniqueidentifier NULL,
	IDSUIT___UID uniqueidentifier NULL,
	VALSUITE_IMP decimal(15,2) NULL,
	SCUT3CN2_ALI decimal(6,2) NULL,
	PRUTENZ3_IMP decimal(15,2) NULL,
	IDPIASUP_UID uniqueidentifier NULL,
	INDICE___ING bigint NULL,
	NOME_____TXG varchar(255) NULL,
	TARGET___TXX varchar(max) NULL,
	TERMS____TXX varchar(max) NULL,
	CODICE___TXC varchar(16) NULL,
	ISTRIAL__SNG bit NULL,
	ISACTIVE_SNG bit NULL,
	DESCRIZ__TXX varchar(max) NULL,
	SINTESI__TXC varchar(999) NULL
)
GO
CREATE TABLE MDL_SUP_PAUP (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDPARTNM_UID uniqueidentifier NULL,
	UTENZA2__UID uniqueidentifier NULL,
	CANALE1__UID uniqueidentifier NULL,
	IDPACK___UID uniqueidentifier NULL,
	UTENZA1__UID uniqueidentifier NULL,
	CANALE2__UID uniqueidentifier NULL,
	UTENZA3__UID uniqueidentifier NULL,
	CANALE3__UID uniqueidentifier NULL,
	ISACTIVE_SNG bit NULL,
	IDPACKBS_UID uniqueidentifier NULL,
	COSTPACK_IMP decimal(15,2) NULL,
	CRUT2CN3_IMP decimal(15,2) NULL,
	SCOPACK2_ALI decimal(6,2) NULL,
	PRUTENZ2_IMP decimal(15,2) NULL,
	SCUTENZ3_ALI decimal(6,2) NULL,
	SCUTENZ1_ALI decimal(6,2) NULL,
	PRUT1CN3_IMP decimal(15,2) NULL,
	PRUTENZ1_IMP decimal(15,2) NULL,
	PRUT1CN1_IMP decimal(15,2) NULL,
	SCUT2CN3_ALI decimal(6,2) NULL,
	PRUT2CN1_IMP decimal(15,2) NULL,
	PRUT3CN1_IMP decimal(15,2) NULL,
	SCONPACK_ALI decimal(6,2) NULL,
	SCUTENZ2_ALI decimal(6,2) NULL,
	SCUT3CN2_ALI decimal(6,2) NULL,
	CRUT3CN2_IMP decimal(15,2) NULL,
	CRUT1CN2_IMP decimal(15,2) NULL,
	SCUT1CN2_ALI decimal(6,2) NULL,
	CRUT3CN1_IMP decimal(15,2) NULL,
	PREZUPGR_IMP decimal(15,2) NULL,
	SCUT3CN3_ALI decimal(6,2) NULL,
	PRUTENZ3_IMP decimal(15,2) NULL,
	SCUT2CN2_ALI decimal(6,2) NULL,
	SCUT2CN1_ALI decimal(6,2) NULL,
	SCUT3CN1_ALI decimal(6,2) NULL,
	CRUT1CN3_IMP decimal(15,2) NULL,
	VALOPACK_IMP decimal(15,2) NULL,
	PRLIPACK_IMP decimal(15,2) NULL,
	SCUT1CN1_ALI decimal(6,2) NULL,
	CRUT1CN1_IMP decimal(15,2) NULL,
	SCUT1CN3_ALI decimal(6,2) NULL,
	PRUT2CN3_IMP decimal(15,2) NULL,
	PRUT2CN2_IMP decimal(15,2) NULL,
	PRUT1CN2_IMP decimal(15,2) NULL,
	PRUT3CN3_IMP decimal(15,2) NULL,
	PREZPACK_IMP decimal(15,2) NULL,
	CRUT3CN3_IMP decimal(15,2) NULL,
	CRUT2CN1_IMP decimal(15,2) NULL,
	SCONUPGR_ALI decimal(6,2) NULL,
	CRUT2CN2_IMP decimal(15,2) NULL,
	PRUT3CN2_IMP decimal(15,2) NULL
)
GO
CREATE TABLE MDL_SUP_SUME (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDMERCAT_UID uniqueidentifier NULL,
	IDPIASUP_UID uniqueidentifier NULL,
	TERMINI__TXX varchar(max) NULL,
	NOME_____TXG varchar(255) NULL
)
GO
CREATE TABLE MDL_SUP_SUPP (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDMODNUM_UID uniqueidentifier NULL,
	IDPRODOT_UID uniqueidentifier NULL,
	NOME_____TXG varchar(255) NULL,
	SUPPERCH_TXG varchar(255) NULL,
	SUPIMMRP_FLG uniqueidentifier NULL,
	MODLNUMB_TXC varchar(50) NULL
)
GO
CREATE TABLE MDL_SUP_TPBN (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	CODICE___TXC varchar(16) NULL,
	NOME_____TXG varchar(255) NULL
)
GO
