/*
 * Maps table MDL_ASS_SVTS to two UID fields, each with a ParentBinding, so a row pairs one TPSV
 * record with one TPSM record. BoundEntity handles storage and validation.
 */
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.ASS.Classes
{
    [TableBinding("MDL_ASS_SVTS")]
    [ModelNumber("MSTMDL-PRJ-ERP-ASS-SVTS")]
    public class SVTS : BoundEntity
    {
        [FieldBinding("IDTPSV___UID", null, false, true, "Id Tipo di Servizio")]
        [FieldRuleString("UID", true)]
        [ParentBinding(typeof(TPSV))]
        [PartNumber("GN2366ZD")]
        public string IDTPSV_UID;

        [FieldBinding("IDTPSM___UID", null, false, false, "Id Tipo di Sistema")]
        [FieldRuleString("UID", true)]
        [ParentBinding(typeof(TPSM))]
        [PartNumber("GN3366ZD")]
        public string IDTPSM_UID;
    }
}
