/*
 * Maps table MDL_ASS_SSAS onto four UID string fields whose attributes drive binding and
 * validation in BoundEntity. Through their ParentBindings, a row refers to one COMM, one TPAS, one
 * AREA and one TPSM record.
 */
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.ASS.Classes
{
    [TableBinding("MDL_ASS_SSAS")]
    [ModelNumber("MSTMDL-PRJ-ERP-ASS-SSAS")]
    public class SSAS : BoundEntity
    {
        /// <summary>
        /// Differs from the three other fields in its FieldRuleString flag, which is false, and in
        /// its third FieldBinding argument, which is true.
        /// </summary>
        [FieldBinding("IDCOMMES_UID", null, true, true, "Id Commessa")]
        [FieldRuleString("UID", false)]
        [ParentBinding(typeof(COM.Classes.COMM))]
        [PartNumber("MN6366ZD")]
        public string IDCOMMES_UID;

        [FieldBinding("IDTPAS___UID", null, false, true, "Id Tipo Assistenza")]
        [FieldRuleString("UID", true)]
        [ParentBinding(typeof(TPAS))]
        [PartNumber("MN7366ZD")]
        public string IDTPAS_UID;

        [FieldBinding("IDAREA___UID", null, false, false, "Id Area")]
        [FieldRuleString("UID", true)]
        [ParentBinding(typeof(AREA))]
        [PartNumber("MN5366ZD")]
        public string IDAREA_UID;

        [FieldBinding("IDTPSM___UID", null, false, true, "Id Tipo Sistema")]
        [FieldRuleString("UID", true)]
        [ParentBinding(typeof(TPSM))]
        [PartNumber("MN8366ZD")]
        public string IDTPSM_UID;
    }
}
