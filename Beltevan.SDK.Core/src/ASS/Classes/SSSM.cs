/*
 * Binds table MDL_ASS_SSSM to four UID string fields whose attributes BoundEntity reads for
 * binding and checks. The ParentBindings tie a row to one TPAS, one TPSM, one SITO and one COMM
 * record.
 */
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.ASS.Classes
{
    [TableBinding("MDL_ASS_SSSM")]
    [ModelNumber("MSTMDL-PRJ-ERP-ASS-SSSM")]
    public class SSSM : BoundEntity
    {
        [FieldBinding("IDTPAS___UID", null, false, true, "Id Tipo Assistenza")]
        [FieldRuleString("UID", true)]
        [ParentBinding(typeof(TPAS))]
        [PartNumber("KN9366ZD")]
        public string IDTPAS_UID;

        [FieldBinding("IDTPSM___UID", null, false, true, "Id Tipo Sistema")]
        [FieldRuleString("UID", true)]
        [ParentBinding(typeof(TPSM))]
        [PartNumber("LN0366ZD")]
        public string IDTPSM_UID;

        [FieldBinding("IDSITO___UID", null, false, false, "Id Sito")]
        [FieldRuleString("UID", true)]
        [ParentBinding(typeof(SITO))]
        [PartNumber("KN7366ZD")]
        public string IDSITO_UID;

        /// <summary>
        /// Differs from the others in its FieldRuleString flag, which is false, and in its third
        /// FieldBinding argument, which is true.
        /// </summary>
        [FieldBinding("IDCOMMES_UID", null, true, true, "Id Commessa")]
        [FieldRuleString("UID", false)]
        [ParentBinding(typeof(COM.Classes.COMM))]
        [PartNumber("KN8366ZD")]
        public string IDCOMMES_UID;
    }
}
