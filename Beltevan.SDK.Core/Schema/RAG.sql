-- Generated from the entities' TableBinding/FieldBinding/FieldRule attributes (types as the platform's TypeManager maps them).
CREATE TABLE ERP_RAG_CFGI (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDCOGIIV_UID uniqueidentifier NULL,
	IDCOGIIA_UID uniqueidentifier NULL,
	IDCOGIOB_UID uniqueidentifier NULL,
	IDCOGIBA_UID uniqueidentifier NULL,
	IDCOGIBC_UID uniqueidentifier NULL,
	DATAINIZ_DTG date NULL,
	DATAFINE_DTG date NULL,
	PREFFORN_TXG varchar(255) NULL,
	PREFCLIE_TXG varchar(255) NULL,
	IDCOGISC_UID uniqueidentifier NULL
)
GO
CREATE TABLE ERP_RAG_COGI (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	CODICE___TXG varchar(255) NULL,
	NOME_____TXG varchar(255) NULL,
	TIPO_____TXC varchar(1) NULL,
	DESTINAZ_TXC varchar(1) NULL,
	ATTIVO___SNG bit NULL
)
GO
CREATE TABLE ERP_RAG_GCGI (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	FILTRO___TXG varchar(255) NULL,
	NOME_____TXG varchar(255) NULL,
	EVIDENZI_SNG bit NULL,
	ATTIVO___SNG bit NULL
)
GO
CREATE TABLE ERP_RAG_SCGI (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDESER___UID uniqueidentifier NULL,
	IDCOGI___UID uniqueidentifier NULL,
	IDCOGICP_UID uniqueidentifier NULL,
	IDFATT___UID uniqueidentifier NULL,
	IDFPAS___UID uniqueidentifier NULL,
	IDMOVM___UID uniqueidentifier NULL,
	IDONER___UID uniqueidentifier NULL,
	IDMOVMGC_UID uniqueidentifier NULL,
	IDIMPO___UID uniqueidentifier NULL,
	NUMPROG__ING bigint NULL,
	DATA_____DTG date NULL,
	DESCRIZ__TXG varchar(255) NULL,
	NUMDOC___TXG varchar(255) NULL,
	DATADOC__DTG date NULL,
	DARE_____IMP decimal(15,2) NULL,
	AVERE____IMP decimal(15,2) NULL,
	DTBOZZA__DTC datetime2(7) NULL,
	DTCOMPL__DTC datetime2(7) NULL,
	IDPROV___UID uniqueidentifier NULL
)
GO
