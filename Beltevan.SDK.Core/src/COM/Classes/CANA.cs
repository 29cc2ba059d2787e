/*
 * Maps table MDL_COM_CANA, an entity with a required MERC reference, a default discount, a
 * registration date and a name. Its summary shows the name and, when a MERC id is set, appends
 * that record's code after reading it in the caller's transaction.
 */
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Core.Platform;
using System;
using System.Data.SqlClient;

namespace Beltevan.SDK.Core.Modules.COM.Classes
{
    [TableBinding("MDL_COM_CANA")]
    [ModelNumber("MSTMDL-PRJ-ERP-COM-CANA")]
    public class CANA : BoundEntity
    {
        [FieldBinding("IDMERCAT_UID", null, false, true, "Id Mercato")]
        [ParentBinding(typeof(MERC))]
        [FieldRuleString("UID", true, null)]
        [PartNumber("AN1366CD")]
        public string IDMERCAT_UID;

        /// <summary>
        /// Has no initializer, so it starts at the decimal default of zero without the six-place
        /// scale used by other fields.
        /// </summary>
        [FieldBinding("SCONTO___ALI", null, true, true, "Sconto predefinito")]
        [FieldRuleNumeric("ALI", 0d)]
        [PartNumber("AN0366CD")]
        public decimal SCONTO_ALI;

        /// <summary>
        /// The second binding argument is the SQL expression GETDATE(), where other fields pass
        /// null. On a new instance the field itself is still null.
        /// </summary>
        [FieldBinding("REGDATE__DTR", "GETDATE()", false, false, "Date registrazione")]
        [FieldRuleDate("DTR", true, 0L)]
        [PartNumber("BN6366CD")]
        public DateTime? REGDATE_DTR;

        [FieldBinding("NOME_____TXG", null, true, true, "Nome")]
        [FieldRuleString("TXG", true, null)]
        [PartNumber("ZN9366BD")]
        public string NOME_TXG;

        public override bool GetSummary(SqlTransaction theSqlTransaction, out string theSummaryText, out ErrorMessage theErrorMessage)
        {
            try
            {
                theSummaryText = this.NOME_TXG;

                // Only a null id skips the lookup. An empty string still triggers a MERC read, and
                // if that read fails, the whole summary fails. Example: name Nord with code N1
                // gives "Nord (N1)".
                if (this.IDMERCAT_UID != null)
                {
                    MERC merc = new MERC();
                    merc.ID_RGD = this.IDMERCAT_UID;
                    if (!merc.Read(
                        theSqlTransaction,
                        out theErrorMessage))
                    { throw new ErrorMessageException(theErrorMessage); }

                    theSummaryText += " (" + merc.CODICE_TXC + ")";
                }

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
