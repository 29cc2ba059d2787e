/*
 * Binds table MDL_RIL_RRCO to an entity holding two UID fields, each declared as a parent link,
 * one to RCON and one to RREP. Deleting an RREP first deletes the RRCO rows whose IDRREP___UID
 * points to it, through RREP.OnBeforeDelete.
 */
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Core.Modules;
using Beltevan.SDK.Core.Modules.DMS.Classes;

namespace Beltevan.SDK.Core.Modules.RIL.Classes
{
    [TableBinding("MDL_RIL_RRCO", false, false)]
    [ModelNumber("MSTMDL-PRJ-ERP-RIL-RRCO")]
    public class RRCO : BoundEntity
    {

        [FieldBinding("IDRCON___UID", null, false, false, "Id Condizione del Report"),
        FieldRuleString("UID", true),
        ParentBinding(typeof(RCON)),
        PartNumber("GN5376ID")]
        public string IDRCON_UID;

        [FieldBinding("IDRREP___UID", null, false, false, "Id Report della Rilevazione"),
        FieldRuleString("UID", true),
        ParentBinding(typeof(RREP)),
        PartNumber("GN6376ID")]
        public string IDRREP_UID;
    }
}
