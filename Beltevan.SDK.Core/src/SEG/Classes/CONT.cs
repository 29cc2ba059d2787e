namespace Beltevan.SDK.Core.Modules.SEG.Classes {
	/// <summary>
	/// Classe BoundEntity CONT: Contatto
	/// </summary>
	[Beltevan.SDK.Core.Platform.Data.TableBinding("MDL_SEG_CONT", false, true, false)]
	[Beltevan.SDK.Core.Platform.Data.ModelNumber("MSTMDL-PRJ-ERP-SEG-CONT")]
	public partial class CONT : Beltevan.SDK.Core.Platform.Data.BoundEntity {
		/// <summary>
		/// Comune - Azienda
		/// DB Field Name: AZCOMUNE_CIT
		/// Data Type: Varchar 
		/// Storage Type: String  
		/// Detail Type: String 
		/// </summary>
		[Beltevan.SDK.Core.Platform.Data.FieldBinding("AZCOMUNE_CIT", null, true, true, "Comune di riferimento Azienda")]
		[Beltevan.SDK.Core.Platform.Data.FieldRuleString("CIT", false, null)]
		[Beltevan.SDK.Core.Platform.Data.PartNumber("HN0396GD")]
		public string AZCOMUNE_CIT;
		/// <summary>
		/// Indirizzo 1
		/// DB Field Name: INDIR1___IND
		/// Data Type: Varchar 
		/// Storage Type: String  
		/// Detail Type: String 
		/// </summary>
		[Beltevan.SDK.Core.Platform.Data.FieldBinding("INDIR1___IND", null, true, true, "Indirizzo 1")]
		[Beltevan.SDK.Core.Platform.Data.FieldRuleString("IND", false, null)]
		[Beltevan.SDK.Core.Platform.Data.PartNumber("SN8356WD")]
		public string INDIR1_IND;
		/// <summary>
		/// Città 1
		/// DB Field Name: CITTA1___CIT
		/// Data Type: Varchar 
		/// Storage Type: String  
		/// Detail Type: String 
		/// </summary>
		[Beltevan.SDK.Core.Platform.Data.FieldBinding("CITTA1___CIT", null, true, true, "Città 1")]
		[Beltevan.SDK.Core.Platform.Data.FieldRuleString("CIT", false, null)]
		[Beltevan.SDK.Core.Platform.Data.PartNumber("TN0356WD")]
		public string CITTA1_CIT;
		/// <summary>
		/// CAP 1
		/// DB Field Name: CAP1_____CAP
		/// Data Type: Varchar 
		/// Storage Type: String  
		/// Detail Type: String 
		/// </summary>
		[Beltevan.SDK.Core.Platform.Data.FieldBinding("CAP1_____CAP", null, true, true, "CAP 1")]
		[Beltevan.SDK.Core.Platform.Data.FieldRuleString("CAP", false, null)]
		[Beltevan.SDK.Core.Platform.Data.PartNumber("SN9356WD")]
		public string CAP1_CAP;
		/// <summary>
		/// Nazione 1
		/// DB Field Name: NAZIONE1_NZE
		/// Data Type: Varchar 
		/// Storage Type: String  
		/// Detail Type: String 
		/// </summary>
		[Beltevan.SDK.Core.Platform.Data.FieldBinding("NAZIONE1_NZE", null, true, true, "Nazione 1")]
		[Beltevan.SDK.Core.Platform.Data.FieldRuleString("NZE", false, null)]
		[Beltevan.SDK.Core.Platform.Data.PartNumber("TN2356WD")]
		public string NAZIONE1_NZE;
		/// <summary>
		/// Indirizzo 2
		/// DB Field Name: INDIR2___IND
		/// Data Type: Varchar 
		/// Storage Type: String  
		/// Detail Type: String 
		/// </summary>
		[Beltevan.SDK.Core.Platform.Data.FieldBinding("INDIR2___IND", null, true, true, "Indirizzo 2")]
		[Beltevan.SDK.Core.Platform.Data.FieldRuleString("IND", false, null)]
		[Beltevan.SDK.Core.Platform.Data.PartNumber("TN3356WD")]
		public string INDIR2_IND;
		/// <summary>
		/// Città 2
		/// DB Field Name: CITTA2___CIT
		/// Data Type: Varchar 
		/// Storage Type: String  
		/// Detail Type: String 
		/// </summary>
		[Beltevan.SDK.Core.Platform.Data.FieldBinding("CITTA2___CIT", null, true, true, "Città 2")]
		[Beltevan.SDK.Core.Platform.Data.FieldRuleString("CIT", false, null)]
		[Beltevan.SDK.Core.Platform.Data.PartNumber("TN5356WD")]
		public string CITTA2_CIT;
		/// <summary>
		/// CAP 2
		/// DB Field Name: CAP2_____CAP
		/// Data Type: Varchar 
		/// Storage Type: String  
		/// Detail Type: String 
		/// </summary>
		[Beltevan.SDK.Core.Platform.Data.FieldBinding("CAP2_____CAP", null, true, true, "CAP 2")]
		[Beltevan.SDK.Core.Platform.Data.FieldRuleString("CAP", false, null)]
		[Beltevan.SDK.Core.Platform.Data.PartNumber("TN4356WD")]
		public string CAP2_CAP;
		/// <summary>
		/// Nazione 2
		/// DB Field Name: NAZIONE2_NZE
		/// Data Type: Varchar 
		/// Storage Type: String  
		/// Detail Type: String 
		/// </summary>
		[Beltevan.SDK.Core.Platform.Data.FieldBinding("NAZIONE2_NZE", null, true, true, "Nazione 2")]
		[Beltevan.SDK.Core.Platform.Data.FieldRuleString("NZE", false, null)]
		[Beltevan.SDK.Core.Platform.Data.PartNumber("TN7356WD")]
		public string NAZIONE2_NZE;
		/// <summary>
		/// Provincia 1
		/// DB Field Name: PROV1____UID
		/// Data Type: UUID 
		/// Storage Type: String  
		/// Detail Type: String 
		/// </summary>
		[Beltevan.SDK.Core.Platform.Data.FieldBinding("PROV1____UID", null, true, true, "Provincia 1")]
		[Beltevan.SDK.Core.Platform.Data.FieldRuleString("UID", false, null)]
		[Beltevan.SDK.Core.Platform.Data.ParentBinding(typeof(Beltevan.SDK.Core.Modules.DDB.Classes.PRVN))]
		[Beltevan.SDK.Core.Platform.Data.PartNumber("VN6356WD")]
		public string PROV1_UID;
		/// <summary>
		/// Provincia 2
		/// DB Field Name: PROV2____UID
		/// Data Type: UUID 
		/// Storage Type: String  
		/// Detail Type: String 
		/// </summary>
		[Beltevan.SDK.Core.Platform.Data.FieldBinding("PROV2____UID", null, true, true, "Provincia 2")]
		[Beltevan.SDK.Core.Platform.Data.FieldRuleString("UID", false, null)]
		[Beltevan.SDK.Core.Platform.Data.ParentBinding(typeof(Beltevan.SDK.Core.Modules.DDB.Classes.PRVN))]
		[Beltevan.SDK.Core.Platform.Data.PartNumber("VN7356WD")]
		public string PROV2_UID;
		/// <summary>
		/// Email 1
		/// DB Field Name: EMAIL1___EML
		/// Data Type: Varchar 
		/// Storage Type: String  
		/// Detail Type: String 
		/// </summary>
		[Beltevan.SDK.Core.Platform.Data.FieldBinding("EMAIL1___EML", null, true, true, "Email 1")]
		[Beltevan.SDK.Core.Platform.Data.FieldRuleString("EML", false, null)]
		[Beltevan.SDK.Core.Platform.Data.PartNumber("SN4356WD")]
		public string EMAIL1_EML;
		/// <summary>
		/// Email 2
		/// DB Field Name: EMAIL2___EML
		/// Data Type: Varchar 
		/// Storage Type: String  
		/// Detail Type: String 
		/// </summary>
		[Beltevan.SDK.Core.Platform.Data.FieldBinding("EMAIL2___EML", null, true, true, "Email 2")]
		[Beltevan.SDK.Core.Platform.Data.FieldRuleString("EML", false, null)]
		[Beltevan.SDK.Core.Platform.Data.PartNumber("SN5356WD")]
		public string EMAIL2_EML;
		/// <summary>
		/// Email 3
		/// DB Field Name: EMAIL3___EML
		/// Data Type: Varchar 
		/// Storage Type: String  
		/// Detail Type: String 
		/// </summary>
		[Beltevan.SDK.Core.Platform.Data.FieldBinding("EMAIL3___EML", null, true, true, "Email 3")]
		[Beltevan.SDK.Core.Platform.Data.FieldRuleString("EML", false, null)]
		[Beltevan.SDK.Core.Platform.Data.PartNumber("QN5366KD")]
		public string EMAIL3_EML;
		/// <summary>
		/// Email PEC
		/// DB Field Name: PEC______EML
		/// Data Type: Varchar 
		/// Storage Type: String  
		/// Detail Type: String 
		/// </summary>
		[Beltevan.SDK.Core.Platform.Data.FieldBinding("PEC______EML", null, true, true, "Email PEC")]
		[Beltevan.SDK.Core.Platform.Data.FieldRuleString("EML", false, null)]
		[Beltevan.SDK.Core.Platform.Data.PartNumber("LN0366MD")]
		public string PEC_EML;
		/// <summary>
		/// Telefono 1
		/// DB Field Name: TELEF1___TEL
		/// Data Type: Varchar 
		/// Storage Type: String  
		/// Detail Type: String 
		/// </summary>
		[Beltevan.SDK.Core.Platform.Data.FieldBinding("TELEF1___TEL", null, true, true, "Telefono 1")]
		[Beltevan.SDK.Core.Platform.Data.FieldRuleString("TEL", false, null)]
		[Beltevan.SDK.Core.Platform.Data.PartNumber("TN8356WD")]
		public string TELEF1_TEL;
		/// <summary>
		/// Telefono 2
		/// DB Field Name: TELEF2___TEL
		/// Data Type: Varchar 
		/// Storage Type: String  
		/// Detail Type: String 
		/// </summary>
		[Beltevan.SDK.Core.Platform.Data.FieldBinding("TELEF2___TEL", null, true, true, "Telefono 2")]
		[Beltevan.SDK.Core.Platform.Data.FieldRuleString("TEL", false, null)]
		[Beltevan.SDK.Core.Platform.Data.PartNumber("TN9356WD")]
		public string TELEF2_TEL;
		/// <summary>
		/// Telefono 3
		/// DB Field Name: TELEF3___TEL
		/// Data Type: Varchar 
		/// Storage Type: String  
		/// Detail Type: String 
		/// </summary>
		[Beltevan.SDK.Core.Platform.Data.FieldBinding("TELEF3___TEL", null, true, true, "Telefono 3")]
		[Beltevan.SDK.Core.Platform.Data.FieldRuleString("TEL", false, null)]
		[Beltevan.SDK.Core.Platform.Data.PartNumber("QN4366KD")]
		public string TELEF3_TEL;
		/// <summary>
		/// Mobile 1
		/// DB Field Name: MOBILE1__CEL
		/// Data Type: Varchar 
		/// Storage Type: String  
		/// Detail Type: String 
		/// </summary>
		[Beltevan.SDK.Core.Platform.Data.FieldBinding("MOBILE1__CEL", null, true, true, "Mobile 1")]
		[Beltevan.SDK.Core.Platform.Data.FieldRuleString("CEL", false, null)]
		[Beltevan.SDK.Core.Platform.Data.PartNumber("UN0356WD")]
		public string MOBILE1_CEL;
		/// <summary>
		/// Mobile 2
		/// DB Field Name: MOBILE2__CEL
		/// Data Type: Varchar 
		/// Storage Type: String  
		/// Detail Type: String 
		/// </summary>
		[Beltevan.SDK.Core.Platform.Data.FieldBinding("MOBILE2__CEL", null, true, true, "Mobile 2")]
		[Beltevan.SDK.Core.Platform.Data.FieldRuleString("CEL", false, null)]
		[Beltevan.SDK.Core.Platform.Data.PartNumber("UN1356WD")]
		public string MOBILE2_CEL;
		/// <summary>
		/// Fax 1
		/// DB Field Name: FAX1_____FAX
		/// Data Type: Varchar 
		/// Storage Type: String  
		/// Detail Type: String 
		/// </summary>
		[Beltevan.SDK.Core.Platform.Data.FieldBinding("FAX1_____FAX", null, true, true, "Fax 1")]
		[Beltevan.SDK.Core.Platform.Data.FieldRuleString("FAX", false, null)]
		[Beltevan.SDK.Core.Platform.Data.PartNumber("UN2356WD")]
		public string FAX1_FAX;
		/// <summary>
		/// Fax 2
		/// DB Field Name: FAX2_____FAX
		/// Data Type: Varchar 
		/// Storage Type: String  
		/// Detail Type: String 
		/// </summary>
		[Beltevan.SDK.Core.Platform.Data.FieldBinding("FAX2_____FAX", null, true, true, "Fax 2")]
		[Beltevan.SDK.Core.Platform.Data.FieldRuleString("FAX", false, null)]
		[Beltevan.SDK.Core.Platform.Data.PartNumber("UN3356WD")]
		public string FAX2_FAX;
		/// <summary>
		/// Web 1
		/// DB Field Name: WEB1_____TXG
		/// Data Type: Varchar 
		/// Storage Type: String  
		/// Detail Type: String 
		/// </summary>
		[Beltevan.SDK.Core.Platform.Data.FieldBinding("WEB1_____TXG", null, true, true, "Web 1")]
		[Beltevan.SDK.Core.Platform.Data.FieldRuleString("TXG", false, null)]
		[Beltevan.SDK.Core.Platform.Data.PartNumber("SN6356WD")]
		public string WEB1_TXG;
		/// <summary>
		/// Web 2
		/// DB Field Name: WEB2_____TXG
		/// Data Type: Varchar 
		/// Storage Type: String  
		/// Detail Type: String 
		/// </summary>
		[Beltevan.SDK.Core.Platform.Data.FieldBinding("WEB2_____TXG", null, true, true, "Web 2")]
		[Beltevan.SDK.Core.Platform.Data.FieldRuleString("TXG", false, null)]
		[Beltevan.SDK.Core.Platform.Data.PartNumber("SN7356WD")]
		public string WEB2_TXG;
		/// <summary>
		/// Id Registrazione - Contatto Persona
		/// DB Field Name: IDREGP___UID
		/// Data Type: UUID 
		/// Storage Type: String  
		/// Detail Type: String 
		/// </summary>
		[Beltevan.SDK.Core.Platform.Data.FieldBinding("IDREGP___UID", null, true, false, "Id Registrazione Contatto Persona")]
		[Beltevan.SDK.Core.Platform.Data.FieldRuleString("UID", false, null)]
		[Beltevan.SDK.Core.Platform.Data.ParentBinding(typeof(REGP))]
		[Beltevan.SDK.Core.Platform.Data.PartNumber("KN5376KD")]
		public string IDREGP_UID;
		/// <summary>
		/// IBAN 1
		/// DB Field Name: IBAN1____IBA
		/// Data Type: Varchar 
		/// Storage Type: String  
		/// Detail Type: String 
		/// </summary>
		[Beltevan.SDK.Core.Platform.Data.FieldBinding("IBAN1____IBA", null, true, true, "IBAN 1")]
		[Beltevan.SDK.Core.Platform.Data.FieldRuleString("IBA", false, null)]
		[Beltevan.SDK.Core.Platform.Data.PartNumber("SN2356WD")]
		public string IBAN1_IBA;
		/// <summary>
		/// Data Oblio
		/// DB Field Name: DATOBLIO_DTC
		/// Data Type: DatePicker 
		/// Storage Type: DateTime Nullable 
		/// Detail Type: DateTime 
		/// </summary>
		[Beltevan.SDK.Core.Platform.Data.FieldBinding("DATOBLIO_DTC", null, true, false, "Data di Oblio del Contatto")]
		[Beltevan.SDK.Core.Platform.Data.FieldRuleDate(0L, 3155378112000000000L, true, false, 0L)]
		[Beltevan.SDK.Core.Platform.Data.PartNumber("VN0376FD")]
		public System.Nullable<System.DateTime> DATOBLIO_DTC;
		/// <summary>
		/// Forma Sociale - Azienda
		/// DB Field Name: FORMASOC_TXG
		/// Data Type: Varchar 
		/// Storage Type: String  
		/// Detail Type: String 
		/// </summary>
		[Beltevan.SDK.Core.Platform.Data.FieldBinding("FORMASOC_TXG", null, true, true, "Forma Sociale Azienda")]
		[Beltevan.SDK.Core.Platform.Data.FieldRuleString("TXG", false, null)]
		[Beltevan.SDK.Core.Platform.Data.PartNumber("RN4356WD")]
		public string FORMASOC_TXG;
		/// <summary>
		/// Azienda - Denominazione
		/// DB Field Name: AZNDNOME_DNM
		/// Data Type: Varchar 
		/// Storage Type: String  
		/// Detail Type: String 
		/// </summary>
		[Beltevan.SDK.Core.Platform.Data.FieldBinding("AZNDNOME_DNM", null, true, true, "Denominazione Azienda")]
		[Beltevan.SDK.Core.Platform.Data.FieldRuleString("DNM", false, null)]
		[Beltevan.SDK.Core.Platform.Data.PartNumber("RN1356WD")]
		public string AZNDNOME_DNM;
		/// <summary>
		/// Persona - Sesso
		/// DB Field Name: PERSSESS_SEX
		/// Data Type: Varchar 
		/// Storage Type: String  
		/// Detail Type: String 
		/// </summary>
		[Beltevan.SDK.Core.Platform.Data.FieldBinding("PERSSESS_SEX", null, true, true, "Sesso Persona")]
		[Beltevan.SDK.Core.Platform.Data.FieldRuleString("SEX", false, null)]
		[Beltevan.SDK.Core.Platform.Data.PartNumber("RN9356WD")]
		public string PERSSESS_SEX;
		/// <summary>
		/// Persona - Cognome
		/// DB Field Name: PERSCOGN_COG
		/// Data Type: Varchar 
		/// Storage Type: String  
		/// Detail Type: String 
		/// </summary>
		[Beltevan.SDK.Core.Platform.Data.FieldBinding("PERSCOGN_COG", null, true, true, "Cognome Persona")]
		[Beltevan.SDK.Core.Platform.Data.FieldRuleString("COG", false, null)]
		[Beltevan.SDK.Core.Platform.Data.PartNumber("RN5356WD")]
		public string PERSCOGN_COG;
		/// <summary>
		/// Hash Contatto
		/// DB Field Name: HASH_____TXG
		/// Data Type: Varchar 
		/// Storage Type: String  
		/// Detail Type: String 
		/// </summary>
		[Beltevan.SDK.Core.Platform.Data.FieldBinding("HASH_____TXG", null, true, true, "Hash del Contatto")]
		[Beltevan.SDK.Core.Platform.Data.FieldRuleString("TXG", false, null)]
		[Beltevan.SDK.Core.Platform.Data.PartNumber("LN1366MD")]
		public string HASH_TXG;
		/// <summary>
		/// R.E.A. - Azienda
		/// DB Field Name: REA______REA
		/// Data Type: Varchar 
		/// Storage Type: String  
		/// Detail Type: String 
		/// </summary>
		[Beltevan.SDK.Core.Platform.Data.FieldBinding("REA______REA", null, true, true, "REA Azienda")]
		[Beltevan.SDK.Core.Platform.Data.FieldRuleString("REA", false, null)]
		[Beltevan.SDK.Core.Platform.Data.PartNumber("RN3356WD")]
		public string REA_REA;
		/// <summary>
		/// Cod.Fiscale
		/// DB Field Name: CODFISC__CFS
		/// Data Type: Varchar 
		/// Storage Type: String  
		/// Detail Type: String 
		/// </summary>
		[Beltevan.SDK.Core.Platform.Data.FieldBinding("CODFISC__CFS", null, true, true, "Codice Fiscale")]
		[Beltevan.SDK.Core.Platform.Data.FieldRuleString("CFS", false, null)]
		[Beltevan.SDK.Core.Platform.Data.PartNumber("SN1356WD")]
		public string CODFISC_CFS;
		/// <summary>
		/// Privacy - Prossimo Controllo Data
		/// DB Field Name: PRIDTCON_DTC
		/// Data Type: DatePicker 
		/// Storage Type: DateTime Nullable 
		/// Detail Type: DateTime 
		/// </summary>
		[Beltevan.SDK.Core.Platform.Data.FieldBinding("PRIDTCON_DTC", null, true, false, "Data del prossimo controllo per l\'aggiornamento dello Stato Privacy")]
		[Beltevan.SDK.Core.Platform.Data.FieldRuleDate(0L, 3155378112000000000L, true, false, 0L)]
		[Beltevan.SDK.Core.Platform.Data.PartNumber("UN4376HD")]
		public System.Nullable<System.DateTime> PRIDTCON_DTC;
		/// <summary>
		/// ID Paese (Codice Nazione)
		/// DB Field Name: IDPAESE__TXC
		/// Data Type: Varchar 
		/// Storage Type: String  
		/// Detail Type: String 
		/// </summary>
		[Beltevan.SDK.Core.Platform.Data.FieldBinding("IDPAESE__TXC", null, true, true, "ID Paese (Codice della Nazione)")]
		[Beltevan.SDK.Core.Platform.Data.FieldRuleString(2, 2, null, false, null)]
		[Beltevan.SDK.Core.Platform.Data.PartNumber("EN4376FD")]
		public string IDPAESE_TXC;
		/// <summary>
		/// Persona - Titolo
		/// DB Field Name: PERSTITL_TXG
		/// Data Type: Varchar 
		/// Storage Type: String  
		/// Detail Type: String 
		/// </summary>
		[Beltevan.SDK.Core.Platform.Data.FieldBinding("PERSTITL_TXG", null, true, true, "Titolo Persona")]
		[Beltevan.SDK.Core.Platform.Data.FieldRuleString("TXG", false, null)]
		[Beltevan.SDK.Core.Platform.Data.PartNumber("RN7356WD")]
		public string PERSTITL_TXG;
		/// <summary>
		/// Persona - Nome
		/// DB Field Name: PERSNOME_NOM
		/// Data Type: Varchar 
		/// Storage Type: String  
		/// Detail Type: String 
		/// </summary>
		[Beltevan.SDK.Core.Platform.Data.FieldBinding("PERSNOME_NOM", null, true, true, "Nome Persona")]
		[Beltevan.SDK.Core.Platform.Data.FieldRuleString("NOM", false, null)]
		[Beltevan.SDK.Core.Platform.Data.PartNumber("RN6356WD")]
		public string PERSNOME_NOM;
		/// <summary>
		/// Tipo di contatto - A: AZIENDA; P: PERSONA
		/// DB Field Name: TIPO_____TXC
		/// Data Type: Varchar 
		/// Storage Type: String  
		/// Detail Type: String 
		/// </summary>
		[Beltevan.SDK.Core.Platform.Data.FieldBinding("TIPO_____TXC", null, false, false, "Tipo Contatto")]
		[Beltevan.SDK.Core.Platform.Data.FieldRuleString(0, 1, null, true, null)]
		[Beltevan.SDK.Core.Platform.Data.PartNumber("RN0356WD")]
		public string TIPO_TXC;
		/// <summary>
		/// IBAN 2
		/// DB Field Name: IBAN2____IBA
		/// Data Type: Varchar 
		/// Storage Type: String  
		/// Detail Type: String 
		/// </summary>
		[Beltevan.SDK.Core.Platform.Data.FieldBinding("IBAN2____IBA", null, true, true, "IBAN 2")]
		[Beltevan.SDK.Core.Platform.Data.FieldRuleString("IBA", false, null)]
		[Beltevan.SDK.Core.Platform.Data.PartNumber("SN3356WD")]
		public string IBAN2_IBA;
		/// <summary>
		/// Azienda - Sigla
		/// DB Field Name: SIGLA____TXG
		/// Data Type: Varchar 
		/// Storage Type: String  
		/// Detail Type: String 
		/// </summary>
		[Beltevan.SDK.Core.Platform.Data.FieldBinding("SIGLA____TXG", null, true, true, "Sigla Azienda")]
		[Beltevan.SDK.Core.Platform.Data.FieldRuleString("TXG", false, null)]
		[Beltevan.SDK.Core.Platform.Data.PartNumber("RN2356WD")]
		public string SIGLA_TXG;
		/// <summary>
		/// CODICE EORI
		/// DB Field Name: CODEORI__TXC
		/// Data Type: Varchar 
		/// Storage Type: String  
		/// Detail Type: String 
		/// </summary>
		[Beltevan.SDK.Core.Platform.Data.FieldBinding("CODEORI__TXC", null, true, true, "Codice EORI")]
		[Beltevan.SDK.Core.Platform.Data.FieldRuleString(13, 17, null, false, null)]
		[Beltevan.SDK.Core.Platform.Data.PartNumber("EN6376FD")]
		public string CODEORI_TXC;
		/// <summary>
		/// Privacy - Stato
		/// DB Field Name: PRISTATO_ING
		/// Data Type: NumericInt64 
		/// Storage Type: Int64  
		/// Detail Type: Int64 
		/// </summary>
		[Beltevan.SDK.Core.Platform.Data.FieldBinding("PRISTATO_ING", null, true, false, "Stato relativo alla Privacy")]
		[Beltevan.SDK.Core.Platform.Data.FieldRuleNumeric("ING", 0)]
		[Beltevan.SDK.Core.Platform.Data.PartNumber("MN0376HD")]
		public long PRISTATO_ING;
		/// <summary>
		/// Partita IVA
		/// DB Field Name: IVAPART__IVA
		/// Data Type: Varchar 
		/// Storage Type: String  
		/// Detail Type: String 
		/// </summary>
		[Beltevan.SDK.Core.Platform.Data.FieldBinding("IVAPART__IVA", null, true, true, "Partita Iva")]
		[Beltevan.SDK.Core.Platform.Data.FieldRuleString("IVA", false, null)]
		[Beltevan.SDK.Core.Platform.Data.PartNumber("SN0356WD")]
		public string IVAPART_IVA;
		/// <summary>
		/// Note
		/// DB Field Name: NOTE_____NOT
		/// Data Type: Varchar 
		/// Storage Type: String  
		/// Detail Type: String 
		/// </summary>
		[Beltevan.SDK.Core.Platform.Data.FieldBinding("NOTE_____NOT", null, true, true, "Note")]
		[Beltevan.SDK.Core.Platform.Data.FieldRuleString("NOT", false, null)]
		[Beltevan.SDK.Core.Platform.Data.PartNumber("UN5356WD")]
		public string NOTE_NOT;
		/// <summary>
		/// Persona - Data Nascita
		/// DB Field Name: PERSDNAS_DTN
		/// Data Type: DatePicker 
		/// Storage Type: DateTime Nullable 
		/// Detail Type: DateTime 
		/// </summary>
		[Beltevan.SDK.Core.Platform.Data.FieldBinding("PERSDNAS_DTN", null, true, true, "Data Nascita Persona")]
		[Beltevan.SDK.Core.Platform.Data.FieldRuleDate(567709344000000000L, 3155378112000000000L, false, false, 0L)]
		[Beltevan.SDK.Core.Platform.Data.PartNumber("RN8356WD")]
		public System.Nullable<System.DateTime> PERSDNAS_DTN;
		/// <summary>
		/// Privacy - Data Ultimo Aggiornamento
		/// DB Field Name: PRIULAGG_DTC
		/// Data Type: DatePicker 
		/// Storage Type: DateTime Nullable 
		/// Detail Type: DateTime 
		/// </summary>
		[Beltevan.SDK.Core.Platform.Data.FieldBinding("PRIULAGG_DTC", null, true, false, "Data Ultimo Aggiornamento Stato Privacy")]
		[Beltevan.SDK.Core.Platform.Data.FieldRuleDate(0L, 3155378112000000000L, true, false, 0L)]
		[Beltevan.SDK.Core.Platform.Data.PartNumber("RN2376HD")]
		public System.Nullable<System.DateTime> PRIULAGG_DTC;
		/// <summary>
		/// Cliente - Codice
		/// DB Field Name: CODCLIEN_TXG
		/// Data Type: Varchar 
		/// Storage Type: String  
		/// Detail Type: String 
		/// </summary>
		[Beltevan.SDK.Core.Platform.Data.FieldBinding("CODCLIEN_TXG", null, true, true, "Codice Cliente")]
		[Beltevan.SDK.Core.Platform.Data.FieldRuleString("TXG", false, null)]
		[Beltevan.SDK.Core.Platform.Data.PartNumber("UN4356WD")]
		public string CODCLIEN_TXG;
		/// <summary>
		/// Data registrazione
		/// DB Field Name: REGDATA__DTR
		/// Data Type: DatePicker 
		/// Storage Type: DateTime Nullable 
		/// Detail Type: DateTime 
		/// </summary>
		[Beltevan.SDK.Core.Platform.Data.FieldBinding("REGDATA__DTR", "GETDATE()", false, false, "Data Creazione Record")]
		[Beltevan.SDK.Core.Platform.Data.FieldRuleDate("DTR", true, 0L)]
		[Beltevan.SDK.Core.Platform.Data.PartNumber("QN9356WD")]
		public System.Nullable<System.DateTime> REGDATA_DTR;
		bool ourPersonaggioPubblico;
		/// <summary>
		/// Pubblico
		/// DB Field Name: PUBBLICO_SNG
		/// Data Type: NumericInt32 
		/// Storage Type: Boolean  
		/// Detail Type: Boolean 
		/// </summary>
		[Beltevan.SDK.Core.Platform.Data.FieldBinding("PUBBLICO_SNG", null, true, true, "Pubblico")]
		[Beltevan.SDK.Core.Platform.Data.FieldRuleBoolean("SNG", false)]
		[Beltevan.SDK.Core.Platform.Data.PartNumber("CN9376ND")]
		public bool PUBBLICO_SNG;
		/// <summary>
		/// Tipo di Holding
		/// DB Field Name: TIPOHOLD_TXC
		/// Data Type: Varchar 
		/// Storage Type: String  
		/// Detail Type: String 
		/// </summary>
		[Beltevan.SDK.Core.Platform.Data.FieldBinding("TIPOHOLD_TXC", null, true, false, "Tipo di Holding")]
		[Beltevan.SDK.Core.Platform.Data.FieldRuleString(1, 1, null, false, null)]
		[Beltevan.SDK.Core.Platform.Data.PartNumber("HN8376ND")]
		public string TIPOHOLD_TXC;
		/// <summary>
		/// Tipo di Partecipata
		/// DB Field Name: TIPOPART_TXC
		/// Data Type: Varchar 
		/// Storage Type: String  
		/// Detail Type: String 
		/// </summary>
		[Beltevan.SDK.Core.Platform.Data.FieldBinding("TIPOPART_TXC", null, true, false, "Tipo di Partecipata")]
		[Beltevan.SDK.Core.Platform.Data.FieldRuleString(1, 1, null, false, null)]
		[Beltevan.SDK.Core.Platform.Data.PartNumber("HN9376ND")]
		public string TIPOPART_TXC;
		/// <summary>
		/// Data di messa in non completo
		/// DB Field Name: DTINCOM__DTC
		/// Data Type: DatePicker 
		/// Storage Type: DateTime Nullable 
		/// Detail Type: DateTime 
		/// </summary>
		[Beltevan.SDK.Core.Platform.Data.FieldBinding("DTINCOM__DTC", null, true, true, "Data messa in non completo")]
		[Beltevan.SDK.Core.Platform.Data.FieldRuleDate(0L, 3155378112000000000L, true, false, 0L)]
		[Beltevan.SDK.Core.Platform.Data.PartNumber("YN3396PD")]
		[Beltevan.SDK.Core.Platform.Data.FieldStatusBinding("Non completo", "INCOM")]
		[
			Beltevan.SDK.Core.Platform.Data.FieldStatusTransition("COMPL", 10, "Segna come non completo"), 
			Beltevan.SDK.Core.Platform.Data.FieldStatusTransition(null, 20, "Segna come non completo")
		]
		public System.Nullable<System.DateTime> DTINCOM_DTC;
		/// <summary>
		/// Data Completa
		/// DB Field Name: DTCOMPL__DTC
		/// Data Type: DatePicker 
		/// Storage Type: DateTime Nullable 
		/// Detail Type: DateTime 
		/// </summary>
		[Beltevan.SDK.Core.Platform.Data.FieldBinding("DTCOMPL__DTC", null, true, true, "Data completamento")]
		[Beltevan.SDK.Core.Platform.Data.FieldRuleDate(0L, 3155378112000000000L, true, false, 0L)]
		[Beltevan.SDK.Core.Platform.Data.PartNumber("YN2396PD")]
		[Beltevan.SDK.Core.Platform.Data.FieldStatusBinding("Completo", "COMPL")]
		[
			Beltevan.SDK.Core.Platform.Data.FieldStatusTransition("INCOM", 10, "Completa"), 
			Beltevan.SDK.Core.Platform.Data.FieldStatusTransition(null, 10, "Completa")
		]
		public System.Nullable<System.DateTime> DTCOMPL_DTC;
		/// <summary>
		/// Logo
		/// DB Field Name: IDLOGO___UID
		/// Data Type: UUID 
		/// Storage Type: String  
		/// Detail Type: String 
		/// </summary>
		[Beltevan.SDK.Core.Platform.Data.FieldBinding("IDLOGO___UID", null, true, true, "Puntatore file logo")]
		[Beltevan.SDK.Core.Platform.Data.FieldRuleString("UID", false, null)]
		[Beltevan.SDK.Core.Platform.Data.ParentBinding(typeof(Beltevan.SDK.Core.Modules.DMS.Classes.FPTR))]
		[Beltevan.SDK.Core.Platform.Data.PartNumber("GN1396RD")]
		public string IDLOGO_UID;
		/// <summary>
		/// These static flags are per thread, not per record. They are set around cross-table
		/// sync steps so the handlers of the other tables can recognise a change this class
		/// started.
		/// </summary>
		[System.ThreadStatic] public static bool ourDeleteContatto;
		[System.ThreadStatic] public static bool ourCONTHandleCNTT;
		[System.ThreadStatic] public static bool ourCNTTHandleCONT;
		[System.ThreadStatic] public static bool ourCONTHandleINDI;
		[System.ThreadStatic] public static bool ourINDIHandleCONT;
		/// <summary>
		/// This per-instance flag is true only between a successful OnBeforeSetNativeStatus and the
		/// matching OnAfterSetNativeStatus.
		/// </summary>
		bool ourNativeStatusSettinInProgress;
		/// <summary>
		/// Gets a text containing a summary description of the Bound Entity's data.
		/// </summary>
		/// <param name="theSqlTransaction">
		/// A valid SqlTransaction.
		/// The access to the system database is executed in the context of this transaction.
		/// </param>
		/// <param name="theSummaryText">
		/// An out parameter returning the summary text if the operation succeeds, null otherwise.
		/// </param>
		/// <param name="theErrorMessage">
		/// A variable passed by reference cleared if the method succeeds,  
		/// set to an error message if the method fails.
		/// </param>
		/// <returns>
		/// True if the operation is successful, False otherwise.
		/// When false is returned, the error is described in the error message out parameter.
		/// </returns>
		public override bool GetSummary(System.Data.SqlClient.SqlTransaction theSqlTransaction, out string theSummaryText, out Beltevan.SDK.Core.Platform.ErrorMessage theErrorMessage) {
			try {
				// For a company ("A"), the summary is the company name, followed by the first city
				// in parentheses when it is set. For example, "Alfa Srl" with city "Roma" gives
				// "Alfa Srl (Roma)". A null name with no city gives a null summary.
				if (TIPO_TXC == "A") {
					theSummaryText =  AZNDNOME_DNM;
					
					// Both null and empty cities are skipped, so no empty "()" is ever appended.
					if ((CITTA1_CIT != null && CITTA1_CIT != ""))  {
						theSummaryText = theSummaryText + " (" + CITTA1_CIT + ")";
					}
				} else {
					// Any type other than "A", including null, is treated as a person: surname,
					// title and name. A missing title leaves a double space, which the Replace
					// collapses. For example, "Rossi" + " " + "" + " " + "Mario" becomes "Rossi
					// Mario". Null parts concatenate as empty strings. A single Replace pass turns
					// three or more spaces into two, so several empty parts can still leave a
					// double space.
					theSummaryText = (PERSCOGN_COG + " " + PERSTITL_TXG + " " + PERSNOME_NOM).Replace("  ", " ").Trim();
				}
				
				theErrorMessage = null;
				return true;
			} catch (System.Exception e) {
				// Any exception becomes the error message, and the out summary is set to null so
				// callers never see a partial value.
				theErrorMessage = new Beltevan.SDK.Core.Platform.ErrorMessage(e);
				theSummaryText = null;
				return false;
			}
		}
		protected override bool OnBeforeSetNativeStatus(System.Data.SqlClient.SqlTransaction theSqlTransaction, string theCurrentNativeStatusCode, string theTargetNativeStatusCode, string theWorkflowTransitionNote, object theCustomData, out Beltevan.SDK.Core.Platform.ErrorMessage theErrorMessage) {
			try {
				// The flag is cleared first so that a status change rejected by the checks below,
				// or one that throws, never leaves it raised from an earlier call.
				ourNativeStatusSettinInProgress = false;
				bool theCompleteFlag = false;
				Beltevan.SDK.Core.Platform.ErrorMessage theVerificheErrorMessage = null;
				string theSchemaCode = null;
				
				// The profile lookup comes first because the schema code it returns selects which
				// requirements are verified. If the lookup fails, its error message is rethrown
				// and then converted back into theErrorMessage by the catch below.
				if (!TELNEREX_GetProfiloCompletamento(theSqlTransaction, out theSchemaCode, out theVerificheErrorMessage)) {
					throw new Beltevan.SDK.Core.Platform.ErrorMessageException(theVerificheErrorMessage);
				}
				
				// A null schema code means no completeness profile applies. All requirement and
				// permission checks are skipped, and any status change passes.
				if (theSchemaCode != null) {
					if (!TELNEREX_VerificaRequisitiCompletamento(theSqlTransaction, theSchemaCode, out theCompleteFlag, out theVerificheErrorMessage)) {
						throw new Beltevan.SDK.Core.Platform.ErrorMessageException(theVerificheErrorMessage);
					}
				
					// A move to COMPL while the record does not meet the completeness requirements
					// is allowed only with the override permission for its contact type. A type
					// other than "P" or "A" matches neither branch and is not blocked.
					if (theTargetNativeStatusCode == "COMPL" && !theCompleteFlag) {
						if ((TIPO_TXC == "P" && !Beltevan.SDK.Core.Modules.SEC.Classes.SESS.TryValidate("CONTATTI_OVERRIDE_IMPOSTACOMPLETO_PERSONE", "EXECUTE"))
							|| (TIPO_TXC == "A" && !Beltevan.SDK.Core.Modules.SEC.Classes.SESS.TryValidate("CONTATTI_OVERRIDE_IMPOSTACOMPLETO_AZIENDE", "EXECUTE"))
						) {
							throw new Beltevan.SDK.Core.Platform.ErrorMessageException(new Beltevan.SDK.Core.Platform.ErrorMessage("La scheda anagrafica corrente non rispetta i requisiti minimi richiesti per essere dichiarata completa", Beltevan.SDK.Core.Platform.ErrorMessage.ErrorMessageTypes.LogicalViolation));
						}
					} else if (theTargetNativeStatusCode == "INCOM" & theCompleteFlag) {
						if ((TIPO_TXC == "P" && !Beltevan.SDK.Core.Modules.SEC.Classes.SESS.TryValidate("CONTATTI_OVERRIDE_IMPOSTANONCOMPLETO_PERSONE", "EXECUTE"))
							|| (TIPO_TXC == "A" && !Beltevan.SDK.Core.Modules.SEC.Classes.SESS.TryValidate("CONTATTI_OVERRIDE_IMPOSTANONCOMPLETO_AZIENDE", "EXECUTE"))
						) {
							throw new Beltevan.SDK.Core.Platform.ErrorMessageException(new Beltevan.SDK.Core.Platform.ErrorMessage("La scheda anagrafica corrente rispetta i requisiti minimi richiesti per essere dichiarata completa", Beltevan.SDK.Core.Platform.ErrorMessage.ErrorMessageTypes.LogicalViolation));
						}
					}
				}
				
				// The flag is raised only after every completeness and permission check has
				// passed, so it never signals a status change that was rejected. It stays set
				// until OnAfterSetNativeStatus clears it.
				ourNativeStatusSettinInProgress = true;
				theErrorMessage = null;
				return true;
			} catch (System.Exception e) {
				// Every failure, including the rejections thrown above, returns false with the
				// message, so the status is not changed.
				theErrorMessage = new Beltevan.SDK.Core.Platform.ErrorMessage(e);
				return false;
			}
		}
		protected override bool OnAfterSetNativeStatus(System.Data.SqlClient.SqlTransaction theSqlTransaction, string theCurrentNativeStatusCode, string thePreviousNativeStatusCode, object theCustomData, out Beltevan.SDK.Core.Platform.ErrorMessage theErrorMessage) {
			// The flag is cleared before the base call, so it is down even if the base hook fails.
			ourNativeStatusSettinInProgress = false;
			return base.OnAfterSetNativeStatus(theSqlTransaction, theCurrentNativeStatusCode, thePreviousNativeStatusCode, theCustomData, out theErrorMessage);
		}
		/// <summary>
		/// Called just before the CreateRecord.
		/// This method provide the Bound Entity with a chance to prepare itself to be saved in the database.
		/// </summary>
		/// <param name="theSqlTransaction">
		/// A valid SqlTransaction.
		/// The access to the system database is executed in the context of this transaction.
		/// </param>
		/// <param name="theErrorMessage">
		/// A variable passed by reference cleared if the method succeeds,  
		/// set to an error message if the method fails.
		/// </param>
		/// <returns>
		/// True if the operation is successful, False otherwise.
		/// When false is returned, the error is described in the error message out parameter.
		/// </returns>
		protected override bool OnBeforeCreate(System.Data.SqlClient.SqlTransaction theSqlTransaction, out Beltevan.SDK.Core.Platform.ErrorMessage theErrorMessage) {
			try {
				
				// Privacy rule kept at creation: the oblivion date and privacy state 100 must
				// appear together. With a date set, the state must be exactly 100. Without a date,
				// the state must be anything but 100. For example, state 100 with a null date is
				// rejected, and so is state 50 with a date. Both rejections return before the hash
				// is computed.
				if (DATOBLIO_DTC != null) {
					if (PRISTATO_ING != 100L) {
						theErrorMessage = new Beltevan.SDK.Core.Platform.ErrorMessage("ATTENZIONE! Condizione dello Stato di Privacy non consentita: se la Data di Oblio è valorizzata lo Stato non può essere diverso da 100.");
						return false;
					}
				} else {
					if (PRISTATO_ING == 100L) {
						theErrorMessage = new Beltevan.SDK.Core.Platform.ErrorMessage("ATTENZIONE! Condizione dello Stato di Privacy non consentita: se la Data di Oblio non è valorizzata lo Stato non può essere uguale a 100.");
						return false;
					}
				}
				
				// For a company, the municipality defaults to the first address city when only the
				// city is given. An AZCOMUNE_CIT value that is already set, even an empty string,
				// is never overwritten.
				if (TIPO_TXC == "A" && CITTA1_CIT != null && AZCOMUNE_CIT == null ) {
					AZCOMUNE_CIT = CITTA1_CIT;
				}
				
				// Calcolo e assegnazione all'hash dei dati di Contatto
				string theHash = null;
				// The hash is computed from the contact data as it stands after the municipality
				// default above, so it must run after that step. Its boolean result is not
				// checked. theErrorMessage is assigned again by the base call that follows.
				GetHashContatto(out theHash, out theErrorMessage);
				HASH_TXG = theHash;
				
				// The base hook runs last, after all the fields above have their final values.
				return base.OnBeforeCreate(theSqlTransaction, out theErrorMessage);
			} catch (System.Exception e) {
				// An unexpected exception during preparation cancels the creation, with the
				// exception as the message.
				theErrorMessage = new Beltevan.SDK.Core.Platform.ErrorMessage(e);
				return false;
			}
		}
		/// <summary>
		/// Called just after CreateRecord.
		/// This method provide the Bound Entity with a chance to perform operations after the Entity is created.
		/// </summary>
		/// <param name="theSqlTransaction">
		/// A valid SqlTransaction.
		/// The access to the system database is executed in the context of this transaction.
		/// </param>
		/// <param name="theNeedReload">
		/// This variable is cleared just before the method is invoked.
		/// Raise this flag if the entity need to be saved again and reread from the database.
		/// </param>
		/// <param name="theErrorMessage">
		/// A variable passed by reference cleared if the method succeeds,  
		/// set to an error message if the method fails.
		/// </param>
		/// <returns>
		/// True if the operation is successful, False otherwise.
		/// When false is returned, the error is described in the error message out parameter.
		/// </returns>
		protected override bool OnAfterCreate(System.Data.SqlClient.SqlTransaction theSqlTransaction, ref bool theNeedReload, out Beltevan.SDK.Core.Platform.ErrorMessage theErrorMessage) {
			try {
				// Sinconizzazione delle persone con gli indirizzari
				ourCONTHandleINDI = true;
				// The two true arguments are passed as they stand. A false result carries its
				// error out through the exception and the catch.
				if (!AggiornaIndirizzarioContatto(theSqlTransaction, true, true, out theErrorMessage)) {
					throw new Beltevan.SDK.Core.Platform.ErrorMessageException(theErrorMessage);
				}
				
				ourCONTHandleINDI = false;
				
				// Aggiornamento dei dati in tabella Contatti e relativa propagazione
				ourCONTHandleCNTT = true;
				
				// A false result aborts the creation hook. The completion step below is then never
				// reached.
				if (!VerificaEAggiornaContatti(theSqlTransaction, true, false, out theErrorMessage))
				{
					throw new Beltevan.SDK.Core.Platform.ErrorMessageException(theErrorMessage);
				}
				
				ourCONTHandleCNTT = false;
				
				// Verifica dei Requisiti di Completamento dei Contatti
				if (!TELNEREX_ImpostaStatoCompletamento(theSqlTransaction, ref theNeedReload, out theErrorMessage)) {
					throw new Beltevan.SDK.Core.Platform.ErrorMessageException(theErrorMessage);
				}
				
				return base.OnAfterCreate(theSqlTransaction, ref theNeedReload, out theErrorMessage);
			} catch (System.Exception e) {
				// Because of this catch, a failure in any sync step makes the whole creation hook
				// return false.
				ourCONTHandleINDI = false;
				ourCONTHandleCNTT = false;
				theErrorMessage = new Beltevan.SDK.Core.Platform.ErrorMessage(e);
				return false;
			}
		}
	}
}
