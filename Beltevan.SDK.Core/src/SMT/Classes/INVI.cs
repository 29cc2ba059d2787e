/*
 * Records one attempt to send a message: the job it belonged to, the SMTP server used with a copy
 * of that server's name and port, whether it succeeded, the error text and a creation timestamp.
 * GetSummary builds a one-line description from the date and the success flag.
 */
using System;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.SMT.Classes
{
	[TableBinding("SYS_SMT_INVI", false, false, false)]
	[ModelNumber("MSTSYS-PRJ-ERP-SMT-INVI")]
	public class INVI : BoundEntity
	{
		[FieldBinding("IDJOB____UID", null, false, false, "Id Job di Invio del Mesaggio")]
		[FieldRuleString("UID", true, null)]
		[ParentBinding(typeof(JOBS))]
		[PartNumber("GN2366SD")]
		public string IDJOB_UID;

		[FieldBinding("IDSMTP___UID", null, false, false, "Id SMTP Server")]
		[FieldRuleString("UID", true, null)]
		[ParentBinding(typeof(SMTP))]
		[PartNumber("GN3366SD")]
		public string IDSMTP_UID;

		[FieldBinding("SUCCESSO_SNG", null, false, false, "Successo dell'Invio")]
		[FieldRuleBoolean("SNG", false)]
		[PartNumber("HN3366SD")]
		public bool SUCCESSO_SNG;

		[FieldBinding("SMTPNOME_TXG", null, false, false, "Nome SMTP")]
		[FieldRuleString("TXG", false, null)]
		[PartNumber("HN4366SD")]
		public string SMTPNOME_TXG;

		[FieldBinding("SMTPPORT_ING", null, false, false, "Porta SMTP")]
		[FieldRuleNumeric("ING", 0)]
		[PartNumber("HN5366SD")]
		public long SMTPPORT_ING;

		/// <summary>
		/// The database fills this with GETDATE() when no value is given, so it holds the server's
		/// time rather than the client's.
		/// </summary>
		[FieldBinding("REGDATA__DTR", "GETDATE()", false, false, "Data di Creazione del Record")]
		[FieldRuleDate("DTR", true, 0)]
		[PartNumber("GN0366SD")]
		public Nullable<DateTime> REGDATA_DTR;

		[FieldBinding("ERRORE___TXX", null, false, false, "Errore")]
		[FieldRuleString("TXX", false, null)]
		[PartNumber("GN1366SD")]
		public string ERRORE_TXX;
		/// <summary>
		/// Produces text such as "Invio del &lt;date&gt; - Successo: Si", using "No" when
		/// SUCCESSO_SNG is false. theSqlTransaction is not used. If REGDATA_DTR has no value,
		/// .Value throws InvalidOperationException. The catch then returns false with empty text.
		/// </summary>
		public override bool GetSummary(SqlTransaction theSqlTransaction, out string theSummaryText, out ErrorMessage theErrorMessage)
		{
			try
			{
				theSummaryText = "";
				theSummaryText += "Invio del " + this.REGDATA_DTR.Value.ToString() + " - Successo: " + (this.SUCCESSO_SNG ? "Si" : "No");
				theErrorMessage = null; return true;
			}
			catch (Exception ex)
			{
				theErrorMessage = new ErrorMessage(ex);
				theSummaryText = "";
				return false;
			}
		}
	}
}
