/*
 * Bound entity for table MDL_CNT_CAFF that holds one required text name; each CEAF row points to
 * one of these rows through IDAFFID_UID.
 */
namespace Beltevan.SDK.Core.Modules.CNT.Classes
{
    [Platform.Data.TableBinding("MDL_CNT_CAFF")]
    [Platform.Data.ModelNumber("MSTMDL-PRJ-ERP-CNT-CAFF")]
    public class CAFF : Core.Platform.Data.BoundEntity
    {
        [Platform.Data.FieldBinding("NOME_____TXG", null, true, true, "Nome")]
        [Platform.Data.FieldRuleString("TXG", true, null)]
        [Platform.Data.PartNumber("BN2366QD")]
        public string NOME_TXG;
    }
}
