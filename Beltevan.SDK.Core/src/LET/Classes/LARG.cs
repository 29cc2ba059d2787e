/*
 * Link entity pairing a LETT record with an ARGM record through IDLETT_UID and IDARGM_UID, each
 * carrying a ParentBinding to that type; it adds no behaviour of its own.
 */
using Beltevan.SDK.Core.Platform.Data;
using System.Data.SqlClient;

namespace Beltevan.SDK.Core.Modules.LET.Classes
{
    [TableBinding("ERP_LET_LARG", false, true, false)]
    [ModelNumber("TELNEREX-PRJ-ERP-LET-LARG")]
    public class LARG : BoundEntity
    {
        [FieldBinding("IDLETT___UID", null, false, false, "Id Lettera")]
        [FieldRuleString("UID", true)]
        [ParentBinding(typeof(LETT))]
        [PartNumber("SN5396FD")]
        public string IDLETT_UID;
        [FieldBinding("IDARGM___UID", null, false, true, "Id Argomento")]
        [FieldRuleString("UID", true)]
        [ParentBinding(typeof(ARGM))]
        [PartNumber("SN6396FD")]
        public string IDARGM_UID;

    }
}
