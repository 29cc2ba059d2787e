/*
 * Bound entity for table MDL_CNT_SPCL. It holds an active flag, a required class code and
 * description, optional voce, sottovoce and sub codes of up to 10 characters, and a one-character
 * type. GetSummary builds the display text from these fields. It writes the description first,
 * then the codes in class, voce, sottovoce, sub order inside brackets, then a label that depends
 * on the type.
 */
using System;
using System.Data.SqlClient;

namespace Beltevan.SDK.Core.Modules.CNT.Classes
{
    [Platform.Data.TableBinding("MDL_CNT_SPCL", false, true)]
    [Platform.Data.ModelNumber("MSTMDL-PRJ-ERP-CNT-SPCL")]
    public class SPCL : Platform.Data.BoundEntity
    {
        [Platform.Data.FieldBinding("ATTIVO___SNG", null, true, true, "Attivo")]
        [Platform.Data.FieldRuleBoolean("SNG", false)]
        [Platform.Data.PartNumber("JN8386YD")]
        public bool ATTIVO_SNG;

        [Platform.Data.FieldBinding("CLASSE___TXC", null, true, true, "Classe")]
        [Platform.Data.FieldRuleString(0, 10, null, true, null)]
        [Platform.Data.PartNumber("JN9386YD")]
        public string CLASSE_TXC;

        [Platform.Data.FieldBinding("DESCRIZ__TXG", null, true, true, "Descrizione")]
        [Platform.Data.FieldRuleString("TXG", true, null)]
        [Platform.Data.PartNumber("KN0386YD")]
        public string DESCRIZ_TXG;

        [Platform.Data.FieldBinding("SOTTVOCE_TXC", null, true, true, "Sottovoce")]
        [Platform.Data.FieldRuleString(0, 10, null, false, null)]
        [Platform.Data.PartNumber("KN1386YD")]
        public string SOTTVOCE_TXC;

        [Platform.Data.FieldBinding("VOCE_____TXC", null, true, true, "Voce")]
        [Platform.Data.FieldRuleString(0, 10, null, false, null)]
        [Platform.Data.PartNumber("KN2386YD")]
        public string VOCE_TXC;

        [Platform.Data.FieldBinding("SUB______TXC", null, true, true, "Sub")]
        [Platform.Data.FieldRuleString(0, 10, null, false, null)]
        [Platform.Data.PartNumber("PN5386YD")]
        public string SUB_TXC;

        [Platform.Data.FieldBinding("TIPO_____TXC", null, true, true, "Tipo")]
        [Platform.Data.FieldRuleString(1, 1, null, true, null)]
        [Platform.Data.PartNumber("PN6386YD")]
        public string TIPO_TXC;

        /// <summary>
        /// Example: DESCRIZ_TXG "Cassa", CLASSE_TXC "B", VOCE_TXC "IV", SOTTVOCE_TXC null, SUB_TXC
        /// "1" and TIPO_TXC "A" give "Cassa [BIV1] (ATTIVO)". The codes are joined with no
        /// separator between them.
        /// </summary>
        public override bool GetSummary(SqlTransaction theSqlTransaction, out string theSummaryText, out Platform.ErrorMessage theErrorMessage)
        {
            try
            {
                theSummaryText = "";

                theSummaryText = theSummaryText + this.DESCRIZ_TXG;
                // A null DESCRIZ_TXG or CLASSE_TXC adds nothing, because C# string concatenation
                // treats null as empty.
                theSummaryText = theSummaryText + " [" + this.CLASSE_TXC;

                // Only null is skipped here. An empty string passes the check but adds no
                // characters, so the resulting text is the same.
                if (this.VOCE_TXC != null)
                {
                    theSummaryText = theSummaryText + this.VOCE_TXC;
                }

                if (this.SOTTVOCE_TXC != null)
                {
                    theSummaryText = theSummaryText + this.SOTTVOCE_TXC;
                }

                if (this.SUB_TXC != null)
                {
                    theSummaryText = theSummaryText + this.SUB_TXC;
                }

                theSummaryText = theSummaryText + "]";

                // Only "A" and "P" add a label. Any other type value, including null, leaves the
                // text ending at the closing bracket.
                if (this.TIPO_TXC == "A")
                {
                    theSummaryText = theSummaryText + " (ATTIVO)";
                }
                else if (this.TIPO_TXC == "P")
                {
                    theSummaryText = theSummaryText + " (PASSIVO)";
                }

                theErrorMessage = null;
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
