using Beltevan.SDK.Core.Modules.DDB.Classes;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.WKF.Classes
{
    /// <summary>
    /// Classe 'NDTC': Destinatario di Notifica per il tipo di Contatto
    /// </summary>
    [TableBinding("SYS_WKF_NDTC", false, true, false)]
    [ModelNumber("MSTSYS-PRJ-ERP-WKF-NDTC")]
    public class NDTC : BoundEntity
    {
        /// <summary> Id Destinatario della Notifica</summary>
        [FieldBinding("IDNDES___UID", null, false, false, "Id Destinatario della Notifica"), FieldRuleString("UID", true, null), PartNumber("VN9396CD")]
        [ParentBinding(typeof(NDES))]
        public string IDNDES_UID;

        /// <summary> Id Tipo di Contatto</summary>
        [FieldBinding("IDTCON___UID", null, false, true, "Id Tipo di Contatto"), FieldRuleString("UID", true, null), PartNumber("WN0396CD")]
        [ParentBinding(typeof(TCON))]
        public string IDTCON_UID;
    }
}
