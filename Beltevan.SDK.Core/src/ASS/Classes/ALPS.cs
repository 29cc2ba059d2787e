/*
 * Maps table MDL_ASS_ALPS onto ALPS fields with column, rule, label and part-number attributes.
 * Each record hangs off a PRTS row through IDPRTS_UID and carries FILEALLE_FLG and DESCALLE_TXG
 * values.
 */
using System.Xml.Serialization;

using System.Data.SqlClient;

using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;


namespace Beltevan.SDK.Core.Modules.ASS.Classes
{
    [TableBinding("MDL_ASS_ALPS")]
    [ModelNumber("MSTMDL-PRJ-ERP-ASS-ALPS")]
    public class ALPS : BoundEntity
    {
        /// <summary>
        /// Key of the owning PRTS row, declared as a parent link through ParentBinding.
        /// </summary>
        [FieldBinding("IDPRTS___UID", null, false, false, "Id Prodotto del Tipo di Sistema")]
        [FieldRuleString("UID")]
        [ParentBinding(typeof(PRTS))]
        [PartNumber("KN6366XD")]
        public string IDPRTS_UID;

        [FieldBinding("FILEALLE_FLG", null, false, true, "Id File Allegato")]
        [FieldRuleString("FLG")]
        [PartNumber("KN4366XD")]
        public string FILEALLE_FLG;

        [FieldBinding("DESCALLE_TXG", null, true, true, "Descrizione Allegato")]
        [FieldRuleString("TXG")]
        [PartNumber("KN3366XD")]
        public string DESCALLE_TXG;

    }
}
