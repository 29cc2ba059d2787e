/*
 * Binds table MDL_RIL_RRIN to an entity that pairs an RREP parent and an RIND parent, both by UID,
 * with a text value held in VALTESTO_TXX. RREP.OnBeforeDelete deletes the rows whose IDRREP___UID
 * points to the RREP being removed, after its RRCO rows.
 */
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Core.Modules;
using Beltevan.SDK.Core.Modules.DMS.Classes;

namespace Beltevan.SDK.Core.Modules.RIL.Classes
{
    [TableBinding("MDL_RIL_RRIN", false, false)]
    [ModelNumber("MSTMDL-PRJ-ERP-RIL-RRIN")]
    public class RRIN : BoundEntity
    {

        [FieldBinding("IDRREP___UID", null, false, false, "Id Report della Rilevazione"),
        FieldRuleString("UID", true),
        ParentBinding(typeof(RREP)),
        PartNumber("GN9376ID")]
        public string IDRREP_UID;

        [FieldBinding("IDRIND___UID", null, false, false, "Id Indicatore del Report"),
        FieldRuleString("UID", true),
        ParentBinding(typeof(RIND)),
        PartNumber("HN0376ID")]
        public string IDRIND_UID;

        [FieldBinding("VALTESTO_TXX", null, false, false, "Valore dell'Indicatore in formato stringa"),
        FieldRuleString("TXX"),
        PartNumber("GN8376ID")]
        public string VALTESTO_TXX;
    }
}
