/*
 * Maps table MDL_ASS_SSCM onto four UID string fields, with BoundEntity doing the reading, writing
 * and validation. Each ParentBinding ties a row to one COMM, one TPCM, one SITO and one TPAS
 * record.
 */
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.ASS.Classes
{
    [TableBinding("MDL_ASS_SSCM")]
    [ModelNumber("MSTMDL-PRJ-ERP-ASS-SSCM")]
    public class SSCM : BoundEntity
    {
        /// <summary>
        /// Unlike the other three fields, this one has false as its FieldRuleString flag and true
        /// as the third FieldBinding argument.
        /// </summary>
        [FieldBinding("IDCOMMES_UID", null, true, true, "Id Commessa")]
        [FieldRuleString("UID", false)]
        [ParentBinding(typeof(COM.Classes.COMM))]
        [PartNumber("KN4366ZD")]
        public string IDCOMMES_UID;

        [FieldBinding("IDTPCM___UID", null, false, true, "Id Tipo Componente")]
        [FieldRuleString("UID", true)]
        [ParentBinding(typeof(TPCM))]
        [PartNumber("KN3366ZD")]
        public string IDTPCM_UID;

        [FieldBinding("IDSITO___UID", null, false, false, "Id Sito")]
        [FieldRuleString("UID", true)]
        [ParentBinding(typeof(SITO))]
        [PartNumber("KN1366ZD")]
        public string IDSITO_UID;

        [FieldBinding("IDTPAS___UID", null, false, true, "Id Tipo di Assistenza")]
        [FieldRuleString("UID", true)]
        [ParentBinding(typeof(TPAS))]
        [PartNumber("KN2366ZD")]
        public string IDTPAS_UID;
    }
}
