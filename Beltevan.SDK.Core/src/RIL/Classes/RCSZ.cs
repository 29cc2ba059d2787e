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
    /// Questa classe rappresenta una condizione associata a una sezione del report.
    /// </summary>
    [TableBinding("MDL_RIL_RCSZ")]
    [ModelNumber("MSTMDL-PRJ-ERP-RIL-RCSZ")]
    public class RCSZ : BoundEntity
    {
        /// <summary>
        /// The UniqueIdentifier of the related RSEZ.
        /// </summary>
        [FieldBinding("IDRSEZ___UID", null, false, false, "Id Sezione del Report")]
        [FieldRuleString("UID", true)]
        [ParentBinding(typeof(RSEZ))]
        [PartNumber("WN8376JD")]
        public String IDRSEZ_UID;

        /// <summary>
        /// The UniqueIdentifier of the related RCON.
        /// </summary>
        [FieldBinding("IDRCON___UID", null, false, true, "Id Condizione del Report")]
        [FieldRuleString("UID", true)]
        [ParentBinding(typeof(RCON))]
        [PartNumber("WN9376JD")]
        public String IDRCON_UID;
    }
}
