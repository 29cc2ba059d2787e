/*
 * Holds a classification entry bound to MDL_CNT_CECL: a description, a class code, an optional
 * voce code and an optional sottovoce code. GetSummary renders the entry as one line of text.
 */
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using System;
using System.Data.SqlClient;

namespace Beltevan.SDK.Core.Modules.CNT.Classes
{
    [TableBinding("MDL_CNT_CECL")]
    [ModelNumber("MSTMDL-PRJ-ERP-CNT-CECL")]
    public class CECL : BoundEntity
    {
        #region Binding

        [FieldBinding("DESCRIZ__TXG", null, true, true, "Descrizione")]
        [FieldRuleString("TXG", true)]
        [PartNumber("WN4386XD")]
        public string DESCRIZ_TXG;

        [FieldBinding("ATTIVO___SNG", null, true, true, "Attivo")]
        [FieldRuleBoolean("SNG")]
        [PartNumber("WN5386XD")]
        public bool ATTIVO_SNG;

        [FieldBinding("CLASSE___TXC", null, true, true, "Classe")]
        [FieldRuleString("TXC", 0, 10, null, true, null)]
        [PartNumber("WN6386XD")]
        public string CLASSE_TXC;

        [FieldBinding("VOCE_____TXC", null, true, true, "Voce")]
        [FieldRuleString("TXC", 0, 10, null, false, null)]
        [PartNumber("WN7386XD")]
        public string VOCE_TXC;

        [FieldBinding("SOTTVOCE_TXC", null, true, true, "Sottovoce")]
        [FieldRuleString("TXC", 0, 10, null, false, null)]
        [PartNumber("WN8386XD")]
        public string SOTTVOCE_TXC;



        #endregion

        #region Interfaccia Pubblica

        /// <summary>
        /// Writes the description, then the three codes run together inside brackets with no
        /// separator. For example, "Beni" with class "B", voce "II" and sottovoce "3" gives "Beni
        /// [BII3]". With a null voce and a null sottovoce it gives "Beni [B]".
        /// </summary>
        public override bool GetSummary(SqlTransaction theSqlTransaction, out string theSummaryText, out ErrorMessage theErrorMessage)
        {
            try
            {
                theSummaryText  = "";
                theSummaryText += DESCRIZ_TXG;
                theSummaryText += " [" + CLASSE_TXC;
                // A null voce or sottovoce adds nothing to the bracketed code.
                if (VOCE_TXC != null)
                {
                    theSummaryText += VOCE_TXC;
                }
                if (SOTTVOCE_TXC != null)
                {
                    theSummaryText += SOTTVOCE_TXC;
                }
                theSummaryText += "]";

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

        #endregion
    }
}
