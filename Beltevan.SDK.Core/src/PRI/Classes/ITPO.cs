/*
 * Joins an INFO notice to a TPOR country or organisation as one row of MDL_PRI_ITPO, using
 * attribute bindings only and no methods of its own.
 */
using Taldaro.Logger.Core;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using System.Xml.Serialization;

namespace Beltevan.SDK.Core.Modules.PRI.Classes
{
    /// <summary>
    /// Notice section linking an INFO notice to a TPOR country or organisation for transfers, with
    /// free text.
    /// </summary>
    [TableBinding("MDL_PRI_ITPO", false, true, false)]
    [ModelNumber("MSTMDL-PRJ-ERP-PRI-ITPO")]
    public class ITPO : BoundEntity
    {
        /// <summary>
        /// This parent key has the same shape as in ICAN, IDES and ILEG, with both binding flags
        /// false.
        /// </summary>
        [FieldBinding("IDINFO___UID", null, false, false, "Id Informativa")]
        [FieldRuleString("UID", true)]
        [ParentBinding(typeof(INFO))]
        [PartNumber("MN6376OD")]
        public string IDINFO_UID;

        /// <summary>
        /// Its UID rule passes true, as the INFO key's does, but its binding flags are true.
        /// </summary>
        [FieldBinding("IDTPOR___UID", null, true, true, "Id Tipo di Paese o Organizzazione per Trasferimento Dati")]
        [FieldRuleString("UID", true)]
        [ParentBinding(typeof(TPOR))]
        [PartNumber("MN7376OD")]
        public string IDTPOR_UID;

        /// <summary>
        /// This is free text under the TXX rule, passed false, and holds the section's wording.
        /// </summary>
        [FieldBinding("TESTO____TXX", null, true, true, "Testo")]
        [FieldRuleString("TXX", false)]
        [PartNumber("MN5376OD")]
        public string TESTO_TXX;
    }
}
