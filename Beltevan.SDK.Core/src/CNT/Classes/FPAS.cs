/*
 * Maps a received invoice header to table MDL_CNT_FPAS and keeps its totals, child records and
 * accounting entries in line with its rows. The BoundEntity overrides check for duplicates and
 * codes, copy supplier and customer data, assign a protocol number and delete children. They also
 * publish a PDF when the state code becomes INREG or INVPA. AllineaDatiDaRighe updates each FPRG
 * line from its FPIM and FPIO children, then AggiornaImportiDerivati sums the lines and the FPDR,
 * FPCP and FPRT records into the header and saves it. XML or P7M files are routed by document
 * standard, and the TELNEREX methods write FPPG, FPCC and SCGI records.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Xml;
using System.Xml.Schema;

using Microsoft.Reporting.WinForms;

using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

using Beltevan.SDK.Core.Modules.DMS.Classes;
using Beltevan.SDK.Core.Modules.DDB.Classes;
using Beltevan.SDK.Core.Modules.APP.Classes;
using Beltevan.SDK.Core.Modules.SEG.Classes;
using Beltevan.SDK.Core.Modules.GES.Classes;
using Beltevan.SDK.Core.Modules.WKF.Classes;
using Beltevan.SDK.Core.Modules.ACQ.Classes;
using Beltevan.SDK.Core.Modules.SEC.Classes;
using Beltevan.SDK.Core.Modules.CNT.Queries;
using Beltevan.SDK.Core.Modules.RAG.Classes;
using Beltevan.SDK.Core.Modules.RAG.Queries;


namespace Beltevan.SDK.Core.Modules.CNT.Classes
{
	/// <summary>
	/// Each public field below is tied to a column by the first FieldBinding argument and carries
	/// its own FieldRule attribute. A field name repeats its column name with the padding
	/// underscores dropped, so FORNID_UID stands for column FORNID___UID. ParentBinding marks the
	/// fields that hold the id of a record of the named type.
	/// </summary>
	[TableBinding("MDL_CNT_FPAS")]
	[ModelNumber("MSTMDL-PRJ-ERP-CNT-FPAS")]
	public class FPAS : BoundEntity
	{
		// ======================================================
		//                  MASTER FIELDS
		// ======================================================

		[FieldBinding("FORNID___UID", null, true, true, "Id Fornitore")]
		[FieldRuleString("UID", true)]
		[ParentBinding(typeof(FORN))]
		[PartNumber("UN5366FD")]
		public string FORNID_UID;

		/// <summary>
		/// Holds the id of the XML file link. Validate rejects a value here, in IDPAHTML_UID or in
		/// IDPAP7M_UID unless CARICXML_SNG is true, so a manual invoice cannot pass Validate with
		/// any of these three set.
		/// </summary>
		[FieldBinding("IDPAXML__UID", null, true, false, "Id File Fattura PA in formato XML")]
		[FieldRuleString("UID", false)]
		[ParentBinding(typeof(FPTR))]
		[PartNumber("IN2376GD")]
		public string IDPAXML_UID;

		/// <summary>
		/// HTML copy of the invoice, covered by the same Validate rule as the XML and P7M ids.
		/// </summary>
		[FieldBinding("IDPAHTML_UID", null, true, false, "Id File Fattura PA in formato HTML")]
		[FieldRuleString("UID", false)]
		[ParentBinding(typeof(FPTR))]
		[PartNumber("IN3376GD")]
		public string IDPAHTML_UID;

		/// <summary>
		/// When a .p7m file is imported, its signed bytes travel to the standard-specific import
		/// alongside the extracted XML. For a plain .xml file that argument is null.
		/// </summary>
		[FieldBinding("IDPAP7M__UID", null, true, true, "Id File Fattura PA firmato in formato P7M")]
		[FieldRuleString("UID", false)]
		[ParentBinding(typeof(FPTR))]
		[PartNumber("TN1376GD")]
		public string IDPAP7M_UID;

		/// <summary>
		/// Section id. It drives the protocol number query in OnBeforeCreate, where DBNull is sent
		/// when it is empty, and the choices in UIGetListaSezionali. In TELNEREX_Annota, the
		/// section code is appended to the entry's document number.
		/// </summary>
		[FieldBinding("IDSEZP___UID", null, true, true, "Id Sezionale")]
		[FieldRuleString("UID", false)]
		[ParentBinding(typeof(SEZP))]
		[PartNumber("XN5396GD")]
		public string IDSEZP_UID;

		[FieldBinding("FORNCDIN_ING", null, true, false, "Codice Fornitore Interno")]
		[FieldRuleNumeric("ING", 0)]
		[PartNumber("KN9366GD")]
		public long FORNCDIN_ING;

		/// <summary>
		/// Supplier name as copied by ImportaDatiCedentePrestatore: the company name when the
		/// contact type is "A", otherwise surname and first name. PubblicaFatturaPdf builds the
		/// start of the PDF file name from it.
		/// </summary>
		[FieldBinding("FORNNOME_TXG", null, true, false, "Nome del Fornitore")]
		[FieldRuleString("TXG", false)]
		[PartNumber("DN0376CD")]
		public string FORNNOME_TXG;

		[FieldBinding("FORNCITT_CIT", null, true, false, "Città Fornitore")]
		[FieldRuleString("CIT", false)]
		[PartNumber("KN8356XD")]
		public string FORNCITT_CIT;

		[FieldBinding("FORNCFIS_CFS", null, true, false, "Codice Fiscale Fornitore")]
		[FieldRuleString("CFS", false)]
		[PartNumber("LN3356XD")]
		public string FORNCFIS_CFS;

		/// <summary>
		/// Province code. Its rule fixes it at exactly two characters, and
		/// ImportaDatiCedentePrestatore fills it with the province code from the main address.
		/// </summary>
		[FieldBinding("FORNPROV_TXC", null, true, false, "Provincia Fornitore")]
		[FieldRuleString(2, 2, null, false)]
		[PartNumber("KN9356XD")]
		public string FORNPROV_TXC;

		/// <summary>
		/// Id of the FPTR record that links the published PDF. OnAfterStateChanged publishes only
		/// while this is null, and PubblicaFatturaPdf sets and saves it, so the PDF is produced
		/// once unless the field is cleared.
		/// </summary>
		[FieldBinding("DOCFILID_FLG", null, true, true, "Id File Documento")]
		[FieldRuleString("FLG", false)]
		[PartNumber("LN8356XD")]
		public string DOCFILID_FLG;

		[FieldBinding("FORNPIVA_IVA", null, true, false, "Partita Iva Fornitore")]
		[FieldRuleString("IVA", false)]
		[PartNumber("LN2356XD")]
		public string FORNPIVA_IVA;

		[FieldBinding("FORNINDI_IND", null, true, false, "Indirizzo Fornitore")]
		[FieldRuleString("IND", false)]
		[PartNumber("KN7356XD")]
		public string FORNINDI_IND;

		[FieldBinding("FORNNAZI_NZE", null, true, false, "Nazione Fornitore")]
		[FieldRuleString("NZE", false)]
		[PartNumber("LN1356XD")]
		public string FORNNAZI_NZE;

		[FieldBinding("FORNCAP__CAP", null, true, false, "CAP Fornitore")]
		[FieldRuleString("CAP", false)]
		[PartNumber("LN0356XD")]
		public string FORNCAP_CAP;

		/// <summary>
		/// Invoice date. Although it is nullable, GetSummary, the PDF file name and TELNEREX_Annota
		/// read it as a value. The document standard used by GetTipiImplementati and
		/// GetRegimiFiscaliImplementati is chosen from it, so changing the date can change which
		/// document types and fiscal regimes are accepted.
		/// </summary>
		[FieldBinding("DATA_____DTC", null, true, true, "Data Fattura Passiva")]
		[FieldRuleDate(0L, 3155378112000000000L, false, true)]
		[PartNumber("LN4356XD")]
		public DateTime? DATA_DTC;

		[FieldBinding("REGDATA__DTR", "GETDATE()", false, false, "Data Creazione Record")]
		[FieldRuleDate("DTR", true)]
		[PartNumber("KN4356XD")]
		public DateTime? REGDATA_DTR;

		/// <summary>
		/// Non-taxable total: AggiornaImportiDerivati sums the base plus rounding of the FPDR rows
		/// that have a zero rate.
		/// </summary>
		[FieldBinding("NONIMPON_IMP", null, true, false, "Importo Totale Non Imponibile della Fattura Passiva")]
		[FieldRuleNumeric(-999999999999L, 999999999999L, 2, 0)]
		[PartNumber("FN2376HD")]
		public decimal NONIMPON_IMP = 0.000000M;

		/// <summary>
		/// Invoice total. AggiornaImportiDerivati rebuilds it from the FPDR summaries.
		/// GetImportiDiControllo measures order associations against it, and TELNEREX_Annota posts
		/// it to the supplier account and balances the cost rows to it.
		/// </summary>
		[FieldBinding("IMPTOTAL_IMP", null, true, false, "Importo Totale Fattura Passiva")]
		[FieldRuleNumeric(-999999999999L, 999999999999L, 2, 0)]
		[PartNumber("MN5356XD")]
		public decimal IMPTOTAL_IMP = 0.000000M;

		[FieldBinding("FORNCODI_TXG", null, true, false, "Codice Fornitore")]
		[FieldRuleString("TXG", false)]
		[PartNumber("ON7366FD")]
		public string FORNCODI_TXG;

		/// <summary>
		/// Sum of IMDAPAGA_IMP over the FPRT records, recomputed from zero on every
		/// AggiornaImportiDerivati call.
		/// </summary>
		[FieldBinding("IMDAPAGA_IMP", null, true, false, "Importo da Pagare")]
		[FieldRuleNumeric(-999999999999L, 999999999999L, 2, 0)]
		[PartNumber("YN8366FD")]
		public decimal IMDAPAGA_IMP = 0.000000M;

		/// <summary>
		/// Taxable total: the base plus rounding of the FPDR rows that have a nonzero rate.
		/// </summary>
		[FieldBinding("IMPONIBI_IMP", null, true, false, "Imponibile Fattura Passiva")]
		[FieldRuleNumeric(-999999999999L, 999999999999L, 2, 0)]
		[PartNumber("LN6356XD")]
		public decimal IMPONIBI_IMP = 0.000000M;

		/// <summary>
		/// VAT total: IMPOSTA_IMP summed over every FPDR row.
		/// </summary>
		[FieldBinding("IVA______IMP", null, true, false, "IVA Fattura Passiva")]
		[FieldRuleNumeric(-999999999999L, 999999999999L, 2, 0)]
		[PartNumber("LN7356XD")]
		public decimal IVA_IMP = 0.000000M;

		/// <summary>
		/// Amount still to allocate to cost items: the line remainders plus the pension fund
		/// contributions. TELNEREX_Annota refuses to annotate while it is above zero.
		/// </summary>
		[FieldBinding("IMDAIMPU_IMP", null, true, false, "Importo da Imputare per le Voci di Costo")]
		[FieldRuleNumeric(-999999999999L, 999999999999L, 2, 0)]
		[PartNumber("YN6366FD")]
		public decimal IMDAIMPU_IMP = 0.000000M;

		/// <summary>
		/// Amount still to split into instalments. AggiornaImportiDerivati sets it from the total,
		/// the withholding amount DRTIMPOR_NMC and the FPRT amounts.
		/// </summary>
		[FieldBinding("IMDARATZ_IMP", null, true, false, "Importo da Rateizzare")]
		[FieldRuleNumeric(-999999999999L, 999999999999L, 2, 0)]
		[PartNumber("YN7366FD")]
		public decimal IMDARATZ_IMP = 0.000000M;

		/// <summary>
		/// Amount still to allocate to purchase orders: the line remainders left after FPIO
		/// allocations, plus the pension fund contributions.
		/// </summary>
		[FieldBinding("IMPUORDN_IMP", null, true, false, "Importo da Imputare per gli Ordini di Acquisto")]
		[FieldRuleNumeric(-999999999999L, 999999999999L, 2, 0)]
		[PartNumber("EN6376KD")]
		public decimal IMPUORDN_IMP = 0.000000M;

		/// <summary>
		/// Invoice number. Together with the supplier, the year and TIPODOCM_TXC it forms the
		/// duplicate check in Validate. It also ends the PDF file name, with spaces turned into
		/// underscores.
		/// </summary>
		[FieldBinding("NUMERO___TXG", null, true, true, "Numero Fattura Passiva")]
		[FieldRuleString("TXG", true)]
		[PartNumber("LN5356XD")]
		public string NUMERO_TXG;

		/// <summary>
		/// Four-character document type code such as TD01. Validate requires it to be among
		/// GetTipiImplementati for the invoice date. GetImportiDiControllo and TELNEREX_Annota
		/// handle TD04 and TD08 as credit notes.
		/// </summary>
		[FieldBinding("TIPODOCM_TXC", null, false, true, "Tipo Documento")]
		[FieldRuleString(4, 4, null, true)]
		[PartNumber("QN1376KD")]
		public string TIPODOCM_TXC;

		/// <summary>
		/// Fiscal regime copied from the supplier record. VerificaRegimiFiscaliImplementati checks
		/// the REGIMEFS_TXC of the FORN record itself, not this copy.
		/// </summary>
		[FieldBinding("FORNREGF_TXC", null, true, false, "Regime Fiscale Fornitore")]
		[FieldRuleString(4, 4, null, false)]
		[PartNumber("DN5396AD")]
		public string FORNREGF_TXC;

		[FieldBinding("FORNMAIL_EML", null, true, false, "Email Fornitore")]
		[FieldRuleString("EML", false)]
		[PartNumber("DN6396AD")]
		public string FORNMAIL_EML;

		[FieldBinding("FORNTELE_TEL", null, true, false, "Telefono Fornitore")]
		[FieldRuleString("TEL", false)]
		[PartNumber("DN7396AD")]
		public string FORNTELE_TEL;

		[FieldBinding("FORNTFAX_FAX", null, true, false, "Numero Fax Fornitore")]
		[FieldRuleString("FAX", false)]
		[PartNumber("DN8396AD")]
		public string FORNTFAX_FAX;

		[FieldBinding("FORNIDPS_TXC", null, true, false, "Id Paese Fornitore")]
		[FieldRuleString(2, 2, null, false)]
		[PartNumber("DN9396AD")]
		public string FORNIDPS_TXC;

		/// <summary>
		/// The CLIE fields hold the invoice's customer data. ImportaDatiCessionarioCommittente
		/// fills only those still null, from the single row returned by INTESTAZIONEFISCALEATTIVA.
		/// </summary>
		[FieldBinding("CLIEIDPS_TXC", null, false, false, "Id Paese Cliente")]
		[FieldRuleString(2, 2, null, false)]
		[PartNumber("EN0396AD")]
		public string CLIEIDPS_TXC;

		[FieldBinding("CLIEPIVA_IVA", null, false, false, "Partita IVA Cliente")]
		[FieldRuleString("IVA", false)]
		[PartNumber("EN1396AD")]
		public string CLIEPIVA_IVA;

		[FieldBinding("CLIECFIS_CFS", null, false, false, "Codice Fiscale Cliente")]
		[FieldRuleString("CFS", false)]
		[PartNumber("EN2396AD")]
		public string CLIECFIS_CFS;

		[FieldBinding("CLIENOME_TXG", null, false, false, "Nome del Cliente")]
		[FieldRuleString("TXG", false)]
		[PartNumber("EN3396AD")]
		public string CLIENOME_TXG;

		[FieldBinding("CLIEPEC__EML", null, false, false, "Email PEC Cliente")]
		[FieldRuleString("EML", false)]
		[PartNumber("EN4396AD")]
		public string CLIEPEC_EML;

		[FieldBinding("CLIEINDI_IND", null, false, false, "Indirizzo Cliente")]
		[FieldRuleString("IND", false)]
		[PartNumber("EN5396AD")]
		public string CLIEINDI_IND;

		[FieldBinding("CLIECITT_CIT", null, false, false, "Comune del Cliente")]
		[FieldRuleString("CIT", false)]
		[PartNumber("EN6396AD")]
		public string CLIECITT_CIT;

		[FieldBinding("CLIEPROV_TXC", null, false, false, "Provincia Cliente")]
		[FieldRuleString(2, 2, null, false)]
		[PartNumber("EN7396AD")]
		public string CLIEPROV_TXC;

		[FieldBinding("CLIECAP__CAP", null, false, false, "CAP Cliente")]
		[FieldRuleString("CAP", false)]
		[PartNumber("EN8396AD")]
		public string CLIECAP_CAP;

		[FieldBinding("CLIENAZI_TXC", null, false, false, "Sigla Nazione Cliente")]
		[FieldRuleString(2, 2, null, false)]
		[PartNumber("EN9396AD")]
		public string CLIENAZI_TXC;

		[FieldBinding("TISENOME_TXG", null, false, false, "Nome del Terzo Intermediario o Soggetto Emittente")]
		[FieldRuleString("TXG", false)]
		[PartNumber("FN0396AD")]
		public string TISENOME_TXG;

		[FieldBinding("TISEIDPS_TXC", null, false, false, "Id Paese del Terzo Intermediario o Soggetto Emittente")]
		[FieldRuleString(2, 2, null, false)]
		[PartNumber("FN1396AD")]
		public string TISEIDPS_TXC;

		[FieldBinding("TISEPIVA_IVA", null, false, false, "Partita IVA del Terzo Intermediario o Soggetto Emittente")]
		[FieldRuleString("IVA", false)]
		[PartNumber("FN2396AD")]
		public string TISEPIVA_IVA;

		[FieldBinding("TISECFIS_CFS", null, false, false, "Codice Fiscale del Terzo Intermediario o Soggetto Emittente")]
		[FieldRuleString("CFS", false)]
		[PartNumber("FN3396AD")]
		public string TISECFIS_CFS;

		/// <summary>
		/// The rule allows six or seven characters. The field is filled from PACODDES_TXC when it
		/// is empty.
		/// </summary>
		[FieldBinding("CLIECDES_TXC", null, false, false, "Codice Destinatario Cliente")]
		[FieldRuleString(6, 7, null, false)]
		[PartNumber("FN4396AD")]
		public string CLIECDES_TXC;

		[FieldBinding("ART73____SNG", null, true, true, "Conforme Articolo 73")]
		[FieldRuleBoolean("SNG", false)]
		[PartNumber("IN2396AD")]
		public bool ART73_SNG;

		[FieldBinding("BOLLOVIR_SNG", null, true, true, "Bollo Virtuale")]
		[FieldRuleBoolean("SNG", false)]
		[PartNumber("IN3396AD")]
		public bool BOLLOVIR_SNG;

		[FieldBinding("BOLLOIMP_IMP", null, true, true, "Importo Bollo")]
		[FieldRuleNumeric(-999999999999L, 999999999999L, 2, 0)]
		[PartNumber("IN4396AD")]
		public decimal BOLLOIMP_IMP = 0.000000M;

		[FieldBinding("CAUSALE__TXX", null, true, true, "Causale")]
		[FieldRuleString("TXX", false)]
		[PartNumber("IN7396AD")]
		public string CAUSALE_TXX;

		/// <summary>
		/// True when the invoice was loaded from an XML file. When it is false, OnBeforeCreate
		/// copies supplier and customer data, OnBeforeUpdate copies supplier data again when the
		/// supplier changes, and Validate forbids the XML, HTML and P7M links.
		/// </summary>
		[FieldBinding("CARICXML_SNG", null, false, false, "Fattura caricata tramite file XML")]
		[FieldRuleBoolean("SNG", false)]
		[PartNumber("IN9396AD")]
		public bool CARICXML_SNG;

		[FieldBinding("SOGGEMIT_TXC", null, false, false, "Soggetto Emittente")]
		[FieldRuleString(2, 2, null, false)]
		[PartNumber("MN2396AD")]
		public string SOGGEMIT_TXC;

		[FieldBinding("DRTTIPO__TXC", null, true, true, "Ritenuta Tipo")]
		[FieldRuleString(4, 4, null, false)]
		[PartNumber("GN4396BD")]
		public string DRTTIPO_TXC;

		[FieldBinding("DRTCAUPG_TXC", null, true, true, "Ritenuta Causale Pagamento")]
		[FieldRuleString(1, 2, null, false)]
		[PartNumber("IN8396BD")]
		public string DRTCAUPG_TXC;

		[FieldBinding("DRTALIVA_NMC", null, true, true, "Ritenuta Aliquota IVA")]
		[FieldRuleNumeric(-999999999999L, 999999999999L, 4, 0)]
		[PartNumber("IN6396BD")]
		public decimal DRTALIVA_NMC = 0.000000M;

		/// <summary>
		/// Withholding amount. AggiornaImportiDerivati subtracts it from the total to get the
		/// starting value of IMDARATZ_IMP.
		/// </summary>
		[FieldBinding("DRTIMPOR_NMC", null, true, true, "Ritenuta Importo")]
		[FieldRuleNumeric(-999999999999L, 999999999999L, 5, 0)]
		[PartNumber("IN7396BD")]
		public decimal DRTIMPOR_NMC = 0.000000M;

		/// <summary>
		/// Warning log from the XML load. AggiungiXmlLogFattura replaces it with the newline-joined
		/// messages.
		/// </summary>
		[FieldBinding("XMLLOG___TXX", null, true, false, "Log relativo al File XML acquisito")]
		[FieldRuleString("TXX", false)]
		[PartNumber("YN2396BD")]
		public string XMLLOG_TXX;

		/// <summary>
		/// Each status field pairs a FieldStatusBinding label and code with FieldStatusTransition
		/// attributes whose first argument is a status code from the same set, or null. Across
		/// these six fields the codes are BOZZA, COMPL, INAUT, AUTOR, PAGAT and NOPAG.
		/// OnBeforeSetNativeStatus adds one check, a receipt date, for moves to COMPL.
		/// </summary>
		[FieldBinding("DTBOZZA__DTC", "GETDATE()", true, true, "Data di messa in bozza")]
		[FieldRuleDate(0L, 3155378112000000000L, true, false)]
		[FieldStatusBinding("In bozza", "BOZZA")]
		[FieldStatusTransition(null, 10, "Crea in bozza")]
		[FieldStatusTransition("COMPL", 20, "Rimetti in bozza")]
		[PartNumber("IN7396FD")]
		public DateTime? DTBOZZA_DTC;

		[FieldBinding("DTCOMPLE_DTC", null, true, true, "Data di completamento")]
		[FieldRuleDate(0L, 3155378112000000000L, true, false)]
		[FieldStatusBinding("Completata", "COMPL")]
		[FieldStatusTransition("BOZZA", 10, "Completa")]
		[PartNumber("IN8396FD")]
		public DateTime? DTCOMPLE_DTC;

		[FieldBinding("DTINAUTO_DTC", null, true, true, "Data di messa in autorizzazione")]
		[FieldRuleDate(0L, 3155378112000000000L, true, false)]
		[FieldStatusBinding("In autorizzazione", "INAUT")]
		[FieldStatusTransition("COMPL", 10, "Metti in autorizzazione")]
		[PartNumber("IN9396FD")]
		public DateTime? DTINAUTO_DTC;

		[FieldBinding("DTAUTORI_DTC", null, true, true, "Data di autorizzazione")]
		[FieldRuleDate(0L, 3155378112000000000L, true, false)]
		[FieldStatusBinding("Autorizzata", "AUTOR")]
		[FieldStatusTransition("INAUT", 10, "Autorizza")]
		[PartNumber("JN0396FD")]
		public DateTime? DTAUTORI_DTC;

		/// <summary>
		/// The transitions listed here name two source codes, COMPL and AUTOR, so payment can be
		/// recorded with or without the authorisation step.
		/// </summary>
		[FieldBinding("DTPAGATO_DTC", null, true, true, "Data di pagamento")]
		[FieldRuleDate(0L, 3155378112000000000L, true, false)]
		[FieldStatusBinding("Pagata", "PAGAT")]
		[FieldStatusTransition("COMPL", 10, "Pagata")]
		[FieldStatusTransition("AUTOR", 20, "Pagata")]
		[PartNumber("JN1396FD")]
		public DateTime? DTPAGATO_DTC;

		/// <summary>
		/// The listed transitions reach NOPAG from COMPL and from INAUT, but not from AUTOR.
		/// </summary>
		[FieldBinding("DTNOPAGA_DTC", null, true, true, "Data di rifiuto pagamento")]
		[FieldRuleDate(0L, 3155378112000000000L, true, false)]
		[FieldStatusBinding("Non pagata", "NOPAG")]
		[FieldStatusTransition("COMPL", 10, "Non pagata")]
		[FieldStatusTransition("INAUT", 20, "Non pagata")]
		[PartNumber("JN2396FD")]
		public DateTime? DTNOPAGA_DTC;
		
		/// <summary>
		/// Protocol number. OnBeforeCreate assigns it only while it is 0, and it stays 0 when the
		/// CNT_FPAS_PROTOCOLLO parameter is OFF. It forms the first part of the annotation document
		/// number.
		/// </summary>
		[FieldBinding("NUMPROT__ING", null, true, true, "Numero di protocollo")]
		[FieldRuleNumeric("ING", 0)]
		[PartNumber("XN6396GD")]
		public long NUMPROT_ING;

		/// <summary>
		/// Receipt date. A move to COMPL requires it, and TELNEREX_Annota uses it as the entry date
		/// when it is set.
		/// </summary>
		[FieldBinding("DATARICE_DTC", null, true, true, "Data di ricezione")]
		[FieldRuleDate(0L, 3155378112000000000L, true, false)]
		[PartNumber("XN7396GD")]
		public DateTime? DATARICE_DTC;
		
		/// <summary>
		/// Metadata file id, bound to an FPTR parent like the XML, HTML and P7M ids, but not part
		/// of the Validate check on those three.
		/// </summary>
		[FieldBinding("IDPAMETA_UID", null, true, true, "Id file meta dati fattura elettronica")]
		[FieldRuleString("UID", false)]
		[ParentBinding(typeof(FPTR))]
		[PartNumber("FN9396RD")]
		public string IDPAMETA_UID;
		
		// ======================================================
		//                   SUMMARY BUILDER
		// ======================================================

		public override bool GetSummary(SqlTransaction theSqlTransaction, out string theSummaryText, out ErrorMessage theErrorMessage)
		{
			// Reads the FORN record and then its CONT contact inside the caller's transaction to
			// get the name. If either read fails, the error is thrown and turned into a false
			// return with a null text.
			try
			{
				theSummaryText = "";

				FORN myFORN = new FORN();
				myFORN.ID_RGD = FORNID_UID;
				if (!myFORN.Read(theSqlTransaction, out theErrorMessage))
					throw (new ErrorMessageException(theErrorMessage));

				CONT myCONT = new CONT();
				myCONT.ID_RGD = myFORN.IDCONTAT_UID;
				if (!myCONT.Read(theSqlTransaction, out theErrorMessage))
					throw (new ErrorMessageException(theErrorMessage));

				// The name test here checks whether AZNDNOME_DNM is null, unlike
				// UIGetValoriFornitore and ImportaDatiCedentePrestatore, which test TIPO_TXC for
				// "A". A person contact that has a company name set shows the company name here.
				string mySupplierName = "";
				// The company name is used when present, otherwise surname then first name.
				if (myCONT.AZNDNOME_DNM != null)
					mySupplierName = myCONT.AZNDNOME_DNM;
				else
					mySupplierName = myCONT.PERSCOGN_COG + " " + myCONT.PERSNOME_NOM;

				// DATA_DTC must be set here, because it is cast directly.
				theSummaryText = "Fattura n. " + this.NUMERO_TXG + " del " + ((DateTime)this.DATA_DTC).ToShortDateString() + " di Euro " + this.IMPTOTAL_IMP.ToString("#,##0.00");
				// For example, number 58, total 1234.5 and company Alfa give "Fattura n. 58 del
				// <short date> di Euro 1,234.50 (Fornitore: Alfa)". The date and the group and
				// decimal separators follow the current culture.
				theSummaryText += " (Fornitore: " + mySupplierName + ")";

				//
				theErrorMessage = null;
				return (true);
			}
			catch (Exception myException)
			{
				// On any failure the summary text is null rather than empty, so the return value
				// has to be checked before the text is used.
				theErrorMessage = new ErrorMessage(myException);
				theSummaryText = null;
				return (false);
			}
		}

		// ======================================================
		//                  ON VALIDATE METHODS
		// ======================================================

		public override bool Validate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
		{
			// Runs the checks in a fixed order and stops at the first failure: attachments on
			// manual invoices, duplicates, document type, supplier fiscal regime, and finally the
			// base validation. A check that returns its message directly keeps its
			// LogicalViolation type. One that is thrown is rewrapped by the catch through new
			// ErrorMessage(exception).
			try
			{
				// XML, HTML and P7M attachments are accepted only on invoices loaded from XML.
				if (!this.CARICXML_SNG)
				{
					if (this.IDPAXML_UID != null || this.IDPAHTML_UID != null || this.IDPAP7M_UID != null)
					{
						theErrorMessage = new ErrorMessage("Se la Fattura non è stata caricata tramite procedura automatica non è possibile allegare un file di tipo XML, HTML o P7M.", ErrorMessage.ErrorMessageTypes.LogicalViolation);
						return (false);
					}
				}

				//
				// VERIFICA FATTURA GIA' INSERITA
				//
				DataTable myQueryResultTable = null;

				// The duplicate query takes the supplier, the number, the year of the invoice
				// date, the type and an id to leave out. Its parameters come from this instance,
				// so the query sees the values being saved, not the stored ones.
				FINDFATTURAPASSIVA myQuery = new FINDFATTURAPASSIVA();
				myQuery.INPUT_IDFORNITORE.Value = this.FORNID_UID;
				myQuery.INPUT_NUMERO.Value = (this.NUMERO_TXG != null) ? (object)this.NUMERO_TXG : DBNull.Value;
				// Without an invoice date the year sent to the query is 0.
				myQuery.INPUT_ANNO.Value = (this.DATA_DTC != null) ? this.DATA_DTC.Value.Year : 0;
				myQuery.INPUT_TIPO.Value = this.TIPODOCM_TXC;
				// When the record is new, a fresh id is passed so that no existing invoice is
				// excluded from the duplicate count. An existing record passes its own id so it
				// does not match itself.
				myQuery.INPUT_ID.Value = this.RequireCreate() ? Guid.NewGuid().ToString() : this.ID_RGD;

				// Runs inside the caller's transaction, so records written earlier in the same
				// transaction are counted too.
				if (!SqlServerDriver.ReadCustomTable(myQuery, theSqlTransaction, out myQueryResultTable, out theErrorMessage))
					throw (new ErrorMessageException(theErrorMessage));

				// The query must return a single row whose first column is an int count. Any value
				// above zero means the same supplier, number, year and type already exist.
				if ((int)myQueryResultTable.Rows[0][0] > 0)
				{
					theErrorMessage = new ErrorMessage("La fattura risulta già inserita nel sistema.", ErrorMessage.ErrorMessageTypes.LogicalViolation);
					return (false);
				}

				// The type check uses only DATA_DTC and TIPODOCM_TXC.
				// VerificaRegimiFiscaliImplementati, next, reads the FORN record in the same
				// transaction. Both use the standard in force on DATA_DTC.
				if (!VerificaTipiImplementati(out theErrorMessage))
					throw (new ErrorMessageException(theErrorMessage));

                if (!VerificaRegimiFiscaliImplementati(theSqlTransaction, out theErrorMessage))
                    throw (new ErrorMessageException(theErrorMessage));
                
                // The base validation runs only once every check above has passed, and its result
                // is returned unchanged.
                return (base.Validate(theSqlTransaction, out theErrorMessage));
			}
			catch (Exception myException)
			{
				theErrorMessage = new ErrorMessage(myException);
				return (false);
			}
		}

		protected override bool OnBeforeSetNativeStatus(SqlTransaction theSqlTransaction, string theCurrentNativeStatusCode, string theTargetNativeStatusCode, string theWorkflowTransitionNote, object theCustomData, out ErrorMessage theErrorMessage)
		{
			try
			{
				// Only a move into COMPL is checked. Every other target code, including null,
				// passes with a null message, and the current code, the note and the custom data
				// are not read here.
				if (theTargetNativeStatusCode == "COMPL")
				{
					// Completion requires a receipt date.
					if (this.DATARICE_DTC == null)
						throw (new ErrorMessageException(new ErrorMessage("Per completare la registrazione della fattura è necessario indicare la data di ricezione", ErrorMessage.ErrorMessageTypes.LogicalViolation)));
				}
					

				theErrorMessage = null;
				return (true);
			}
			catch (Exception myException)
			{
				theErrorMessage = new ErrorMessage(myException);
				return (false);
			}
		}

		protected override bool OnAfterStateChanged(SqlTransaction theSqlTransaction, string theStateId, out ErrorMessage theErrorMessage)
		{
			try
			{
				// theStateId is the id of an STTO record. When it is null nothing is read and the
				// method returns true with no side effects.
				Beltevan.SDK.Core.Modules.WKF.Classes.STTO mySTTO = null;

				if (theStateId != null)
				{
					mySTTO = new Beltevan.SDK.Core.Modules.WKF.Classes.STTO();
					mySTTO.ID_RGD = theStateId;
					if (!mySTTO.Read(theSqlTransaction, out theErrorMessage))
						throw (new ErrorMessageException(theErrorMessage));
				}


				if (mySTTO != null)
				{
					// Entering INREG or INVPA publishes the PDF only if none is linked yet. The
					// accounting document is then generated for every order association.
					if (mySTTO.CODICE_TXC == "INREG" || mySTTO.CODICE_TXC == "INVPA")
					{
						// PubblicaFatturaPdf receives the caller's transaction, so it neither
						// commits nor rolls back, and its Update of DOCFILID_FLG belongs to that
						// transaction.
						if (this.DOCFILID_FLG == null)
						{
							if (!this.PubblicaFatturaPdf(theSqlTransaction, out theErrorMessage))
								throw (new ErrorMessageException(theErrorMessage));
						}
					}

					if (mySTTO.CODICE_TXC == "INREG" || mySTTO.CODICE_TXC == "INVPA")
					{
                        
                        // Runs after the publishing block, so each FPPG associated through
                        // IDFPAS___UID is processed once the PDF link is in place. The first FPPG
                        // whose GeneraDocumentoContabFatturaPdf fails stops the loop and makes the
                        // method return false, and the remaining ones are not attempted.
                        FPPG myFPPG = new FPPG();
                        DataTable myDataTableFPPG = new DataTable();
                        if (!myFPPG.Read(new BoundEntity.ParentReference(this, "IDFPAS___UID"), myDataTableFPPG, theSqlTransaction, out theErrorMessage))
                            throw (new ErrorMessageException(theErrorMessage));
                        foreach (DataRow myRow in myDataTableFPPG.Rows)
                        {
                            //
                            myFPPG = new FPPG();
                            myFPPG.LoadFromDataRow(myRow);

                            //
                            if (!myFPPG.GeneraDocumentoContabFatturaPdf(theSqlTransaction, out theErrorMessage))
                                throw (new ErrorMessageException(theErrorMessage));
                        }
                      
                    }
				}

				theErrorMessage = null;
				return (true);
			}
			catch (Exception myException)
			{
				theErrorMessage = new ErrorMessage(myException);
				return false;
			}
		}

		// ======================================================
		//                  BEFORE / AFTER METHODS
		// ======================================================

		protected override bool OnBeforeCreate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
		{
			// Prepares a new record in three steps, in this order: protocol number, supplier data,
			// customer data. A failure at any step ends the method with false, and the fields set
			// up to that point stay on this instance.
			try
			{
				theErrorMessage = null;

				//
				// Gestione Numero Protocollo
				//
				if (NUMPROT_ING == 0)
				{
					string myProtocollo = null;
					// Only the exact value "OFF" turns numbering off. An absent parameter, an
					// empty value or "off" in lower case still assigns a number.
					if (!PARM.StaticGetValore("CNT_FPAS_PROTOCOLLO", out myProtocollo, out theErrorMessage))
						throw (new ErrorMessageException(theErrorMessage));

					// Se parametro non inserito OPPURE se è inserito corretto procedo
					if (myProtocollo is null || (myProtocollo != null && !myProtocollo.Equals("OFF")))
                    {
						DataTable myQueryResultTable = null;
						FINDFATTURAPASSIVANUMPROTVAL myQuery = new FINDFATTURAPASSIVANUMPROTVAL();
						myQuery.INPUT_DATA_FATTURA.Value = DATA_DTC;
						myQuery.INPUT_ID_SEZIONALE.Value = this.IDSEZP_UID != null ? (object)this.IDSEZP_UID : DBNull.Value;
						
						// NUMERO_VALIDO must come back as a 64-bit integer in the first row,
						// because it is unboxed straight to long. A caller that sets NUMPROT_ING
						// beforehand keeps its own number.
						if (!SqlServerDriver.ReadCustomTable(myQuery, theSqlTransaction, out myQueryResultTable, out theErrorMessage))
							throw (new ErrorMessageException(theErrorMessage));

						// The next valid number depends on the invoice date and the section. If no
						// section is set, DBNull is passed.
						NUMPROT_ING = (long)myQueryResultTable.Rows[0]["NUMERO_VALIDO"];
					}
					// Se il parametro presente ed è OFF questo if non viene eseguito e quindi NUMPROT_ING resta a 0
                }

				//
				// Copio i dati del CEDENTE/PRESTATORE
				//
				if (!this.CARICXML_SNG)
				{
					// Supplier data are copied only for manual invoices.
					// ImportaDatiCedentePrestatore overwrites every supplier field from the
					// current FORN and CONT records.
					if (!this.ImportaDatiCedentePrestatore(theSqlTransaction, out theErrorMessage))
						throw (new ErrorMessageException(theErrorMessage));
				}


				//
				// Gestione Dati Cessionario/Committente
				//
				if (!this.CARICXML_SNG)
				{
					// Customer data follow. Unlike the supplier copy, this fills only fields that
					// are still null.
					if (!this.ImportaDatiCessionarioCommittente(theSqlTransaction, out theErrorMessage))
						throw (new ErrorMessageException(theErrorMessage));
				}

				return (true);
			}
			catch (Exception myException)
			{
				theErrorMessage = new ErrorMessage(myException);
				return (false);
			}
		}

		protected override bool OnBeforeUpdate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
		{
			try
			{
				theErrorMessage = null;

				//
				// Copio i dati del CEDENTE/PRESTATORE
				//
				if (!CARICXML_SNG)
				{
					// Reads the stored copy of this record in the same transaction to see whether
					// FORNID_UID changed. XML-loaded invoices skip this, so their imported
					// supplier data are not copied again here.
					FPAS myFatturaPassiva = new FPAS();

					myFatturaPassiva.ID_RGD = this.ID_RGD;
					if (!myFatturaPassiva.Read(theSqlTransaction, out theErrorMessage))
						throw (new ErrorMessageException(theErrorMessage));
					// Supplier details are copied again only when the supplier has changed. The
					// ids are compared without regard to case.
					if (myFatturaPassiva.FORNID_UID.ToLower() != this.FORNID_UID.ToLower())
					{
						// For example, changing the supplier to another id copies name, codes,
						// address and contacts again, while changing only the letter case of the
						// same id does not.
						if (!this.ImportaDatiCedentePrestatore(theSqlTransaction, out theErrorMessage))
							throw (new ErrorMessageException(theErrorMessage));
					}
				}
				return (true);
			}
			catch (Exception myException)
			{
				theErrorMessage = new ErrorMessage(myException);
				return (false);
			}
		}

		protected override bool OnBeforeDelete(SqlTransaction theSqlTransaction, string theCausal, out ErrorMessage theErrorMessage)
		{
			try
			{
				// Deletes the dependent records by parent reference before the base hook. FPRG and
				// FPRT use column FPASID___UID, while FPDR, FPPG and FPCP use IDFPAS___UID. The
				// first failing delete stops the rest and returns false, and earlier deletions
				// remain in the caller's transaction.
				FPRG myFPRG = new FPRG();
				// Child records are deleted before the base deletion runs.
				if (!myFPRG.Delete(theSqlTransaction, new BoundEntity.ParentReference(this, "FPASID___UID"), out theErrorMessage))
					throw (new ErrorMessageException(theErrorMessage));

				FPRT myFPRT = new FPRT();
				if (!myFPRT.Delete(theSqlTransaction, new BoundEntity.ParentReference(this, "FPASID___UID"), out theErrorMessage))
					throw (new ErrorMessageException(theErrorMessage));

				FPDR myFPDR = new FPDR();
				if (!myFPDR.Delete(theSqlTransaction, new BoundEntity.ParentReference(this, "IDFPAS___UID"), out theErrorMessage))
					throw (new ErrorMessageException(theErrorMessage));

                FPPG myFPPG = new FPPG();
                if (!myFPPG.Delete(theSqlTransaction, new BoundEntity.ParentReference(this, "IDFPAS___UID"), out theErrorMessage))
                    throw (new ErrorMessageException(theErrorMessage));

                FPCP myFPCP = new FPCP();
                if (!myFPCP.Delete(theSqlTransaction, new BoundEntity.ParentReference(this, "IDFPAS___UID"), out theErrorMessage))
                    throw (new ErrorMessageException(theErrorMessage));

                return (base.OnBeforeDelete(theSqlTransaction, theCausal, out theErrorMessage));
			}
			catch (Exception myException)
			{
				theErrorMessage = new ErrorMessage(myException);
				return (false);
			}
		}

		// ======================================================
		//                      UI METHODS
		// ======================================================

		public bool UIGetListaSezionali(object theCustomData, SortedList theParentKeys, out List<KeyValuePair<object, string>> theListaSezionali, out object theDefaultValue, out ErrorMessage theErrorMessage)
		{
			try
			{
                // Builds id and "CODE (name)" pairs for the section picker. The current section,
                // when set, is added first, before any filter, so it stays selectable even if it
                // is inactive or not valid for the type.
                theErrorMessage = null;
                theDefaultValue = null;
                theListaSezionali = new List<KeyValuePair<object, string>>();
             
                SEZP myValoreFatturaPassiva = null;
                if (this.IDSEZP_UID != null)
                {
                    myValoreFatturaPassiva = new SEZP();
                    myValoreFatturaPassiva.ID_RGD = this.IDSEZP_UID;
                    // These reads use no transaction, unlike the lifecycle hooks.
                    if (!myValoreFatturaPassiva.Read(out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);

                    theListaSezionali.Add(new KeyValuePair<object, string>(myValoreFatturaPassiva.ID_RGD, myValoreFatturaPassiva.CODICE_TXC + " (" + myValoreFatturaPassiva.NOME_TXG + ")"));
                }

                // Without a document type, the list holds only the section already set, or
                // nothing.
                if (theParentKeys == null || theParentKeys["TIPODOCM_TXC"] == null)
                    return true;

                // theParentKeys supplies the document type chosen on screen. Its ToString value is
                // the text matched against each section's TIPIDOC_TXG.
                string myTippidoc = theParentKeys["TIPODOCM_TXC"].ToString();

                DataTable myDataTable = new DataTable();
                SEZP mySEZP = new SEZP();
                // The SEZP rows are read into the table with a parent reference that names no
                // record, and each row is then filtered in the loop.
                if (!mySEZP.Read(new BoundEntity.ParentReference(null, null), myDataTable, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);
                 
                foreach (DataRow dataRow in myDataTable.Rows)
                {
                    mySEZP = new SEZP();
                    mySEZP.LoadFromDataRow(dataRow);

                    // Se è gia inserito non visualizzo
                    if (myValoreFatturaPassiva != null && myValoreFatturaPassiva.ID_RGD.ToLower() == mySEZP.ID_RGD.ToLower())
                        continue;

                    // non visualizzo quelli non attivi
                    if (!mySEZP.ATTIVO_SNG)
                        continue;

                    // A section with no document types accepts every type. Otherwise the type is
                    // matched as a substring of its list.
                    if (mySEZP.TIPIDOC_TXG is null || mySEZP.TIPIDOC_TXG == "")
                    {
                        // For example, with type TD04 a section whose list is "TD01;TD04"
                        // qualifies and one listing only "TD01" does not. The match is a plain
                        // substring test, so no separator format is required.
                        theListaSezionali.Add(new KeyValuePair<object, string>(mySEZP.ID_RGD, mySEZP.CODICE_TXC + " (" + mySEZP.NOME_TXG + ")"));
                    }else if (mySEZP.TIPIDOC_TXG.Contains(myTippidoc))
                        theListaSezionali.Add(new KeyValuePair<object, string>(mySEZP.ID_RGD, mySEZP.CODICE_TXC + " (" + mySEZP.NOME_TXG + ")"));
                }

                // When only one section is available, it becomes the default.
                if (theListaSezionali.Count == 1)
                    theDefaultValue = theListaSezionali[0].Key.ToString(); 
				
				return (true);
			}
			catch (Exception myException)
			{
				theErrorMessage = new ErrorMessage(myException);
				theListaSezionali = null;
				theDefaultValue = null;
				return (false);
			}
		}

		/// <summary>
		/// Lists the withholding types of the 1.2.1 Fattura_PA model, keyed by enum name and
		/// described by InfoTipoRitenuta. The list does not depend on the invoice date, and no
		/// default is set.
		/// </summary>
		public bool UIGetListaTipiRitenuta(object theCustomData, SortedList theParentKeys, out List<KeyValuePair<object, string>> theListaTipiRitenuta, out object theDefaultValue, out ErrorMessage theErrorMessage)
		{
			try
			{
				//
				theErrorMessage = null;
				theDefaultValue = null;
				theListaTipiRitenuta = new List<KeyValuePair<object, string>>();

				//
				foreach (Taldaro.SDK.Core.Fattura_PA.V_1_2_1.DatiRitenuta.Tipo myTipo in Taldaro.SDK.Core.Fattura_PA.V_1_2_1.DatiRitenuta.GetTipiRitenuta())
				{
					theListaTipiRitenuta.Add(new KeyValuePair<object, string>(myTipo.ToString(),
																			Taldaro.SDK.Core.Fattura_PA.V_1_2_1.DatiRitenuta.InfoTipoRitenuta(myTipo)));
				}

				//
				//
				return (true);
			}
			catch (Exception myException)
			{
				theErrorMessage = new ErrorMessage(myException);
				theListaTipiRitenuta = null;
				theDefaultValue = null;
				return (false);
			}
		}

		/// <summary>
		/// Offers the types from GetTipiImplementati, so the list depends on DATA_DTC and matches
		/// what Validate accepts. The keys are enum names such as TD01, the form stored in
		/// TIPODOCM_TXC and compared in VerificaTipiImplementati.
		/// </summary>
		public bool UIGetListaTipiDocumento(object theCustomData, SortedList theParentKeys, out List<KeyValuePair<object, string>> theListaTipiDocumento, out object theDefaultValue, out ErrorMessage theErrorMessage)
		{
			try
			{
				//
				theErrorMessage = null;
				theDefaultValue = null;
				theListaTipiDocumento = new List<KeyValuePair<object, string>>();

				//
				foreach (Taldaro.SDK.Core.Fattura_PA.Documento.Tipo myTipo in GetTipiImplementati())
				{
					theListaTipiDocumento.Add(new KeyValuePair<object, string>(myTipo.ToString(),
																			Taldaro.SDK.Core.Fattura_PA.Documento.InfoTipoDocumento(myTipo)));
				}
				// TD01 is the default even though it comes from the library's list and is not
				// guaranteed to be among the types offered.
				theDefaultValue = "TD01";

				//
				return (true);
			}
			catch (Exception myException)
			{
				theErrorMessage = new ErrorMessage(myException);
				theListaTipiDocumento = null;
				theDefaultValue = null;
				return (false);
			}
		}

        #region Metodi privati

        /// <summary>
        /// The types offered depend on the standard in force on the invoice date, less the types
        /// listed below.
        /// </summary>
        private List<Taldaro.SDK.Core.Fattura_PA.Documento.Tipo> GetTipiImplementati()
        {
            //
            List<Taldaro.SDK.Core.Fattura_PA.Documento.Tipo> myElencoTipi = Taldaro.SDK.Core.Fattura_PA.Documento.GetTipiDocumento(Taldaro.SDK.Core.Fattura_PA.Documento.GetStandard(DATA_DTC, null));
            
            // TD10 // Fattura per acquisto intracomunitario di beni
            // TD11 // Fattura per acquisto intracomunitario di servizi
            // TD12 // Fattura per acquisto di servizi con pagamento dell’imposta da parte del cessionario/committente (reverse charge interno)
           
            // TD13 // Fattura per operazioni di San Marino con IVA assolta in Italia
            // TD14 // Fattura per operazioni di San Marino senza applicazione dell’IVA
            // TD15 // Fattura per acquisto di oro da soggetto non residente senza applicazione dell’IVA
            // TD16 // Fattura per integrazione ex art. 46 comma 5 D.L. 331/1993, per operazioni intracomunitarie senza applicazione dell’imposta

            // TD17 // Integrazione/autofattura per acquisto di servizi dall’estero
            // TD18 // Integrazione per acquisto di beni intracomunitari
            // TD19 // Integrazione/autofattura per acquisto di beni ex art.17 c.2 DPR 633/72

            // TD20 // Autofattura per regolarizzazione e integrazione delle fatture (ex art.6 c.8 dlgs 471/97 o art.46 c.5 DL 331/93)

            // TD23 // Fatture quietanzate
            // TD24 // Fattura differita di cui all’art. 21, comma 4, lett. a)
           
            myElencoTipi.Remove(Taldaro.SDK.Core.Fattura_PA.Documento.Tipo.TD10);
            // List.Remove returns false when the type is absent, so a type not in the standard's
            // list is skipped without error. TD13, TD14 and TD15 are listed above but have no
            // Remove call, so they stay on offer when the standard includes them.
            myElencoTipi.Remove(Taldaro.SDK.Core.Fattura_PA.Documento.Tipo.TD11);
            myElencoTipi.Remove(Taldaro.SDK.Core.Fattura_PA.Documento.Tipo.TD12);
          
            myElencoTipi.Remove(Taldaro.SDK.Core.Fattura_PA.Documento.Tipo.TD16);
            
            myElencoTipi.Remove(Taldaro.SDK.Core.Fattura_PA.Documento.Tipo.TD17);
            myElencoTipi.Remove(Taldaro.SDK.Core.Fattura_PA.Documento.Tipo.TD18);
            myElencoTipi.Remove(Taldaro.SDK.Core.Fattura_PA.Documento.Tipo.TD19);
           
            myElencoTipi.Remove(Taldaro.SDK.Core.Fattura_PA.Documento.Tipo.TD20);

            myElencoTipi.Remove(Taldaro.SDK.Core.Fattura_PA.Documento.Tipo.TD23);
            myElencoTipi.Remove(Taldaro.SDK.Core.Fattura_PA.Documento.Tipo.TD24);

            return myElencoTipi;
        }

        /// <summary>
        /// Compares TIPODOCM_TXC with each type's enum name, exactly and with case. A null or
        /// lower-case code, or a type removed in GetTipiImplementati such as TD17, fails with the
        /// message about the issue period.
        /// </summary>
        private bool VerificaTipiImplementati(out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;

                // Ottengo tutti i tipi documenti
                List<Taldaro.SDK.Core.Fattura_PA.Documento.Tipo> myTipiDocumento = GetTipiImplementati();

                // The document type must be among the implemented types for the invoice date.
                bool trovato = false;
                foreach (Taldaro.SDK.Core.Fattura_PA.Documento.Tipo myTipo in myTipiDocumento)
                {
                    // Verifico se il tipo di questo doc è presente
                    if (TIPODOCM_TXC == myTipo.ToString())
                    {
                        trovato = true;
                        break;
                    }
                }

                // Se il tipo non è stato trovato alzo eccezione
                if (!trovato)
                {
                    theErrorMessage = new ErrorMessage("Il 'Tipo Documento' indicato non è compatibile con il periodo di emissione della fattura.", ErrorMessage.ErrorMessageTypes.LogicalViolation);
                    return false;
                }

                return true;

            }
            catch (Exception exc)
            {
                theErrorMessage = new ErrorMessage(exc);
                return (false);
            }
        }

        /// <summary>
        /// Returns the fiscal regimes of the standard chosen from DATA_DTC, in the library's enum
        /// form. VerificaRegimiFiscaliImplementati turns each one into text with
        /// ConvertiRegimeFiscale before comparing.
        /// </summary>
        private List<Taldaro.SDK.Core.Fattura_PA.Documento.RegimiFiscali> GetRegimiFiscaliImplementati()
        {
            return(Taldaro.SDK.Core.Fattura_PA.Documento.GetRegimiFiscaliDocumento(Taldaro.SDK.Core.Fattura_PA.Documento.GetStandard(DATA_DTC, null)));
        }

        /// <summary>
        /// Checks the supplier's stored regime against those of the standard for the invoice date.
        /// It reads FORN again in the caller's transaction instead of using the FORNREGF_TXC copy
        /// on this invoice.
        /// </summary>
        private bool VerificaRegimiFiscaliImplementati(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                //
                // Ottengo il regime fiscale del fornitore
                //
                FORN myFornitore = new FORN();
                myFornitore.ID_RGD = this.FORNID_UID;
                if (!myFornitore.Read(theSqlTransaction, out theErrorMessage))
                    throw (new ErrorMessageException(theErrorMessage));

                // Se il fornitore non ha il regime fiscale specificato, salto il controllo
                if (myFornitore.REGIMEFS_TXC is null)
                    return (true);

                // Ottengo tutti i regimi fiscali
                List<Taldaro.SDK.Core.Fattura_PA.Documento.RegimiFiscali> myRegimiFiscaliLise = GetRegimiFiscaliImplementati();

                bool trovato = false;
                // The first text match ends the search. The comparison is exact, so a regime
                // stored in a different form from ConvertiRegimeFiscale's output never matches.
                foreach (Taldaro.SDK.Core.Fattura_PA.Documento.RegimiFiscali myRegimeFiscale in myRegimiFiscaliLise)
                {
                    // Ottengo il formato corretto
                    string myFormattoRegimeFiscalee = Taldaro.SDK.Core.Fattura_PA.Documento.ConvertiRegimeFiscale(myRegimeFiscale);

                    // Verifico se il tipo di questo doc è presente
                    if (myFornitore.REGIMEFS_TXC == myFormattoRegimeFiscalee)
                    {
                        trovato = true;
                        break;
                    }
                }

                // Se il tipo non è stato trovato alzo eccezione
                if (!trovato)
                {
                    theErrorMessage = new ErrorMessage("Il 'Regime Fiscale' del Fornitore non è compatibile con il periodo di emissione della fattura.", ErrorMessage.ErrorMessageTypes.LogicalViolation);
                    return false;
                }

                return true;

            }
            catch (Exception exc)
            {
                theErrorMessage = new ErrorMessage(exc);
                return (false);
            }
        }

        #endregion
        /// <summary>
        /// Runs GETAUTOFATTURAATTIVARIFERIMENT with this record's ID_RGD and no transaction. The
        /// value of column ID_______RGD is returned as text.
        /// </summary>
        public bool GetAutoFatturaAttivaRiferimento(out string theIdFatturaAttiva, out ErrorMessage theErrorMessage)
		{
			try
			{
				theIdFatturaAttiva = null;

				DataTable myQueryResultTable = null;
				GETAUTOFATTURAATTIVARIFERIMENT myQuery = new GETAUTOFATTURAATTIVARIFERIMENT();
				myQuery.INPUT_ID_FATTURA_PASSIVA.Value = ID_RGD;

				if (!SqlServerDriver.ReadCustomTable(myQuery, out myQueryResultTable, out theErrorMessage))
					throw (new ErrorMessageException(theErrorMessage));

				// A reference is returned only when exactly one matching row is found. Otherwise
				// the id stays null with success.
				if (myQueryResultTable.Rows.Count == 1)
					theIdFatturaAttiva = myQueryResultTable.Rows[0]["ID_______RGD"].ToString();

				//
				return (true);
			}
			catch (Exception myException)
			{
				theErrorMessage = new ErrorMessage(myException);
				theIdFatturaAttiva = null;
				return (false);
			}
		}

		/// <summary>
		/// Rebuilds the FPDR summary rows from the grouped FPRG lines within the caller's
		/// transaction. It does not touch the header totals, so AggiornaImportiDerivati has to run
		/// afterwards for the totals to reflect the new rows. Rounding is written as 0 on every
		/// rebuilt row.
		/// </summary>
		public bool AggiornaDatiRiepilogoDaRighe(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
		{
			try
			{
				// Cancello i riepiloghi esistenti
				FPDR myFatturaPassivaRiepilogo = new FPDR();
				// Existing summaries are deleted first, so running this again rebuilds them from
				// the lines without duplicating them.
				if (!myFatturaPassivaRiepilogo.Delete(theSqlTransaction, new BoundEntity.ParentReference(this, "IDFPAS___UID"), out theErrorMessage))
					throw (new ErrorMessageException(theErrorMessage));

				// Ottengo la lista dei gruppi di Imponibilità/Imposta (grandTotal sulle Aliquote)
				DataTable myDataTable = null;

				// GETGROUPINGRIGHEBYIVA returns grouped rows carrying RATEOIVA_ALI, NATURA and the
				// net and VAT totals, and each row becomes one FPDR.
				GETGROUPINGRIGHEBYIVA myQuery = new GETGROUPINGRIGHEBYIVA();
				myQuery.INPUT_ID_FATTURA_PASSIVA.Value = this.ID_RGD;

				if (!SqlServerDriver.ReadCustomTable(myQuery, theSqlTransaction, out myDataTable, out theErrorMessage))
					throw (new ErrorMessageException(theErrorMessage));

				// Leggo le Righe della FPAS (se ce ne sono)
				foreach (DataRow myDataRow in myDataTable.Rows)
				{
					// Convert.ToDecimal throws on DBNull, so the query must return a rate and both
					// totals on every row. Only NATURA may be null.
					decimal imposta = Convert.ToDecimal(myDataRow["RATEOIVA_ALI"]);

					string natura;
					if (myDataRow["NATURA"] == DBNull.Value)
						natura = null;
					else
						natura = myDataRow["NATURA"].ToString();

					decimal imponibile = Convert.ToDecimal(myDataRow["RIGHE_IMPORTO_NETTO_TOTALE"]);

					decimal importoIva = Convert.ToDecimal(myDataRow["RIGHE_IMPORTO_IMPOSTA_TOTALE"]);

					// Aggiungo il gruppo come riepilogo
					myFatturaPassivaRiepilogo = new FPDR();
					// A cleared ID_RGD and the parent id set up a new child record of this
					// invoice.
					myFatturaPassivaRiepilogo.ID_RGD = null;
					myFatturaPassivaRiepilogo.IDFPAS_UID = ID_RGD;

					// ESIGIVA_TXC
					if (imposta != 0)
					{
						// A nonzero rate gets VAT payability "I" and no nature. A zero rate keeps
						// the nature from the grouping.
						myFatturaPassivaRiepilogo.ESIGIVA_TXC = "I";
						// For example, a group at rate 22 with net 100 and VAT 22 becomes ESIGIVA
						// "I", rate 22, IMPONIB 100 and IMPOSTA 22. A group at rate 0 with nature
						// X keeps nature X and a null ESIGIVA.
						myFatturaPassivaRiepilogo.NATURA_TXC = null;
						myFatturaPassivaRiepilogo.RIFNORMA_TXC = null;
					}
					else
					{
						myFatturaPassivaRiepilogo.ESIGIVA_TXC = null;
						myFatturaPassivaRiepilogo.NATURA_TXC = natura;
						myFatturaPassivaRiepilogo.RIFNORMA_TXC = null;
					}

					// Imponibile
					myFatturaPassivaRiepilogo.IMPONIB_IMP = imponibile; 
					
					// Aliquota
					myFatturaPassivaRiepilogo.IVA_ALI = imposta;
					
					// Imposta (Importo IVA)
					myFatturaPassivaRiepilogo.IMPOSTA_IMP = importoIva; 
					
					// Arrotondamento
					myFatturaPassivaRiepilogo.ARROTOND_IMP = 0;

					// Create signals success with 0, and any other value is treated as an error.
					if (myFatturaPassivaRiepilogo.Create(theSqlTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success)
						throw (new ErrorMessageException(theErrorMessage));
				}

				return (true);
			}
			catch (Exception myException)
			{
				theErrorMessage = new ErrorMessage(myException);
				return (false);
			}
		}

		/// <summary>
		/// Recomputes every derived header amount from the child records and saves the header with
		/// Update in the caller's transaction. FPRG gives the allocation remainders, FPDR the
		/// taxable, non-taxable and VAT amounts, FPCP the pension fund contributions, and FPRT the
		/// amounts to pay and the instalments. Each sum starts from zero, so calling the method
		/// twice gives the same result.
		/// </summary>
		public bool AggiornaImportiDerivati(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
		{
			try
			{
				// Ottengo le Righe e aggiorno testata
				DataTable myFatturaPassivaRigaDataTable = new DataTable();
				FPRG myFatturaPassivaRiga = new FPRG();

				if (!myFatturaPassivaRiga.Read(new BoundEntity.ParentReference(this, "FPASID___UID"), myFatturaPassivaRigaDataTable, theSqlTransaction, out theErrorMessage))
					throw (new ErrorMessageException(theErrorMessage));

				// The amounts still to allocate in the header are the sums over the lines.
				IMDAIMPU_IMP = 0;
				IMPUORDN_IMP = 0;
				// The line fields must already be current. AllineaDatiDaRighe refreshes them
				// before it calls this method.
				foreach (DataRow myRow in myFatturaPassivaRigaDataTable.Rows)
				{
					myFatturaPassivaRiga = new FPRG();
					myFatturaPassivaRiga.LoadFromDataRow(myRow);
					IMDAIMPU_IMP += myFatturaPassivaRiga.IMDAIMPU_IMP;
					IMPUORDN_IMP += myFatturaPassivaRiga.IMPUORDN_IMP;
				}

				// Ottengo i Riepiloghi e aggiorno testata
				DataTable myFatturaPassivaDatiRiepilogoDataTable = new DataTable();
				FPDR myFatturaPassivaDatiRiepilogo = new FPDR();

				// When the lines have changed, the FPDR rows need rebuilding with
				// AggiornaDatiRiepilogoDaRighe first, since only those rows feed the totals.
				if (!myFatturaPassivaDatiRiepilogo.Read(new BoundEntity.ParentReference(this, "IDFPAS___UID"), myFatturaPassivaDatiRiepilogoDataTable, theSqlTransaction, out theErrorMessage))
					throw (new ErrorMessageException(theErrorMessage));

				// Ottengo i Cassa Previdenziale e aggiorno testata
				DataTable myFatturaPassivaCasseDataTable = new DataTable();
				FPCP myFatturaPassivaCassa = new FPCP();

				if (!myFatturaPassivaCassa.Read(new BoundEntity.ParentReference(this, "IDFPAS___UID"), myFatturaPassivaCasseDataTable, theSqlTransaction, out theErrorMessage))
					throw (new ErrorMessageException(theErrorMessage));

				// The four header totals are reset together. IMPTOTAL_IMP is not summed in the
				// loop but built from the other three after it.
				IMPONIBI_IMP = 0;
				NONIMPON_IMP = 0;
				IVA_IMP = 0;
				IMPTOTAL_IMP = 0;
				foreach (DataRow myRow in myFatturaPassivaDatiRiepilogoDataTable.Rows)
				{
					myFatturaPassivaDatiRiepilogo = new FPDR();
					myFatturaPassivaDatiRiepilogo.LoadFromDataRow(myRow);

					// VAT is summed from every summary row, whatever its rate.
					IVA_IMP += myFatturaPassivaDatiRiepilogo.IMPOSTA_IMP;

					decimal myImpon;
					decimal myNonImp;

					myImpon = 0;
					myNonImp = 0;

					// ----------------------

					if (myFatturaPassivaDatiRiepilogo.IVA_ALI != 0)
					{
						// A summary group with a nonzero VAT rate counts as taxable and any other
						// group as non-taxable. The rounding is included in either case.
						myImpon = myFatturaPassivaDatiRiepilogo.IMPONIB_IMP + myFatturaPassivaDatiRiepilogo.ARROTOND_IMP;
					}
					else
					{
						myNonImp = myFatturaPassivaDatiRiepilogo.IMPONIB_IMP + myFatturaPassivaDatiRiepilogo.ARROTOND_IMP;
					}

					// For example, a row at rate 22 with IMPONIB 100 and rounding 0.01 adds 100.01
					// to IMPONIBI_IMP, and a row at rate 0 with 50 adds 50 to NONIMPON_IMP. With
					// VAT of 22 the total becomes 172.01.
					IMPONIBI_IMP += myImpon;
					NONIMPON_IMP += myNonImp;
				}

				decimal myCPC;
				myCPC = 0;
				// IMPCONTR_NMC of every FPCP row is added into myCPC.
				foreach (DataRow myRow in myFatturaPassivaCasseDataTable.Rows)
				{
					myFatturaPassivaCassa = new FPCP();
					myFatturaPassivaCassa.LoadFromDataRow(myRow);

					myCPC += myFatturaPassivaCassa.IMPCONTR_NMC;
				}

				// The total was zeroed above, so this line sets it to taxable plus non-taxable
				// plus VAT. The pension fund contribution is not included here; it only adds to
				// the amounts still to allocate.
				IMPTOTAL_IMP += IMPONIBI_IMP + NONIMPON_IMP + IVA_IMP;

				// Aggiungo la Cassa al da Imputare
				IMDAIMPU_IMP = IMDAIMPU_IMP + myCPC;
				// For example, line remainders of 80 and a contribution of 4 give an IMDAIMPU_IMP
				// of 84. IMPUORDN_IMP gets the same 4 added to its own line sum.
				IMPUORDN_IMP = IMPUORDN_IMP + myCPC;

				// Ottengo le RG e aggiorno testata

				DataTable myFatturaPassivaRitenutaDataTable = new DataTable();
				FPRT myFatturaPassivaRitenuta = new FPRT();

				if (!myFatturaPassivaRitenuta.Read(new BoundEntity.ParentReference(this, "FPASID___UID"), myFatturaPassivaRitenutaDataTable, theSqlTransaction, out theErrorMessage))
					throw (new ErrorMessageException(theErrorMessage));

				// IMDAPAGA_IMP is the plain sum of the FPRT amounts to pay.
				IMDAPAGA_IMP = 0;
				// The amount to split into instalments starts as the total less the withholding
				// amount, and each FPRT amount is then taken off. For example, a total of 1220
				// with a withholding of 200 and one instalment of 500 leaves 520.
				IMDARATZ_IMP = IMPTOTAL_IMP - DRTIMPOR_NMC;
				foreach (DataRow myRow in myFatturaPassivaRitenutaDataTable.Rows)
				{
					myFatturaPassivaRitenuta = new FPRT();
					myFatturaPassivaRitenuta.LoadFromDataRow(myRow);
					IMDAPAGA_IMP += myFatturaPassivaRitenuta.IMDAPAGA_IMP;

					IMDARATZ_IMP -= myFatturaPassivaRitenuta.IMPORTO_IMP;
				}

				// Saving goes through Update, not UpdateRaw. Any result other than Success turns
				// into a false return, with the fields already changed on this instance.
				if (Update(theSqlTransaction, out theErrorMessage) != BoundEntity.UpdateResult.Success)
					throw (new ErrorMessageException(theErrorMessage));

				return (true);
			}
			catch (Exception myException)
			{
				theErrorMessage = new ErrorMessage(myException);
				return (false);
			}
		}

		/// <summary>
		/// Splits invoice lines into two SortedLists without touching the database. Lines with no
		/// nature code are keyed by formatted rate and sum IMPONTOT_IMP, while the others are keyed
		/// by nature and sum NONIMTOT_IMP. For example, lines at rate 22 for 100 and 50 and a line
		/// with nature X for 30 give {"00022.00": 150} and {"X": 30}.
		/// </summary>
		public void GetSortesListTipoImponibilita(DataTable myDataTableRigheFattura, out SortedList mySortedListImponibile, out SortedList mySortedListNonImponibile)
		{
			mySortedListImponibile = new SortedList();
			mySortedListNonImponibile = new SortedList();

			// Lines are read in order of their line number.
			foreach (DataRow myDataRow in myDataTableRigheFattura.Select("", "NUMERO___ING"))
			{
				FPRG myValoreFatturaPassivaRiga = new FPRG();
				myValoreFatturaPassivaRiga.LoadFromDataRow(myDataRow);

				// Dev'essere imponibile	
				if (myValoreFatturaPassivaRiga.NATURALN_TXC == null)
				{
					// The formatted key uses the current culture's decimal separator. SortedList
					// compares the keys as strings, so the order follows that text.
					decimal myAliquotaIVA = myValoreFatturaPassivaRiga.RATEOIVA_ALI;
					// Rates are formatted with a fixed width so that the SortedList orders them by
					// value. For example, 4 becomes "00004.00" and 22 becomes "00022.00".
					string myGruppoCiclo = myAliquotaIVA.ToString("00000.00");
					if (!mySortedListImponibile.Contains(myGruppoCiclo))
					{
						mySortedListImponibile.Add(myGruppoCiclo, (decimal)0);
					}

					// The values are boxed decimals, so each update unboxes, adds and stores a new
					// boxed value under the same key.
					mySortedListImponibile[myGruppoCiclo] = (decimal)mySortedListImponibile[myGruppoCiclo] + myValoreFatturaPassivaRiga.IMPONTOT_IMP;
				}
				else
				{
					string myGruppoCiclo = myValoreFatturaPassivaRiga.NATURALN_TXC;

					if (!mySortedListNonImponibile.Contains(myGruppoCiclo))
					{
						mySortedListNonImponibile.Add(myGruppoCiclo, (decimal)0);
					}

					mySortedListNonImponibile[myGruppoCiclo] = (decimal)mySortedListNonImponibile[myGruppoCiclo] + myValoreFatturaPassivaRiga.NONIMTOT_IMP;
				}
			}
		}

		/// <summary>
		/// Returns display values for the supplier id chosen on screen, reading FORN and its CONT
		/// contact without a transaction. A null id returns true with every output null.
		/// </summary>
		public bool UIGetValoriFornitore(string theValue, out string theNome, out string theCodiceManuale, out string theCodiceAuto, out string thePartitaIva, out string theCodiceFiscale, out string theIndirizzo,
								out string theCitta, out string theSiglaProvincia, out string theCAP, out string theNazione, out ErrorMessage theErrorMessage)
		{
			try
			{
				//
				theErrorMessage = null;
				theNome = null;
				theCodiceManuale = null;
				theCodiceAuto = null;
				thePartitaIva = null;
				theCodiceFiscale = null;
				theIndirizzo = null;
				theCitta = null;
				theSiglaProvincia = null;
				theCAP = null;
				theNazione = null;

				//
				if (theValue != null)
				{
					FORN myFORN = new FORN();
					myFORN.ID_RGD = theValue;
					if (!myFORN.Read(out theErrorMessage))
						throw (new ErrorMessageException(theErrorMessage));

					CONT myCONT = new CONT();
					myCONT.ID_RGD = myFORN.IDCONTAT_UID;
					if (!myCONT.Read(out theErrorMessage))
						throw (new ErrorMessageException(theErrorMessage));

					// Contact type "A" uses the company name. Any other type, null included, joins
					// surname and first name with a space.
					if (myCONT.TIPO_TXC == "A")
						theNome = myCONT.AZNDNOME_DNM;
					else
						theNome = myCONT.PERSCOGN_COG + " " + myCONT.PERSNOME_NOM;

					// The automatic code is the FORNCDIN_ING number as text, so a supplier with
					// the default value shows "0".
					long myCodiceFornitore = myFORN.FORNCDIN_ING;

					string myIndirizzoPrincipale = null;
					string mySedeCittaPrincipale = null;
					string mySedeProvinciaPrincipale = null;
					string mySedeProvinciaPrincipaleSigla = null;
					string mySedeCapPrincipale = null;
					string mySedeStatoPrincipale = null;
					string mySedeStatoPrincipaleSigla = null;

					// GetIndirizzoPrincipale fills the main address parts in a fixed order:
					// address, city, province, province code, postal code, state name and state
					// code. This method returns the province code and the state name.
					if (!myCONT.GetIndirizzoPrincipale(null, out myIndirizzoPrincipale, out mySedeCittaPrincipale, out mySedeProvinciaPrincipale, out mySedeProvinciaPrincipaleSigla, out mySedeCapPrincipale, out mySedeStatoPrincipale, out mySedeStatoPrincipaleSigla, out theErrorMessage))
						throw (new ErrorMessageException(theErrorMessage));

					// Null values become empty strings here, so after a successful read a null
					// output comes only from a null id.
					theCodiceManuale = myFORN.FORNCODI_TXG != null ? myFORN.FORNCODI_TXG : "";
					theCodiceAuto = myCodiceFornitore.ToString();
					thePartitaIva = myCONT.IVAPART_IVA != null ? myCONT.IVAPART_IVA : "";
					theCodiceFiscale = myCONT.CODFISC_CFS != null ? myCONT.CODFISC_CFS : "";
					theIndirizzo = myIndirizzoPrincipale != null ? myIndirizzoPrincipale : "";
					theCitta = mySedeCittaPrincipale != null ? mySedeCittaPrincipale : "";
					theCAP = mySedeCapPrincipale != null ? mySedeCapPrincipale : "";
					theNazione = mySedeStatoPrincipale != null ? mySedeStatoPrincipale : "";
					theSiglaProvincia = mySedeProvinciaPrincipaleSigla != null ? mySedeProvinciaPrincipaleSigla : "";
				}

				//
				return (true);
			}
			catch (Exception myException)
			{
				//
				theErrorMessage = new ErrorMessage(myException);
				theNome = null;
				theCodiceManuale = null;
				theCodiceAuto = null;
				thePartitaIva = null;
				theCodiceFiscale = null;
				theIndirizzo = null;
				theCitta = null;
				theSiglaProvincia = null;
				theCAP = null;
				theNazione = null;
				return (false);
			}
		}

		/// <summary>
		/// Refreshes the two allocation remainders on each FPRG line and then recomputes the
		/// header. Every line is saved with UpdateRaw inside the caller's transaction before
		/// AggiornaImportiDerivati reads the lines back, so the header sums use the new values.
		/// </summary>
		public bool AllineaDatiDaRighe(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
		{
			try
			{
				//
				// Ottengo le RG
				//
				DataTable myFatturaPassivaRigaDataTable = new DataTable();
				FPRG myFatturaPassivaRiga = new FPRG();

				if (!myFatturaPassivaRiga.Read(new BoundEntity.ParentReference(this, "FPASID___UID"), myFatturaPassivaRigaDataTable, theSqlTransaction, out theErrorMessage))
					throw (new ErrorMessageException(theErrorMessage));

				foreach (DataRow myRow in myFatturaPassivaRigaDataTable.Rows)
				{
					myFatturaPassivaRiga = new FPRG();
					myFatturaPassivaRiga.LoadFromDataRow(myRow);

					//
					FPIM myFatturaPassivaImputazione = new FPIM();
					DataTable myFatturaPassivaImputazioneDaTable = new DataTable();

					// FPIM allocations are found through column FPRGID___UID, while the FPIO order
					// allocations below use IDFPRG___UID.
					if (!myFatturaPassivaImputazione.Read(new BoundEntity.ParentReference(myFatturaPassivaRiga, "FPRGID___UID"), myFatturaPassivaImputazioneDaTable, theSqlTransaction, out theErrorMessage))
						throw (new ErrorMessageException(theErrorMessage));

					// What a line still has to allocate to cost items is net price times quantity
					// plus the line VAT, less what is already allocated. For example, 10.00 x 3 +
					// 6.60 with 20.00 already allocated leaves 16.60.
					myFatturaPassivaRiga.IMDAIMPU_IMP = (myFatturaPassivaRiga.IMPUNNET_NMC * myFatturaPassivaRiga.QUANTITA_NMC) + myFatturaPassivaRiga.IVATOTAL_IMP;

					foreach (DataRow myRow1 in myFatturaPassivaImputazioneDaTable.Rows)
					{
						myFatturaPassivaImputazione = new FPIM();
						myFatturaPassivaImputazione.LoadFromDataRow(myRow1);
						myFatturaPassivaRiga.IMDAIMPU_IMP -= myFatturaPassivaImputazione.IMPTOTAL_IMP;
					}

					//
					FPIO myFatturaPassivaImputazioneOrdine = new FPIO();
					DataTable myFatturaPassivaImputazioneOrdineDaTable = new DataTable();

					if (!myFatturaPassivaImputazioneOrdine.Read(new BoundEntity.ParentReference(myFatturaPassivaRiga, "IDFPRG___UID"), myFatturaPassivaImputazioneOrdineDaTable, theSqlTransaction, out theErrorMessage))
						throw (new ErrorMessageException(theErrorMessage));

					// Allocation to purchase orders uses the net amount only, without VAT, unlike
					// the cost-item amount above.
					myFatturaPassivaRiga.IMPUORDN_IMP = (myFatturaPassivaRiga.IMPUNNET_NMC * myFatturaPassivaRiga.QUANTITA_NMC);

					// For example, net price 10.00 and quantity 3 with order allocations of 12 and
					// 8 leave an IMPUORDN_IMP of 10.
					foreach (DataRow myRow1 in myFatturaPassivaImputazioneOrdineDaTable.Rows)
					{
						myFatturaPassivaImputazioneOrdine = new FPIO();
						myFatturaPassivaImputazioneOrdine.LoadFromDataRow(myRow1);
						myFatturaPassivaRiga.IMPUORDN_IMP -= myFatturaPassivaImputazioneOrdine.IMPORTO_IMP;
					}

					// ----------------------

					if (myFatturaPassivaRiga.UpdateRaw(theSqlTransaction, out theErrorMessage) != BoundEntity.UpdateResult.Success)
						throw (new ErrorMessageException(theErrorMessage));
				}

				// Poi chiamo
				if (!this.AggiornaImportiDerivati(theSqlTransaction, out theErrorMessage))
					throw (new ErrorMessageException(theErrorMessage));

				return (true);

			}
			catch (Exception myException)
			{
				theErrorMessage = new ErrorMessage(myException);
				return (false);
			}
		}

		/// <summary>
		/// Copies supplier data from the FORN record and its CONT contact onto the FORN fields of
		/// this invoice without saving. OnBeforeCreate and OnBeforeUpdate call it so that the
		/// copied values are on the instance when those hooks return.
		/// </summary>
		public bool ImportaDatiCedentePrestatore(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
		{
			try
			{
				theErrorMessage = null;

				// Without a supplier nothing is copied.
				if (FORNID_UID != null)
				{
					//
					// Ottengo dati fornitore
					//
					FORN myFornitore = new FORN();
					myFornitore.ID_RGD = FORNID_UID;
					if (!myFornitore.Read(theSqlTransaction, out theErrorMessage))
						throw (new ErrorMessageException(theErrorMessage));

					CONT myCont = new CONT();
					myCont.ID_RGD = myFornitore.IDCONTAT_UID;
					if (!myCont.Read(theSqlTransaction, out theErrorMessage))
						throw (new ErrorMessageException(theErrorMessage));

					string myEmail = null;
					string myEmail2 = null;
					string myEmail3 = null;
					string myEmailPec = null;
					// GetContattiEmailPrincipali fills four addresses, and FORNMAIL_EML takes the
					// first of them.
					if (!myCont.GetContattiEmailPrincipali(theSqlTransaction, out myEmail, out myEmail2, out myEmail3, out myEmailPec, out theErrorMessage))
						throw (new ErrorMessageException(theErrorMessage));
					
					string myIndirizzoPrincipale;
					string mySedeCittaPrincipale;
					string mySedeProvinciaPrincipale = null;
					string mySedeProvinciaPrincipaleSigla;
					string mySedeCapPrincipale;
					string mySedeRegionePrincipale;
					string mySedeNazionePrincipale;
	
					// This is the same GetIndirizzoPrincipale call as in UIGetValoriFornitore.
					// Here the country fields take the contact's IDPAESE_TXC rather than the
					// address outputs.
					if (!myCont.GetIndirizzoPrincipale(null, out myIndirizzoPrincipale, out mySedeCittaPrincipale, out mySedeProvinciaPrincipale, out mySedeProvinciaPrincipaleSigla, out mySedeCapPrincipale, out mySedeRegionePrincipale, out mySedeNazionePrincipale, out theErrorMessage))
						throw (new ErrorMessageException(theErrorMessage));

					string myNomeSoggetto = null;
					if (myCont.TIPO_TXC == "A")
						myNomeSoggetto = myCont.AZNDNOME_DNM;
					else
						myNomeSoggetto = myCont.PERSCOGN_COG + " " + myCont.PERSNOME_NOM;

					// These fields overwrite whatever the invoice held with the current supplier
					// record.
					FORNCODI_TXG = myFornitore.FORNCODI_TXG;
					// The fiscal regime is copied from FORN, so on a manual invoice this field
					// holds the value that VerificaRegimiFiscaliImplementati reads.
					FORNREGF_TXC = myFornitore.REGIMEFS_TXC;
					// FORNIDPS_TXC and FORNNAZI_NZE both receive the contact's IDPAESE_TXC, and
					// FORNPROV_TXC gets the province code, which fits its two-character rule.
					FORNIDPS_TXC = myCont.IDPAESE_TXC;
					FORNPIVA_IVA = myCont.IVAPART_IVA;
					FORNCFIS_CFS = myCont.CODFISC_CFS;
					FORNNOME_TXG = myNomeSoggetto;
					FORNINDI_IND = myIndirizzoPrincipale;
					FORNCITT_CIT = mySedeCittaPrincipale;
					FORNPROV_TXC = mySedeProvinciaPrincipaleSigla;
					FORNCAP_CAP = mySedeCapPrincipale;
					FORNNAZI_NZE = myCont.IDPAESE_TXC;
					FORNMAIL_EML = myEmail;
					FORNTELE_TEL = myCont.TELEF1_TEL;
					FORNTFAX_FAX = myCont.FAX1_FAX;
				}

				//
				return (true);
			}
			catch (Exception myException)
			{
				theErrorMessage = new ErrorMessage(myException);
				return (false);
			}
		}

		/// <summary>
		/// Fills the customer fields from the row returned by INTESTAZIONEFISCALEATTIVA, in the
		/// caller's transaction. Zero rows or more than one row leave every field as it is and
		/// still return true.
		/// </summary>
		public bool ImportaDatiCessionarioCommittente(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
		{
			try
			{
				//
				// Ottengo le intestazioni fiscali attive
				DataTable myDataTableIntestazioneFiscale;

				if (!SqlServerDriver.ReadCustomTable(new INTESTAZIONEFISCALEATTIVA(), theSqlTransaction, out myDataTableIntestazioneFiscale, out theErrorMessage))
					throw (new ErrorMessageException(theErrorMessage));

				//
				if (myDataTableIntestazioneFiscale.Rows.Count == 1)
				{
					INFS myValoreIntestazioneFiscale = new INFS();
					myValoreIntestazioneFiscale.ID_RGD = myDataTableIntestazioneFiscale.Rows[0]["ID_______RGD"].ToString();
					if (!myValoreIntestazioneFiscale.Read(theSqlTransaction, out theErrorMessage))
						throw (new ErrorMessageException(theErrorMessage));

					//
					PRVN myValoreProvincia = new PRVN();
					// The province record is read by SEDEPROV_UID so that CLIEPROV_TXC gets its
					// SIGLA_TXC code rather than an id.
					myValoreProvincia.ID_RGD = myValoreIntestazioneFiscale.SEDEPROV_UID;
					if (!myValoreProvincia.Read(theSqlTransaction, out theErrorMessage))
						throw (new ErrorMessageException(theErrorMessage));

					//
					string myNomeSoggetto = null;
					// The heading's company name is used when present. Otherwise surname and first
					// name are joined.
					if (myValoreIntestazioneFiscale.DENOMSOC_DNM != null)
						myNomeSoggetto = myValoreIntestazioneFiscale.DENOMSOC_DNM;
					else
						myNomeSoggetto = myValoreIntestazioneFiscale.PFCOGNOM_COG + " " + myValoreIntestazioneFiscale.PFNOME_NOM;

					// Only empty fields are filled, so values imported from XML or entered by hand
					// are kept.
					if( this.CLIENOME_TXG is null )
                        this.CLIENOME_TXG = myNomeSoggetto;
					// For example, a record whose CLIEPIVA_IVA was typed in keeps it, while a null
					// CLIECAP_CAP is filled from SEDCAP_CAP. An empty string is not null, so it is
					// kept rather than filled.
					if( this.CLIEIDPS_TXC is null )
						this.CLIEIDPS_TXC = myValoreIntestazioneFiscale.IDPAESE_TXC;
					if( this.CLIECFIS_CFS is null )
						this.CLIECFIS_CFS = myValoreIntestazioneFiscale.IDCODFIS_CFS;
					if( this.CLIEPIVA_IVA is null )
						this.CLIEPIVA_IVA = myValoreIntestazioneFiscale.IDFISIVA_IVA;
					if( this.CLIECDES_TXC is null )
						this.CLIECDES_TXC = myValoreIntestazioneFiscale.PACODDES_TXC;
					if( this.CLIEPEC_EML is null )
						this.CLIEPEC_EML = myValoreIntestazioneFiscale.PAPECDES_EML;
					if( this.CLIEINDI_IND is null )
						this.CLIEINDI_IND = myValoreIntestazioneFiscale.SEDINDIR_IND;
					if( this.CLIECITT_CIT is null )
						this.CLIECITT_CIT = myValoreIntestazioneFiscale.SEDCOMUN_CIT;
					if( this.CLIEPROV_TXC is null )
						this.CLIEPROV_TXC = myValoreProvincia.SIGLA_TXC;
					if( this.CLIECAP_CAP is null )
						this.CLIECAP_CAP = myValoreIntestazioneFiscale.SEDCAP_CAP;
					// CLIENAZI_TXC and CLIEIDPS_TXC both come from the heading's IDPAESE_TXC.
					if( this.CLIENAZI_TXC is null )
						this.CLIENAZI_TXC = myValoreIntestazioneFiscale.IDPAESE_TXC;
				}

				//
				return (true);
			}
			catch (Exception myException)
			{
				theErrorMessage = new ErrorMessage(myException);
				return (false);
			}
		}

		/// <summary>
		/// Renders the invoice report to PDF and stores the bytes as a FILE named after the
		/// supplier, the date and the number. It then links the file through an FPTR record and
		/// saves DOCFILID_FLG. The record must already exist, because every report query is keyed
		/// by ID_RGD.
		/// </summary>
		public bool PubblicaFatturaPdf(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
		{
			try
			{
				//
				theErrorMessage = null;

				if (RequireCreate())
				{
					// This message carries no LogicalViolation type, unlike the other rule
					// messages in this class.
					theErrorMessage = new ErrorMessage("Attenzione! Salvare la Fattura prima di poter pubblicare il Documento.");
					return (false);
				}

				// When no transaction is passed in, this method opens its own, then commits or
				// rolls it back. A transaction passed in is left for the caller to close.
				SqlTransaction myTransaction = theSqlTransaction;
				if (theSqlTransaction == null)
					myTransaction = SqlServerDriver.GetTransaction();
				try
				{
					//
					// Carico i dati da visualizzare nel report
					//
					DataTable myDataTableCedPres;
					DataTable myDataTableCesCom;
					DataTable myDataTableTerzoIntermediario;

					DataTable myDataTableDatiGenerali;
					DataTable myDataTableRighe;
					DataTable myDataTableDatiRiepilogo;
					DataTable myDataTableRate;
					DataTable myDataTableOrdiniAssociati;
					DataTable myDataTableCassaPrevidenziale;

					// The nine report queries all take this record's id and feed the data sources
					// below, and some of them also decide which sections are hidden.
					if (!SqlServerDriver.ReadCustomTable(new REPORT_FATTURA_PASSIVA_CEDPRES() { INPUT_ID_FATTURA_PASSIVA = { Value = this.ID_RGD } }, myTransaction, out myDataTableCedPres, out theErrorMessage))
						throw (new ErrorMessageException(theErrorMessage));

					if (!SqlServerDriver.ReadCustomTable(new REPORT_FATTURA_PASSIVA_CESSCOM() { INPUT_ID_FATTURA_PASSIVA = { Value = this.ID_RGD } }, myTransaction, out myDataTableCesCom, out theErrorMessage))
						throw (new ErrorMessageException(theErrorMessage));

					if (!SqlServerDriver.ReadCustomTable(new REPORT_FATTURA_PASSIVA_TERZOIN() { INPUT_ID_FATTURA_PASSIVA = { Value = this.ID_RGD } }, myTransaction, out myDataTableTerzoIntermediario, out theErrorMessage))
						throw (new ErrorMessageException(theErrorMessage));

					// Each of these flags hides a report section unless its data table has
					// content.
					bool myEscludiTerzoIntermediario = true;
					if (myDataTableTerzoIntermediario.Rows.Count == 1)
					{
						// The intermediary section appears only when the query returns exactly one
						// row with a non-null DENOMINAZIONE.
						if (myDataTableTerzoIntermediario.Rows[0]["DENOMINAZIONE"] != DBNull.Value)
						{
							myEscludiTerzoIntermediario = false;
						}
					}
					if (!SqlServerDriver.ReadCustomTable(new REPORT_FATTURA_PASSIVA_DATIGEN() { INPUT_ID_FATTURA_PASSIVA = { Value = this.ID_RGD } }, myTransaction, out myDataTableDatiGenerali, out theErrorMessage))
						throw (new ErrorMessageException(theErrorMessage));

					bool myEscludiRitenuteAcconto = true;
					if (myDataTableDatiGenerali.Rows.Count == 1)
					{
						// Withholding data are shown when the single general-data row has a
						// RITENUTA_TIPO value.
						if (myDataTableDatiGenerali.Rows[0]["RITENUTA_TIPO"] != DBNull.Value)
						{
							myEscludiRitenuteAcconto = false;
						}
					}

					// Cassa
					if (!SqlServerDriver.ReadCustomTable(new REPORT_FATTURA_PASS_CASSA_PREV() { INPUT_ID_FATTURA_PASSIVA = { Value = this.ID_RGD } }, myTransaction, out myDataTableCassaPrevidenziale, out theErrorMessage))
						throw (new ErrorMessageException(theErrorMessage));
					bool myEscludiCassaPrevidenziale = true;
					if (myDataTableCassaPrevidenziale.Rows.Count > 0)
					{
						myEscludiCassaPrevidenziale = false;
					}

					bool myEscludiDatiProtocollo = true;
					if (myDataTableDatiGenerali.Rows.Count == 1)
					{
						// The protocol section is shown when there is a receipt date or a protocol
						// number other than "0".
						if (myDataTableDatiGenerali.Rows[0]["DOCUMENTO_DATARICEZIONE"] != DBNull.Value || myDataTableDatiGenerali.Rows[0]["DOCUMENTO_NUMEROPROTOCOLLO"].ToString() != "0")
						{
							myEscludiDatiProtocollo = false;
						}
					}

					if (!SqlServerDriver.ReadCustomTable(new REPORT_FATTURA_PASSIVA_RIGHE() { INPUT_ID_FATTURA_PASSIVA = { Value = this.ID_RGD } }, myTransaction, out myDataTableRighe, out theErrorMessage))
						throw (new ErrorMessageException(theErrorMessage));

					if (!SqlServerDriver.ReadCustomTable(new REPORT_FATTURA_PASSIVA_DATIRIE() { INPUT_ID_FATTURA_PASSIVA = { Value = this.ID_RGD } }, myTransaction, out myDataTableDatiRiepilogo, out theErrorMessage))
						throw (new ErrorMessageException(theErrorMessage));

					if (!SqlServerDriver.ReadCustomTable(new REPORT_FATTURA_PASSIVA_RATE() { INPUT_ID_FATTURA_PASSIVA = { Value = this.ID_RGD } }, myTransaction, out myDataTableRate, out theErrorMessage))
						throw (new ErrorMessageException(theErrorMessage));

					if (!SqlServerDriver.ReadCustomTable(new REPORT_FATTURA_PASSIVA_ORDASS() { INPUT_ID_FATTURA_PASSIVA = { Value = this.ID_RGD } }, myTransaction, out myDataTableOrdiniAssociati, out theErrorMessage))
						throw (new ErrorMessageException(theErrorMessage));

					// Whether the orders section shows is decided from the FPPG children read
					// directly, not from the ORDASS report rows.
					DataTable myDataTableOrdiniAssociatiTest = new DataTable();
					FPPG myOrdiniTest = new FPPG();
					if (!myOrdiniTest.Read(new BoundEntity.ParentReference(this, "IDFPAS___UID"), myDataTableOrdiniAssociatiTest, myTransaction, out theErrorMessage))
						throw (new ErrorMessageException(theErrorMessage));

					bool myEscludiOrdiniAssociati = true;
					if (myDataTableOrdiniAssociatiTest.Rows.Count > 0)
						myEscludiOrdiniAssociati = false;

					//
					// Creo il report
					//
					List<ReportDataSource> myElenco = new List<ReportDataSource>();
					// Each ReportDataSource name has to match a dataset name in the report
					// definition, or the viewer cannot bind that data.
					myElenco.Add(new ReportDataSource("FATTURA_PASSIVA_CEDENTEPRESTATORE", myDataTableCedPres));
					myElenco.Add(new ReportDataSource("FATTURA_PASSIVA_CESSIONARIOCOMMITTENTE", myDataTableCesCom));
					myElenco.Add(new ReportDataSource("FATTURA_PASSIVA_TERZOINTERMEDIARIO", myDataTableTerzoIntermediario));
					myElenco.Add(new ReportDataSource("FATTURA_PASSIVA_DATIGENERALI", myDataTableDatiGenerali));
					myElenco.Add(new ReportDataSource("FATTURA_PASSIVA_RIGHE", myDataTableRighe));
					myElenco.Add(new ReportDataSource("FATTURA_PASSIVA_DATI_RIEPILOGO", myDataTableDatiRiepilogo));
					myElenco.Add(new ReportDataSource("FATTURA_PASSIVA_RATE", myDataTableRate));
					myElenco.Add(new ReportDataSource("FATTURA_PASSIVA_ORDINIASSOCIATI", myDataTableOrdiniAssociati));
					myElenco.Add(new ReportDataSource("FATTURA_PASSIVA_CASSA_PREVIDENZIALE", myDataTableCassaPrevidenziale));

					// USO STREAM EST. PER INSERIRE MANUALE O A CODICE RDLC
					string myReportCode = "CNT_FATTURA_PASSIVA";
					// The report definition is fetched by its code from ReportsManager as a
					// stream.
					Stream myReportStream = null;
					if (!ReportsManager.GetReportStream(myReportCode, out myReportStream, out theErrorMessage))
						throw (new ErrorMessageException(theErrorMessage));

					ReportViewer MyReportViewer = null;
					List<ReportParameter> ListaParametri = new List<ReportParameter>();
					// Parameters are passed as the strings "true" and "false". All five exclusion
					// flags start true and are cleared only by the checks above.
					ListaParametri.Add(new ReportParameter("ESCLUDI_TERZOINTERMEDIARIO", myEscludiTerzoIntermediario ? "true" : "false")); // Valore true o false
					ListaParametri.Add(new ReportParameter("ESCLUDI_ORDINIASSOCIATI", myEscludiOrdiniAssociati ? "true" : "false")); // Valore true o false
					ListaParametri.Add(new ReportParameter("ESCLUDI_RITENUTAACCONTO", myEscludiRitenuteAcconto ? "true" : "false")); // Valore true o false
					ListaParametri.Add(new ReportParameter("ESCLUDI_CASSAPREVIDENZIALE", myEscludiCassaPrevidenziale ? "true" : "false")); // Valore true o false
					ListaParametri.Add(new ReportParameter("ESCLUDI_DATIPROTOCOLLO", myEscludiDatiProtocollo ? "true" : "false")); // Valore true o false
					if (!ReportsManager.PrepareReportViewer(myReportStream, ListaParametri, myElenco, ref MyReportViewer, out theErrorMessage))
						throw (new ErrorMessageException(theErrorMessage));

					byte[] myDocument = null;
					// ReportsManager renders the prepared viewer to PDF bytes, which become the
					// FILE content.
					if (!ReportsManager.GetDocumentFromReportViewer(ReportsManager.RenderTypes.PDF, MyReportViewer, out myDocument, out theErrorMessage))
						throw (new ErrorMessageException(theErrorMessage));
					
					//
					// Genero file PDF
					//
					FILE myValoreFile = new FILE();

					string nomeFile = Utility.NormalizeFileName(this.FORNNOME_TXG);
					nomeFile = nomeFile.Replace(" ", "_");
					// The supplier part of the file name always has exactly 20 characters, either
					// cut or padded with '_'. For example, "Alfa Beta" becomes
					// "ALFA_BETA___________" before the date and number are added.
					nomeFile = (nomeFile.Length > 20) ? nomeFile.Substring(0, 20) : nomeFile.PadRight(20, '_');
                    // For example, number "12 A" makes the full name "ALFA_BETA___________", then
                    // "_", the date as yyyyMMdd and "_12_A", all upper-cased. ".pdf" is appended
                    // after ToUpper, so the extension stays lower case.
                    nomeFile = nomeFile + "_" + this.DATA_DTC.Value.ToString("yyyyMMdd");
                    nomeFile = nomeFile + "_" + Utility.NormalizeFileName(this.NUMERO_TXG).Replace(" ", "_");
					nomeFile = nomeFile.ToUpper();
					nomeFile += ".pdf";

					// FILE.Create is called with the bytes, the file name and the invoice date but
					// without the transaction. Its id is then handed to FPTR.Prepare.
					if (!myValoreFile.Create(myDocument, nomeFile, (DateTime)this.DATA_DTC, out theErrorMessage))
						throw (new ErrorMessageException(theErrorMessage));

					//
					// Creo e associo FPTR
					//
					FPTR myValoreFatturaPassivaTesRif = null;
					// FPTR.Prepare builds the link for this record's DOCFILID_FLG field from the
					// new file id, within the same transaction.
					if (!FPTR.Prepare(myTransaction, this, "DOCFILID_FLG", myValoreFile.ID_RGD, out myValoreFatturaPassivaTesRif, out theErrorMessage))
						throw (new ErrorMessageException(theErrorMessage));

					// The new FPTR is linked and saved, so later state changes will not publish
					// the PDF again.
					this.DOCFILID_FLG = myValoreFatturaPassivaTesRif.ID_RGD;
					if (this.Update(myTransaction, out theErrorMessage) != BoundEntity.UpdateResult.Success)
						throw (new ErrorMessageException(theErrorMessage));

					//
					//
					if (theSqlTransaction == null)
						SqlServerDriver.CommitTransaction(myTransaction);
				}
				catch (Exception)
				{
					// After a failure, a transaction passed in is left for the caller, while one
					// opened here is rolled back. The error then reaches the outer catch and
					// becomes the false return.
					if (theSqlTransaction == null)
						SqlServerDriver.RollbackTransaction(myTransaction);
					throw (new ErrorMessageException(theErrorMessage));
				}
				//
				//
				return (true);
			}
			catch (Exception myException)
			{
				theErrorMessage = new ErrorMessage(myException);
				return (false);
			}
		}

		/// <summary>
		/// Loads an uploaded .p7m or .xml file into an XmlDocument, confirms with IsInvoiceDocument
		/// that it is an invoice and passes it to StaticImportaFatturaDaFileXml. The two flags
		/// start false so they have defined values even on an early failure.
		/// </summary>
		public bool ImportaFatturaDaFileXmlP7m(SqlTransaction theSqlTransaction, string theFileName, byte[] theFileData, bool theQuietImport, out bool theDuplicata, out bool theScartata, out ErrorMessage theErrorMessage)
		{
			theDuplicata = false;
			theScartata = false;

			try
			{
				// Leggo in XmlDocument e valido il file ( 2 possibilità: o XML o P7M )
				XmlDocument myXmlFattura = new XmlDocument();
				string myNomeDocumento = null;
				byte[] myFileFirmato = null;
				// A .p7m file is unwrapped, and the file name without ".p7m" becomes the document
				// name.
				if (theFileName.Substring(theFileName.Length - 4).ToLower() == ".p7m")
				{
					// The extension test reads the last four characters, ignoring case. A name
					// shorter than four characters makes Substring throw, which ends in a false
					// return.
					myFileFirmato = theFileData;
					MemoryStream myTemporaryStreamForXmlDocument = new MemoryStream(FILE.EstraiFileDaP7M(myFileFirmato));
					myXmlFattura.Load(myTemporaryStreamForXmlDocument);
					// For example, "invoice.xml.p7m" gives the document name "invoice.xml", which
					// then passes the "xml" suffix check in StaticImportaFatturaDaFileXml. The
					// signed bytes are kept for the import.
					myNomeDocumento = theFileName.Remove(theFileName.Length - 4);
				}
				else
				{
					if (theFileName.Substring(theFileName.Length - 4).ToLower() == ".xml")
					{
						// A plain XML file has no signed copy, so null is passed on as the P7M
						// bytes.
						myNomeDocumento = theFileName;
						using (MemoryStream myTemporaryStreamForXmlDocument = new MemoryStream(theFileData))
						{
							myXmlFattura.Load(myTemporaryStreamForXmlDocument);
						}
					}
				}

				//
				// VERIFICO SE DOC ELETTRONICO E' FATTURA
				//
				//
				if (Taldaro.SDK.Core.Fattura_PA.Documento.IsInvoiceDocument(myXmlFattura))
				{
					//
					if (!StaticImportaFatturaDaFileXml(theSqlTransaction, myNomeDocumento, myXmlFattura, myFileFirmato, theQuietImport, out theDuplicata, out theScartata, out theErrorMessage))
						throw (new ErrorMessageException(theErrorMessage));
				}
				else
				{
					// A file that loads but is not an invoice returns false with a
					// LogicalViolation message that names the document.
					theErrorMessage = new ErrorMessage("Impossibile importare la fattura! Il File selezionato (" + myNomeDocumento + ") non è compatibile con il modello di Fattura Elettronica.", ErrorMessage.ErrorMessageTypes.LogicalViolation);
					return (false);
				}

				//
				//
				return (true);
			}
			catch (Exception myException)
			{
				theErrorMessage = new ErrorMessage(myException);
				return (false);
			}

		}

		/// <summary>
		/// Entry point for an invoice already loaded as XML. It checks the name, asks the library
		/// for standard, version and type, then delegates to FPAS_V_1_2 or FPAS_V_1_2_1. The
		/// duplicate and rejection flags come back from the chosen handler.
		/// </summary>
		public static bool StaticImportaFatturaDaFileXml(SqlTransaction theSqlTransaction, string theXmlFileName, XmlDocument theXmlDocument, byte[] theFileP7m, bool theQuietImport, out bool theDuplicata, out bool theScartata, out ErrorMessage theErrorMessage)
		{
			theDuplicata = false;
			try
			{
				//
				theErrorMessage = null;

				//
				string myErrorMessage;

				//
				//  1 _ CONTROLLO FILE SEA il file deve essere in formato XML
				//
				if (theXmlFileName.Substring(theXmlFileName.Length - 3).ToLower() != "xml")
				{
					// Only the last three characters are compared, ignoring case, so "fattura.XML"
					// passes and a name ending in "p7m" fails here.
					theErrorMessage = new ErrorMessage("Attenzione! Per poter procedere occorre selezionare un file di tipo XML", ErrorMessage.ErrorMessageTypes.LogicalViolation);
					theScartata = false;
					return (false);
				}

				//
				// 2 INSTANZIO LA FATTURA, VALIDO ED OTTENGO LE INFO
				//
				Taldaro.SDK.Core.Fattura_PA.Documento myDocumento = new Taldaro.SDK.Core.Fattura_PA.Documento(); // Baseremo tutto su documento

				// Version and type start at the enum's zero value and the standard at V_1_2, and
				// GetInfo overwrites all three before they are used.
				Taldaro.SDK.Core.Fattura_PA.Documento.Versione myVersioneDocumento = 0;
				Taldaro.SDK.Core.Fattura_PA.Documento.Tipo myTipoDocumento = 0;
				Taldaro.SDK.Core.Fattura_PA.Documento.Standard myStandardDocumento = Taldaro.SDK.Core.Fattura_PA.Documento.Standard.V_1_2;

				// Effettuo la validazione del documento in questione
				if (!(myDocumento.GetInfo(theXmlDocument, out myStandardDocumento, out myVersioneDocumento, out myTipoDocumento, out myErrorMessage)))
					throw (new Exception("Funzione 'Documento.GetInfo': " + myErrorMessage));


				//
				// 3 INSTANZIO LA FATTURA IN BASE ALLA VERSIONE E LA VALIDO
				//

				switch (myStandardDocumento)
				{
					// STANDARD 1.2
					case Taldaro.SDK.Core.Fattura_PA.Documento.Standard.V_1_2:
						theScartata = false;
						// The 1.2 handler takes no quiet flag and reports no rejection, so
						// theScartata is set to false before the call.
						return FPAS_V_1_2.StaticImportaFatturaDaFileXml(theSqlTransaction, myVersioneDocumento, myTipoDocumento, theXmlDocument, theXmlFileName, theFileP7m, out theDuplicata, out theErrorMessage);
					// STANDARD 1.2.1
					case Taldaro.SDK.Core.Fattura_PA.Documento.Standard.V_1_2_1:
						// Only the 1.2.1 handler receives theQuietImport, and it sets theScartata
						// itself.
						return FPAS_V_1_2_1.StaticImportaFatturaDaFileXml(theSqlTransaction, myVersioneDocumento, myTipoDocumento, theXmlDocument, theXmlFileName, theFileP7m, theQuietImport, out theDuplicata, out theScartata, out theErrorMessage);
					// STANDARD NON RICONOSCIUTO
					case Taldaro.SDK.Core.Fattura_PA.Documento.Standard.NonRiconosciuto:
					// An unrecognised or unlisted standard returns success without importing
					// anything.
					default:
						theScartata = false;
						theQuietImport = false;
						theErrorMessage = null;
						return (true);
				}
			}
			catch (Exception myException)
			{
				theErrorMessage = new ErrorMessage(myException);
				theScartata = false;
				return (false);
			}
		}


		// ==============================================================
		// Controlla se ci sono ancora importi da associare agli ordini
		// ==============================================================
		public bool GetImportiDiControllo(SqlTransaction theSqlTransaction,
								out decimal theImportoDaAssociareOrdini,
								out decimal theImportoAssociatoOrdini,
								out ErrorMessage theErrorMessage)
		{
			// Reports how much of the invoice total is still to be associated with orders, based
			// on the FPPG children. An unsaved record returns zeros at once.
			try
			{
				
				theErrorMessage = null;
				theImportoDaAssociareOrdini = 0;
				theImportoAssociatoOrdini = 0;

				// Se sto inserendo una nuova fattura esco subito senza fare controlli
				if (this.RequireCreate())
				{
					// An unsaved invoice returns zero amounts without querying anything.
					return (true);
				}

				//
				SqlTransaction myTransaction = theSqlTransaction;
				// When no transaction is passed, one is opened and committed after the read, even
				// though nothing is written.
				if (theSqlTransaction == null)
					myTransaction = SqlServerDriver.GetTransaction();
				try
				{
					FPPG myFatturaPassivaOrdiniAssociati = new FPPG();
					DataTable myDataTableOrdiniAssociati = new DataTable();

					if (!myFatturaPassivaOrdiniAssociati.Read(new BoundEntity.ParentReference(this, "IDFPAS___UID"), myDataTableOrdiniAssociati, myTransaction, out theErrorMessage))
						throw (new ErrorMessageException(theErrorMessage));

					//
					foreach (DataRow myDataRow in myDataTableOrdiniAssociati.Rows)
					{
						// Carico la riga
						myFatturaPassivaOrdiniAssociati = new FPPG();
						myFatturaPassivaOrdiniAssociati.LoadFromDataRow(myDataRow);
						// IMPORTO_IMP of every FPPG child is added, whatever its sign. For an
						// ordinary invoice, a total of 500 with 200 associated leaves 300.
						theImportoAssociatoOrdini = theImportoAssociatoOrdini + myFatturaPassivaOrdiniAssociati.IMPORTO_IMP;

					}

					// SE NOTA CREDITO (TD04) ho già salvato col segno + e quindi devo abbinare su (-)
					if (this.TIPODOCM_TXC == "TD04" || this.TIPODOCM_TXC == "TD08")
					{
						// A credit note's total is forced negative whatever sign it was stored
						// with, so the remainder is measured against a negative amount. For
						// example, a total of 100 with -30 already associated leaves -70.
						theImportoDaAssociareOrdini = (Math.Abs(this.IMPTOTAL_IMP) * -1) - theImportoAssociatoOrdini;
					}
					else
						theImportoDaAssociareOrdini = this.IMPTOTAL_IMP - theImportoAssociatoOrdini;

					//
					if (theSqlTransaction == null)
						SqlServerDriver.CommitTransaction(myTransaction);

				}
				catch (Exception)
				{
					// As in PubblicaFatturaPdf, only a transaction opened here is rolled back.
					if (theSqlTransaction == null)
						SqlServerDriver.RollbackTransaction(myTransaction);
					throw (new ErrorMessageException(theErrorMessage));
				}

				return (true);
			}
			catch (Exception myException)
			{
				theErrorMessage = new ErrorMessage(myException);
				theImportoDaAssociareOrdini = 0;
				theImportoAssociatoOrdini = 0;
				return (false);
			}
		}

		// ==============================================================
		//	LOG CARICAMENTO DA XML FATTURA PASSIVA
		// ==============================================================
		public bool AggiungiXmlLogFattura(SqlTransaction theSqlTransaction, List<string> theListXmlLogWarningMessage, out ErrorMessage theErrorMessage)
        {
			// Joins the warning lines into one text, stores it in XMLLOG_TXX and saves with
			// UpdateRaw in the caller's transaction. The new text replaces any earlier log rather
			// than adding to it. For example, ["A", "B"] is stored as "A", a newline, then "B".
			try
			{
			
				theErrorMessage = null;


				// A null list is accepted and changes nothing.
				if (theListXmlLogWarningMessage == null)
					return (true);

	
				
				string myStrLog = "";
				// count tracks the position so that no separator follows the last item. A list of
				// empty strings still yields newlines, which count as non-empty and are saved.
				int count = 0;
				foreach (string myRiga in theListXmlLogWarningMessage)
				{
					count++;
					myStrLog += myRiga;

					// Lines are separated by newlines with no trailing one. An empty result leaves
					// the existing log untouched.
					if (count < theListXmlLogWarningMessage.Count)
						myStrLog += Environment.NewLine;
				}

				
				if (myStrLog != "")
				{
					this.XMLLOG_TXX = myStrLog;
					
					if (this.UpdateRaw(theSqlTransaction, out theErrorMessage) != BoundEntity.UpdateResult.Success)
						throw (new ErrorMessageException(theErrorMessage));
				}
					
				
			}
			catch (Exception myException)
			{
				theErrorMessage = new ErrorMessage(myException);
				return (false);
			}

			//
			//
			return (true);
		}

		/// <summary>
		/// Turns the invoice lines into order associations and cost allocations. A first pass
		/// groups lines by order reference into FPPG records. A second pass, for each FPPG, groups
		/// its lines by account, cost item and period into FPCC records. Everything runs in one
		/// transaction, which is opened here when none is passed.
		/// </summary>
		public bool TELNEREX_GeneraImputazioniOrdini(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
		{
			try
			{
				//
				theErrorMessage = null;

				//
				SqlTransaction myTransaction = theSqlTransaction;
				if (theSqlTransaction == null)
					myTransaction = SqlServerDriver.GetTransaction();

				try
				{
					FPRG myFPRG = new FPRG();
					DataTable myDataTableFPRG = new DataTable();
					if (!myFPRG.Read(new BoundEntity.ParentReference(this, "FPASID___UID"), myDataTableFPRG, myTransaction, out theErrorMessage))
						throw (new ErrorMessageException(theErrorMessage));
					// The lines are loaded once and reused by both passes.
					List<FPRG> myListFPRG = new List<FPRG>();
					foreach (DataRow myRow in myDataTableFPRG.Rows)
					{
						myFPRG = new FPRG();
						myFPRG.LoadFromDataRow(myRow);
						myListFPRG.Add(myFPRG);
					}
					//
					SortedList mySortedListValuesCombinations = new SortedList();
					foreach (FPRG myFPRGElement in myListFPRG)
					{
						// Lines whose taxable, non-taxable and VAT amounts add up to zero are left
						// out of the order association.
						if (myFPRGElement.IMPONTOT_IMP + myFPRGElement.NONIMTOT_IMP + myFPRGElement.IVATOTAL_IMP != 0)
						{
							// Lines are grouped by order reference, lowercased. Lines with no
							// reference share the empty key, and each key produces one FPPG.
							string myRIFORDIN_TXG = (myFPRGElement.RIFORDIN_TXG == null ? "" : myFPRGElement.RIFORDIN_TXG).ToLower();
							string myIDORDN_UID = "";
							if (myRIFORDIN_TXG != "")
							{
								ORDN myORDN = new ORDN();
								// The order is looked up with the reference as written on the
								// line, not the lower-cased key. Only the first line of a key
								// creates the FPPG, so that line's lookup decides the order id for
								// the whole group.
								if (!myORDN.TELNEREX_GetByPDA(myTransaction, myFPRGElement.RIFORDIN_TXG, out myORDN, out theErrorMessage))
									throw (new ErrorMessageException(theErrorMessage));
								if (myORDN != null)
									myIDORDN_UID = myORDN.ID_RGD;
							}
							// For example, lines with references "P1" for 100 and "p1" for 50, and
							// a line without a reference for 30, give two FPPG: key "" for 30 and
							// key "p1" for 150. SortedList orders keys as text, so the empty key
							// is created first.
							if (!mySortedListValuesCombinations.Contains(myRIFORDIN_TXG))
							{
								FPPG myFPPG = new FPPG();
								if (myIDORDN_UID != "")
								{
									myFPPG.IDORDN_UID = myIDORDN_UID;
								}
								myFPPG.IDFPAS_UID = this.ID_RGD;
								mySortedListValuesCombinations.Add(myRIFORDIN_TXG, myFPPG);
							}
							((FPPG)(mySortedListValuesCombinations[myRIFORDIN_TXG])).IMPORTO_IMP += myFPRGElement.IMPONTOT_IMP + myFPRGElement.NONIMTOT_IMP + myFPRGElement.IVATOTAL_IMP;
						}
					}
					//
					for (int i = 0; i < mySortedListValuesCombinations.Count; i++)
					{
						// The key, already lower-cased, picks out the lines that belong to this
						// FPPG in the second pass.
						string myKey = mySortedListValuesCombinations.GetKey(i).ToString();
						FPPG myFPPGElement = (FPPG)mySortedListValuesCombinations.GetByIndex(i);
						//
						if (myFPPGElement.Create(myTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success)
							throw (new ErrorMessageException(theErrorMessage));
						// The order is read only when the association has one, and it is then used
						// for the period year.
						ORDN myORDN = null;
						// An FPPG without an order id leaves myORDN null. When a line then has no
						// reference date, the period year comes from the invoice date.
						if (myFPPGElement.IDORDN_UID != null)
						{
							myORDN = new ORDN();
							myORDN.ID_RGD = myFPPGElement.IDORDN_UID;
							if (!myORDN.Read(myTransaction, out theErrorMessage))
								throw (new ErrorMessageException(theErrorMessage));
						}
						SortedList mySortedListValuesCombinationsFPRG = new SortedList();
						foreach (FPRG myFPRGElement in myListFPRG)
						{
							string myRIFORDIN_TXG = (myFPRGElement.RIFORDIN_TXG == null ? "" : myFPRGElement.RIFORDIN_TXG).ToLower();
							// Lines without DATIGEST text get no allocation.
							if (myKey == myRIFORDIN_TXG && myFPRGElement.DATIGEST_TXX != null)
							{
								string mySchedaContabile = "";
								string myVoceDiCosto = "";
								using (StringReader mySR = new StringReader(myFPRGElement.DATIGEST_TXX))
								{
									while (true)
									{
										// For example, DATIGEST "C01/V05" gives account code "C01"
										// and cost item code "V05", while "C01/V05/X" or "C01"
										// gives nothing.
										string myNextLine = mySR.ReadLine();
										if (myNextLine == null)
											break;
										// Only the first line of DATIGEST is read, and it must
										// have the form "scheda/voce" with exactly one '/'.
										// Anything else leaves both parts empty and the line is
										// skipped.
										if (myNextLine.Split(new char[] { '/' }).Length != 2)
											break;
										mySchedaContabile = myNextLine.Split(new char[] { '/' })[0];
										myVoceDiCosto = myNextLine.Split(new char[] { '/' })[1];
										break;
									}
								}
								if (mySchedaContabile != "" && myVoceDiCosto != "")
								{
									string myIDCNCO_UID = "";
									string myIDCVOC_UID = "";
									string myIDEPER_UID = "";


									CNCO myCNCO = new CNCO();
									// TELNEREX_GetByCode returns the record through its out
									// argument. A null result leaves the id empty and blocks the
									// allocation.
									if (!myCNCO.TELNEREX_GetByCode(myTransaction, mySchedaContabile, out myCNCO, out theErrorMessage))
										throw (new ErrorMessageException(theErrorMessage));
									if (myCNCO != null)
										myIDCNCO_UID = myCNCO.ID_RGD;

									CVOC myCVOC = new CVOC();
									if (!myCVOC.TELNEREX_GetByCode(myTransaction, myVoceDiCosto, out myCVOC, out theErrorMessage))
										throw (new ErrorMessageException(theErrorMessage));
									if (myCVOC != null)
										myIDCVOC_UID = myCVOC.ID_RGD;

									EPER myEPER = new EPER();
									int myEPERYear = 0;
	
									// The period year comes from the line's reference date first.
									// Otherwise, if there is an order, it comes from the order's
									// existing FPCC periods, used only when they all lie within
									// one calendar year and that year is the same for all. With no
									// order, the invoice year is used.
									if (myFPRGElement.DATAINRF_DTC != null)
										myEPERYear = ((DateTime)myFPRGElement.DATAINRF_DTC).Year;
									else if (myORDN != null)
									{
										// The RECO record is read with the order's own id. Its
										// FPCC children, found through IDRECO___UID, supply the
										// years of the periods already used.
										RECO myRECO = new RECO();
										myRECO.ID_RGD = myORDN.ID_RGD;
										if (!myRECO.Read(myTransaction, out theErrorMessage))
											throw (new ErrorMessageException(theErrorMessage));
										FPCC myFPCC = new FPCC();
										DataTable myDataTableFPCC = new DataTable();
										if (!myFPCC.Read(new BoundEntity.ParentReference(myRECO, "IDRECO___UID"), myDataTableFPCC, myTransaction, out theErrorMessage))
											throw (new ErrorMessageException(theErrorMessage));
										bool myEperYearConsecuenteCoerente = true;
										int myEperYearConsecuente = 0;
										foreach (DataRow myRowFPCC in myDataTableFPCC.Rows)
										{
											myFPCC = new FPCC();
											myFPCC.LoadFromDataRow(myRowFPCC);
											EPER myEPER1 = new EPER();
											myEPER1.ID_RGD = myFPCC.IDEPER_UID;
											if (!myEPER1.Read(myTransaction, out theErrorMessage))
												throw (new ErrorMessageException(theErrorMessage));
											int myYearDTINIZ = ((DateTime)myEPER1.DATAINIZ_DTC).Year;
											int myYearDTFINE = ((DateTime)myEPER1.DATAFINE_DTC).Year;
											// For example, two periods that each start and end
											// within one and the same year give that year. A
											// period that crosses a year end, or periods in two
											// different years, stop the search and keep 0.
											if (myYearDTINIZ == myYearDTFINE)
											{
												if (myEperYearConsecuente == 0)
													myEperYearConsecuente = myYearDTINIZ;
												else if (myEperYearConsecuente != myYearDTINIZ)
												{
													myEperYearConsecuenteCoerente = false;
													break;
												}
											}
											else
											{
												myEperYearConsecuenteCoerente = false;
												break;
											}
										}
										// If the existing periods disagree or none exist, the year
										// stays 0. Whatever TELNEREX_GetByAnno returns for 0 decides
										// whether the line is allocated.
										if (myEperYearConsecuenteCoerente && myEperYearConsecuente != 0)
											myEPERYear = myEperYearConsecuente;
									}
									else
										myEPERYear = ((DateTime)this.DATA_DTC).Year;
									// TELNEREX_GetByAnno returns the period through its out
									// argument, and a null result leaves the period id empty.
									if (!myEPER.TELNEREX_GetByAnno(myTransaction, myEPERYear, out myEPER, out theErrorMessage))
										throw (new ErrorMessageException(theErrorMessage));
									if (myEPER != null)
										myIDEPER_UID = myEPER.ID_RGD;
									// A cost allocation is created only when the account, the cost
									// item and the period were all found. Lines with the same
									// combination have their amounts added together.
									if (myIDCNCO_UID != "" && myIDCVOC_UID != "" && myIDEPER_UID != "")
									{
										// For example, two lines whose account, cost item and
										// period ids differ only in case share one FPCC, whose
										// amount is the sum of their line totals.
										string myKeyFPRG = (myIDCNCO_UID + "|" + myIDCVOC_UID + "|" + myIDEPER_UID).ToLower();
										if (!mySortedListValuesCombinationsFPRG.Contains(myKeyFPRG))
										{
											FPCC myFPCC = new FPCC();
											// IDRECO_UID takes the id of the FPPG created above,
											// so the FPPG must be created before its FPCC records
											// are built.
											myFPCC.IDRECO_UID = myFPPGElement.ID_RGD;
											myFPCC.IDEPER_UID = myIDEPER_UID;
											myFPCC.IDCNCO_UID = myIDCNCO_UID;
											myFPCC.IDCVOC_UID = myIDCVOC_UID;
											mySortedListValuesCombinationsFPRG.Add(myKeyFPRG, myFPCC);
										}
										((FPCC)(mySortedListValuesCombinationsFPRG[myKeyFPRG])).IMPORTO_IMP += myFPRGElement.IMPONTOT_IMP + myFPRGElement.NONIMTOT_IMP + myFPRGElement.IVATOTAL_IMP;
									}
								}
							}
						}
						// The FPCC records are created in key order once every line of the FPPG
						// has been read. The first failure throws, and a transaction opened here
						// is rolled back.
						for (int j = 0; j < mySortedListValuesCombinationsFPRG.Count; j++)
						{
							if (((FPCC)mySortedListValuesCombinationsFPRG.GetByIndex(j)).Create(myTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success)
								throw (new ErrorMessageException(theErrorMessage));
						}
					}
					if (theSqlTransaction == null)
						SqlServerDriver.CommitTransaction(myTransaction);
				}
				catch (Exception)
				{
					if (theSqlTransaction == null)
						SqlServerDriver.RollbackTransaction(myTransaction);
					throw (new ErrorMessageException(theErrorMessage));
				}

				//
				return (true);
			}
			catch (Exception myException)
			{
				theErrorMessage = new ErrorMessage(myException);
				return (false);
			}
		}

		
		/// <summary>
		/// Reads parameter CNT_FPAS_ETICHETTA_MODELLO. Unlike most methods here, it throws
		/// ErrorMessageException on failure instead of returning false.
		/// </summary>
		public void GetModelloEtichettaFatturaPassiva(out string theValore)
		{
			ErrorMessage myErrorMessage = null;
			if (!PARM.StaticGetValore("CNT_FPAS_ETICHETTA_MODELLO", out theValore, out myErrorMessage))
				throw (new ErrorMessageException(myErrorMessage));
		}

		/// <summary>
		/// Reads parameter CNT_FPAS_ETICHETTA_STAMPANTE the same way, throwing on failure.
		/// </summary>
		public void GetStampanteEtichettaFatturaPassiva(out string theValore)
		{
			ErrorMessage myErrorMessage = null;
			if (!PARM.StaticGetValore("CNT_FPAS_ETICHETTA_STAMPANTE", out theValore, out myErrorMessage))
				throw (new ErrorMessageException(myErrorMessage));
		}
        #region Contabilità Generale


        #region Annotazioni contabili

        /// <summary>
        /// Writes the general accounting entries for the invoice in a transaction it always opens
        /// itself, so it cannot join a caller's transaction. It first checks that no earlier
        /// invoice is waiting, that this one is not yet annotated and that no cost amount is left
        /// to allocate. It then writes one supplier row, an optional VAT row and one row per
        /// allocated account.
        /// </summary>
        public bool TELNEREX_Annota(out ErrorMessage theErrorMessage)
        {
            try
            {
                //
                //
                ErrorMessage myErrorMessage = null;

                //
                SqlTransaction myTransaction = SqlServerDriver.GetTransaction();
                try
                {
                    // This is the readable form "protocol del year" used in the messages.
                    string myNumeroDaLeggere = NUMPROT_ING.ToString() + " del " + DATA_DTC.Value.Year.ToString();

                    // 
                    // Controllo eventuali annotazioni mancanti precedenti a questa
                    //
                    DataTable myDataTable = null;
                    // Both checks read a boolean from the first column of the first row.
                    if (!SqlServerDriver.ReadCustomTable(new FATTPASSIVAPRECNONANNOTATE() { INPUT_IDFPAS = { Value = ID_RGD } }, myTransaction, out myDataTable, out myErrorMessage))
                        throw new ErrorMessageException(myErrorMessage);

                    // Annotation is refused while any earlier invoice is still waiting to be
                    // annotated, so invoices are annotated in sequence.
                    if ((bool)myDataTable.Rows[0][0])
                    {
                        throw new ErrorMessageException(new ErrorMessage("Sono presenti fatture precedenti alla fattura " + myNumeroDaLeggere + " ancora da annotare", ErrorMessage.ErrorMessageTypes.LogicalViolation));
                    }

                    // 
                    // Controllo se annotata
                    //
                    myDataTable = null;
                    if (!SqlServerDriver.ReadCustomTable(new FATTPASSIVAANNOTATA() { INPUT_IDFPAS = { Value = ID_RGD } }, myTransaction, out myDataTable, out myErrorMessage))
                        throw new ErrorMessageException(myErrorMessage);

                    // This check runs after the earlier-invoice check, so when both apply the
                    // earlier-invoice message is the one reported.
                    if ((bool)myDataTable.Rows[0][0])
                    {
                        throw new ErrorMessageException(new ErrorMessage("La fattura " + myNumeroDaLeggere + " risulta già annotata", ErrorMessage.ErrorMessageTypes.LogicalViolation));
                    }

                    //
                    //  Controllo prima imputazione
                    //
                    if (IMDAIMPU_IMP > 0)
                    {
                        // Only a positive remainder blocks. Zero or a negative IMDAIMPU_IMP lets
                        // annotation continue.
                        throw new ErrorMessageException(new ErrorMessage("Prima di annotare la fattura " + myNumeroDaLeggere + " imputare l'intero importo sulle voci di costo", ErrorMessage.ErrorMessageTypes.LogicalViolation));

                    }


                    //
                    // CONFIGURAZIONE CONTABILE INTERFACCIAMENTO ATTIVA
                    //
                    CFGI myCFGI = new CFGI();
                    // The active configuration is chosen by the invoice date and comes back
                    // through the out argument.
                    if (!myCFGI.TELNEREX_GetConfigurazioneAttiva(myTransaction, this.DATA_DTC, out myCFGI, out myErrorMessage))
                        throw new ErrorMessageException(myErrorMessage);

                    // Without an active configuration for the invoice date, the transaction
                    // commits with no entries written.
                    if ( myCFGI != null ) {

                        //
                        //  CONTO GESTIONALE FORNITORE
                        //
                        FORN myFORN = new FORN();
                        myFORN.ID_RGD = this.FORNID_UID;
                        if (!myFORN.Read(myTransaction, out myErrorMessage))
                            throw new ErrorMessageException(myErrorMessage);


                        //
                        // CONTO GESTIONALE FORNITORE
                        //
                        COGI myConto = new COGI();
                        // The supplier account is found from the configuration and the FORN
                        // record. It is the account of the first row and the counterpart account
                        // of the others.
                        if (!myConto.TELNEREX_GetContoFornitore(myTransaction, myCFGI, myFORN, out myConto, out myErrorMessage))
                            throw new ErrorMessageException(myErrorMessage);


                        SCGI mySCGI = new SCGI();
                        // The registration date is the receipt date when one is set, otherwise the
                        // invoice date.
                        mySCGI.DATA_DTG = (DATARICE_DTC != null) ? DATARICE_DTC : DATA_DTC;
                        // Credit notes (TD04 and TD08) reverse the sides. The supplier account is
                        // credited for an invoice and debited for a credit note, and the VAT and
                        // cost rows below mirror this.
                        mySCGI.AVERE_IMP = (TIPODOCM_TXC == "TD04" || TIPODOCM_TXC == "TD08") ? 0 : IMPTOTAL_IMP;
                        mySCGI.DARE_IMP = (TIPODOCM_TXC == "TD04" || TIPODOCM_TXC == "TD08") ? IMPTOTAL_IMP : 0;
                        // DATADOC_DTG is always the invoice date, while DATA_DTG may be the
                        // receipt date.
                        mySCGI.DATADOC_DTG = (DateTime)DATA_DTC;
                        
                        // The document number has the form protocol/year, with "/" and the section
                        // code appended when a section is set. For example, 15/2024 becomes
                        // 15/2024/A.
                        mySCGI.NUMDOC_TXG = NUMPROT_ING.ToString() + "/" + DATA_DTC.Value.Year.ToString(); // numero rdn PROT/ANNO 


                        //
                        //  Sezionale brand / nome famiglia di riferimento
                        //
                        if (IDSEZP_UID != null)
                        {
                            SEZP myBrandFlotta = new SEZP();
                            myBrandFlotta.ID_RGD = this.IDSEZP_UID;
                            if (!myBrandFlotta.Read(myTransaction, out myErrorMessage))
                                throw new ErrorMessageException(myErrorMessage);

                            // The section code is read from SEZP in the same transaction and
                            // appended after a slash.
                            mySCGI.NUMDOC_TXG = mySCGI.NUMDOC_TXG + "/" + myBrandFlotta.CODICE_TXC;
                        }

                        // The finished number is kept so that the VAT and cost rows carry the same
                        // document number.
                        string myNumeroDocumento = mySCGI.NUMDOC_TXG;

                        mySCGI.DESCRIZ_TXG = (TIPODOCM_TXC == "TD04" || TIPODOCM_TXC == "TD08") ? "NOTA DI CREDITO ACQUISTO" : "FATTURA ACQUISTO";


                        // The supplier row has no counterpart account, while the later rows set
                        // IDCOGICP_UID to this supplier account.
                        mySCGI.IDCOGI_UID = myConto.ID_RGD;
                        mySCGI.IDFPAS_UID = this.ID_RGD;

                        if (mySCGI.Create(myTransaction, out myErrorMessage) != BoundEntity.CreateResult.Success)
                            throw new ErrorMessageException(myErrorMessage);


                        myDataTable = null;
                        // GETIMPUTAZFPASCONTI returns rows with CONTO, IVA and IMPORTO. IVA and
                        // IMPORTO are unboxed straight to decimal, so they cannot be null.
                        if (!SqlServerDriver.ReadCustomTable(new GETIMPUTAZFPASCONTI() { INPUT_FPASID = { Value = ID_RGD } }, myTransaction, out myDataTable, out myErrorMessage))
                            throw new ErrorMessageException(myErrorMessage);

                        decimal myImponibileCalcolato = 0;
                        decimal myIVACalcolata = 0;
                        foreach (DataRow dataRow in myDataTable.Rows)
                        {
                            decimal myIVA = (decimal)dataRow["IVA"];
                            decimal myImporto = (decimal)dataRow["IMPORTO"];
                            myIVACalcolata += myIVA;
                            myImponibileCalcolato += myImporto;
                        }


                        //
                        //
                        //
                        if (myIVACalcolata > 0)
                        {
                            // The VAT row is written only for a positive VAT sum, on account
                            // IDCOGIIA_UID from the configuration. A zero VAT sum writes no VAT
                            // row.
                            mySCGI = new SCGI();
                            mySCGI.DATA_DTG = (DATARICE_DTC != null) ? DATARICE_DTC : DATA_DTC;
                            // For example, VAT of 22 goes to DARE on an invoice and to AVERE on a
                            // TD04 or TD08 note.
                            mySCGI.DARE_IMP = (TIPODOCM_TXC == "TD04" || TIPODOCM_TXC == "TD08") ? 0 : myIVACalcolata;
                            mySCGI.AVERE_IMP = (TIPODOCM_TXC == "TD04" || TIPODOCM_TXC == "TD08") ? myIVACalcolata : 0;
                            mySCGI.DATADOC_DTG = (DateTime)DATA_DTC;
                            
                            mySCGI.NUMDOC_TXG = myNumeroDocumento;
                            mySCGI.DESCRIZ_TXG = (TIPODOCM_TXC == "TD04" || TIPODOCM_TXC == "TD08") ? "NOTA DI CREDITO ACQUISTO" : "FATTURA ACQUISTO";
                            mySCGI.IDCOGI_UID = myCFGI.IDCOGIIA_UID;
                            mySCGI.IDCOGICP_UID = myConto.ID_RGD;

                            mySCGI.IDFPAS_UID = this.ID_RGD;


                            if (mySCGI.Create(myTransaction, out myErrorMessage) != BoundEntity.CreateResult.Success)
                                throw new ErrorMessageException(myErrorMessage);
                        }


                        //
                        // Importo Calcolato ultima riga quadratura
                        //
                        bool mySegnoContabile = true;
                        // The same rows are read again, now for the cost entries.
                        foreach (DataRow myDataRow in myDataTable.Rows)
                        {
                            string myCONTO = myDataRow["CONTO"].ToString();
                            decimal myImporto = (decimal)myDataRow["IMPORTO"];

                            if (mySegnoContabile)
                            {
                                // Only the first cost row absorbs the gap between the header total
                                // and the sum of the allocated amounts plus their VAT, so the
                                // entry always balances. For example, a total of 122.00 with VAT
                                // 22.00 and rows of 60.00 and 39.99 adds 0.01 to the first row,
                                // which becomes 60.01.
                                myImporto = myImporto + (IMPTOTAL_IMP - (myIVACalcolata + myImponibileCalcolato));
                                mySegnoContabile = false;
                            }


                            //
                            // Produco le scritture contabili 
                            //  ( Gestionale )
                            //
                            COGI myContoGestionale = new COGI();
                            // The CONTO text is resolved to an account through the configuration.
                            if (!myContoGestionale.TELNEREX_GetContoGestionale(myTransaction, myCFGI, myCONTO, out myContoGestionale, out myErrorMessage))
                                throw new ErrorMessageException(myErrorMessage);
                            // A missing management account aborts the whole annotation, and the
                            // transaction is rolled back.
                            if (myContoGestionale == null)
                                throw new ErrorMessageException(new ErrorMessage("Il conto gestionale \"" + myCONTO + "\" necessario per annotare la fattura " + myNumeroDaLeggere + "  non è disponibile", ErrorMessage.ErrorMessageTypes.LogicalViolation));


                            mySCGI = new SCGI();
                            mySCGI.DATA_DTG = (DATARICE_DTC != null) ? DATARICE_DTC : DATA_DTC;
                            // For example, with a total of 122, VAT of 22 and cost rows of 60.01
                            // and 39.99, an invoice gets AVERE 122 on the supplier and DARE 22
                            // plus 100 on the other rows, so both sides come to 122.
                            mySCGI.DARE_IMP = (TIPODOCM_TXC == "TD04" || TIPODOCM_TXC == "TD08") ? 0 : myImporto;
                            mySCGI.AVERE_IMP = (TIPODOCM_TXC == "TD04" || TIPODOCM_TXC == "TD08") ? myImporto : 0;
                            mySCGI.DATADOC_DTG = (DateTime)DATA_DTC;
                            
                            mySCGI.NUMDOC_TXG = myNumeroDocumento;
                            mySCGI.DESCRIZ_TXG = (TIPODOCM_TXC == "TD04" || TIPODOCM_TXC == "TD08") ? "NOTA DI CREDITO ACQUISTO" : "FATTURA ACQUISTO";
                            mySCGI.IDCOGI_UID = myContoGestionale.ID_RGD;
                            mySCGI.IDCOGICP_UID = myConto.ID_RGD;

                            mySCGI.IDFPAS_UID = this.ID_RGD;

                            if (mySCGI.Create(myTransaction, out myErrorMessage) != BoundEntity.CreateResult.Success)
                                throw new ErrorMessageException(myErrorMessage);


                        } // fine for each

                    } // fine istanza

                    // Reached only when every check and every create has succeeded, so all entries
                    // become visible together.
                    SqlServerDriver.CommitTransaction(myTransaction);

                }
                catch (Exception myException)
                {
                    // Any failure rolls back this method's own transaction and rethrows, and the
                    // outer catch turns it into the false return.
                    SqlServerDriver.RollbackTransaction(myTransaction);
                    throw (myException);
                }

                //
                //
                theErrorMessage = null;
                return (true);

            }
            catch (Exception myException)
            {
                theErrorMessage = new ErrorMessage(myException);
                return (false);
            }
        }


        #endregion

        #endregion
    }
}
