/*
 * Entity with an active flag and a name, whose summary text is simply its NOME_TXG value.
 */
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using System;
using System.Data.SqlClient;

namespace Beltevan.SDK.Core.Modules.LET.Classes
{
    [TableBinding("ERP_LET_ARGM", false, true, false)]
    [ModelNumber("TELNEREX-PRJ-ERP-LET-ARGM")]
    public class ARGM : BoundEntity
    {
        [FieldBinding("ATTIVO___SNG", null, true, true, "Attivo")]
        [FieldRuleBoolean("SNG", false)]
        [PartNumber("LN9396FD")]
        public bool ATTIVO_SNG;
        [FieldBinding("NOME_____TXG", null, true, true, "Nome")]
        [FieldRuleString("TXG", true)]
        [PartNumber("MN0396FD")]
        public string NOME_TXG;

        /// <summary>
        /// Copies NOME_TXG into theSummaryText and returns true with a null error, so a null name
        /// gives a null summary yet still succeeds. The catch branch returns false with a null
        /// summary and an ErrorMessage built from the exception.
        /// </summary>
        public override bool GetSummary(SqlTransaction theSqlTransaction, out string theSummaryText, out ErrorMessage theErrorMessage)
        {
            try
            {
                theSummaryText = NOME_TXG;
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
