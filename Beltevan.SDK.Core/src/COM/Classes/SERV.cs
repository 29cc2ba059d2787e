/*
 * Models a record bound to table MDL_COM_SERV that belongs to a unit of measure (UNMI) and has a
 * code, a name and an estimated price. Its summary is built from its own fields alone, without
 * reading the unit.
 */
using System;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using System.Data.SqlClient;

namespace Beltevan.SDK.Core.Modules.COM.Classes
{
	// Implementation of the representative class for "/SdkTest/COM/SERV".

	[TableBinding("MDL_COM_SERV", false, true, false)]
	[ModelNumber("MSTMDL-PRJ-ERP-COM-SERV")]
	public class SERV : BoundEntity
	{

		[FieldBinding("IDUNMI___UID", null, true, true, "Id Unità di Misura")]
		[FieldRuleString("UID", true, null)]
		[ParentBinding(typeof(UNMI))]
		[PartNumber("FN1376MD")]
		public string IDUNMI_UID;

		[FieldBinding("CODICE___TXC", null, true, true, "Codice")]
		[FieldRuleString(0, 50, null, true)]
		[PartNumber("EN8376MD")]
		public string CODICE_TXC;

		[FieldBinding("NOME_____TXG", null, true, true, "Nome")]
		[FieldRuleString("TXG", true, null)]
		[PartNumber("EN9376MD")]
		public string NOME_TXG;

		public override bool GetSummary(SqlTransaction theSqlTransaction, out string theSummaryText, out ErrorMessage theErrorMessage)
		{
			try
			{

				// Null parts become empty strings, e.g. code S1 with no name gives "S1 - ".
				theSummaryText = CODICE_TXC + " - " + NOME_TXG;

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

		/// <summary>
		/// New instances start with an estimated price of zero.
		/// </summary>
		[FieldBinding("PREZZOST_IMP", null, true, true, "Prezzo stimato")]
		[FieldRuleNumeric("IMP", 0)]
		[PartNumber("FN0376MD")]
		public decimal PREZZOST_IMP = 0.000000M;

	}
}
