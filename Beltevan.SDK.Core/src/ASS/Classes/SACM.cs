/*
 * SACM maps a row of table MDL_ASS_SACM that joins a TPAS row, a COMM row and a COMP row through
 * three id fields, each declared with ParentBinding to its type. It declares no behaviour of its
 * own beyond what BoundEntity provides.
 */
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.ASS.Classes
{
    [TableBinding("MDL_ASS_SACM")]
    [ModelNumber("MSTMDL-PRJ-ERP-ASS-SACM")]
    public class SACM : BoundEntity
    {
        [FieldBinding("IDTPAS___UID", null, false, true, "Id Tipo Assistenza")]
        [FieldRuleString("UID", true, null)]
        [ParentBinding(typeof(TPAS))]
        [PartNumber("IN5366ZD")]
        public string IDTPAS_UID;

        [FieldBinding("IDCOMMES_UID", null, true, true, "Id Commessa")]
        [FieldRuleString("UID", false, null)]
        [ParentBinding(typeof(COM.Classes.COMM))]
        [PartNumber("IN7366ZD")]
        public string IDCOMMES_UID;

        [FieldBinding("IDCOMPON_UID", null, false, false, "Id Componente")]
        [FieldRuleString("UID", true, null)]
        [ParentBinding(typeof(COMP))]
        [PartNumber("IN6366ZD")]
        public string IDCOMPON_UID;
    }
}
