/*
 * Joins an INFO notice to a TBLG legal basis type as one row of MDL_PRI_ILEG, using attribute
 * bindings only and no methods of its own.
 */
using Taldaro.Logger.Core;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using System.Xml.Serialization;

namespace Beltevan.SDK.Core.Modules.PRI.Classes
{
    /// <summary>
    /// Notice section linking an INFO notice to a TBLG legal basis type, with free text.
    /// </summary>
    [TableBinding("MDL_PRI_ILEG", false, true, false)]
    [ModelNumber("MSTMDL-PRJ-ERP-PRI-ILEG")]
    public class ILEG : BoundEntity
    {
        /// <summary>
        /// This parent key has the same shape as in ICAN, IDES and ITPO, with both binding flags
        /// false.
        /// </summary>
        [FieldBinding("IDINFO___UID", null, false, false, "Id Informativa")]
        [FieldRuleString("UID", true)]
        [ParentBinding(typeof(INFO))]
        [PartNumber("LN8376OD")]
        public string IDINFO_UID;

        /// <summary>
        /// Its UID rule passes true, as the INFO key's does, but its binding flags are true.
        /// </summary>
        [FieldBinding("IDTBLG___UID", null, true, true, "Id Tipo di Base Legale")]
        [FieldRuleString("UID", true)]
        [ParentBinding(typeof(TBLG))]
        [PartNumber("LN9376OD")]
        public string IDTBLG_UID;

        /// <summary>
        /// This is free text under the TXX rule, passed false.
        /// </summary>
        [FieldBinding("TESTO____TXX", null, true, true, "Testo")]
        [FieldRuleString("TXX", false)]
        [PartNumber("LN7376OD")]
        public string TESTO_TXX;
    }
}
