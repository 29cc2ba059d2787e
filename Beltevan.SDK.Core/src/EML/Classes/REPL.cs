/*
 * Models a reply-to address with default and active flags, stored in MDL_EML_REPL and referenced
 * by MITT senders. GetSummary reports the address itself, and TELNEREXGetIndirizzoByMittente finds
 * the reply-to address for a sender through the GETINDIRIZZOREPLYTO query.
 */
using System.Data;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Core.Modules.EML.Queries;

namespace Beltevan.SDK.Core.Modules.EML.Classes
{
	[TableBinding("MDL_EML_REPL", false, true, false)]
    [ModelNumber("MSTMDL-PRJ-ERP-EML-REPL")]
	public class REPL : BoundEntity
    {
		[FieldBinding("INDIRIZZ_EML", null, true, true, "Indirizzo e-mail")]
		[FieldRuleString("EML", true, null)]
        [PartNumber("BN8396PD")]
		public string INDIRIZZ_EML; 
		[FieldBinding("PREDEFIN_SNG", null, true, true, "Predefinito")]
		[FieldRuleBoolean("SNG", false)]
        [PartNumber("BN9396PD")]
		public bool PREDEFIN_SNG; 
		[FieldBinding("ATTIVO___SNG", null, true, true, "Attivo")]
		[FieldRuleBoolean("SNG", false)]
        [PartNumber("CN0396PD")]
		public bool ATTIVO_SNG; 

		#region Implementazione di BoundEntity
		public override bool GetSummary(SqlTransaction theSqlTransaction, out string theSummaryText, out ErrorMessage theErrorMessage)
		{
			try
			{
				theSummaryText = this.INDIRIZZ_EML;
				theErrorMessage = null;
				return true;
			}
			catch (System.Exception exc)
			{
				theErrorMessage = new ErrorMessage(exc);
				theSummaryText = null;
				return false;
			}
		}
		#endregion

        #region Metodi specifici del REPL
        public bool TELNEREXGetIndirizzoByMittente(string theMittente, out string theReplyTo, out ErrorMessage theErrorMessage)
        {
            try
            {
                theReplyTo = null;
                DataTable tableQRY_GETINDIRIZZOREPLYTO = new DataTable();
                // Unlike the other queries in these classes, this read is given no SqlTransaction
                // argument.
                if (!(SqlServerDriver.ReadCustomTable(new GETINDIRIZZOREPLYTO()
                {
                    INPUT_MITTENTE = { Value = theMittente }
                }, out tableQRY_GETINDIRIZZOREPLYTO, out theErrorMessage)))
                    throw new ErrorMessageException(theErrorMessage);
                // An address is returned only on exactly one match. Zero rows or two rows both
                // leave theReplyTo null while the method still returns true, so callers must check
                // for null as well as the return value.
                if (tableQRY_GETINDIRIZZOREPLYTO.Rows.Count == 1)
                    theReplyTo = tableQRY_GETINDIRIZZOREPLYTO.Rows[0][0].ToString();
                theErrorMessage = null;
                return true;
            }
            catch (System.Exception exc)
            {
                theErrorMessage = new ErrorMessage(exc);
                theReplyTo = null;
                return false;
            }
        }
        #endregion
	}
}
