/*
 * Keeps period totals of purchases, sales and VAT for one MDL_CNT_DIVA record and ties them to a
 * workflow of statuses BOZZA, COMPI and EMESS. When the record moves from BOZZA to COMPI, the
 * before-status hook reads the general report query, copies its first-row totals into the amount
 * fields and calls GeneraDocumentoPdf. GeneraDocumentoPdf renders the CNT_DICH_IVA report to PDF,
 * stores it as a FILE and links it through an FPTR whose id goes into IDDOCPDF_UID. Moving back
 * from COMPI to BOZZA clears that link and zeroes the totals in the after-status hook, which saves
 * them with its own Update call. Most queries run on the caller's SqlTransaction, and each method
 * turns any exception into an ErrorMessage and a false result.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Data;
using System.Data.SqlClient;
using Microsoft.Reporting.WinForms;
using Beltevan.SDK.Core.Modules;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Core.Modules.GES.Classes;
using Beltevan.SDK.Core.Modules.DMS.Classes;

namespace Beltevan.SDK.Core.Modules.CNT.Classes
{
	[TableBinding("MDL_CNT_DIVA")]
	[ModelNumber("MSTMDL-PRJ-ERP-CNT-DIVA")]
	public class DIVA : BoundEntity
	{
		/// <summary>
		/// Holds the id of the FPTR that links the generated PDF; it is set on compilation from
		/// GeneraDocumentoPdf's result and reset to null when the record returns to draft.
		/// </summary>
		[FieldBinding("IDDOCPDF_UID", null, true, true, "Id FPTR Documento pdf")]
		[FieldRuleString("UID", false, null)]
		[ParentBinding(typeof(FPTR))]
		[PartNumber("JN8396GD")]
		public string IDDOCPDF_UID;

		/// <summary>
		/// Start of the period; GeneraDocumentoPdf reads its value for the PDF file name, so a null
		/// here makes PDF generation fail.
		/// </summary>
		[FieldBinding("PERINIZ__DTC", null, true, true, "Inizio Periodo")]
		[FieldRuleDate(0L, 3155378112000000000L, false, true, 0L)]
		[PartNumber("JN6396GD")]
		public DateTime? PERINIZ_DTC;

		/// <summary>
		/// End of the period, used the same way as PERINIZ_DTC in the PDF file name.
		/// </summary>
		[FieldBinding("PERFINE__DTC", null, true, true, "Fine Periodo")]
		[FieldRuleDate(0L, 3155378112000000000L, false, true, 0L)]
		[PartNumber("JN7396GD")]
		public DateTime? PERFINE_DTC;

		/// <summary>
		/// Draft status date, carrying GETDATE() in its binding; its two transition attributes name
		/// no source status ('Crea in bozza') and COMPI ('Rimetti in bozza').
		/// </summary>
		[FieldBinding("DTBOZZA__DTC", "GETDATE()", true, true, "Data di messa in bozza")]
		[FieldRuleDate(0L, 3155378112000000000L, true, false, 0L)]
		[PartNumber("KN0396GD")]
		[FieldStatusBinding("Bozza", "BOZZA")]
		[FieldStatusTransition(null, 10, "Crea in bozza")]
		[FieldStatusTransition("COMPI", 20, "Rimetti in bozza")]
		public DateTime? DTBOZZA_DTC;

		/// <summary>
		/// Issued status; its one transition attribute names COMPI, with the label 'Emetti'.
		/// </summary>
		[FieldBinding("DTEMISS__DTC", null, true, true, "Data di Emissione")]
		[FieldRuleDate(0L, 3155378112000000000L, true, false, 0L)]
		[PartNumber("KN1396GD")]
		[FieldStatusBinding("Emessa", "EMESS")]
		[FieldStatusTransition("COMPI", 10, "Emetti")]
		public DateTime? DTEMISS_DTC;

		/// <summary>
		/// Compiled status; its transition attribute names BOZZA, and the BOZZA-to-COMPI move is
		/// the one that triggers the totals and PDF work in OnBeforeSetNativeStatus.
		/// </summary>
		[FieldBinding("DTCOMPIL_DTC", null, true, true, "Data di Compilazione")]
		[FieldRuleDate(0L, 3155378112000000000L, true, false, 0L)]
		[PartNumber("KN2396GD")]
		[FieldStatusBinding("Compilata", "COMPI")]
		[FieldStatusTransition("BOZZA", 10, "Compila")]
		public DateTime? DTCOMPIL_DTC;

		/// <summary>
		/// Only the BOZZA-to-COMPI move does work here; the codes are upper-cased and joined with a
		/// dash, so 'bozza' and 'Compi' also match, and a null code throws and comes back as an
		/// error.
		/// </summary>
		protected override bool OnBeforeSetNativeStatus(SqlTransaction theSqlTransaction, string theCurrentNativeStatusCode, string theTargetNativeStatusCode, string theWorkflowTransitionNote, object theCustomData, out ErrorMessage theErrorMessage)
		{
			try
			{
				theErrorMessage = null;

				if (theCurrentNativeStatusCode.ToUpper() + "-" + theTargetNativeStatusCode.ToUpper() == "BOZZA-COMPI")
				{
					DataTable thePageTable = null;
					// Only the first row of the general report query is used; an empty result or a
					// DBNull total throws in Rows[0] or Convert.ToDecimal, and the status change
					// is refused with that error.
					if (!SqlServerDriver.ReadCustomTable(new Queries.REPORT_DIVA_DATIGENERALI() {INPUT_ID_DIVA={Value=ID_RGD}}, theSqlTransaction, out thePageTable, out theErrorMessage))
						throw new ErrorMessageException(theErrorMessage);
					AIMPODED_IMP = Convert.ToDecimal(thePageTable.Rows[0]["ACQUISTI_DEDUCIBILE_TOTALE_IMPONIBILE"]);
					AIMPOIND_IMP = Convert.ToDecimal(thePageTable.Rows[0]["ACQUISTI_INDEDUCIBILE_TOTALE_IMPONIBILE"]);
					AIVADETR_IMP = Convert.ToDecimal(thePageTable.Rows[0]["ACQUISTI_DETRAIBILE_TOTALE_IVA"]);
					AIVAINDE_IMP = Convert.ToDecimal(thePageTable.Rows[0]["ACQUISTI_INDETRAIBILE_TOTALE_IVA"]);
					VIMPONIB_IMP = Convert.ToDecimal(thePageTable.Rows[0]["VENDITE_TOTALE_IMPONIBILE"]);
					VIMPOSTA_IMP = Convert.ToDecimal(thePageTable.Rows[0]["VENDITE_TOTALE_IVA"]);
					TOTALIVA_IMP = Convert.ToDecimal(thePageTable.Rows[0]["RIEPILOGO_IVA"]);
					// The PDF is built after the totals are assigned to this instance, and its
					// FPTR id is stored only if generation succeeds; a failure leaves the totals
					// assigned but returns false.
					string theIdFPTR = null;
					if (!GeneraDocumentoPdf(theSqlTransaction, out theIdFPTR, out theErrorMessage))
						throw new ErrorMessageException(theErrorMessage);
					IDDOCPDF_UID = theIdFPTR;
				}
				
				return true;
			}
			catch(Exception ex)
			{
				theErrorMessage = new ErrorMessage(ex); return false;
			}
		}

		/// <summary>
		/// Compares previous-then-current codes, the reverse order of the before hook; only the
		/// COMPI-to-BOZZA case acts, undoing what compilation set.
		/// </summary>
		protected override bool OnAfterSetNativeStatus(SqlTransaction theSqlTransaction, string theCurrentNativeStatusCode, string thePreviousNativeStatusCode, object theCustomData, out ErrorMessage theErrorMessage)
		{
			try
			{
				theErrorMessage = null;
				if (thePreviousNativeStatusCode.ToUpper() + "-" + theCurrentNativeStatusCode.ToUpper() == "COMPI-BOZZA")
				{
					IDDOCPDF_UID = null;
					AIMPODED_IMP = new decimal(0);
					AIMPOIND_IMP = new decimal(0);
					AIVADETR_IMP = new decimal(0);
					AIVAINDE_IMP = new decimal(0);
					VIMPONIB_IMP = new decimal(0);
					VIMPOSTA_IMP = new decimal(0);
					TOTALIVA_IMP = new decimal(0);
					// The cleared values are written with an explicit Update in the same
					// transaction; any result other than Success becomes a false return.
					if (Update(theSqlTransaction, out theErrorMessage) != BoundEntity.UpdateResult.Success)
						throw new ErrorMessageException(theErrorMessage);
				}
				return true;
			}
			catch(Exception ex)
			{
				theErrorMessage = new ErrorMessage(ex); return false;
			}
		} 

		/// <summary>
		/// Builds the PDF for this record and returns the id of the FPTR that links it through
		/// IDDOCPDF_UID; on any failure theIdFPTR is null and the result is false.
		/// </summary>
		public bool GeneraDocumentoPdf (SqlTransaction theSqlTransaction, out string theIdFPTR, out ErrorMessage theErrorMessage)
		{
			try
			{
				theErrorMessage = null;
				theIdFPTR = null;

				// When RequireCreate is true, the method stops here with a save-first message
				// before any query runs.
				if (RequireCreate())     
				{
					theErrorMessage = new ErrorMessage("Attenzione! Salvare i dati inseriti prima di poter pubblicare il Documento.");
					return false;
				}

				DataTable thePageTable = new DataTable();
				DataTable thePageTableAcquistiRip = new DataTable();
				DataTable thePageTableVenditeRip = new DataTable();
				DataTable thePageTableVenditeSezRip = new DataTable();
				// The four report queries each take this record's ID_RGD and fill the data sources
				// handed to the report below.
				if (!SqlServerDriver.ReadCustomTable(new Queries.REPORT_DIVA_DATIGENERALI() {INPUT_ID_DIVA={Value=ID_RGD}}, theSqlTransaction, out thePageTable, out theErrorMessage))
					throw new ErrorMessageException(theErrorMessage);
				if (!SqlServerDriver.ReadCustomTable(new Queries.REPORT_DIVA_ACQUISTI_RIP_ALIQ() {INPUT_ID_DIVA={Value=ID_RGD}}, theSqlTransaction, out thePageTableAcquistiRip, out theErrorMessage))
					throw new ErrorMessageException(theErrorMessage);
				if (!SqlServerDriver.ReadCustomTable(new Queries.REPORT_DIVA_VENDITE_RIPART_ALI() {INPUT_ID_DIVA={Value=ID_RGD}}, theSqlTransaction, out thePageTableVenditeRip, out theErrorMessage))
					throw new ErrorMessageException(theErrorMessage);
				if (!SqlServerDriver.ReadCustomTable(new Queries.REPORT_DIVA_VENDITE_RIPART_SEZ() {INPUT_ID_DIVA={Value=ID_RGD}}, theSqlTransaction, out thePageTableVenditeSezRip, out theErrorMessage))
					throw new ErrorMessageException(theErrorMessage);
				// A negative RIEPILOGO_IVA gives 'IVA a DEBITO', while zero or positive gives 'IVA
				// a CREDITO', so -150 is debit and 0 is credit.
				string StringaRiepilogoIva = (Convert.ToDecimal(thePageTable.Rows[0]["RIEPILOGO_IVA"]) < 0 ? "IVA a DEBITO" : "IVA a CREDITO");

				DateTime? theDateTime = null;
				// Unlike the later call before the file is created, this server date call takes no
				// transaction; it only feeds the 'Elaborato il' text, formatted dd/MM/yyyy
				// HH:mm:ss.
				if (!SqlServerDriver.GetServerDate(out theDateTime, out theErrorMessage))
					throw new ErrorMessageException(theErrorMessage);
				string DataGenerazione = "Elaborato il " + theDateTime.Value.ToString("dd/MM/yyyy HH:mm:ss");

				DataTable theIntestazioneFiscale = null;
				// The first row of INTESTAZIONEFISCALEATTIVA supplies the INFS id whose name and
				// VAT number become report parameters; an empty result makes Rows[0] throw.
				if (!SqlServerDriver.ReadCustomTable(new Queries.INTESTAZIONEFISCALEATTIVA(), theSqlTransaction, out theIntestazioneFiscale, out theErrorMessage))
					throw new ErrorMessageException(theErrorMessage);
				INFS theInfs = new INFS();
				theInfs.ID_RGD = theIntestazioneFiscale.Rows[0]["ID_______RGD"].ToString();
				if (!theInfs.Read(out theErrorMessage))
					throw new ErrorMessageException(theErrorMessage);

				// A non-null DENOMSOC_DNM is used as is; otherwise surname and first name are
				// joined with a space.
				string Denominazione = (theInfs.DENOMSOC_DNM != null ? theInfs.DENOMSOC_DNM : theInfs.PFCOGNOM_COG + " " + theInfs.PFNOME_NOM);
				string PartitaIva = theInfs.IDFISIVA_IVA;
				
				// Each ReportDataSource name must match a dataset name in the report definition,
				// or the report cannot bind its data.
				List<ReportDataSource> theReportDataSourceList = new List<ReportDataSource>();
				theReportDataSourceList.Add(new ReportDataSource("DICHIVA_DATIGENERALI", thePageTable));
				theReportDataSourceList.Add(new ReportDataSource("DICHIVA_ACQUISTI_RIPART_ALIQ", thePageTableAcquistiRip));
				theReportDataSourceList.Add(new ReportDataSource("DICHIVA_VENDITE_RIPART_ALIQ", thePageTableVenditeRip));
				theReportDataSourceList.Add(new ReportDataSource("DICHIVA_VENDITE_RIPART_SEZIONALE", thePageTableVenditeSezRip));

				string theReport_CNT = "CNT_DICH_IVA";
				Stream theReportStream = null;				
				if (!ReportsManager.GetReportStream(theReport_CNT, out theReportStream, out theErrorMessage))
					throw new ErrorMessageException(theErrorMessage);

				ReportViewer theReportViewer = null;
				List<ReportParameter> theReportParameters = new List<ReportParameter>();
				theReportParameters.Add(new ReportParameter("DENOMINAZIONE", Denominazione));
				theReportParameters.Add(new ReportParameter("PARTITAIVA", PartitaIva));
				theReportParameters.Add(new ReportParameter("STRINGARIEPILOGOIVA", StringaRiepilogoIva));
				theReportParameters.Add(new ReportParameter("DATAGENERAZIONE", DataGenerazione));
				theReportParameters.Add(new ReportParameter("CODICEREPORT", theReport_CNT));
				// PrepareReportViewer receives the report stream, the five parameters and the four
				// data sources and fills theReportViewer by ref, which is then rendered to PDF
				// bytes.
				if (!ReportsManager.PrepareReportViewer(theReportStream, theReportParameters, theReportDataSourceList, ref theReportViewer, out theErrorMessage))
					throw new ErrorMessageException(theErrorMessage);

				byte[] theDocument = null;
				if (!ReportsManager.GetDocumentFromReportViewer(ReportsManager.RenderTypes.PDF, theReportViewer, out theDocument, out theErrorMessage))
					throw new ErrorMessageException(theErrorMessage);

				// The server date is read again, this time within the transaction, and becomes the
				// date passed to FILE.Create.
				if (!SqlServerDriver.GetServerDate(out theDateTime, theSqlTransaction, out theErrorMessage))
					throw new ErrorMessageException(theErrorMessage);

				// Both period dates are written as short dates with '/' removed, so dd/MM/yyyy
				// becomes ddMMyyyy; the form follows the current culture, and a null period date
				// throws here.
				string theFileName = "Dich_Iva_" + PERINIZ_DTC.Value.ToShortDateString().Replace("/","") + "_" + PERFINE_DTC.Value.ToShortDateString().Replace("/","");	
				FILE theFile = new FILE();
				if (!theFile.Create(theDocument, theFileName + ".pdf", theDateTime.Value, out theErrorMessage))
					throw new ErrorMessageException(theErrorMessage);

				FPTR theDocLink = null;
				// FPTR.Prepare ties the new FILE to this record's IDDOCPDF_UID field; only the
				// link's id is returned, and the caller assigns it.
				if (!FPTR.Prepare(theSqlTransaction, this, "IDDOCPDF_UID", theFile.ID_RGD, out theDocLink, out theErrorMessage))
					throw new ErrorMessageException(theErrorMessage);
				theIdFPTR = theDocLink.ID_RGD;
				return true;
			}
			catch(Exception ex)
			{
				theErrorMessage = new ErrorMessage(ex); theIdFPTR = null; return false;
			}
		}

		#region FieldsDefinition
		
		/// <summary>
		/// Copied from the general report query on compilation and zeroed on return to draft; the
		/// rule allows plus or minus 999999999999 with two decimals, and the six amount fields
		/// below follow the same pattern.
		/// </summary>
		[FieldBinding("AIMPODED_IMP", null, true, false, "Acquisti Imponibile Deducibile")]
		[FieldRuleNumeric(-999999999999, 999999999999, 2)]
		[PartNumber("KN3396GD")]
		public decimal AIMPODED_IMP = (decimal)0.000000;

		[FieldBinding("AIMPOIND_IMP", null, true, false, "Acquisti Imponibile Indeducibile")]
		[FieldRuleNumeric(-999999999999, 999999999999, 2)]
		[PartNumber("KN4396GD")]
		public decimal AIMPOIND_IMP = (decimal)0.000000;

		[FieldBinding("AIVADETR_IMP", null, true, false, "Acquisti Iva Detraibile")]
		[FieldRuleNumeric(-999999999999, 999999999999, 2)]
		[PartNumber("KN5396GD")]
		public decimal AIVADETR_IMP = (decimal)0.000000;

		[FieldBinding("AIVAINDE_IMP", null, true, false, "Acquisti Iva Indetraibile")]
		[FieldRuleNumeric(-999999999999, 999999999999, 2)]
		[PartNumber("KN6396GD")]
		public decimal AIVAINDE_IMP = (decimal)0.000000;

		[FieldBinding("VIMPONIB_IMP", null, true, false, "Vendite Imponibile")]
		[FieldRuleNumeric(-999999999999, 999999999999, 2)]
		[PartNumber("KN7396GD")]
		public decimal VIMPONIB_IMP = (decimal)0.000000;

		[FieldBinding("VIMPOSTA_IMP", null, true, false, "Vendite Imposta")]
		[FieldRuleNumeric(-999999999999, 999999999999, 2)]
		[PartNumber("KN8396GD")]
		public decimal VIMPOSTA_IMP = (decimal)0.000000;

		[FieldBinding("TOTALIVA_IMP", null, true, false, "Totale Iva")]
		[FieldRuleNumeric(-999999999999, 999999999999, 2)]
		[PartNumber("KN9396GD")]
		public decimal TOTALIVA_IMP = (decimal)0.000000;

		#endregion
	}
}
