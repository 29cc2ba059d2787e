/*
 * Maps a row of table MDL_BMS_RCRO that links a TSOG parent to an RCRS parent. RCRS.OnBeforeDelete
 * removes these rows by their IDRCRS___UID column before its own record goes.
 */
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using System.Data.SqlClient;


namespace Beltevan.SDK.Core.Modules.BMS.Classes
{
    [TableBinding("MDL_BMS_RCRO")]
    [ModelNumber("MSTMDL-PRJ-ERP-BMS-RCRO")]
    public class RCRO : BoundEntity
    {
        [FieldBinding("IDTSOG___UID", null, false, false, "Id Opzione Generale del Tipo di Servizio")]
        [FieldRuleString("UID", true, null)]
        [ParentBinding(typeof(TSOG))]
        [PartNumber("JN4376HD")]
        public string IDTSOG_UID;

        [FieldBinding("IDRCRS___UID", null, false, false, "Id Servizio disponibile per la Configurazione della Sala")]
        [FieldRuleString("UID", true, null)]
        [ParentBinding(typeof(RCRS))]
        [PartNumber("JN3376HD")]
        public string IDRCRS_UID;
    }
}
