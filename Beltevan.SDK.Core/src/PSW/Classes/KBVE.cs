/*
 * Maps table MDL_PSW_KBVE, whose rows link a VERS row to a KBAS row through two ID columns.
 * KBAS.OnBeforeDelete deletes the rows linked through IDKBAS___UID before its own delete proceeds.
 */
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using System.Management;
using System.ServiceModel;
using System.Security.Cryptography;

namespace Beltevan.SDK.Core.Modules.PSW.Classes
{
    [TableBinding("MDL_PSW_KBVE")]
    [ModelNumber("MSTMDL-PRJ-ERP-PSW-KBVE")]
    public class KBVE : BoundEntity
    {
        #region FIELDS BINDINGS

        [FieldBinding("IDVERS___UID", null, false, true, "Id Versione")]
        [FieldRuleString("UID", true, null)]
        [ParentBinding(typeof(VERS))]
        [PartNumber("UN5376BD")]
        public string IDVERS_UID;

        [FieldBinding("IDKBAS___UID", null, false, false, "Id Knowledge Base")]
        [FieldRuleString("UID", true, null)]
        [ParentBinding(typeof(KBAS))]
        [PartNumber("UN6376BD")]
        public string IDKBAS_UID;

        #endregion
    }

}
