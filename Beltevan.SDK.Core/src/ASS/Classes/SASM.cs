/*
 * SASM maps a row of table MDL_ASS_SASM that joins a SIST row, a COMM row and a TPAS row through
 * three id fields, each declared with ParentBinding to its type. It declares no behaviour of its
 * own beyond what BoundEntity provides.
 */
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.ASS.Classes
{
    [TableBinding("MDL_ASS_SASM")]
    [ModelNumber("MSTMDL-PRJ-ERP-ASS-SASM")]
    public class SASM : BoundEntity
    {
        [FieldBinding("IDSISTEM_UID", null, false, false, "Id Sistema")]
        [FieldRuleString("UID", true, null)]
        [ParentBinding(typeof(SIST))]
        [PartNumber("IN0366ZD")]
        public string IDSISTEM_UID;

        [FieldBinding("IDCOMMES_UID", null, true, true, "Id Commessa")]
        [FieldRuleString("UID", false, null)]
        [ParentBinding(typeof(COM.Classes.COMM))]
        [PartNumber("IN2366ZD")]
        public string IDCOMMES_UID;

        [FieldBinding("IDTPAS___UID", null, false, true, "Id Tipo Assistenza")]
        [FieldRuleString("UID", true, null)]
        [ParentBinding(typeof(TPAS))]
        [PartNumber("IN1366ZD")]
        public string IDTPAS_UID;
    }
}
