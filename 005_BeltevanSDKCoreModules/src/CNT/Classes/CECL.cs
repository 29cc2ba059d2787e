using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using System;
using System.Data.SqlClient;

namespace Beltevan.SDK.Core.Modules.CNT.Classes
{
    /// <summary>
    /// Balance-sheet class record whose position is given by class, item and sub-item codes, each
    /// up to 10 characters.
    /// </summary>
    [TableBinding("MDL_CNT_CECL", DeletionControl = false, CanCreateFromData = true)]
    [ModelNumber("MSTMDL-PRJ-ERP-CNT-CECL")]
    public class CECL : BoundEntity
    {
        #region Binding

        [FieldBinding("DESCRIZ__TXG", Caption = "Descrizione", Read = true, Write = true)]
        [FieldRuleString("TXG", Compulsory = true)]
        [PartNumber("WN4386XD")]
        public string DESCRIZ_TXG;

        [FieldBinding("ATTIVO___SNG", Caption = "Attivo", Read = true, Write = true)]
        [FieldRuleBoolean("SNG", Compulsory = false)]
        [PartNumber("WN5386XD")]
        public bool ATTIVO_SNG;

        [FieldBinding("CLASSE___TXC", Caption = "Classe", Read = true, Write = true)]
        [FieldRuleString("TXC", SizeMin = 0, SizeMax = 10, Compulsory = true)]
        [PartNumber("WN6386XD")]
        public string CLASSE_TXC;

        [FieldBinding("VOCE_____TXC", Caption = "Voce", Read = true, Write = true)]
        [FieldRuleString("TXC", SizeMin = 0, SizeMax = 10, Compulsory = false)]
        [PartNumber("WN7386XD")]
        public string VOCE_TXC;

        [FieldBinding("SOTTVOCE_TXC", Caption = "Sottovoce", Read = true, Write = true)]
        [FieldRuleString("TXC", SizeMin = 0, SizeMax = 10, Compulsory = false)]
        [PartNumber("WN8386XD")]
        public string SOTTVOCE_TXC;



        #endregion

        #region Interfaccia Pubblica

        public override bool GetSummary(SqlTransaction theSqlTransaction, out string theSummaryText, out ErrorMessage theErrorMessage)
        {
            try
            {
                // The codes are joined with no separator, e.g. description "Crediti", class "C",
                // item "II", sub-item "1" gives "Crediti [CII1]".
                theSummaryText  = "";
                theSummaryText += DESCRIZ_TXG;
                theSummaryText += " [" + CLASSE_TXC;
                // Item and sub-item are optional; a null one is left out, while an empty one adds
                // nothing anyway.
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
