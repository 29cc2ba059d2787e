/*
 * Declares a bound entity for table MDL_COM_ALPT with a reference to PTAR, a reference to the DMS
 * module's FPTR and a text description. Each field's attributes give its column, label, string
 * rule and part number.
 */
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.COM.Classes
{
    [TableBinding("MDL_COM_ALPT", false, true, false)]
    [ModelNumber("MSTMDL-PRJ-ERP-COM-ALPT")]
    public class ALPT : BoundEntity
    {
        /// <summary>
        /// Column names are padded to twelve characters with underscores, as in IDPTAR___UID, while
        /// the C# field name drops the padding.
        /// </summary>
        [FieldBinding("IDPTAR___UID", null, false, false, "Id Piano Tariffario")]
        [ParentBinding(typeof(PTAR))]
        [FieldRuleString("UID", true, null)]
        [PartNumber("WN3376MD")]
        public string IDPTAR_UID;

        [FieldBinding("IDFPTR___UID", null, true, true, "Id Puntatore al File")]
        [ParentBinding(typeof(Modules.DMS.Classes.FPTR))]
        [FieldRuleString("UID", true, null)]
        [PartNumber("WN4376MD")]
        public string IDFPTR_UID;

        [FieldBinding("DESCRIZ__TXX", null, true, true, "Descrizione")]
        [FieldRuleString("TXX", false, null)]
        [PartNumber("WN2376MD")]
        public string DESCRIZ_TXX;
    }
}
