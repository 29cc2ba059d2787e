/*
 * Binds MDL_PRI_RGTT rows holding a code and a name, and overrides GetSummary so the name alone
 * stands for the record.
 */
using System;
using System.Data.SqlClient;

using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

// Descrizione:
// Questa classe incapsula l'accesso alla tabella [MDL_PRI_RGTT]

namespace Beltevan.SDK.Core.Modules.PRI.Classes
{
	[TableBinding("MDL_PRI_RGTT", false, true, false)]
	[ModelNumber("MSTMDL-PRJ-ERP-PRI-RGTT")]
	public class RGTT : BoundEntity
	{
		// Campi
		[FieldBinding("CODICE___TXC", null, true, true, "Codice")]
		[FieldRuleString(0, 50, null, false, null)]
		[PartNumber("VN9376ND")]
		public string CODICE_TXC;

		[FieldBinding("NOME_____TXG", null, true, true, "Nome")]
		[FieldRuleString("TXG", true, null)]
		[PartNumber("WN0376ND")]
		public string NOME_TXG;

		// Metodi
		public override bool GetSummary(SqlTransaction theSqlTransaction, out string theSummaryText, out ErrorMessage theErrorMessage)
		{
			try
			{
				// The summary is NOME_TXG as stored, null or empty included; the transaction
				// argument is not used.
				theSummaryText = NOME_TXG;

				theErrorMessage = null;
				return true;
			}
			catch (Exception exc)
			{
				theErrorMessage = new ErrorMessage(exc);
				theSummaryText = null;
				return false;
			}
		}
	}
}
