/*
 * Declares an entity bound to table ERP_HIS_MODI, with an active flag, a DICOM code and a name.
 * Its only behaviour is a summary that returns the name.
 */
using System;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.HIS.Classes
{
    [TableBinding("ERP_HIS_MODI", false, true, false)]
    [ModelNumber("TELNEREX-PRJ-ERP-HIS-MODI")]
    public class MODI : BoundEntity
    {
        [FieldBinding("ATTIVA___SNG", null, true, true, "Attiva")]
        [FieldRuleBoolean("SNG", false)]
        [PartNumber("CN6396GD")]
        public bool ATTIVA_SNG;

        [FieldBinding("DCMCODIC_TXC", null, true, true, "Codice Dicom")]
        [FieldRuleString(0, 16, null, true, null)]
        [PartNumber("CN7396GD")]
        public string DCMCODIC_TXC = null;

        [FieldBinding("NOME_____TXG", null, true, true, "Nome")]
        [FieldRuleString("TXG", true, null)]
        [PartNumber("CN8396GD")]
        public string NOME_TXG = null;


        public override bool GetSummary(SqlTransaction theSqlTransaction, out string theSummaryText, out ErrorMessage theErrorMessage)
        {
            try
            {
                // The summary is NOME_TXG unchanged, so an unset name gives a null summary
                // together with a true result. The transaction is not used.
                theSummaryText = NOME_TXG;
                theErrorMessage = null;
                return true;
            }
            catch (Exception theException)
            {
                theErrorMessage = new ErrorMessage(theException);
                theSummaryText = null;
                return false;
            }
        }
    }
}
