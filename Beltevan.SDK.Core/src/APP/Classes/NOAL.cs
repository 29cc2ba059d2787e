using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Modules.SEC.Classes;

namespace Beltevan.SDK.Core.Modules.APP.Classes
{
    /// <summary>
    /// Questa classe è utilizzata per il controllo degli alert.
    /// </summary>
    [TableBinding("SYS_APP_NOAL", false, true, false),
    ModelNumber("MSTSYS-PRJ-ERP-APP-NOAL")]
    public class NOAL : BoundEntity
    {
        /// <summary>
        /// Id Profilo alert
        /// </summary>
        [FieldBinding("PRALID___UID", null, false, false, "Id Profilo alert"),
        FieldRuleString("UID", true, null),
        ParentBinding(typeof(Beltevan.SDK.Core.Modules.APP.Classes.PRAL)),
        PartNumber("CN3396QD")]
        public string PRALID_UID;

        /// <summary>
        /// Id Record
        /// </summary>
        [FieldBinding("RECOID___UID", null, false, false, "Id Record"), 
        FieldRuleString("UID", true, null), 
        ParentBinding(typeof(Beltevan.SDK.Core.Modules.SEC.Classes.RECO)),
        PartNumber("CN4396QD")]
        public string RECOID_UID;
    }
}
