/*
 * Holds one row of MDL_ACQ_OSAL, a child of ORDN with a description and two nullable dates. Its
 * only behaviour is GetSummary, which joins the estimated date with the description.
 */
using System;
using System.Data.SqlClient;

using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.ACQ.Classes
{
	[TableBinding("MDL_ACQ_OSAL", false, true, false)]
	[ModelNumber("MSTMDL-PRJ-ERP-ACQ-OSAL")]
	public class OSAL : BoundEntity
	{
		[FieldBinding("IDORDN___UID", null, false, false,
			"Id Ordine di Acquisto")]
		[FieldRuleString("UID", true)]
		[ParentBinding(typeof(ORDN))]
		[PartNumber("SN9396BD")]
		public string IDORDN_UID;

		[FieldBinding("DESCRIZ__TXX", null, true, true,
			"Descrizione")]
		[FieldRuleString("TXX", true)]
		[PartNumber("TN0396BD")]
		public string DESCRIZ_TXX;

		/// <summary>
		/// Nullable, yet GetSummary reads its Value, so a row without it yields a false summary
		/// result.
		/// </summary>
		[FieldBinding("DTSTIMA__DTC", null, true, true,
			"Data stimata")]
		[FieldRuleDate(0L, 3155378112000000000L, false, true, 0L)]
		[PartNumber("TN1396BD")]
		public DateTime? DTSTIMA_DTC;

		[FieldBinding("DTEFFETT_DTC", null, true, true,
			"Data effettiva")]
		[FieldRuleDate(0L, 3155378112000000000L, false, false, 0L)]
		[PartNumber("TN2396BD")]
		public DateTime? DTEFFETT_DTC;

		public OSAL()
		{
		}

		public override bool GetSummary(SqlTransaction theSqlTransaction, out string theSummaryText, out ErrorMessage theErrorMessage)
		{
			try
			{
				theErrorMessage = null;

				// A null DTSTIMA_DTC makes .Value throw InvalidOperationException, which the catch
				// turns into a false result; the date format follows the current culture.
				theSummaryText = "Data stimata: " + DTSTIMA_DTC.Value.ToShortDateString() + " - ";

				// Descriptions of up to 50 characters appear whole; for example, a 60-character
				// one shows its first 50 characters followed by " ...".
				if (DESCRIZ_TXX.Length <= 50)
					theSummaryText += DESCRIZ_TXX;

				else
				{
					string lDESCRIZ_TXX = DESCRIZ_TXX.Substring(0, 50);

					theSummaryText += lDESCRIZ_TXX + " ...";
				}

				return (true);
			}
			catch (Exception Ex)
			{
				theErrorMessage = new ErrorMessage(Ex);

				theSummaryText = null;

				return (false);
			}
		}
	}
}
