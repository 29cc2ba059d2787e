/*
 * Maps MDL_SEG_TDOC rows to a BoundEntity that holds only a name, with no parent link and no
 * custom logic.
 */
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.SEG.Classes
{
        [TableBinding("MDL_SEG_TDOC", false, true)]
        [ModelNumber("MSTMDL-PRJ-ERP-SEG-TDOC")]
        public class TDOC : BoundEntity
        {
                [FieldBinding("NOME_____TXG", null, true, true, "Nome")]
                [PartNumber("XN1356WD")]
                [FieldRuleString("TXG", true, null)]
                public string NOME_TXG = null;
        }
}
