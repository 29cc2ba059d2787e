/*
 * Join record linking an NRIL record to an INCI incident; both parent ids are marked required, and
 * the class adds no behavior of its own beyond the bindings.
 */
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.PSW.Classes
{
    [TableBinding("MDL_PSW_INNR")]
    [ModelNumber("MSTMDL-PRJ-ERP-PSW-INNR")]
    public class INNR : BoundEntity
    {
        [FieldBinding("IDNOTRIL_UID", null, false, true, "Id Nota di Rilascio")]
        [FieldRuleString("UID", true, null)]
        [ParentBinding(typeof(NRIL))]
        [PartNumber("VN1366WD")]
        public string IDNOTRIL_UID;

        [FieldBinding("IDINCID__UID", null, false, true, "Id Incidente")]
        [FieldRuleString("UID", true, null)]
        [ParentBinding(typeof(INCI))]
        [PartNumber("KN0366SD")]
        public string IDINCID_UID;
    }
}
