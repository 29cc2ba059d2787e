/*
 * Links a service configured for a room (RSER) to a resource type (TRIS). It has no logic beyond
 * its two bound id fields, and RSER deletes these rows when it is itself deleted.
 */
using Taldaro.Licence.Core;
using Taldaro.Logger.Core;
using Taldaro.SDK.Core;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using System.Data.SqlClient;

namespace Beltevan.SDK.Core.Modules.BMS.Classes
{
    [TableBinding(CLS_RSTR.TABLE_NAME)]
    [ModelNumber("MSTMDL-PRJ-ERP-BMS-RSTR")]
    public class RSTR : BoundEntity
    {
        [FieldBinding("IDRSER___UID", null, false, false, "Id Servizio disponibile per la Configurazione della Sala")]
        [FieldRuleString("UID", true)]
        [ParentBinding(typeof(RSER))]
        [PartNumber("QN3376GD")]
        public string IDRSER_UID;

        /// <summary>
        /// Resource type id paired with the service above.
        /// </summary>
        [FieldBinding("IDTRIS___UID", null, false, true, "Id Tipo Risorsa")]
        [FieldRuleString("UID", true)]
        [ParentBinding(typeof(TRIS))]
        [PartNumber("QN2376GD")]
        public string IDTRIS_UID;
    }
}
