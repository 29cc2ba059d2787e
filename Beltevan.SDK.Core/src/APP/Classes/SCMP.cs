/*
 * Maps an entity onto the SYS_APP_SCMP table. Each row ties an STIL style to a card name and a
 * field name at a position. STIL deletes all its SCMP children through the IDSTIL___UID column
 * before it deletes itself.
 */
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.APP.Classes
{
    [TableBinding("SYS_APP_SCMP")]
    [ModelNumber("MSTSYS-PRJ-ERP-APP-SCMP")]
    public class SCMP : BoundEntity
    {
        [FieldBinding("IDSTIL___UID", null, false, false, "Id Stile HTML")]
        [FieldRuleString("UID", true)]
        [ParentBinding(typeof(STIL))]
        [PartNumber("TN7376HD")]
        public string IDSTIL_UID;

        /// <summary>
        /// The numeric rule uses 0 as its second argument; the field is a long, so positions
        /// outside the long range cannot be stored.
        /// </summary>
        [FieldBinding("POSIZION_ING", null, true, true, "Posizione")]
        [FieldRuleNumeric("ING", 0)]
        [PartNumber("UN0376HD")]
        public long POSIZION_ING;

        [FieldBinding("NOMECMPO_TXC", null, true, true, "Nome del Campo della Scheda")]
        [FieldRuleString(1, 12, null, true)]
        [PartNumber("TN8376HD")]
        public string NOMECMPO_TXC;

        [FieldBinding("NOMESCHD_TXC", null, true, true, "Nome Scheda")]
        [FieldRuleString(1, 12, null, true)]
        [PartNumber("TN9376HD")]
        public string NOMESCHD_TXC;
    }
}
