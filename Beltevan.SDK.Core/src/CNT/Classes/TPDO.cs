/*
 * Bound entity for table MDL_CNT_TPDO that holds a name, an active flag and a duration in days.
 * GetSummary formats the name followed by the active state in parentheses.
 */
using System;
using System.Data.SqlClient;

namespace Beltevan.SDK.Core.Modules.CNT.Classes
{
    [Platform.Data.TableBinding("MDL_CNT_TPDO", false, true)]
    [Platform.Data.ModelNumber("MSTMDL-PRJ-ERP-CNT-TPDO")]
    public class TPDO : Platform.Data.BoundEntity
    {
        [Platform.Data.FieldBinding("ATTIVO___SNG", null, true, true, "Attivo")]
        [Platform.Data.FieldRuleBoolean("SNG", false)]
        [Platform.Data.PartNumber("FN4396BD")]
        public bool ATTIVO_SNG;

        [Platform.Data.FieldBinding("NOME_____TXG", null, true, true, "Nome")]
        [Platform.Data.FieldRuleString("TXG", true, null)]
        [Platform.Data.PartNumber("FN5396BD")]
        public string NOME_TXG;

        [Platform.Data.FieldBinding("DURATAGG_ING", null, true, true, "Durata in giorni")]
        [Platform.Data.FieldRuleNumeric("ING", 0)]
        [Platform.Data.PartNumber("IN9396BD")]
        public long DURATAGG_ING;

        /// <summary>
        /// Example: NOME_TXG "Mensile" with ATTIVO_SNG true gives "Mensile (Attivo)", and with
        /// ATTIVO_SNG false gives "Mensile (Non attivo)". A null name yields " (Attivo)" because
        /// null concatenates as empty.
        /// </summary>
        public override bool GetSummary(SqlTransaction theSqlTransaction, out string theSummaryText, out Platform.ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                theSummaryText = this.NOME_TXG + " (" + (this.ATTIVO_SNG == true ? "Attivo" : "Non attivo") + ")";
                return true;
            }
            catch (Exception theException)
            {
                theErrorMessage = new Platform.ErrorMessage(theException);
                theSummaryText = null;
                return false;
            }
        }
    }
}
