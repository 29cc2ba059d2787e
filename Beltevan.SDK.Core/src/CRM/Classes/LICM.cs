/*
 * Maps one row of table MDL_CRM_LICM onto a BoundEntity subclass, where each public field carries
 * a FieldBinding naming its column plus a rule attribute for its kind of value. Four UID fields
 * tie the row to parent entities LICN, PART, MODL and SERL through ParentBinding.
 */
using Beltevan.SDK.Core.Modules.PDM.Classes;
using Beltevan.SDK.Core.Platform.Data;
using System;

namespace Beltevan.SDK.Core.Modules.CRM.Classes
{
    [TableBinding("MDL_CRM_LICM")]
    [ModelNumber("MSTMDL-PRJ-ERP-CRM-LICM")]
    public class LICM : BoundEntity
    {
        /// <summary>
        /// Links the row to its parent LICN record; the next three UID fields follow the same
        /// pattern for their own parent types.
        /// </summary>
        [FieldBinding("IDLICENZ_UID", null, false, false, "Id Licenza")]
        [FieldRuleString("UID", true, null)]
        [ParentBinding(typeof(LICN))]
        [PartNumber("NN0366YD")]
        public String IDLICENZ_UID;
        [FieldBinding("IDPNSUMO_UID", null, false, false, "Id Part Number del Modulo nella Suite")]
        [FieldRuleString("UID", true, null)]
        [ParentBinding(typeof(PART))]
        [PartNumber("MN6366YD")]
        public String IDPNSUMO_UID;
        [FieldBinding("IDMNMODU_UID", null, false, false, "Id Model Number del Modulo")]
        [FieldRuleString("UID", true, null)]
        [ParentBinding(typeof(MODL))]
        [PartNumber("MN5366YD")]
        public String IDMNMODU_UID;
        [FieldBinding("IDSERNUM_UID", null, false, false, "Id Serial Number")]
        [FieldRuleString("UID", true, null)]
        [ParentBinding(typeof(SERL))]
        [PartNumber("MN4366YD")]
        public String IDSERNUM_UID;
        /// <summary>
        /// Nullable, so it stays null until set; its binding passes the SQL Server function
        /// GETDATE() where the other fields pass null.
        /// </summary>
        [FieldBinding("REGDATA__DTR", "GETDATE()", false, false, "Data di Creazione")]
        [FieldRuleDate("DTR", true, 0L)]
        [PartNumber("WN7366GD")]
        public DateTime? REGDATA_DTR;
        [FieldBinding("MODUNAME_TXG", null, false, false, "Nome")]
        [FieldRuleString("TXG", true, null)]
        [PartNumber("VN6366GD")]
        public String MODUNAME_TXG;
        [FieldBinding("MODUTERM_TXX", null, false, false, "Termini licenza modulo")]
        [FieldRuleString("TXX", true, null)]
        [PartNumber("VN7366GD")]
        public String MODUTERM_TXX;
        /// <summary>
        /// Unlike the other fields, both quantity bindings set the two boolean flags to true; as
        /// plain Int64 fields they read 0 when never assigned.
        /// </summary>
        [FieldBinding("QUANTITA_ING", null, true, true, "Quantità")]
        [FieldRuleNumeric("ING", 0)]
        [PartNumber("SN5376JD")]
        public Int64 QUANTITA_ING;
        [FieldBinding("QUANTMAX_ING", null, true, true, "Quantità Massima")]
        [FieldRuleNumeric("ING", 0)]
        [PartNumber("SN6376JD")]
        public Int64 QUANTMAX_ING;

    }
}
