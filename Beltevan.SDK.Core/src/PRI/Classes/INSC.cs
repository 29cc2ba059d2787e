/*
 * Links a processing purpose (SCTR) to a privacy notice (INFO), adding a duration in days,
 * mandatory and requested flags and a position. GetSummary reads the linked SCTR inside the given
 * transaction and builds a label from its code and the start of its text.
 */
using System;
using System.Data.SqlClient;

using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.PRI.Classes
{
    /// <summary>
    /// Scopi della singola Informativa
    /// </summary>
    [TableBinding("MDL_PRI_INSC", false, true, false)]
    [ModelNumber("NORVARIX-PRJ-ERP-PRI-INSC")]
    public class INSC : BoundEntity
    {
        [FieldBinding("IDSCTR___UID", null, false, true, "Id Finalità del Trattamento")]
        [FieldRuleString("UID", true, null)]
        [ParentBinding(typeof(SCTR))]
        [PartNumber("QN5376HD")]
        public String IDSCTR_UID;
		
        [FieldBinding("IDINFO___UID", null, false, false, "Id Informativa")]
        [FieldRuleString("UID", true, null)]
        [ParentBinding(typeof(INFO))]
        [PartNumber("NN7366XD")]
        public String IDINFO_UID;
		
        /// <summary>
        /// SAUT reads this when a consent row is created. Zero or more is added in days to the
        /// subscription's DATATERM_DTC to give the expiry, and -1 leaves the expiry empty.
        /// </summary>
        [FieldBinding("DURATAGG_ING", null, true, true, "Durata in giorni")]
        [FieldRuleNumeric("ING", 0)]
        [PartNumber("NN6366XD")]
        public Int64 DURATAGG_ING;
		
        [FieldBinding("OBBLIGAT_SNG", null, true, true, "Obbligatorio")]
        [FieldRuleBoolean("SNG", false)]
        [PartNumber("QN3376FD")]
        public Boolean OBBLIGAT_SNG;
		
        /// <summary>
        /// SAUT refuses a row for a purpose where this is false, unless that row carries
        /// DATACANC_DTC.
        /// </summary>
        [FieldBinding("RICHIEST_SNG", null, true, true, "Richiesto")]
        [FieldRuleBoolean("SNG", false)]
        [PartNumber("QN4376FD")]
        public Boolean RICHIEST_SNG;
		
        [FieldBinding("POSIZION_ING", null, true, true, "Posizione")]
        [FieldRuleNumeric("ING", 0)]
        [PartNumber("QN5366XD")]
        public Int64 POSIZION_ING;

        public override Boolean GetSummary(SqlTransaction theSqlTransaction, out String theSummaryText, out ErrorMessage theErrorMessage)
        {
            try
            {
                theSummaryText = "";

                SCTR anSCTR = new SCTR();
                anSCTR.ID_RGD = IDSCTR_UID;
                if (!anSCTR.Read(theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                theSummaryText = theSummaryText + anSCTR.CODICE_TXC;
                // The text is cut at 50 characters. Code C with an 80-character text gives C
                // followed by the first 50 characters in brackets, while a 30-character text is
                // kept whole. A null TESTO_TXX throws, and the method returns false.
                if (anSCTR.TESTO_TXX.Length >= 50)
                {
                    theSummaryText = theSummaryText + " (" + anSCTR.TESTO_TXX.Substring(0, 50) + ")";
                }
                else
                {
                    theSummaryText = theSummaryText + " (" + anSCTR.TESTO_TXX + ")";
                }
                
                theErrorMessage = null;

                return true;
            }
            catch (Exception anException)
            {
                theErrorMessage = new ErrorMessage(anException);
                theSummaryText = null;
                return false;
            }
        }
    }
}
