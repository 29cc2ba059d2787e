/*
 * Maps table MDL_ASS_AREA onto AREA fields with binding, rule, label and part-number attributes.
 * IDCLICNT_UID ties each area to a CUST from the CNT module. One extra public field carries no
 * binding.
 */
using System.Xml.Serialization;

using System.Data.SqlClient;

using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;


namespace Beltevan.SDK.Core.Modules.ASS.Classes
{
    [TableBinding("MDL_ASS_AREA")]
    [ModelNumber("MSTMDL-PRJ-ERP-ASS-AREA")]
    public class AREA : BoundEntity
    {
        [FieldBinding("IDCLICNT_UID", null, false, false, "Id Cliente CNT")]
        [FieldRuleString("UID")]
        [ParentBinding(typeof(Beltevan.SDK.Core.Modules.CNT.Classes.CUST))]
        [PartNumber("GN3376CD")]
        public string IDCLICNT_UID;

        /// <summary>
        /// The field has no initializer, so a new AREA starts with ATTIVO_SNG false.
        /// </summary>
        [FieldBinding("ATTIVO___SNG", null, true, true, "Attivo")]
        [FieldRuleBoolean("SNG", false)]
        [PartNumber("FN5366XD")]
        public bool ATTIVO_SNG;

        [FieldBinding("NOME_____TXG", null, true, true, "Nome")]
        [FieldRuleString("TXG")]
        [PartNumber("FN4366XD")]
        public string NOME_TXG;

        [FieldBinding("NOTE_____TXX", null, true, true, "Note")]
        [FieldRuleString("TXX", false)]
        [PartNumber("FN6366XD")]
        public string NOTE_TXX;

        /// <summary>
        /// Unlike the other fields, this one carries no binding attributes.
        /// </summary>
        public string ourTipoSelezionato;
    }
}
