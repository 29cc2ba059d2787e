/*
 * Maps one row of the ERP_HIS_BRAN table to an entity with an active flag, a code and a name. Its
 * summary text is the name, followed by the code in parentheses when a code is present.
 */
using System;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.HIS.Classes
{
	[TableBinding("ERP_HIS_BRAN", false, true, false)]
	[ModelNumber("TELNEREX-PRJ-ERP-HIS-BRAN")]
	public class BRAN : BoundEntity
	{

		[FieldBinding("ATTIVA___SNG", null, true, true, "Attiva")]
		[FieldRuleBoolean("SNG", false)]
		[PartNumber("XN9396ED")]
		public bool ATTIVA_SNG;
		[FieldBinding("CODICE___TXC", null, true, true, "Codice")]
		[FieldRuleString(0, 50, null, false, null)]
		[PartNumber("YN0396ED")]
		public string CODICE_TXC;
		[FieldBinding("NOME_____TXG", null, true, true, "Nome")]
		[FieldRuleString("TXG", true, null)]
		[PartNumber("YN1396ED")]
		public string NOME_TXG;

		/// <summary>
		/// For name "Alpha" and code "A1" this gives "Alpha (A1)". A null code leaves just "Alpha",
		/// and a null name concatenates as empty text. Any exception returns false, with a null
		/// summary and the exception wrapped in the error.
		/// </summary>
		public override bool GetSummary(SqlTransaction theSqlTransaction, out string theSummaryText, out ErrorMessage theErrorMessage)
		{
			try
			{
				theSummaryText = "";
				theSummaryText += NOME_TXG;
				if (CODICE_TXC != null)
				{
					theSummaryText += " (" + CODICE_TXC + ")";
				}

				theErrorMessage = null;
				return true;
			}
			catch (Exception e)
			{
				theErrorMessage = new ErrorMessage(e);
				theSummaryText = null;
				return false;
			}
		}
	}
}
