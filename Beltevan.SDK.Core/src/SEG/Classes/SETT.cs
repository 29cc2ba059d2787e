/*
 * Holds a record with an abbreviation and a required name, and returns the name as the summary
 * text that the base entity asks for.
 */
using System;
using System.Data.SqlClient;
using System.Xml.Serialization;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Core.Modules.DMS.Classes;
using Beltevan.SDK.Core.Modules.EML.Classes;
using Beltevan.SDK.Core.Modules.PRI.Classes;
using Beltevan.SDK.Core.Modules.SEG.Classes;

namespace Beltevan.SDK.Core.Modules.SEG.Classes
{
	[TableBinding("MDL_SEG_SETT", false, true, false)]
	[ModelNumber("MSTMDL-PRJ-ERP-SEG-SETT")]
	public class SETT : BoundEntity
	{

		[FieldBinding("ABBREV___TXC", null, true, true, "Abbreviazione")]
		[FieldRuleString(0, 50, null, false, null)]
		[PartNumber("JN4376ND")]
		public string ABBREV_TXC;

		[FieldBinding("NOME_____TXG", null, true, true, "Nome")]
		[FieldRuleString("TXG", true, null)]
		[PartNumber("JN5376ND")]
		public string NOME_TXG;

		/// <summary>
		/// The summary is the name as stored, so a record with a null name reports success with a
		/// null summary.
		/// </summary>
		public override bool GetSummary(SqlTransaction theSqlTransaction, out string theSummaryText, out ErrorMessage theErrorMessage)
		{
			try
			{
				theSummaryText = this.NOME_TXG;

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
