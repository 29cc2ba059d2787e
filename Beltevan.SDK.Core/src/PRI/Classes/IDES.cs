/*
 * Joins an INFO notice to a TCDS recipient category as one row of MDL_PRI_IDES, using attribute
 * bindings only and no methods of its own.
 */
using Taldaro.Logger.Core;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using System.Xml.Serialization;

namespace Beltevan.SDK.Core.Modules.PRI.Classes
{
    /// <summary>
    /// Notice section linking an INFO notice to a TCDS recipient category, with free text.
    /// </summary>
    [TableBinding("MDL_PRI_IDES", false, true, false)]
    [ModelNumber("MSTMDL-PRJ-ERP-PRI-IDES")]
    public class IDES : BoundEntity
    {
        /// <summary>
        /// This parent key has the same shape as in ICAN, ILEG and ITPO, with both binding flags
        /// false.
        /// </summary>
        [FieldBinding("IDINFO___UID", null, false, false, "Id Informativa")]
        [FieldRuleString("UID", true)]
        [ParentBinding(typeof(INFO))]
        [PartNumber("MN2376OD")]
        public string IDINFO_UID;

        /// <summary>
        /// Its UID rule passes true, as the INFO key's does, but its binding flags are true.
        /// </summary>
        [FieldBinding("IDTCDS___UID", null, true, true, "Id Tipo di Categoria di Destinatario")]
        [FieldRuleString("UID", true)]
        [ParentBinding(typeof(TCDS))]
        [PartNumber("MN3376OD")]
        public string IDTCDS_UID;

        /// <summary>
        /// This is free text under the TXX rule, passed false.
        /// </summary>
        [FieldBinding("TESTO____TXX", null, true, true, "Testo")]
        [FieldRuleString("TXX", false)]
        [PartNumber("MN1376OD")]
        public string TESTO_TXX;
    }
}
