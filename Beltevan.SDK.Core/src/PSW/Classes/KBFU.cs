/*
 * Maps table MDL_PSW_KBFU, whose rows link a FUNZ row to a KBAS row through two ID columns.
 * KBAS.OnBeforeDelete deletes the rows linked through IDKBAS___UID when their KBAS row is deleted.
 */
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using System.Management;
using System.ServiceModel;
using System.Security.Cryptography;

namespace Beltevan.SDK.Core.Modules.PSW.Classes
{
    [TableBinding("MDL_PSW_KBFU")]
    [ModelNumber("MSTMDL-PRJ-ERP-PSW-KBFU")]
    public class KBFU : BoundEntity
    {
        #region FIELDS BINDINGS

        [FieldBinding("IDFUNZ___UID", null, false, true, "Id Funzione")]
        [FieldRuleString("UID", true, null)]
        [ParentBinding(typeof(FUNZ))]
        [PartNumber("UN9376BD")]
        public string IDFUNZ_UID;

        [FieldBinding("IDKBAS___UID", null, false, true, "Id Knowledge Base")]
        [FieldRuleString("UID", true, null)]
        [ParentBinding(typeof(KBAS))]
        [PartNumber("VN0376BD")]
        public string IDKBAS_UID;

        #endregion
    }

}
