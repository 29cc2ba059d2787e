/*
 * Describes a test plan with a code, name, description, environment text and procedure text, plus
 * an active flag. GetSummary returns just the name. OnBeforeDelete removes every TEST bound to the
 * plan through IDPNTS___UID before the base delete hook runs, inside the same transaction. A
 * failure there stops the delete.
 */
using System;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.PSW.Classes
{
    [TableBinding("MDL_PSW_PNTS", false, true, false)]
    [ModelNumber("MSTMDL-PRJ-ERP-PSW-PNTS")]
    public class PNTS : BoundEntity
    {
        [FieldBinding("ATTIVO___SNG", null, true, true, "Attivo")]
        [PartNumber("NN7376JD")]
        [FieldRuleBoolean("SNG", false)]
        public bool ATTIVO_SNG = false;

        [FieldBinding("CODICE___TXC", null, true, true, "Codice")]
        [PartNumber("NN8376JD")]
        [FieldRuleString(0, 50, null, true, null)]
        public string CODICE_TXC;

        [FieldBinding("DESCRIZI_TXG", null, true, true, "Descrizione")]
        [PartNumber("NN9376JD")]
        [FieldRuleString("TXG", false, null)]
        public string DESCRIZI_TXG;

        [FieldBinding("NOME_____TXG", null, true, true, "Nome")]
        [PartNumber("ON0376JD")]
        [FieldRuleString("TXG", true, null)]
        public string NOME_TXG;

        [FieldBinding("AMBIENTE_TXX", null, true, true, "Ambiente")]
        [PartNumber("VN5376KD")]
        [FieldRuleString("TXX", false, null)]
        public string AMBIENTE_TXX;

        [FieldBinding("PROCED___TXX", null, true, true, "Procedura")]
        [PartNumber("HN1386YD")]
        [FieldRuleString("TXX", false, null)]
        public string PROCED_TXX;
        public override bool GetSummary(SqlTransaction theSqlTransaction, out string theSummaryText, out ErrorMessage theErrorMessage)
        {
            try
            {
                // A null NOME_TXG gives a null summary, and the method still returns true.
                theSummaryText = this.NOME_TXG;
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
        protected override bool OnBeforeDelete(SqlTransaction theSqlTransaction, string theCausal, out ErrorMessage theErrorMessage)
        {
            try
            {
                // DELETE BOUND TEST

                TEST theTEST = new TEST();
                // One call deletes all TEST rows whose IDPNTS___UID matches this plan. If it
                // fails, its error message is passed back as is and the base hook is not called.
                if (!theTEST.Delete(theSqlTransaction, new BoundEntity.ParentReference(this, "IDPNTS___UID"), out theErrorMessage))
                {
                    return false;
                }

                return base.OnBeforeDelete(theSqlTransaction, theCausal, out theErrorMessage);
            }
            catch (Exception exception)
            {
                theErrorMessage = new ErrorMessage(exception);
                return false;
            }
        }
    }
}
