/*
 * Joins a CESP record to an FPRG row through two parent keys stored in MDL_CNT_CFPR; it adds no
 * behaviour to BoundEntity, so reading and saving rely on the declared bindings.
 */
using System.Data.SqlClient;

using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.CNT.Classes
{
    [TableBinding("MDL_CNT_CFPR")]
    [ModelNumber("MSTMDL-PRJ-ERP-CNT-CFPR")]
    public class CFPR : BoundEntity
    {
        #region Fields

        [FieldBinding("IDCESPIT_UID", null, true, true, "Id Cespite"), FieldRuleString("UID", true), ParentBinding(typeof(CESP)), PartNumber("HN3366QD")]
        public string IDCESPIT_UID;

        /// <summary>
        /// Key of the linked FPRG row.
        /// </summary>
        [FieldBinding("IDRGFPAS_UID", null, true, true, "Id Riga Fattura Passiva"), FieldRuleString("UID", true), ParentBinding(typeof(FPRG)), PartNumber("HN4366QD")]
        public string IDRGFPAS_UID;

        #endregion
    }
}
