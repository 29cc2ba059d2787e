/*
 * Stores a named profile with an active flag, boolean flags for country scope and supplier type,
 * and a text field of nation codes. It also builds a short summary text from the name and the
 * active flag. GetSummary is the only method; every other member is a bound field.
 */
using System;
using System.Data.SqlClient;
using System.Windows.Forms;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Core.Modules.GES.Classes;
using Beltevan.SDK.Core.Modules.GES.Queries;
using Beltevan.SDK.Core.Modules.CNT.Queries;

namespace Beltevan.SDK.Core.Modules.CNT.Classes
{
    //====================================================================================================
    [TableBinding("MDL_CNT_PRDO", false, true, false)]
    [ModelNumber("MSTMDL-PRJ-ERP-CNT-PRDO")]
    public class PRDO : BoundEntity
    {
        /// <summary>
        /// Chooses the status word that GetSummary appends to the name.
        /// </summary>
        [FieldBinding("ATTIVO___SNG", null, true, true, "Attivo")]
        [FieldRuleBoolean("SNG", false)]
        [PartNumber("FN7396BD")]
        public bool ATTIVO_SNG;

        [FieldBinding("NOME_____TXG", null, true, true, "Nome")]
        [FieldRuleString("TXG", true, null)]
        [PartNumber("FN8396BD")]
        public string NOME_TXG;

        [FieldBinding("ITALIA___SNG", null, true, true, "Italia")]
        [FieldRuleBoolean("SNG", false)]
        [PartNumber("FN9396BD")]
        public bool ITALIA_SNG;

        [FieldBinding("COMUNIT__SNG", null, true, true, "Comunitario")]
        [FieldRuleBoolean("SNG", false)]
        [PartNumber("GN0396BD")]
        public bool COMUNIT_SNG;

        [FieldBinding("EXTRAUE__SNG", null, true, true, "Extra UE")]
        [FieldRuleBoolean("SNG", false)]
        [PartNumber("GN1396BD")]
        public bool EXTRAUE_SNG;

        [FieldBinding("FORNSTRG_SNG", null, true, true, "Fornitori strategici")]
        [FieldRuleBoolean("SNG", false)]
        [PartNumber("GN2396BD")]
        public bool FORNSTRG_SNG;

        [FieldBinding("SIGLENAZ_TXG", null, true, true, "Sigle Nazioni")]
        [FieldRuleString("TXG", false, null)]
        [PartNumber("GN3396BD")]
        public string SIGLENAZ_TXG;

        [FieldBinding("FORNNOST_SNG", null, true, true, "Fornitori Non Strategici")]
        [FieldRuleBoolean("SNG", false)]
        [PartNumber("NN3396BD")]
        public bool FORNNOST_SNG;

        /// <summary>
        /// Returns the summary through the out parameter and reports success; if an exception
        /// occurs, the text is null and the error is returned instead.
        /// </summary>
        public override bool GetSummary(SqlTransaction theSqlTransaction, out string theSummaryText, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                // Example: NOME_TXG "Alfa" with ATTIVO_SNG false gives "Alfa (Non attivo)"; a null
                // name is concatenated as empty, giving " (Attivo)" or " (Non attivo)".
                theSummaryText = NOME_TXG + " (" + (ATTIVO_SNG ? "Attivo" : "Non attivo") + ")";
                return (true);
            }
            catch (Exception theException)
            {
                theErrorMessage = new ErrorMessage(theException);
                theSummaryText = null;
                return (false);
            }
        }
    }

    // ----------------------------------------------------------------------------------------------------
}
