/*
 * Maps MDL_SEG_TCAN rows to a BoundEntity with a single name field; TINV and TRIC rows point to it
 * as their parent.
 */
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.SEG.Classes
{
        [TableBinding("MDL_SEG_TCAN", false, true)]
        [ModelNumber("MSTMDL-PRJ-ERP-SEG-TCAN")]
        public class TCAN : BoundEntity
        {
                [FieldBinding("NOME_____TXG", null, true, true, "Nome")]
                [PartNumber("XN9356WD")]
                [FieldRuleString("TXG", true, null)]
                public string NOME_TXG = null;
        }
}
