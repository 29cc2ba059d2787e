/*
 * Stores a profile with a name, a code and an active flag. Its summary is the name followed by the
 * code in parentheses.
 */
using System;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Modules.CMS.Classes;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.PSW.Classes
{
    [TableBinding("MDL_PSW_PROF", false, true, false)]
    [ModelNumber("MSTMDL-PRJ-ERP-PSW-PROF")]
    public class PROF : BoundEntity
    {
        [FieldBinding("NOME_____TXG", null, true, true, "Nome")]
        [PartNumber("QN7396ED")]
        [FieldRuleString("TXG", true, null)]
        public string NOME_TXG;

        [FieldBinding("CODICE___TXC", null, true, true, "Codice")]
        [PartNumber("QN8396ED")]
        [FieldRuleString(0, 50, null, true, null)]
        public string CODICE_TXC;

        [FieldBinding("ATTIVO___SNG", null, true, true, "Attivo")]
        [PartNumber("QN9396ED")]
        [FieldRuleBoolean("SNG", false)]
        public bool ATTIVO_SNG = false;
        public override bool GetSummary(SqlTransaction theSqlTransaction, out string theSummaryText, out ErrorMessage theErrorMessage)
        {
            try
            {
                // Example: NOME_TXG "Tester" and CODICE_TXC "TST" give "Tester (Codice: TST)". A
                // null part joins as empty text, so a null code gives "Tester (Codice: )".
                theSummaryText = this.NOME_TXG + " (Codice: " + this.CODICE_TXC + ")";
                theErrorMessage = null;

                return true;
            }
            catch (Exception exception)
            {
                theErrorMessage = new ErrorMessage(exception);
                theSummaryText = null;
                return false;
            }
        }
    }
}
