/*
 * Maps table MDL_CRM_CULT, a list of cultures, each identified by a code and stamped with its
 * creation date. MPCF rows point to these records through their CULTURE_UID parent binding.
 */
using System;

using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

using System.Data.SqlClient;
using Beltevan.SDK.Core.Modules.CRM.Queries;

namespace Beltevan.SDK.Core.Modules.CRM.Classes
{
    /** Localisation management class.
    * <para>Map to table MDL_CRM_CULT
    */
    [ModelNumber("MSTMDL-PRJ-ERP-CRM-CULT")]
    [TableBinding("MDL_CRM_CULT", false, true, false)]
    public class CULT : BoundEntity
    {
        #region Fields
        [FieldBinding("REGDATA__DTR", "GETDATE()", false, false, "Data Creazione Record"), FieldRuleDate("DTR", true, 0L)]
        [PartNumber("WN9356ZD")]
        public DateTime? REGDATA_DTR;

        /// <summary>
        /// The culture code, for example a language tag, is the value that callers look up records
        /// by.
        /// </summary>
        [FieldBinding("CODICE___TXG", null, false, true, "Codice"), FieldRuleString("TXG", true)]
        [PartNumber("XN0356ZD")]
        public string CODICE_TXG;

        #endregion
    }
}
