/*
 * Maps table MDL_ASS_SSCS onto four UID string fields, with BoundEntity handling storage and
 * validation. The ParentBindings make a row refer to one CUST, one TPAS, one TPSM and one COMM
 * record.
 */
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.ASS.Classes
{
    [TableBinding("MDL_ASS_SSCS")]
    [ModelNumber("MSTMDL-PRJ-ERP-ASS-SSCS")]
    public class SSCS : BoundEntity
    {
        /// <summary>
        /// The parent CUST is taken from the CNT namespace. COMM is taken from COM, and TPAS and
        /// TPSM from this namespace.
        /// </summary>
        [FieldBinding("IDCLICNT_UID", null, false, false, "Id Cliente CNT")]
        [FieldRuleString("UID", true)]
        [ParentBinding(typeof(CNT.Classes.CUST))]
        [PartNumber("GN7376CD")]
        public string IDCLICNT_UID;

        [FieldBinding("IDTPAS___UID", null, false, true, "Id Tipo Assistenza")]
        [FieldRuleString("UID", true)]
        [ParentBinding(typeof(TPAS))]
        [PartNumber("ON5366ZD")]
        public string IDTPAS_UID;

        [FieldBinding("IDTPSM___UID", null, false, true, "Id Tipo Sistema")]
        [FieldRuleString("UID", true)]
        [ParentBinding(typeof(TPSM))]
        [PartNumber("ON6366ZD")]
        public string IDTPSM_UID;

        [FieldBinding("IDCOMMES_UID", null, true, true, "Id Commessa")]
        [FieldRuleString("UID", false)]
        [ParentBinding(typeof(COM.Classes.COMM))]
        [PartNumber("ON4366ZD")]
        public string IDCOMMES_UID;
    }
}
