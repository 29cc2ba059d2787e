/*
 * Maps table MDL_ASS_ALPD onto ALPD fields with column, rule, label and part-number attributes.
 * Each record hangs off a PRTD row through IDPRTD_UID and carries FILEALLE_FLG and DESCALLE_TXG
 * values.
 */
using System.Xml.Serialization;

using System.Data.SqlClient;

using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;


namespace Beltevan.SDK.Core.Modules.ASS.Classes
{
    [TableBinding("MDL_ASS_ALPD")]
    [ModelNumber("MSTMDL-PRJ-ERP-ASS-ALPD")]
    public class ALPD : BoundEntity
    {
        /// <summary>
        /// Key of the owning PRTD row, declared as a parent link through ParentBinding.
        /// </summary>
        [FieldBinding("IDPRTD___UID", null, false, false, "Id Prodotto del Tipo di Dispositivo")]
        [FieldRuleString("UID")]
        [ParentBinding(typeof(PRTD))]
        [PartNumber("HN9366XD")]
        public string IDPRTD_UID;

        [FieldBinding("FILEALLE_FLG", null, false, true, "Id File Allegato")]
        [FieldRuleString("FLG")]
        [PartNumber("HN7366XD")]
        public string FILEALLE_FLG;

        [FieldBinding("DESCALLE_TXG", null, true, true, "Descrizione Allegato")]
        [FieldRuleString("TXG")]
        [PartNumber("HN6366XD")]
        public string DESCALLE_TXG;

    }
}
