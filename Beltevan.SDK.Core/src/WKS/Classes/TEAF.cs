using System.Data.SqlClient;

using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

using Beltevan.SDK.Core.Modules.SEG.Classes;


namespace Beltevan.SDK.Core.Modules.WKS.Classes
{
    /// <summary>
    /// SDK Beltevan - Modulo Gestione Chiamate - Classe TEAF - Affidatari del Team.
    /// </summary>
    [TableBinding("ERP_WKS_TEAF", false, true, false)]
    [ModelNumber("TELNEREX-PRJ-ERP-WKS-TEAF")]
    public class TEAF : BoundEntity
    {
        /// <summary>
        /// Identificativo Team (riferimento a TEAM).
        /// </summary>
        [FieldBinding("IDTEAM___UID", null, false, true, "Id Team")]
        [FieldRuleString("UID", true, null)]
        [ParentBinding(typeof(TEAM))]
        [PartNumber("ON4396PD")]
        public string IDTEAM_UID;

        /// <summary>
        /// Identificativo Affidatario (riferimento a SEG.PRAP).
        /// </summary>
        [FieldBinding("IDPRAP___UID", null, false, true, "Id Affidatario")]
        [FieldRuleString("UID", true, null)]
        [ParentBinding(typeof(PRAP))]
        [PartNumber("ON5396PD")]
        public string IDPRAP_UID;
    }
}
