/*
 * Binds a record with an active flag, a name and a code to table MDL_GES_CNPR, and gives it a
 * display summary built from the name and the active flag.
 */
using System;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.GES.Classes
{
	[TableBinding("MDL_GES_CNPR", false, true, false)]
	[ModelNumber("MSTMDL-PRJ-ERP-GES-CNPR")]
	public class CNPR : BoundEntity
	{
		[FieldBinding("ATTIVO___SNG", null, true, true, "Attivo")]
		[FieldRuleBoolean("SNG", false)]
		[PartNumber("XN5376KD")]
		public bool ATTIVO_SNG;
		
		[FieldBinding("NOME_____TXG", null, true, true, "Nome")]
		[FieldRuleString("TXG", true, null)]
		[PartNumber("XN6376KD")]
		public string NOME_TXG;
		
		[FieldBinding("CODICE___TXC", null, true, true, "Codice")]
		[FieldRuleString(0, 50, null, false, null)]
		[PartNumber("AN8386XD")]
		public string CODICE_TXC;
		
		
		
		
		/// <summary>
		/// Appends the status in parentheses to the name. For example, NOME_TXG "Nord" with
		/// ATTIVO_SNG true gives "Nord (Attivo)", while a null name yields just " (Attivo)".
		/// Neither the code nor the transaction is used.
		/// </summary>
		public override bool GetSummary(SqlTransaction theSqlTransaction, out string theSummaryText, out ErrorMessage theErrorMessage)
		{
			try
			{
				//COSTRUZIONE _SUMMARY
				theSummaryText = NOME_TXG;
								if (this.ATTIVO_SNG)
				{
					theSummaryText += " ("+"Attivo"+")";
				}
				else
				{
					theSummaryText += " ("+"Non Attivo"+")";
				}
								theErrorMessage = null;
				return true;
			}
			catch (Exception ex)
			{
				// Any exception while building the text becomes a false return with a null summary
				// and an ErrorMessage built from that exception.
				theErrorMessage = new ErrorMessage(ex);
				theSummaryText = null;
				return false;
			}
		}
	}
	#pragma warning restore 1591
}
