/*
 * Maps MDL_PRI_REGT rows, which point to a stored file and carry a version number, and builds a
 * report preview. On create, OnBeforeCreate asks GetUltimaVersione for a number from the database
 * inside the create's transaction and writes it into VERSIONE_ING before handing over to the base
 * create logic. GeneraAnteprima does not use the row's fields: it reads a header table and nine
 * detail tables, loads the PRI_REGISTRO report definition and binds everything to a WinForms
 * ReportViewer. Each method catches exceptions in its body and reports failure by returning false
 * with an ErrorMessage.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO;

using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

// Descrizione:
// Questa classe incapsula l'accesso alla tabella [MDL_PRI_REGT]

namespace Beltevan.SDK.Core.Modules.PRI.Classes
{
	[TableBinding("MDL_PRI_REGT", false, true, false)]
	[ModelNumber("MSTMDL-PRJ-ERP-PRI-REGT")]
	public class REGT : BoundEntity
	{
		// Campi
		[FieldBinding("IDFPTRRE_UID", null, true, true, "Id Puntatore al File PDF del Registro")]
		[FieldRuleString("UID", false, null)]
		[ParentBinding(typeof(Beltevan.SDK.Core.Modules.DMS.Classes.FPTR))]
		[PartNumber("DN2376OD")]
		public string IDFPTRRE_UID;

		/// <summary>
		/// Filled by OnBeforeCreate from GetUltimaVersione on every create, so a value the caller
		/// sets before creating is overwritten.
		/// </summary>
		[FieldBinding("VERSIONE_ING", null, false, false, "Versione")]
		[FieldRuleNumeric("ING", 0)]
		[PartNumber("DN1376OD")]
		public long VERSIONE_ING;

		// Event-handler
		protected override bool OnBeforeCreate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
		{
			try
			{
                long ultimaVersione = 0;
                // The lookup gets the create's transaction; if it fails, the base create logic is
                // never reached and false comes back through the catch.
                if (!GetUltimaVersione(theSqlTransaction, out ultimaVersione, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }
                // No arithmetic happens here: whatever the query returns, for example 3, becomes
                // this row's version.
                VERSIONE_ING = ultimaVersione;

                // With the version in place, the base class's result decides whether creation goes
                // on.
                return base.OnBeforeCreate(theSqlTransaction, out theErrorMessage);
			}
			catch (Exception exc)
			{
				// Both the rethrown ErrorMessageException and unexpected errors end here, so
				// failure always surfaces as false plus an ErrorMessage.
				theErrorMessage = new ErrorMessage(exc);
				return false;
			}
		}

		// Metodi
		private bool GetUltimaVersione(SqlTransaction theSqlTransaction, out long theUltimaVersione, out ErrorMessage theErrorMessage)
		{
			try
			{
                DataTable miaTabella = null;
                // The parameter list is empty, so the result depends only on the database state
                // reached through the transaction.
                if (!SqlServerDriver.ReadCustomTable("PRI_GETULTIMAVERSIONEREGISTRO", new List<SqlParameter>(), theSqlTransaction, out miaTabella, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                // Takes the first cell of the first row, which must hold a boxed 64-bit integer
                // because the direct unboxing cast throws for an int or DBNull; an empty result
                // throws on Rows[0], and all of these land in the catch.
                theUltimaVersione = (long)miaTabella.Rows[0][0];

                return true;
			}
			catch (Exception exc)
			{
				theErrorMessage = new ErrorMessage(exc);
				// Reset to 0 on failure, though OnBeforeCreate never reads it when false comes
				// back.
				theUltimaVersione = 0;
				return false;
			}
		}

		/// <summary>
		/// The viewer is touched only after the header, all nine tables and the report definition
		/// have been read, so any failure before that leaves the viewer as it was.
		/// </summary>
		public bool GeneraAnteprima(Microsoft.Reporting.WinForms.ReportViewer theReportViewer, out ErrorMessage theErrorMessage)
		{
			try
			{
                DataTable miaIntestazione = null;
                // Unlike the version lookup, these reads take no transaction.
                if (!SqlServerDriver.ReadCustomTable("PRI_GETULTIMAINTESTAZIONEPRIVACY", new List<SqlParameter>(), out miaIntestazione, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }
                // Exactly one header row is required: zero or two rows both stop here with a
                // user-facing message instead of an exception.
                if (miaIntestazione.Rows.Count != 1)
                {
                    theErrorMessage = new ErrorMessage("Attenzione! Verificare che esista una 'Intestazione Privacy' valida prima di procedere alla generazione del Report.");
                    return false;
                }

				// One table per report section, read in the order below; the first failed read
				// aborts the rest.
				DataTable miaTabella1 = null;
				DataTable miaTabella2 = null;
				DataTable miaTabella3 = null;
				DataTable miaTabella4 = null;
				DataTable miaTabella5 = null;
				DataTable miaTabella6 = null;
				DataTable miaTabella7 = null;
				DataTable miaTabella8 = null;
				DataTable miaTabella9 = null;

				if (!SqlServerDriver.ReadCustomTable("PRI_REPORT_RIGHEREGISTRO", new List<SqlParameter>(), out miaTabella1, out theErrorMessage))
				{
					throw new ErrorMessageException(theErrorMessage);
				}
				if (!SqlServerDriver.ReadCustomTable("PRI_REPORT_FINALITAREGISTRO", new List<SqlParameter>(), out miaTabella2, out theErrorMessage))
				{
					throw new ErrorMessageException(theErrorMessage);
				}
				if (!SqlServerDriver.ReadCustomTable("PRI_REPORT_BASILEGALIREGISTRO", new List<SqlParameter>(), out miaTabella3, out theErrorMessage))
				{
					throw new ErrorMessageException(theErrorMessage);
				}
				if (!SqlServerDriver.ReadCustomTable("PRI_REPORT_INTERESSATIREGISTRO", new List<SqlParameter>(), out miaTabella4, out theErrorMessage))
				{
					throw new ErrorMessageException(theErrorMessage);
				}
				if (!SqlServerDriver.ReadCustomTable("PRI_REPORT_DATIPERSONALIREGISTRO", new List<SqlParameter>(), out miaTabella5, out theErrorMessage))
				{
					throw new ErrorMessageException(theErrorMessage);
				}
				if (!SqlServerDriver.ReadCustomTable("PRI_REPORT_DESTINATARIREGISTRO", new List<SqlParameter>(), out miaTabella6, out theErrorMessage))
				{
					throw new ErrorMessageException(theErrorMessage);
				}
				if (!SqlServerDriver.ReadCustomTable("PRI_REPORT_TRASFERIMENTIPAESIREGISTRO", new List<SqlParameter>(), out miaTabella7, out theErrorMessage))
				{
					throw new ErrorMessageException(theErrorMessage);
				}
				if (!SqlServerDriver.ReadCustomTable("PRI_REPORT_TERMINICANCELLAZIONEREGISTRO", new List<SqlParameter>(), out miaTabella8, out theErrorMessage))
				{
					throw new ErrorMessageException(theErrorMessage);
				}
				if (!SqlServerDriver.ReadCustomTable("PRI_REPORT_MISURESICUREZZAREGISTRO", new List<SqlParameter>(), out miaTabella9, out theErrorMessage))
				{
					throw new ErrorMessageException(theErrorMessage);
				}

				// Il parametro passato alla ReportDataSource deve coincidere con il nome del DataSet che viene impostato nel report tramite il wizard del report
				Microsoft.Reporting.WinForms.ReportDataSource miaSorgente1 = new Microsoft.Reporting.WinForms.ReportDataSource("REPORT_REGISTRO_1", miaIntestazione);
				// Each detail table is paired with its dataset name, from REPORT_REGISTRO_RIGHE
				// for miaTabella1 through REPORT_REGISTRO_MISURESICUREZZA for miaTabella9; only
				// the header table goes to REPORT_REGISTRO_1.
				Microsoft.Reporting.WinForms.ReportDataSource miaSorgente2 = new Microsoft.Reporting.WinForms.ReportDataSource("REPORT_REGISTRO_RIGHE", miaTabella1);
				Microsoft.Reporting.WinForms.ReportDataSource miaSorgente3 = new Microsoft.Reporting.WinForms.ReportDataSource("REPORT_REGISTRO_FINALITA", miaTabella2);
				Microsoft.Reporting.WinForms.ReportDataSource miaSorgente4 = new Microsoft.Reporting.WinForms.ReportDataSource("REPORT_REGISTRO_BASILEGALI", miaTabella3);
				Microsoft.Reporting.WinForms.ReportDataSource miaSorgente5 = new Microsoft.Reporting.WinForms.ReportDataSource("REPORT_REGISTRO_INTERESSATI", miaTabella4);
				Microsoft.Reporting.WinForms.ReportDataSource miaSorgente6 = new Microsoft.Reporting.WinForms.ReportDataSource("REPORT_REGISTRO_DATIPERSONALI", miaTabella5);
				Microsoft.Reporting.WinForms.ReportDataSource miaSorgente7 = new Microsoft.Reporting.WinForms.ReportDataSource("REPORT_REGISTRO_DESTINATARI", miaTabella6);
				Microsoft.Reporting.WinForms.ReportDataSource miaSorgente8 = new Microsoft.Reporting.WinForms.ReportDataSource("REPORT_REGISTRO_TRASFERIMENTIPAESI", miaTabella7);
				Microsoft.Reporting.WinForms.ReportDataSource miaSorgente9 = new Microsoft.Reporting.WinForms.ReportDataSource("REPORT_REGISTRO_TERMINICANCELLAZIONE", miaTabella8);
				Microsoft.Reporting.WinForms.ReportDataSource miaSorgente10 = new Microsoft.Reporting.WinForms.ReportDataSource("REPORT_REGISTRO_MISURESICUREZZA", miaTabella9);

				// Carico il formato report dalle risorse embedded interne
				Stream miaTablePlantransazioniStream = null;
				// A missing definition aborts here, still before the viewer is changed.
				if (!ReportsManager.GetReportStream("PRI_REGISTRO", out miaTablePlantransazioniStream, out theErrorMessage))
				{
					throw new ErrorMessageException(theErrorMessage);
				}

				// Imposto gli elementi della sezione DATA
				theReportViewer.LocalReport.LoadReportDefinition(miaTablePlantransazioniStream);

				// Clearing first keeps a viewer reused across previews from holding an earlier
				// run's tables next to the new ones.
				theReportViewer.LocalReport.DataSources.Clear();

				theReportViewer.LocalReport.DataSources.Add(miaSorgente1);
				theReportViewer.LocalReport.DataSources.Add(miaSorgente2);
				theReportViewer.LocalReport.DataSources.Add(miaSorgente3);
				theReportViewer.LocalReport.DataSources.Add(miaSorgente4);
				theReportViewer.LocalReport.DataSources.Add(miaSorgente5);
				theReportViewer.LocalReport.DataSources.Add(miaSorgente6);
				theReportViewer.LocalReport.DataSources.Add(miaSorgente7);
				theReportViewer.LocalReport.DataSources.Add(miaSorgente8);
				theReportViewer.LocalReport.DataSources.Add(miaSorgente9);
				theReportViewer.LocalReport.DataSources.Add(miaSorgente10);

				// Local mode makes the viewer render from the definition and tables just supplied;
				// RefreshReport starts rendering, and the print-layout and page-width settings
				// follow it.
				theReportViewer.ProcessingMode = Microsoft.Reporting.WinForms.ProcessingMode.Local;
				theReportViewer.RefreshReport();
				theReportViewer.SetDisplayMode(Microsoft.Reporting.WinForms.DisplayMode.PrintLayout);
				theReportViewer.ZoomMode = Microsoft.Reporting.WinForms.ZoomMode.PageWidth;

				return true;
			}
			catch (Exception exc)
			{
				theErrorMessage = new ErrorMessage(exc);
				return false;
			}
		}
	}
}
