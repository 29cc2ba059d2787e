/*
 * Maps a row of MDL_PRI_LAUT that holds only a name, which LATT rows point to through IDLAUT_UID.
 */
using Taldaro.Logger.Core;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using System;
using System.Data.SqlClient;
using System.Xml.Serialization;

namespace Beltevan.SDK.Core.Modules.PRI.Classes
{
    [TableBinding("MDL_PRI_LAUT", false, true, false)]
    [ModelNumber("MSTMDL-PRJ-ERP-PRI-LAUT")]
    public class LAUT : BoundEntity
    {
        [FieldBinding("NOME_____TXG", null, true, true, "Nome")]
        [FieldRuleString("TXG", true)]
        [PartNumber("NN3376OD")]
        public string NOME_TXG;

        /// <summary>
        /// Returns the name unchanged as the summary, null included, without reading the
        /// transaction. The catch path sets the text to null and returns the exception as the
        /// error.
        /// </summary>
        public override bool GetSummary(SqlTransaction theSqlTransaction, out string theSummaryText, out ErrorMessage theErrorMessage)
        {
            try
            {
                theSummaryText = NOME_TXG;
                theErrorMessage = null;

                return true;
            }
            catch (System.Exception e)
            {
                theErrorMessage = new ErrorMessage(e);
                theSummaryText = null;
                return false;
            }
        }
    }
}
