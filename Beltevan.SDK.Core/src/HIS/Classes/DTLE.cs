/*
 * Declares a link entity between a DEVI and a TLES, bound by its class attributes to table
 * ERP_HIS_DTLE. It holds only the two parent UID fields and has no methods of its own.
 */
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.HIS.Classes
{
    [TableBinding("ERP_HIS_DTLE", false, true, false)]
    [ModelNumber("TELNEREX-PRJ-ERP-HIS-DTLE")]
    public class DTLE : BoundEntity
    {
        [FieldBinding("IDDEVI___UID", null, false, false, "Id Device")]
        [FieldRuleString("UID", true, null)]
        [ParentBinding(typeof(DEVI))]
        [PartNumber("XN9396FD")]
        public string IDDEVI_UID = null;

        [FieldBinding("IDTLES___UID", null, false, true, "Id Tipo luogo esecuzione")]
        [FieldRuleString("UID", true, null)]
        [ParentBinding(typeof(TLES))]
        [PartNumber("YN0396FD")]
        public string IDTLES_UID = null;
    }
}
