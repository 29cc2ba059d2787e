/*
 * Maps a privilege row of SYS_SEC_PRIV to a bound entity with a code, a system flag, a creation
 * date and a description, and builds a one-line summary from the code and the flag. Any exception
 * while building it comes back as an ErrorMessage with false instead of being thrown.
 */
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using System;
using System.Data.SqlClient;

namespace Beltevan.SDK.Core.Modules.SEC.Classes
{
    [TableBinding("SYS_SEC_PRIV")]
    [ModelNumber("MSTSYS-PRJ-ERP-SEC-PRIV")]
    public class PRIV : BoundEntity
    {
        #region FIELDS
        [FieldBinding("CODICE___TXG", null, false, true, "Codice"), FieldRuleString("TXG", true), PartNumber("LN2356YD")]
        public string CODICE_TXG;
        [FieldBinding("SISTEMA__SNG", null, true, true, "Privilegio di sistema"), FieldRuleBoolean("SNG", false), PartNumber("LN3356YD")]
        public bool SISTEMA_SNG;
        [FieldBinding("DATACREA_DTR", "GETDATE()", false, false, "Data creazione"), FieldRuleDate("DTR", true, 0), PartNumber("LN4356YD")]
        public DateTime? DATACREA_DTR;
        [FieldBinding("DESCR____TXG", null, true, true, "Descrizione"), FieldRuleString("TXG", false), PartNumber("ON2356YD")]
        public string DESCR_TXG;

        #endregion FIELD

        #region METHODS
        public override bool GetSummary(SqlTransaction theSqlTransaction, out string theSummaryText, out ErrorMessage theErrorMessage)
        {
            #region LOGIC

            try
            {
                // Example: code ADM with SISTEMA_SNG true gives "ADM (di Sistema)". A null code
                // still yields the suffix alone, because concatenating null with a string gives
                // just the string.
                theSummaryText = CODICE_TXG;

                // Appendiamo se è di sistema o meno
                if (SISTEMA_SNG)
                {
                    theSummaryText += " (di Sistema)";
                }
                else
                {
                    theSummaryText += " (non di Sistema)";
                }

                theErrorMessage = null;
                return true;
            }
            catch (Exception ex)
            {
                // The summary is nulled so that a caller receiving false never also gets a
                // half-built text.
                theErrorMessage = new ErrorMessage(ex);
                theSummaryText = null;
                return false;
            }

            #endregion LOGIC
        }

		#endregion METHODS
	}
}
