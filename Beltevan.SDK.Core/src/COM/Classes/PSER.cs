/*
 * Models a record bound to table MDL_COM_PSER that belongs to a line record (PLIN) and has a name
 * and an optional code. Its only logic, GetSummary, reads the parent line in the caller's
 * transaction so it can put the line's code in front of its own.
 */
using System;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using System.Data.SqlClient;

namespace Beltevan.SDK.Core.Modules.COM.Classes
{
	// Implementation of the representative class for "/SdkTest/COM/PSER".

	[TableBinding("MDL_COM_PSER", false, true, false)]
	[ModelNumber("MSTMDL-PRJ-ERP-COM-PSER")]
	public class PSER : BoundEntity
	{
		[FieldBinding("IDPLIN___UID", null, false, true, "Id Linea del Produttore")]
		[FieldRuleString("UID", true, null)]
		[ParentBinding(typeof(PLIN))]
		[PartNumber("AN0376MD")]
		public string IDPLIN_UID;

		[FieldBinding("NOME_____TXG", null, true, true, "Nome")]
		[FieldRuleString("TXG", true, null)]
		[PartNumber("ZN4376LD")]
		public string NOME_TXG;

		[FieldBinding("CODICE___TXC", null, true, true, "Codice")]
		[FieldRuleString(0, 50, null, false)]
		[PartNumber("ZN5376LD")]
		public string CODICE_TXC;

		public override bool GetSummary(SqlTransaction theSqlTransaction, out string theSummaryText, out ErrorMessage theErrorMessage)
		{
			try
			{

				PLIN plin = new PLIN();
				plin.ID_RGD = IDPLIN_UID;

				// A failed parent read throws, and the summary then returns false with null text.
				if (!plin.Read(theSqlTransaction, out theErrorMessage))
				{
					throw new ErrorMessageException(theErrorMessage);
				}

				theSummaryText = NOME_TXG;

				// Each optional part is added only when it is non-null, giving e.g. "[L1] S2 -
				// Name", "S2 - Name" or just "Name".
				if (CODICE_TXC != null)
				{
					theSummaryText = CODICE_TXC + " - " + theSummaryText;
				}

				if (plin.CODICE_TXC != null)
				{
					theSummaryText = "[" + plin.CODICE_TXC + "] " + theSummaryText;
				}

				theErrorMessage = null;
				return true;

			}
			catch (Exception theException)
			{
				theErrorMessage = new ErrorMessage(theException);
				theSummaryText = null;
				return false;
			}
		}
	}
}
