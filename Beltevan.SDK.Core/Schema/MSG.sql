-- Generated from the entities' TableBinding/FieldBinding/FieldRule attributes (types as the platform's TypeManager maps them).
CREATE TABLE ERP_MSG_WAEP (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	PREDEF___SNG bit NULL,
	ATTIVO___SNG bit NULL,
	NOME_____TXG varchar(255) NULL,
	IDNUMBER_TXG varchar(255) NULL,
	IDACCOUN_TXG varchar(255) NULL,
	NAMESPC__TXG varchar(255) NULL,
	NUMERO___TXG varchar(255) NULL,
	TOKEN____TXE varchar(max) NULL
)
GO
CREATE TABLE ERP_MSG_WAME (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDWAEP___UID uniqueidentifier NULL,
	IDFPTRHE_UID uniqueidentifier NULL,
	IDRECO___UID uniqueidentifier NULL,
	BODY_____TXX varchar(max) NULL,
	DESTNUMB_TXG varchar(255) NULL,
	DTSENT___DTC datetime2(7) NULL,
	DTDELIV__DTC datetime2(7) NULL,
	DTREAD___DTC datetime2(7) NULL,
	DTERROR__DTC datetime2(7) NULL,
	ERRORE___TXX varchar(max) NULL,
	IDMESS___TXC varchar(255) NULL,
	DTCREAZ__DTR datetime2(7) NULL,
	DTCOMPL__DTC datetime2(7) NULL,
	TEMPLATE_TXG varchar(255) NULL,
	HEADPARM_TXX varchar(max) NULL,
	BODYPARM_TXX varchar(max) NULL
)
GO
CREATE TABLE ERP_MSG_WANO (
	ID_______RGD uniqueidentifier NOT NULL PRIMARY KEY DEFAULT NEWID(),
	ID_______IDE bigint IDENTITY(1,1) NOT NULL,
	IDWAEP___UID uniqueidentifier NULL,
	BODY_____TXX varchar(max) NULL,
	DTACQUIS_DTR datetime2(7) NULL,
	DTELAB___DTC datetime2(7) NULL,
	DTERROR__DTC datetime2(7) NULL,
	ERRORE___TXX varchar(max) NULL
)
GO
