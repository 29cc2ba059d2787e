/*
 * Maps table MDL_ASS_ALPC onto ALPC fields with column, rule, label and part-number attributes.
 * Each record hangs off a PRTC row through IDPRTC_UID and carries FILEALLE_FLG and DESCALLE_TXG
 * values.
 */
using System.Xml.Serialization;

using System.Data.SqlClient;

using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;


namespace Beltevan.SDK.Core.Modules.ASS.Classes
{
    [TableBinding("MDL_ASS_ALPC")]
    [ModelNumber("MSTMDL-PRJ-ERP-ASS-ALPC")]
    public class ALPC : BoundEntity
    {
        /// <summary>
        /// Key of the owning PRTC row, declared as a parent link through ParentBinding.
        /// </summary>
        [FieldBinding("IDPRTC___UID", null, false, false, "Id Prodotto del Tipo di Componente")]
        [FieldRuleString("UID")]
        [ParentBinding(typeof(PRTC))]
        [PartNumber("JN3366XD")]
        public string IDPRTC_UID;

        [FieldBinding("DESCALLE_TXG", null, true, true, "Descrizione Allegato")]
        [FieldRuleString("TXG")]
        [PartNumber("JN0366XD")]
        public string DESCALLE_TXG;

        [FieldBinding("FILEALLE_FLG", null, false, true, "Id File Allegato")]
        [FieldRuleString("FLG")]
        [PartNumber("JN1366XD")]
        public string FILEALLE_FLG;

    }
}
