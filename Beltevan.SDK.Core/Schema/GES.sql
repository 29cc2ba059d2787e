-- Generated from the entities' TableBinding/FieldBinding/FieldRule attributes (types as the platform's TypeManager maps them).
CREATE TABLE MDL_GES_ARCO (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDAREA___UID uniqueidentifier NULL,
	IDCNCO___UID uniqueidentifier NULL,
	DATAFINE_DTC datetime2(7) NULL,
	DATAINIZ_DTC datetime2(7) NULL,
	PERCENT__ALI decimal(6,2) NULL
)
GO
CREATE TABLE MDL_GES_AREA (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	NOME_____TXG varchar(255) NULL,
	ATTIVA___SNG bit NULL,
	CODICE___TXC varchar(50) NULL
)
GO
CREATE TABLE MDL_GES_ARUF (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDUFFC___UID uniqueidentifier NULL,
	IDAREA___UID uniqueidentifier NULL,
	DATAFINE_DTC datetime2(7) NULL,
	DATAINIZ_DTC datetime2(7) NULL
)
GO
CREATE TABLE MDL_GES_BUAR (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDEPER___UID uniqueidentifier NULL,
	IDAREA___UID uniqueidentifier NULL,
	DATAAPPR_DTC datetime2(7) NULL,
	IMPCOST__IMP decimal(15,2) NULL,
	IMPRICAV_IMP decimal(15,2) NULL,
	RISOPER__IMP decimal(15,2) NULL,
	PERCPROF_ALI decimal(6,2) NULL,
	IMPBDGCC_IMP decimal(15,2) NULL,
	ONERCNCO_IMP decimal(15,2) NULL,
	ONERCCIM_IMP decimal(15,2) NULL,
	ONERIMDR_IMP decimal(15,2) NULL
)
GO
CREATE TABLE MDL_GES_BUCO (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDEPER___UID uniqueidentifier NULL,
	IDCNCO___UID uniqueidentifier NULL,
	IMPORTO__IMP decimal(15,2) NULL,
	DATAAPPR_DTC datetime2(7) NULL,
	ONERI____IMP decimal(15,2) NULL,
	ONERIIMP_IMP decimal(15,2) NULL
)
GO
CREATE TABLE MDL_GES_BURI (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDEPER___UID uniqueidentifier NULL,
	IDCNRI___UID uniqueidentifier NULL,
	IMPORTO__IMP decimal(15,2) NULL,
	DATAAPPR_DTC datetime2(7) NULL,
	RICAVI___IMP decimal(15,2) NULL
)
GO
CREATE TABLE MDL_GES_CCUF (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDCNCO___UID uniqueidentifier NULL,
	IDUFFC___UID uniqueidentifier NULL,
	PERCENT__ALI decimal(6,2) NULL,
	DATAFINE_DTC datetime2(7) NULL,
	DATAINIZ_DTC datetime2(7) NULL
)
GO
CREATE TABLE MDL_GES_CNCO (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	NOME_____TXG varchar(255) NULL,
	ATTIVO___SNG bit NULL,
	CODICE___TXC varchar(50) NULL
)
GO
CREATE TABLE MDL_GES_CNPR (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	ATTIVO___SNG bit NULL,
	NOME_____TXG varchar(255) NULL,
	CODICE___TXC varchar(50) NULL
)
GO
CREATE TABLE MDL_GES_CNRI (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	ATTIVO___SNG bit NULL,
	NOME_____TXG varchar(255) NULL,
	CODICE___TXC varchar(50) NULL
)
GO
CREATE TABLE MDL_GES_CPCO (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDCNPR___UID uniqueidentifier NULL,
	IDCNCO___UID uniqueidentifier NULL,
	DATAFINE_DTC datetime2(7) NULL,
	DATAINIZ_DTC datetime2(7) NULL
)
GO
CREATE TABLE MDL_GES_CPRI (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDCNPR___UID uniqueidentifier NULL,
	IDCNRI___UID uniqueidentifier NULL,
	DATAFINE_DTC datetime2(7) NULL,
	DATAINIZ_DTC datetime2(7) NULL
)
GO
CREATE TABLE MDL_GES_EPER (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDESER___UID uniqueidentifier NULL,
	DATAFINE_DTC datetime2(7) NULL,
	DATAINIZ_DTC datetime2(7) NULL,
	NOME_____TXG varchar(255) NULL
)
GO
CREATE TABLE MDL_GES_ESER (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	NOME_____TXG varchar(255) NULL,
	DATAINIZ_DTC datetime2(7) NULL,
	DATAFINE_DTC datetime2(7) NULL
)
GO
CREATE TABLE MDL_GES_SBGC (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDBUCO___UID uniqueidentifier NULL,
	IDCGRU___UID uniqueidentifier NULL,
	IMPORTO__IMP decimal(15,2) NULL,
	ONERI____IMP decimal(15,2) NULL,
	ONERIIMP_IMP decimal(15,2) NULL
)
GO
CREATE TABLE MDL_GES_SBGR (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDBURI___UID uniqueidentifier NULL,
	IDRGRU___UID uniqueidentifier NULL,
	IMPORTO__IMP decimal(15,2) NULL,
	RICAVI___IMP decimal(15,2) NULL
)
GO
CREATE TABLE MDL_GES_SBVC (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDSBGC___UID uniqueidentifier NULL,
	IDCVOC___UID uniqueidentifier NULL,
	IMPORTO__IMP decimal(15,2) NULL,
	ONERI____IMP decimal(15,2) NULL,
	ONERIIMP_IMP decimal(15,2) NULL
)
GO
CREATE TABLE MDL_GES_SBVR (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDSBGR___UID uniqueidentifier NULL,
	IDRVOC___UID uniqueidentifier NULL,
	IMPORTO__IMP decimal(15,2) NULL,
	RICAVI___IMP decimal(15,2) NULL
)
GO
CREATE TABLE MDL_GES_USCC (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	USERID___UID uniqueidentifier NULL,
	CNCOID___UID uniqueidentifier NULL,
	DATAFINE_DTC datetime2(7) NULL,
	DATAINIZ_DTC datetime2(7) NULL
)
GO
-- The days two periods have in common, both ends counted (a period that ends on the day the other starts shares that
-- day, a one-day period inside the other has 1); 0 when they don't meet or a date is missing. Days by calendar date.
CREATE OR ALTER FUNCTION dbo.ERP_GES_GGINTERSEZ2P (@DATAINI1 datetime2(7), @DATAFIN1 datetime2(7), @DATAINI2 datetime2(7), @DATAFIN2 datetime2(7))
RETURNS int
AS
BEGIN
	RETURN CASE WHEN DATEDIFF(day, @DATAINI1, @DATAFIN2) >= 0 AND DATEDIFF(day, @DATAINI2, @DATAFIN1) >= 0
		THEN DATEDIFF(day, CASE WHEN @DATAINI1 > @DATAINI2 THEN @DATAINI1 ELSE @DATAINI2 END, CASE WHEN @DATAFIN1 < @DATAFIN2 THEN @DATAFIN1 ELSE @DATAFIN2 END) + 1
		ELSE 0 END
END
GO
