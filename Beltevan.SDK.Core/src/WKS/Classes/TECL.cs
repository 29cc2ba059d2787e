using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

using Beltevan.SDK.Core.Modules.SEC.Classes;


namespace Beltevan.SDK.Core.Modules.WKS.Classes
{
    /// <summary>
    /// SDK Beltevan - Modulo Gestione Chiamate - Classe TECL - Team Elemento Cliente.
    /// </summary>
    [TableBinding("ERP_WKS_TECL", false, true, false)]
    [ModelNumber("TELNEREX-PRJ-ERP-WKS-TECL")]
    public class TECL : BoundEntity
    {
        /// <summary>
        /// Identificativo di riferimento al team.
        /// </summary>
        [FieldBinding("IDTEAM___UID", null, false, false, "Id Team")]
        [FieldRuleString("UID", true, null)]
        [ParentBinding(typeof(TEAM))]
        [PartNumber("HN5396CD")]
        public string IDTEAM_UID;

        /// <summary>
        /// Identificativo dell'utente da mettere in relazione al team.
        /// </summary>
        [FieldBinding("IDUSER___UID", null, false, true, "Id User")]
        [FieldRuleString("UID", true, null)]
        [ParentBinding(typeof(USER))]
        [PartNumber("HN6396CD")]
        public string IDUSER_UID;
    }
}
