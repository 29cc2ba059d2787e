/*
 * Binds a SYS_DMS_CRES record that ties a USER to a CPRO profile for an optional date span, with
 * archiving and signing flags. GetSummary reads the linked USER inside the caller's transaction
 * and builds the summary text from that user's full name and the two dates.
 */
using System;
using System.Data.SqlClient;

using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

using Beltevan.SDK.Core.Modules.SEC.Classes;

namespace Beltevan.SDK.Core.Modules.DMS.Classes
{
    [TableBinding("SYS_DMS_CRES")]
    [ModelNumber("MSTSYS-PRJ-ERP-DMS-CRES")]
    public class CRES : BoundEntity
    {
        /// <summary>
        /// Parent-bound to CPRO through the same IDCPRO___UID column name that CRLO uses.
        /// </summary>
        [FieldBinding("IDCPRO___UID", null, false, false, "Id Profilo")]
        [FieldRuleString()]
        [ParentBinding(typeof(CPRO))]
        [PartNumber("ON7396GD")]
        public String IDCPRO_UID;

        [FieldBinding("IDUSER___UID", null, true, true, "Id User")]
        [FieldRuleString()]
        [ParentBinding(typeof(USER))]
        [PartNumber("ON8396GD")]
        public String IDUSER_UID;

        /// <summary>
        /// Optional at binding level; the summary leaves an empty date blank.
        /// </summary>
        [FieldBinding("DATAINIZ_DTC", null, true, true, "Data di inizio")]
        [FieldRuleDate(0L, 3155378112000000000L, false, true, 0L)]
        [PartNumber("ON9396GD")]
        public DateTime? DATAINIZ_DTC;

        [FieldBinding("DATAFINE_DTC", null, true, true, "Data di fine")]
        [FieldRuleDate(0L, 3155378112000000000L, false, true, 0L)]
        [PartNumber("PN0396GD")]
        public DateTime? DATAFINE_DTC;

        [FieldBinding("ARCHIV___SNG", null, true, true, "Archiviazione")]
        [FieldRuleBoolean()]
        [PartNumber("PN2396GD")]
        public Boolean ARCHIV_SNG;

        [FieldBinding("FIRMA____SNG", null, true, true, "Firma")]
        [FieldRuleBoolean()]
        [PartNumber("PN3396GD")]
        public Boolean FIRMA_SNG;

        public override bool GetSummary(SqlTransaction theSqlTransaction, out string theSummaryText, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                theSummaryText = null;

                USER theUser = new USER();
                theUser.ID_RGD = this.IDUSER_UID;

                // The user read shares the caller's transaction. A failure is rethrown so that the
                // catch block returns false with a null summary.
                if (!theUser.Read(theSqlTransaction, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                theSummaryText = theUser.FULLNAME_TXG;
                // ToShortDateString follows the current culture's date format. A record with a
                // start date but no end date produces text ending in " al )".
                theSummaryText += " (dal " + (this.DATAINIZ_DTC.HasValue ? this.DATAINIZ_DTC.Value.ToShortDateString() : "") + " al " + (this.DATAFINE_DTC.HasValue ? this.DATAFINE_DTC.Value.ToShortDateString() : "") + ")";

                return true;
            }
            catch (Exception exc)
            {
                theErrorMessage = new ErrorMessage(exc);
                theSummaryText = null;
                return false;
            }
        }
    }
}
