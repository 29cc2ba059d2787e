using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.DDB.Classes
{
    /// <summary>
    /// Tabella delle località
    /// </summary>
    [TableBinding("MDL_DDB_LOCA")]
    [ModelNumber("MSTMDL-PRJ-ERP-DDB-LOCA")]
    public class LOCA : BoundEntity
    {
        /// <summary>
        /// Identificavo univoco del comune
        /// </summary>
        [FieldBinding("IDCOMUNE_UID", null, false, false, "Id Comune")]
        [FieldRuleString("UID", false, null)]
        [PartNumber("LN1366DD")]
        [ParentBinding(typeof(COMU))]
        public string IDCOMUNE_UID;

        /// <summary>
        /// Nome della località
        /// </summary>
        [FieldBinding("NOME_____TXG", null, true, true, "Nome")]
        [FieldRuleString("TXG", true, null)]
        [PartNumber("LN2366DD")]
        public string NOME_TXG;

    }
}
