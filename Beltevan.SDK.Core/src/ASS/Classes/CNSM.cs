/*
 * Maps table MDL_ASS_CNSM onto CNSM fields with binding, rule, label and part-number attributes. A
 * record belongs to a SIST through SISTEMID_UID and refers to a TPAC through TIPACCID_UID.
 */
using System.Xml.Serialization;

using System.Data.SqlClient;

using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;


namespace Beltevan.SDK.Core.Modules.ASS.Classes
{
    [TableBinding("MDL_ASS_CNSM")]
    [ModelNumber("MSTMDL-PRJ-ERP-ASS-CNSM")]
    public class CNSM : BoundEntity
    {
        [FieldBinding("SISTEMID_UID", null, false, false, "Id Sistema")]
        [FieldRuleString("UID")]
        [ParentBinding(typeof(SIST))]
        [PartNumber("FN9356YD")]
        public string SISTEMID_UID;

        [FieldBinding("TIPACCID_UID", null, true, true, "Id Tipo Accesso")]
        [FieldRuleString("UID")]
        [ParentBinding(typeof(TPAC))]
        [PartNumber("GN0356YD")]
        public string TIPACCID_UID;

        [FieldBinding("IPIND____TXG", null, true, true, "Indirizzo IP")]
        [FieldRuleString("TXG")]
        [PartNumber("GN1356YD")]
        public string IPIND_TXG;

        /// <summary>
        /// This rule uses the numeric FieldRuleString overload instead of a rule code such as
        /// "TXG".
        /// </summary>
        [FieldBinding("NOTE_____TXC", null, true, true, "Note")]
        [FieldRuleString(0, 900, null, false)]
        [PartNumber("GN2356YD")]
        public string NOTE_TXC;
    }
}
