using System;
using System.Data.Common;
using System.Data.SqlClient;
using D360V4.Core;
using Taldaro.Logger.Core;

using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.RIL.Classes
{
    /// <summary>
    /// Questa classe rappresenta una Condizione associata a un segmento del capitolo della sezione del report.
    /// </summary>
    [TableBinding("MDL_RIL_RCSG")]
    [ModelNumber("MSTMDL-PRJ-ERP-RIL-RCSG")]
    public class RCSG : BoundEntity
    {
        /// <summary>
        /// The UniqueIdentifier of the related RSEG.
        /// </summary>
        [FieldBinding("IDRSEG___UID", null, false, false, "Id Segmento del Capitolo della Sezione del Report")]
        [FieldRuleString("UID", true)]
        [ParentBinding(typeof(RSEG))]
        [PartNumber("XN4376JD")]
        public String IDRSEG_UID;

        /// <summary>
        /// The UniqueIdentifier of the related RCON.
        /// </summary>
        [FieldBinding("IDRCON___UID", null, false, true, "Id Condizione del Report")]
        [FieldRuleString("UID", true)]
        [ParentBinding(typeof(RCON))]
        [PartNumber("XN5376JD")]
        public String IDRCON_UID;
    }
}
