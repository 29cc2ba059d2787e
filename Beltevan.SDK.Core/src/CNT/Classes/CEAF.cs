/*
 * Bound entity for table MDL_CNT_CEAF that joins one CESP record to one CAFF record with a
 * required date and optional free-text notes. Each row has two parent bindings, one to each of
 * these entities.
 */
using System;

namespace Beltevan.SDK.Core.Modules.CNT.Classes
{
    [Platform.Data.TableBinding("MDL_CNT_CEAF")]
    [Platform.Data.ModelNumber("MSTMDL-PRJ-ERP-CNT-CEAF")]
    public class CEAF : Core.Platform.Data.BoundEntity
    {

        /// <summary>
        /// Required id of the parent CAFF row.
        /// </summary>
        [Platform.Data.FieldBinding("IDAFFID__UID", null, true, true, "Id Affidatario del Cespite")]
        [Platform.Data.FieldRuleString("UID", true, null)]
        [Platform.Data.ParentBinding(typeof(Classes.CAFF))]
        [Platform.Data.PartNumber("FN3366QD")]
        public string IDAFFID_UID;

        [Platform.Data.FieldBinding("DATA_____DTG", null, true, true, "Data")]
        [Platform.Data.FieldRuleDate("DTG", true, 0)]
        [Platform.Data.PartNumber("FN4366QD")]
        public DateTime? DATA_DTG;

        [Platform.Data.FieldBinding("NOTE_____TXX", null, true, true, "Note")]
        [Platform.Data.FieldRuleString("TXX", false, null)]
        [Platform.Data.PartNumber("FN5366QD")]
        public string NOTE_TXX;

        /// <summary>
        /// Required id of the parent CESP row. It is bound with the same false flags as the field
        /// of the same name in CAMM.
        /// </summary>
        [Platform.Data.FieldBinding("IDCESPIT_UID", null, false, false, "Id Cespite")]
        [Platform.Data.FieldRuleString("UID", true, null)]
        [Platform.Data.ParentBinding(typeof(Classes.CESP))]
        [Platform.Data.PartNumber("FN6366QD")]
        public string IDCESPIT_UID;
    }
}
