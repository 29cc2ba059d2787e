/*
 * SADS maps a row of table MDL_ASS_SADS that joins a COMM row, a TPAS row and a DISP row through
 * three id fields, each declared with ParentBinding to its type. It declares no behaviour of its
 * own beyond what BoundEntity provides.
 */
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.ASS.Classes
{
    [TableBinding("MDL_ASS_SADS")]
    [ModelNumber("MSTMDL-PRJ-ERP-ASS-SADS")]
    public class SADS : BoundEntity
    {
        [FieldBinding("IDCOMMES_UID", null, true, true, "Id Commessa")]
        [FieldRuleString("UID", false, null)]
        [ParentBinding(typeof(COM.Classes.COMM))]
        [PartNumber("JN1366ZD")]
        public string IDCOMMES_UID;

        [FieldBinding("IDTPAS___UID", null, false, true, "Id Tipo di Assistenza")]
        [FieldRuleString("UID", true, null)]
        [ParentBinding(typeof(TPAS))]
        [PartNumber("JN2366ZD")]
        public string IDTPAS_UID;

        [FieldBinding("IDDISPOS_UID", null, false, false, "Id Dispositivo")]
        [FieldRuleString("UID", true, null)]
        [ParentBinding(typeof(DISP))]
        [PartNumber("JN0366ZD")]
        public string IDDISPOS_UID;
    }
}
