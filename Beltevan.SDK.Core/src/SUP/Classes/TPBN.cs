/*
 * Maps a code and a name to table MDL_SUP_TPBN through the binding attributes; it overrides
 * nothing, so reading, creating, updating and deleting behave exactly as in BoundEntity.
 */
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.SUP.Classes
{
    [ModelNumber("MSTMDL-PRJ-ERP-SUP-TPBN")]
    [TableBinding(@"MDL_SUP_TPBN", false, true, false)]
    public class TPBN : BoundEntity
    {
        [FieldBinding(@"CODICE___TXC", null, false, true, "Codice")]
        [FieldRuleString(0, 16, null, true, null)]
        [PartNumber("XN7366ED")]
        public string CODICE_TXC;
        
        [FieldBinding(@"NOME_____TXG", null, true, true, "Nome")]
        [FieldRuleString("TXG", true, null)]
        [PartNumber("XN8366ED")]
        public string NOME_TXG;
    }
}
