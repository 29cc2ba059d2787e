/*
 * Declares a bound entity for table MDL_PSW_RUPR that pairs a PROF record with a RUOL record
 * through two parent-bound string ids, adding no behaviour beyond what BoundEntity provides.
 */
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Core.Modules.CMS.Classes;

namespace Beltevan.SDK.Core.Modules.PSW.Classes
{
    [TableBinding("MDL_PSW_RUPR")]
    [ModelNumber("MSTMDL-PRJ-ERP-PSW-RUPR")]
    public class RUPR : BoundEntity
    {
        [FieldBinding("IDPROF___UID", null, false, false, "Id Profilo documentazione")]
        [FieldRuleString("UID", true)]
        [ParentBinding(typeof(PROF))]
        [PartNumber("RN2396ED")]
        public string IDPROF_UID;

        [FieldBinding("IDRUOL___UID", null, false, true, "Id Ruolo CMS")]
        [FieldRuleString("UID", true)]
        [ParentBinding(typeof(RUOL))]
        [PartNumber("RN3396ED")]
        public string IDRUOL_UID;
    }
}
