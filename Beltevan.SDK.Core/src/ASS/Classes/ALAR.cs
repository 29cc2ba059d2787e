/*
 * Maps each row of table MDL_ASS_ALAR onto an ALAR object with one public field per column.
 * Attributes on each field give its column binding, rule code, label and part number.
 */
using System.Xml.Serialization;

using System.Data.SqlClient;

using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;


namespace Beltevan.SDK.Core.Modules.ASS.Classes
{
    [TableBinding("MDL_ASS_ALAR")]
    [ModelNumber("MSTMDL-PRJ-ERP-ASS-ALAR")]
    public class ALAR : BoundEntity
    {
        /// <summary>
        /// Key of the owning AREA row, declared as a parent link through ParentBinding.
        /// </summary>
        [FieldBinding("IDAREA___UID", null, false, false, "Id Area")]
        [FieldRuleString("UID")]
        [ParentBinding(typeof(AREA))]
        [PartNumber("GN2366XD")]
        public string IDAREA_UID;

        [FieldBinding("FILEALLE_FLG", null, false, true, "Id File Allegato")]
        [FieldRuleString("FLG")]
        [PartNumber("GN0366XD")]
        public string FILEALLE_FLG;

        [FieldBinding("DESCALLE_TXG", null, true, true, "Descrizione Allegato")]
        [FieldRuleString("TXG")]
        [PartNumber("FN9366XD")]
        public string DESCALLE_TXG;
    }
}
