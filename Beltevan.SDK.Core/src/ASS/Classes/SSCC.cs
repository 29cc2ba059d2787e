/*
 * Binds table MDL_ASS_SSCC to four UID string fields and leaves storage and checks to BoundEntity.
 * The ParentBindings tie each row to one TPCM, one COMM, one TPAS and one CUST record.
 */
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.ASS.Classes
{
    [TableBinding("MDL_ASS_SSCC")]
    [ModelNumber("MSTMDL-PRJ-ERP-ASS-SSCC")]
    public class SSCC : BoundEntity
    {
        [FieldBinding("IDTPCM___UID", null, false, true, "Id Tipo Componente")]
        [FieldRuleString("UID", true)]
        [ParentBinding(typeof(TPCM))]
        [PartNumber("ON0366ZD")]
        public string IDTPCM_UID;

        [FieldBinding("IDCOMMES_UID", null, true, true, "Id Commessa")]
        [FieldRuleString("UID", false)]
        [ParentBinding(typeof(COM.Classes.COMM))]
        [PartNumber("NN8366ZD")]
        public string IDCOMMES_UID;

        [FieldBinding("IDTPAS___UID", null, false, true, "Id Tipo di Assistenza")]
        [FieldRuleString("UID", true)]
        [ParentBinding(typeof(TPAS))]
        [PartNumber("NN9366ZD")]
        public string IDTPAS_UID;

        /// <summary>
        /// Its parent type CUST comes from the CNT namespace. COMM comes from COM, and the other
        /// parents come from this namespace.
        /// </summary>
        [FieldBinding("IDCLICNT_UID", null, false, false, "Id Cliente CNT")]
        [FieldRuleString("UID", true)]
        [ParentBinding(typeof(CNT.Classes.CUST))]
        [PartNumber("GN5376CD")]
        public string IDCLICNT_UID;
    }
}
