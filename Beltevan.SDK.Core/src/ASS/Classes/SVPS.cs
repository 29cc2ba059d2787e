/*
 * Maps table MDL_ASS_SVPS to two UID fields, each with a ParentBinding, so a row links one PRTS
 * record to one TPSV record. Storage and checks come from BoundEntity.
 */
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.ASS.Classes
{
    [TableBinding("MDL_ASS_SVPS")]
    [ModelNumber("MSTMDL-PRJ-ERP-ASS-SVPS")]
    public class SVPS : BoundEntity
    {
        [FieldBinding("IDPRTS___UID", null, false, false, "Id Prodotto del Tipo di Sistema")]
        [FieldRuleString("UID", true)]
        [ParentBinding(typeof(PRTS))]
        [PartNumber("GN6366ZD")]
        public string IDPRTS_UID;

        [FieldBinding("IDTPSV___UID", null, false, true, "Id Tipo di Servizio")]
        [FieldRuleString("UID", true)]
        [ParentBinding(typeof(TPSV))]
        [PartNumber("GN7366ZD")]
        public string IDTPSV_UID;
    }
}
