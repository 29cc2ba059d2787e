/*
 * Models an area with a name, an active flag and a code, and builds a short summary text from the
 * name and the flag.
 */
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using System;
using System.Data.SqlClient;
using System.Windows.Forms;

namespace Beltevan.SDK.Core.Modules.GES.Classes
{
	[TableBinding("MDL_GES_AREA", false, true, false)]
	[ModelNumber("MSTMDL-PRJ-ERP-GES-AREA")]
	public class AREA : BoundEntity
	{
		[FieldBinding("NOME_____TXG", null, true, true, "Nome")]
		[FieldRuleString("TXG", true, null), PartNumber("XN8376KD")]
		public string NOME_TXG;

		[FieldBinding("ATTIVA___SNG", null, true, true, "Attiva")]
		[FieldRuleBoolean("SNG"), PartNumber("XN9376KD")]
		public bool ATTIVA_SNG = false;

		[FieldBinding("CODICE___TXC", null, true, true, "Codice")]
		[FieldRuleString(0, 50, null, false, null), PartNumber("AN6386XD")]
		public string CODICE_TXC;

		/// <summary>
		/// Appends the active state to the name: a name of "Nord" with ATTIVA_SNG true gives "Nord
		/// (Attiva)", and with false gives "Nord (Non Attiva)". A null name leaves only the suffix.
		/// </summary>
		public override bool GetSummary(SqlTransaction theSqlTransaction, out string theSummaryText, out ErrorMessage theErrorMessage)
		{
			try
			{
				theSummaryText = this.NOME_TXG;
				if (this.ATTIVA_SNG)
				{
					theSummaryText += " (Attiva)";
				}
				else
				{
					theSummaryText += " (Non Attiva)";
				}
				theErrorMessage = null;
				return true;
			}
			catch (Exception ex)
			{
				// Both out values are set on failure, so the summary is null whenever false is
				// returned.
				theErrorMessage = new ErrorMessage(ex);
				theSummaryText = null;
				return false;
			}
		}
	}
}
