/*
 * Declares a bound data entity for table MDL_ACQ_ORCT whose two public string fields hold UID
 * references, one to an ORDN record and one to a CNTR record, each tied to that type through a
 * ParentBinding attribute.
 */
using Beltevan.SDK.Core.Modules.CNT.Classes;
using Beltevan.SDK.Core.Platform.Data;

#pragma warning disable CS0649

namespace Beltevan.SDK.Core.Modules.ACQ.Classes {
    #region MDL_ACQ_ORCT
    [TableBinding("MDL_ACQ_ORCT", false, true, false)]
    [ModelNumber("MSTMDL-PRJ-ERP-ACQ-ORCT")]
    public class ORCT : Beltevan.SDK.Core.Platform.Data.BoundEntity {
        /// <summary>
        /// UID of the parent ORDN record, checked by the UID string rule.
        /// </summary>
        [FieldBinding("IDORDN___UID", null, false, false, "Id Ordine")]
        [FieldRuleString("UID", true, null)]
        [PartNumber("DN0396BD")]
        [ParentBinding(typeof(ORDN))]
        public string IDORDN_UID;
        /// <summary>
        /// UID of the parent CNTR record, which its binding label describes as a
        /// contractual-integration contract.
        /// </summary>
        [FieldBinding("IDCNTRIC_UID", null, false, true, "Id Contratto di tipo Integrazione Contrattuale")]
        [FieldRuleString("UID", true, null)]
        [PartNumber("DN1396BD")]
        [ParentBinding(typeof(CNTR))]
        public string IDCNTRIC_UID;
    }
    #endregion
}

#pragma warning restore CS0649
