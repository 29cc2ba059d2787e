/*
 * Declares a link entity between a DEVI and a TECN. Each of its two string fields carries a
 * ParentBinding to one of those types, and the class attributes bind it to table ERP_HIS_DETC.
 */
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.HIS.Classes
{
    [TableBinding("ERP_HIS_DETC", false, true, false)]
    [ModelNumber("TELNEREX-PRJ-ERP-HIS-DETC")]
    public class DETC : BoundEntity
    {
        [FieldBinding("IDDEVI___UID", null, false, true, "Id Device")]
        [FieldRuleString("UID", true, null)]
        [ParentBinding(typeof(DEVI))]
        [PartNumber("GN5396GD")]
        public string IDDEVI_UID = null;
        
        [FieldBinding("IDTECN___UID", null, false, true, "Id Tecnico")]
        [FieldRuleString("UID", true, null)]
        [ParentBinding(typeof(TECN))]
        [PartNumber("GN6396GD")]
        public string IDTECN_UID = null;         
    }
}
