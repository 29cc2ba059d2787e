namespace Beltevan.SDK.Core.Modules.CMS.Classes {
	using Beltevan.SDK.Core.Platform;
	using System.Windows.Forms;
	using System;
	using System.Data;
	using System.Data.SqlClient;
	using Taldaro.SDK.Core;	
	using Beltevan.SDK.Core.Platform.Data;
	using Beltevan.SDK.Core.Platform.Application;
	using Beltevan.SDK.Core.Modules.CMS.Queries;
	using Beltevan.SDK.Core.Modules.PRI.Classes;

	/// <summary>
	/// Role with a required name and an optional code that GetIdByCodice can search by.
	/// </summary>
	[TableBinding(tableName: "MDL_CMS_RUOL", isUsingUid: false)]
	[ModelNumber(value: "MSTMDL-PRJ-ERP-CMS-RUOL")]
	public class RUOL : BoundEntity {

		[FieldBinding(fieldName: "IDINFO___UID", fieldLabel: "Id Informativa Privacy", nullable: true)]
		[FieldRuleString(fieldType: "UID", required: false)]
		[ParentBinding(parentType: typeof(INFO))]
		[PartNumber(value: "SN7376FD")]
		public string IDINFO_UID;

		[FieldBinding(fieldName: "CODICE___TXG", fieldLabel: "Codice", nullable: true)]
		[FieldRuleString(fieldType: "TXG", required: false)]
		[PartNumber(value: "XN1366RD")]
		public string CODICE_TXG;

		[FieldBinding(fieldName: "NOME_____TXG", fieldLabel: "Nome")]
		[FieldRuleString(fieldType: "TXG", required: true)]
		[PartNumber(value: "JN1366ID")]
		public string NOME_TXG;

		[FieldBinding("REGDATA__DTR", "GETDATE()", false, false, "Data Creazione Record")]
		[FieldRuleDate(fieldType: "DTR")]
		[PartNumber(value: "JN2366ID")]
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
				theSummaryText = NOME_TXG;

				// The code is added only when present, for example "Editor (Codice: ED)"; with a
				// null code the summary is the bare name.
				if (CODICE_TXG != null) {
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
		/// Succeeds only when exactly one role matches the code. No match or several matches both
		/// fail with "Ruolo non disponibile" and a null id.
		/// </summary>
		public bool GetIdByCodice(string theCodice, out string theId, out ErrorMessage theErrorMessage) {
			try {
				DataTable lTabella = null;

				if (!SqlServerDriver.ReadCustomTable(theSqlQuery: new GETRUOLOBYCODICE() {
					INPUT_CODICE = { Value = theCodice }
				}, theCustomTable: out lTabella, theErrorMessage: out theErrorMessage)) {
					throw new ErrorMessageException(theErrorMessage);
				}

				if (lTabella.Rows.Count != 1) {
					theErrorMessage = new ErrorMessage("Ruolo non disponibile");
					theId = null;
					return false;
				}

				// The id is read from the ID_______RGD column of the single row and returned as
				// text.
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
