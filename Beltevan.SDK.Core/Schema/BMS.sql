-- Generated from the entities' TableBinding/FieldBinding/FieldRule attributes (types as the platform's TypeManager maps them).
CREATE TABLE MDL_BMS_BOOK (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDACCN___UID uniqueidentifier NULL,
	IDSEDE___UID uniqueidentifier NULL,
	IDFINA___UID uniqueidentifier NULL,
	DATAFINE_DTC datetime2(7) NULL,
	OGGETTO__TXG varchar(255) NULL,
	DATAINIZ_DTC datetime2(7) NULL,
	NUMERO___ING bigint NULL
)
GO
CREATE TABLE MDL_BMS_BOTE (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDBOOK___UID uniqueidentifier NULL,
	IDFITE___UID uniqueidentifier NULL,
	QUANTITA_ING bigint NULL
)
GO
CREATE TABLE MDL_BMS_BOTS (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDFITS___UID uniqueidentifier NULL,
	IDBOOK___UID uniqueidentifier NULL,
	QUANTITA_ING bigint NULL
)
GO
CREATE TABLE MDL_BMS_CEQP (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	NOME_____TXG varchar(255) NULL
)
GO
CREATE TABLE MDL_BMS_CRIS (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	NOME_____TXG varchar(255) NULL
)
GO
CREATE TABLE MDL_BMS_CSER (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	NOME_____TXG varchar(255) NULL
)
GO
CREATE TABLE MDL_BMS_FINA (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	NOME_____TXG varchar(255) NULL
)
GO
CREATE TABLE MDL_BMS_FIRC (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDRCNF___UID uniqueidentifier NULL,
	IDFINA___UID uniqueidentifier NULL
)
GO
CREATE TABLE MDL_BMS_FITE (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDTEQP___UID uniqueidentifier NULL,
	IDFINA___UID uniqueidentifier NULL,
	CAPTION__TXG varchar(255) NULL,
	OBBLIGAT_SNG bit NULL,
	QTAMIN___ING bigint NULL,
	QTAMAX___ING bigint NULL
)
GO
CREATE TABLE MDL_BMS_FITS (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDTSER___UID uniqueidentifier NULL,
	IDFINA___UID uniqueidentifier NULL,
	QTAMAX___ING bigint NULL,
	OBBLIGAT_SNG bit NULL,
	CAPTION__TXG varchar(255) NULL,
	QTAMIN___ING bigint NULL
)
GO
CREATE TABLE MDL_BMS_INDS (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDRECO___UID uniqueidentifier NULL,
	DATAINIZ_DTC datetime2(7) NULL,
	NOTE_____TXX varchar(max) NULL,
	DATAFINE_DTC datetime2(7) NULL
)
GO
CREATE TABLE MDL_BMS_RCNF (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDROOM___UID uniqueidentifier NULL,
	NOME_____TXG varchar(255) NULL,
	DESCRIZ__TXG varchar(255) NULL
)
GO
CREATE TABLE MDL_BMS_RCNI (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDRCNFBL_UID uniqueidentifier NULL,
	IDRCNFBT_UID uniqueidentifier NULL
)
GO
CREATE TABLE MDL_BMS_RCRE (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDRCNF___UID uniqueidentifier NULL,
	IDREQP___UID uniqueidentifier NULL
)
GO
CREATE TABLE MDL_BMS_RCRO (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDTSOG___UID uniqueidentifier NULL,
	IDRCRS___UID uniqueidentifier NULL
)
GO
CREATE TABLE MDL_BMS_RCRS (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDRSER___UID uniqueidentifier NULL,
	IDRCNF___UID uniqueidentifier NULL,
	QTAMIN___ING bigint NULL,
	QTAMAX___ING bigint NULL,
	MINUTIAL_ING bigint NULL,
	MINUTIRS_ING bigint NULL
)
GO
CREATE TABLE MDL_BMS_REQP (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDTEQP___UID uniqueidentifier NULL,
	IDROOM___UID uniqueidentifier NULL,
	NOME_____TXG varchar(255) NULL,
	CODICE___TXC varchar(50) NULL
)
GO
CREATE TABLE MDL_BMS_RERS (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDREQP___UID uniqueidentifier NULL,
	IDRSER___UID uniqueidentifier NULL
)
GO
CREATE TABLE MDL_BMS_RETR (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDTRIS___UID uniqueidentifier NULL,
	IDREQP___UID uniqueidentifier NULL
)
GO
CREATE TABLE MDL_BMS_ROOM (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDSEDE___UID uniqueidentifier NULL,
	DESCRIZ__TXG varchar(255) NULL,
	CLCRROSS_ING bigint NULL,
	CLSFBLUE_ING bigint NULL,
	NOME_____TXG varchar(255) NULL,
	CLCRBLUE_ING bigint NULL,
	LOCATION_TXG varchar(255) NULL,
	CLSFROSS_ING bigint NULL,
	CLSFVERD_ING bigint NULL,
	CLCRVERD_ING bigint NULL
)
GO
CREATE TABLE MDL_BMS_RSCE (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDRCRE___UID uniqueidentifier NULL,
	IDRSRV___UID uniqueidentifier NULL,
	IDRSCS___UID uniqueidentifier NULL,
	NOTE_____TXX varchar(max) NULL
)
GO
CREATE TABLE MDL_BMS_RSCO (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDTSOP___UID uniqueidentifier NULL,
	IDRSCS___UID uniqueidentifier NULL
)
GO
CREATE TABLE MDL_BMS_RSCS (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDRCRS___UID uniqueidentifier NULL,
	IDRSRV___UID uniqueidentifier NULL,
	IDRSCE___UID uniqueidentifier NULL,
	QUANTITA_ING bigint NULL,
	NOTE_____TXX varchar(max) NULL
)
GO
CREATE TABLE MDL_BMS_RSER (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDROOM___UID uniqueidentifier NULL,
	IDTSER___UID uniqueidentifier NULL,
	QTAMAX___ING bigint NULL,
	QTAMIN___ING bigint NULL
)
GO
CREATE TABLE MDL_BMS_RSRE (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDREQP___UID uniqueidentifier NULL,
	IDRSER___UID uniqueidentifier NULL
)
GO
CREATE TABLE MDL_BMS_RSRV (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDRCNF___UID uniqueidentifier NULL,
	IDBOOK___UID uniqueidentifier NULL,
	NUMERO___ING bigint NULL
)
GO
CREATE TABLE MDL_BMS_RSTR (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDRSER___UID uniqueidentifier NULL,
	IDTRIS___UID uniqueidentifier NULL
)
GO
CREATE TABLE MDL_BMS_SEDE (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDINDI___UID uniqueidentifier NULL,
	NOME_____TXG varchar(255) NULL,
	DESCRIZ__TXG varchar(255) NULL
)
GO
CREATE TABLE MDL_BMS_TEQP (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDCEQP___UID uniqueidentifier NULL,
	DESCRIZ__TXG varchar(255) NULL,
	CODICE___TXC varchar(50) NULL,
	NOME_____TXG varchar(255) NULL
)
GO
CREATE TABLE MDL_BMS_TRCN (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDTRIS___UID uniqueidentifier NULL,
	IDCONT___UID uniqueidentifier NULL
)
GO
CREATE TABLE MDL_BMS_TRIS (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDCRIS___UID uniqueidentifier NULL,
	CODICE___TXC varchar(50) NULL,
	NOME_____TXG varchar(255) NULL,
	DESCRIZ__TXG varchar(255) NULL
)
GO
CREATE TABLE MDL_BMS_TSER (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDCSER___UID uniqueidentifier NULL,
	DESCRIZ__TXG varchar(255) NULL,
	CODICE___TXC varchar(50) NULL,
	NOME_____TXG varchar(255) NULL
)
GO
CREATE TABLE MDL_BMS_TSOG (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDTSER___UID uniqueidentifier NULL,
	MAXSCELT_ING bigint NULL,
	MINSCELT_ING bigint NULL,
	NOME_____TXG varchar(255) NULL
)
GO
CREATE TABLE MDL_BMS_TSOP (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDTSOG___UID uniqueidentifier NULL,
	DEFAULT__SNG bit NULL,
	NOME_____TXG varchar(255) NULL
)
GO
