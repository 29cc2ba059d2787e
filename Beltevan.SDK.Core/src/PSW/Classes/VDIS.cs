/*
 * Records the distribution of a VERS version to a CUST customer, with a distribution date and free
 * customer information. GetSummary renders the record as a short date phrase for display.
 */
using System;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Modules.CNT.Classes;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.PSW.Classes
{
    [TableBinding("MDL_PSW_VDIS")]
    [ModelNumber("MSTMDL-PRJ-ERP-PSW-VDIS")]

    public class VDIS : BoundEntity
        {

        [FieldBinding("IDCLIENT_UID", null, true, true, "Id Cliente Contabilità")]
        [FieldRuleString("UID", true)] 
        [PartNumber("VN1376DD")]
        [ParentBinding(typeof(CUST))]
        public string IDCLIENT_UID;

        [FieldBinding("IDVERS___UID", null, false, false, "Id Versione")]
        [FieldRuleString("UID", true)]
        [ParentBinding(typeof(VERS))]
        [PartNumber("TN1366WD")]
        public string IDVERS_UID;


        /// <summary>
        /// Nullable, but GetSummary reads its Value, so a summary needs this date to be set.
        /// </summary>
        [FieldBinding("DATADIST_DTC", null, true, true, "Data della Distribuzione")]
        [FieldRuleDate(0L, 3155378112000000000L, false, true, 0L)]  
        [PartNumber("HN0366CD")]
        public DateTime? DATADIST_DTC;


        [FieldBinding("REGDATA__DTR", "GETDATE()", false, false, "Data Creazione Record")]
        [FieldRuleDate("DTR", true, 0L)] 
        [PartNumber("GN9366CD")]
        public DateTime? REGDATA_DTR;

        [FieldBinding("NOMECLIE_TXG", null, true, true, "Informazioni Cliente")] 
        [FieldRuleString("TXG")]
        [PartNumber("HN1366CD")]
        public string NOMECLIE_TXG;


        /// <summary>
        /// Produces "del" followed by DATADIST_DTC in the current culture's short date form, and
        /// appends " (Info: " + NOMECLIE_TXG + ")" only when that text is not null. Each return
        /// path gives true with a null error.
        /// </summary>
        public override bool GetSummary(SqlTransaction theSqlTransaction, out string theSummaryText, out ErrorMessage theErrorMessage)
        {
            theSummaryText = "del " + DATADIST_DTC.Value.ToShortDateString();
            if (NOMECLIE_TXG != null)
            {
                theSummaryText = theSummaryText + " (Info: " + NOMECLIE_TXG + ")";
            }

            theErrorMessage = null;
            return true;
        }

    }
}
