/*
 * Joins a CESP record to a FARG row: each record of MDL_CNT_CFAR holds one key to each parent,
 * declared with ParentBinding, and adds no behaviour to BoundEntity.
 */
using System.Data.SqlClient;

using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.CNT.Classes
{
    [TableBinding("MDL_CNT_CFAR")]
    [ModelNumber("MSTMDL-PRJ-ERP-CNT-CFAR")]
    public class CFAR : BoundEntity
    {
        #region Fields

        /// <summary>
        /// Key of the linked CESP record.
        /// </summary>
        [FieldBinding("IDCESPIT_UID", null, true, true, "Id Cespite"), FieldRuleString("UID", true), ParentBinding(typeof(CESP)), PartNumber("HN0366QD")]
        public string IDCESPIT_UID;

        [FieldBinding("IDRGFATT_UID", null, true, true, "Id Riga Fattura Attiva"), FieldRuleString("UID", true), ParentBinding(typeof(FARG)), PartNumber("HN1366QD")]
        public string IDRGFATT_UID;

        #endregion
    }
}
