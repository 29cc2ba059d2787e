/*
 * Bound entity for table MDL_CNT_CATE that describes a category. It has a required name, a decimal
 * coefficient, an optional reference text and code, and optional start and end dates. The class
 * only declares fields and binding rules and adds no behaviour to the base entity.
 */
using System;

namespace Beltevan.SDK.Core.Modules.CNT.Classes
{
    [Platform.Data.TableBinding("MDL_CNT_CATE")]
    [Platform.Data.ModelNumber("MSTMDL-PRJ-ERP-CNT-CATE")]
    public class CATE : Core.Platform.Data.BoundEntity
    {
        #region Fields
        [Platform.Data.FieldBinding("NOME_____TXG", null, true, true, "Nome")]
        [Platform.Data.FieldRuleString("TXG", true, null)]
        [Platform.Data.PartNumber("AN4366QD")]
        public string NOME_TXG;

        /// <summary>
        /// The rule's first two arguments bound the coefficient between -999999999999 and
        /// 999999999999, so a value such as 12.5 passes that check.
        /// </summary>
        [Platform.Data.FieldBinding("COEFFAMM_NMC", null, true, true, "Coefficiente Ammortamento")]
        [Platform.Data.FieldRuleNumeric(-999999999999, 999999999999, 2, 0)]
        [Platform.Data.PartNumber("AN5366QD")]
        public decimal COEFFAMM_NMC;

        [Platform.Data.FieldBinding("RIFENORM_TXG", null, true, true, "Riferimento Normativo")]
        [Platform.Data.FieldRuleString("TXG", false, null)]
        [Platform.Data.PartNumber("AN6366QD")]
        public string RIFENORM_TXG;

        [Platform.Data.FieldBinding("CODICE___TXG", null, true, true, "Codice")]
        [Platform.Data.FieldRuleString("TXG", false, null)]
        [Platform.Data.PartNumber("AN7366QD")]
        public string CODICE_TXG;

        /// <summary>
        /// The field is nullable, so a category can have no start date. The end date below is also
        /// nullable and uses the same date rule.
        /// </summary>
        [Platform.Data.FieldBinding("DATAINIZ_DTC", null, true, true, "Data Inizio")]
        [Core.Platform.Data.FieldRuleDate(0, 3155378112000000000, false, false, 0)]
        [Platform.Data.PartNumber("AN8366QD")]
        public DateTime? DATAINIZ_DTC;

        [Platform.Data.FieldBinding("DATAFINE_DTC", null, true, true, "Data Fine")]
        [Core.Platform.Data.FieldRuleDate(0, 3155378112000000000, false, false, 0)]
        [Platform.Data.PartNumber("AN9366QD")]
        public DateTime? DATAFINE_DTC;
        #endregion
    }
}
