/*
 * Binds MDL_PRI_TATT rows with an active flag, a code and a name, and overrides GetSummary so the
 * name stands for the record; ATTIVO_SNG is a plain bool and starts as false on a new instance.
 */
using System;
using System.Data.SqlClient;

using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

// Descrizione:
// Questa classe incapsula l'accesso alla tabella [MDL_PRI_TATT]

namespace Beltevan.SDK.Core.Modules.PRI.Classes
{
	[TableBinding("MDL_PRI_TATT", false, true, false)]
	[ModelNumber("MSTMDL-PRJ-ERP-PRI-TATT")]
	public class TATT : BoundEntity
	{
		// Campi
		[FieldBinding("ATTIVO___SNG", null, true, true, "Attivo")]
		[FieldRuleBoolean("SNG", false)]
		[PartNumber("ON3376OD")]
		public bool ATTIVO_SNG;

		[FieldBinding("CODICE___TXC", null, true, true, "Codice")]
		[FieldRuleString(0, 50, null, false, null)]
		[PartNumber("ON4376OD")]
		public string CODICE_TXC;

		[FieldBinding("NOME_____TXG", null, true, true, "Nome")]
		[FieldRuleString("TXG", true, null)]
		[PartNumber("ON5376OD")]
		public string NOME_TXG;

		// Metodi
		public override bool GetSummary(SqlTransaction theSqlTransaction, out string theSummaryText, out ErrorMessage theErrorMessage)
		{
			try
			{
				// Returns NOME_TXG unchanged, null included; the transaction argument is unused
				// and ATTIVO_SNG plays no part.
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
