/*
 * Describes a CMS role bound to table MDL_CMS_RUOL: a name, an optional code, a link to a privacy
 * notice (INFO) and a registration date. GetSummary builds the role's display text. GetIdByCodice
 * resolves a code to the role's key through a query and accepts the result only when exactly one
 * role matches.
 */
namespace Beltevan.SDK.Core.Modules.CMS.Classes {
	using Beltevan.SDK.Core.Platform;
	using System.Windows.Forms;
	using System;
	using System.Data;
	using System.Data.SqlClient;
	using Taldaro.SDK.Core;	
	using Beltevan.SDK.Core.Platform.Data;
	using Beltevan.SDK.Core.Modules.CMS.Queries;
	using Beltevan.SDK.Core.Modules.PRI.Classes;

	[TableBinding("MDL_CMS_RUOL")]
	[ModelNumber("MSTMDL-PRJ-ERP-CMS-RUOL")]
	public class RUOL : BoundEntity {

		[FieldBinding("IDINFO___UID", null, true, true, "Id Informativa Privacy")]
		[FieldRuleString("UID", false)]
		[ParentBinding(typeof(INFO))]
		[PartNumber("SN7376FD")]
		public string IDINFO_UID;

		/// <summary>
		/// Optional code; GetSummary uses it and GetIdByCodice looks roles up by it.
		/// </summary>
		[FieldBinding("CODICE___TXG", null, true, true, "Codice")]
		[FieldRuleString("TXG", false)]
		[PartNumber("XN1366RD")]
		public string CODICE_TXG;

		[FieldBinding("NOME_____TXG", null, true, true, "Nome")]
		[FieldRuleString("TXG", true)]
		[PartNumber("JN1366ID")]
		public string NOME_TXG;

		[FieldBinding("REGDATA__DTR", "GETDATE()", false, false, "Data Creazione Record")]
		[FieldRuleDate("DTR", false, 0L)]
		[PartNumber("JN2366ID")]
		public System.DateTime? REGDATA_DTR;

		#region Sovrascrittura procedure

		/// <summary>
		/// Sovrascrivere questa procedura per poter generare testi personalizzati di sintesi.
		/// </summary>
		/// <param name="theSqlTransaction">L'attuale transazione SQL</param>
		/// <param name="theSummaryText"></param>
		/// <param name="theErrorMessage"></param>
		/// <returns>Vero se tutto è andato a buon fine. Falso altrimenti</returns>
		public override bool GetSummary(SqlTransaction theSqlTransaction, out string theSummaryText, out ErrorMessage theErrorMessage) {
			try {
				// Example: name "Admin" with code "ADM" gives "Admin (Codice: ADM)"; with a null
				// code the text is just the name.
				theSummaryText = NOME_TXG;

				if (CODICE_TXG != null) {
					// If NOME_TXG is null, string concatenation treats it as empty, so the text
					// starts with " (Codice: ".
					theSummaryText = theSummaryText + " (Codice: " + CODICE_TXG + ")";
				}

				theErrorMessage = null;
				return true;
			} catch (Exception ex) {
				theErrorMessage = new ErrorMessage(ex);
				theSummaryText = null;
				return false;
			}
		}
		#endregion
		
		/// <summary>
		/// Returns true and the role key only for a unique match; on any other result or error,
		/// theId is null.
		/// </summary>
		public bool GetIdByCodice(string theCodice, out string theId, out ErrorMessage theErrorMessage) {
			try {
				DataTable lTabella = null;

				if (!SqlServerDriver.ReadCustomTable(theSqlQuery: new GETRUOLOBYCODICE() {
					INPUT_CODICE = { Value = theCodice }
				}, theDataTable: out lTabella, theErrorMessage: out theErrorMessage)) {
					throw new ErrorMessageException(theErrorMessage);
				}

				// Both zero matches and several matches with the same code give the same "Ruolo
				// non disponibile" error, so a duplicated code cannot be resolved.
				if (lTabella.Rows.Count != 1) {
					theErrorMessage = new ErrorMessage("Ruolo non disponibile");
					theId = null;
					return false;
				}

				// The key is read from the raw query column ID_______RGD and turned into a string.
				theId = lTabella.Rows[0]["ID_______RGD"].ToString();

				return true;
			} catch (Exception ex) {
				theErrorMessage = new ErrorMessage(ex);
				theId = null;
				return false;
			}
		}
	}
}
