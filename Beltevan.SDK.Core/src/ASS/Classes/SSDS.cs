/*
 * Binds table MDL_ASS_SSDS to four UID string fields whose attributes BoundEntity reads for
 * binding and checks. Each row links through ParentBinding to one TPAS, one SITO, one COMM and one
 * TPDS record.
 */
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.ASS.Classes
{
    [TableBinding("MDL_ASS_SSDS")]
    [ModelNumber("MSTMDL-PRJ-ERP-ASS-SSDS")]
    public class SSDS : BoundEntity
    {
        [FieldBinding("IDTPAS___UID", null, false, true, "Id Tipo Assistenza")]
        [FieldRuleString("UID", true)]
        [ParentBinding(typeof(TPAS))]
        [PartNumber("JN7366ZD")]
        public string IDTPAS_UID;

        [FieldBinding("IDSITO___UID", null, false, false, "Id Sito")]
        [FieldRuleString("UID", true)]
        [ParentBinding(typeof(SITO))]
        [PartNumber("JN5366ZD")]
        public string IDSITO_UID;

        /// <summary>
        /// This is the only field here with false as its FieldRuleString flag and true as its third
        /// FieldBinding argument.
        /// </summary>
        [FieldBinding("IDCOMMES_UID", null, true, true, "Id Commessa")]
        [FieldRuleString("UID", false)]
        [ParentBinding(typeof(COM.Classes.COMM))]
        [PartNumber("JN6366ZD")]
        public string IDCOMMES_UID;

        [FieldBinding("IDTPDS___UID", null, false, true, "Id Tipo Dispositivo")]
        [FieldRuleString("UID", true)]
        [ParentBinding(typeof(TPDS))]
        [PartNumber("JN8366ZD")]
        public string IDTPDS_UID;
    }
}
