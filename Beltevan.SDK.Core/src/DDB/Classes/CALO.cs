using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.DDB.Classes
{
    /// <summary>
    /// Tabella di collegamento tra CAP e località
    /// </summary>
    [TableBinding("MDL_DDB_CALO")]
    [ModelNumber("MSTMDL-PRJ-ERP-DDB-CALO")]
    public class CALO : BoundEntity
    {

        /// <summary>
        /// Identificatore univoco del CAP
        /// </summary>
        [FieldBinding("IDCAP____UID", (string)null, true, true, "Id CAP")]
        [FieldRuleString("UID", true, (string)null)]
        [PartNumber("MN6366DD")]
        [ParentBinding(typeof(CCAP))]
        public string IDCAP_UID;

        /// <summary>
        /// Identificatore univoco della località
        /// </summary>
        [FieldBinding("IDLOCALI_UID", (string)null, true, true, "Id Località")]
        [FieldRuleString("UID", true, (string)null)]
        [PartNumber("MN7366DD")]
        [ParentBinding(typeof(LOCA))]
        public string IDLOCALI_UID;

    }
}
