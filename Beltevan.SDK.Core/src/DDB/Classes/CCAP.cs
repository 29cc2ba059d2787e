using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.DDB.Classes
{
    /// <summary>
    /// Tabella dei CAP (Codici di Avviamento Postale)
    /// </summary>
    [TableBinding("MDL_DDB_CCAP")]
    [ModelNumber("MSTMDL-PRJ-ERP-DDB-CCAP")]
    public class CCAP : BoundEntity
    {
        /// <summary>
        /// Identificatore Univoco della Provincia
        /// </summary>
        [FieldBinding("IDPROVIN_UID", null, false, false, "Id Provincia")]
        [FieldRuleString("UID", false, null)]
        [PartNumber("LN5366DD")]
        [ParentBinding(typeof(PRVN))]
        public string IDPROVIN_UID;

        /// <summary>
        /// Codice del CAP
        /// </summary>
        [FieldBinding("CODICE___TXC", null, true, true, "Codice CAP")]
        [FieldRuleString(0, 10, null, true, null)]
        [PartNumber("LN6366DD")]
        public string CODICE_TXC;

    }
}
