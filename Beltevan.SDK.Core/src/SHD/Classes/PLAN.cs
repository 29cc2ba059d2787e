/*
 * Maps the PLAN table, a named and activatable plan that belongs to a QUEU through IDQUEU_UID. Its
 * summary text combines the parent queue's name with its own name.
 */
namespace Beltevan.SDK.Core.Modules.SHD.Classes
{
    using System.Data.SqlClient;
    using Beltevan.SDK.Core.Platform;
    using Beltevan.SDK.Core.Platform.Data;

    [TableBinding("ERP_SHD_PLAN", false, true, false)]
    [ModelNumber("TELNEREX-PRJ-ERP-SHD-PLAN")]
    public class PLAN : BoundEntity
    {
        /// <summary>
        /// Reads the parent QUEU inside the caller's transaction so the lookup sees uncommitted
        /// changes in that transaction. Any failure yields false and a null summary.
        /// </summary>
        public override bool GetSummary(SqlTransaction theSqlTransaction, out string theSummaryText, out ErrorMessage theErrorMessage)
        {
            try
            {
                var queu = new QUEU();
                queu.ID_RGD = this.IDQUEU_UID;

                if (!queu.Read(theSqlTransaction, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

                // For example, queue "Notturna" and plan "Backup" give "Notturna/Backup".
                theSummaryText = queu.NOME_TXG + "/" + this.NOME_TXG;
                theErrorMessage = null;
                return true;
            }
            catch (System.Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                theSummaryText = null;
                return false;
            }
        }

        [FieldBinding("IDQUEU___UID", null, false, false, "Id Coda")]
        [FieldRuleString("UID", true)]
        [ParentBinding(typeof(QUEU))]
        [PartNumber("YN3396AD")]
        public string IDQUEU_UID;

        [FieldBinding("NOME_____TXG", null, true, true, "Nome")]
        [FieldRuleString("TXG", true)]
        [PartNumber("YN1396AD")]
        public string NOME_TXG;

        [FieldBinding("ATTIVA___SNG", null, true, true, "Attiva")]
        [FieldRuleBoolean("SNG", false)]
        [PartNumber("YN2396AD")]
        public bool ATTIVA_SNG;
    }	// Class definition
}		// Namespace declaration
