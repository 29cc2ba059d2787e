/*
 * A review record ("Riesame") bound to table MDL_PSW_RIES, with fields only and no behaviour
 * beyond BoundEntity's own. IDPROGET_UID ties each review to a PROJ through its parent binding.
 */
using System;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.PSW.Classes
{
    [TableBinding("MDL_PSW_RIES")]
    [ModelNumber("MSTMDL-PRJ-ERP-PSW-RIES")]
    public class RIES : BoundEntity
    {
        [FieldBinding("IDPROGET_UID", null, false, false, "Id Progetto")]
        [FieldRuleString("UID", true, null)]
        [ParentBinding(typeof(PROJ))]
        [PartNumber("SN7366WD")]
        public string IDPROGET_UID;

        /// <summary>
        /// The binding's second argument is GETDATE(), the SQL Server current date and time
        /// function.
        /// </summary>
        [FieldBinding("REGDATA__DTR", "GETDATE()", false, false, "Data di Creazione")]
        [FieldRuleDate("DTR", true, 0)]
        [PartNumber("AN3366HD")]
        public DateTime? REGDATA_DTR;

        [FieldBinding("DATA_____DTC", null, true, true, "Data del Riesame")]
        [FieldRuleDate(0L, 3155378112000000000L, false, true, 0L)]
        [PartNumber("AN4366HD")]
        public DateTime? DATA_DTC;

        [FieldBinding("TESTO____TXX", null, true, true, "Testo")]
        [FieldRuleString("TXX", true, null)]
        [PartNumber("AN5366HD")]
        public string TESTO_TXX;

        [FieldBinding("OBIETTIV_TXX", null, true, true, "Obiettivi")]
        [FieldRuleString("TXX", false, null)]
        [PartNumber("AN6366HD")]
        public string OBIETTIV_TXX;

        [FieldBinding("RESPONSA_TXG", null, true, true, "Responsabile del Riesame")]
        [FieldRuleString("TXG", false, null)]
        [PartNumber("AN7366HD")]
        public string RESPONSA_TXG;
    }
}
