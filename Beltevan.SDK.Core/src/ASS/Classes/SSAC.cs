/*
 * SSAC maps a row of table MDL_ASS_SSAC that joins a TPCM row, an AREA row, a TPAS row and a COMM
 * row through four id fields, each declared with ParentBinding to its type. It adds no validation
 * or save hooks, so it relies entirely on BoundEntity for reading and writing.
 */
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.ASS.Classes
{
    [TableBinding("MDL_ASS_SSAC")]
    [ModelNumber("MSTMDL-PRJ-ERP-ASS-SSAC")]
    public class SSAC : BoundEntity
    {
        [FieldBinding("IDTPCM___UID", null, false, true, "Id Tipo Componente")]
        [FieldRuleString("UID", true, null)]
        [ParentBinding(typeof(TPCM))]
        [PartNumber("MN2366ZD")]
        public string IDTPCM_UID;

        [FieldBinding("IDAREA___UID", null, false, false, "Id Area")]
        [FieldRuleString("UID", true, null)]
        [ParentBinding(typeof(AREA))]
        [PartNumber("LN9366ZD")]
        public string IDAREA_UID;

        [FieldBinding("IDTPAS___UID", null, false, true, "Id Tipo di Assistenza")]
        [FieldRuleString("UID", true, null)]
        [ParentBinding(typeof(TPAS))]
        [PartNumber("MN1366ZD")]
        public string IDTPAS_UID;

        [FieldBinding("IDCOMMES_UID", null, true, true, "Id Commessa")]
        [FieldRuleString("UID", false, null)]
        [ParentBinding(typeof(COM.Classes.COMM))]
        [PartNumber("MN0366ZD")]
        public string IDCOMMES_UID;
    }
}
