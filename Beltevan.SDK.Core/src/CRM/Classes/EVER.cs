/*
 * Maps table MDL_CRM_EVER, a record with a name, a code, an active flag and a creation timestamp.
 * Apart from its field bindings, the class only overrides GetSummary to give a short readable
 * label built from the name and the code.
 */
using System;

using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

using System.Data.SqlClient;
using Beltevan.SDK.Core.Modules.CRM.Queries;
using Beltevan.SDK.Core.Modules.CNT.Classes;
using Beltevan.SDK.Core.Modules.SEG.Classes;
using Beltevan.SDK.Core.Modules.PSW.Classes;
using Beltevan.SDK.Core.Modules.DDB.Classes;

namespace Beltevan.SDK.Core.Modules.CRM.Classes
{
    [ModelNumber("MSTMDL-PRJ-ERP-CRM-EVER")]
    [TableBinding("MDL_CRM_EVER", false, true, false)]
    public class EVER : BoundEntity
    {
        [FieldBinding("REGDATA__DTR", "GETDATE()", false, false, "Data Creazione Record"), FieldRuleDate("DTR", true, 0L)]
        [PartNumber("WN4366JD")]
        public DateTime? REGDATA_DTR;

        [FieldBinding("NOME_____TXG", null, true, true, "Nome"), FieldRuleString("TXG", true)]
        [PartNumber("WN6366JD")]
        public string NOME_TXG;

        [FieldBinding("CODICE___TXG", null, true, true, "Codice"), FieldRuleString("TXG", true)]
        [PartNumber("WN5366JD")]
        public string CODICE_TXG;

        [FieldBinding("ATTIVO___SNG", null, true, true, "Attivo"), FieldRuleBoolean("SNG", false)]
        [PartNumber("CN7396HD")]
        public bool ATTIVO_SNG;

        /// <summary>
        /// Builds the label by string concatenation: NOME_TXG "Fiera" with CODICE_TXG "F01" gives
        /// "Fiera (Codice: F01)". A null field concatenates as an empty string, so success returns
        /// true with a null error message.
        /// </summary>
        public override bool GetSummary(SqlTransaction theSqlTransaction, out string theSummaryText, out ErrorMessage theErrorMessage)
        {
            try
            {
                theSummaryText = this.NOME_TXG + " (Codice: " + this.CODICE_TXG + ")";
                theErrorMessage = null;
                return true;
            }
            catch (Exception ex)
            {
                // On failure both out values are set, the summary to null, so callers must test
                // the return value before using the text.
                theErrorMessage = new ErrorMessage(ex);
                theSummaryText = null;
                return false;
            }
        }
    }
}
