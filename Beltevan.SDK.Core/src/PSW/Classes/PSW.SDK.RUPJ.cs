/*
 * Declares a bound entity for table MDL_PSW_RUPJ holding only two parent links, one to a PROJ
 * record and one to a RUOL record, each stored as a string id column.
 */
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Core.Modules.CMS.Classes;

namespace Beltevan.SDK.Core.Modules.PSW.Classes
{
    [TableBinding("MDL_PSW_RUPJ")]
    [ModelNumber("MSTMDL-PRJ-ERP-PSW-RUPJ")]
    public class RUPJ : BoundEntity
    {
        [FieldBinding("IDPROJ___UID", null, false, false, "Id Progetto")]
        [FieldRuleString("UID", true)]
        [ParentBinding(typeof(PROJ))]
        [PartNumber("RN5396ED")]
        public string IDPROJ_UID;

        [FieldBinding("IDRUOL___UID", null, false, true, "Id Ruolo CMS")]
        [FieldRuleString("UID", true)]
        [ParentBinding(typeof(RUOL))]
        [PartNumber("RN6396ED")]
        public string IDRUOL_UID;
    }
}
