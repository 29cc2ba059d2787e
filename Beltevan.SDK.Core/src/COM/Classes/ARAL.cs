/*
 * Declares a bound entity for table MDL_COM_ARAL, shaped like ALPT but pointing at ARTC rather
 * than PTAR. It also holds an FPTR reference and a description. It has no methods, so every
 * behaviour comes from BoundEntity.
 */
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.COM.Classes
{
    [TableBinding("MDL_COM_ARAL", false, true, false)]
    [ModelNumber("MSTMDL-PRJ-ERP-COM-ARAL")]
    public class ARAL : BoundEntity
    {

        [FieldBinding("IDARTC___UID", null, false, false, "Id Articolo")]
        [ParentBinding(typeof(ARTC))]
        [FieldRuleString("UID", true, null)]
        [PartNumber("CN6376MD")]
        public string IDARTC_UID;

        [FieldBinding("IDFPTR___UID", null, true, true, "Id Puntatore al File")]
        [ParentBinding(typeof(Modules.DMS.Classes.FPTR))]
        [FieldRuleString("UID", true, null)]
        [PartNumber("CN7376MD")]
        public string IDFPTR_UID;

        /// <summary>
        /// The description is checked by the TXG string rule, not the TXX rule that ALPT uses.
        /// </summary>
        [FieldBinding("DESCRIZ__TXG", null, true, true, "Descrizione")]
        [FieldRuleString("TXG", false, null)]
        [PartNumber("CN5376MD")]
        public string DESCRIZ_TXG;

    }
}
