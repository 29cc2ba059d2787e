/*
 * Binds table MDL_ASS_SSCD to four UID string fields and leaves storage and checks to BoundEntity.
 * The ParentBindings link each row to one TPDS, one COMM, one TPAS and one CUST record.
 */
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.ASS.Classes
{
    [TableBinding("MDL_ASS_SSCD")]
    [ModelNumber("MSTMDL-PRJ-ERP-ASS-SSCD")]
    public class SSCD : BoundEntity
    {
        [FieldBinding("IDTPDS___UID", null, false, true, "Id Tipo Dispositivo")]
        [FieldRuleString("UID", true)]
        [ParentBinding(typeof(TPDS))]
        [PartNumber("NN4366ZD")]
        public string IDTPDS_UID;

        /// <summary>
        /// This is the only field here whose FieldRuleString flag is false; its third FieldBinding
        /// argument is true.
        /// </summary>
        [FieldBinding("IDCOMMES_UID", null, true, true, "Id Commessa")]
        [FieldRuleString("UID", false)]
        [ParentBinding(typeof(COM.Classes.COMM))]
        [PartNumber("NN2366ZD")]
        public string IDCOMMES_UID;

        [FieldBinding("IDTPAS___UID", null, false, true, "Id Tipo Assistenza")]
        [FieldRuleString("UID", true)]
        [ParentBinding(typeof(TPAS))]
        [PartNumber("NN3366ZD")]
        public string IDTPAS_UID;

        [FieldBinding("IDCLICNT_UID", null, false, false, "Id Cliente CNT")]
        [FieldRuleString("UID", true)]
        [ParentBinding(typeof(CNT.Classes.CUST))]
        [PartNumber("GN6376CD")]
        public string IDCLICNT_UID;
    }
}
