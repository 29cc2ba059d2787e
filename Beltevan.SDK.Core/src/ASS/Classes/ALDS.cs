/*
 * Maps table MDL_ASS_ALDS onto ALDS fields, one per column, each with binding, rule, label and
 * part-number attributes. DISPID_UID ties a record to its DISP parent, and REGDATA_DTR holds the
 * date labelled "Data Creazione Record".
 */
using System;
using System.Xml.Serialization;

using System.Data.SqlClient;

using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;


namespace Beltevan.SDK.Core.Modules.ASS.Classes
{
    [TableBinding("MDL_ASS_ALDS")]
    [ModelNumber("MSTMDL-PRJ-ERP-ASS-ALDS")]
    public class ALDS : BoundEntity
    {
        /// <summary>
        /// GETDATE() in the binding is SQL Server's current date and time, given as this column's
        /// default.
        /// </summary>
        [FieldBinding("REGDATA__DTR", "GETDATE()", false, false, "Data Creazione Record")]
        [FieldRuleDate("DTR")]
        [PartNumber("AN3356YD")]
        public DateTime? REGDATA_DTR;

        [FieldBinding("DISPID___UID", null, false, false, "Id Dispositivo")]
        [FieldRuleString("UID")]
        [ParentBinding(typeof(DISP))]
        [PartNumber("AN4356YD")]
        public string DISPID_UID;

        [FieldBinding("DESCALLE_TXG", null, true, true, "Descrizione Allegato")]
        [FieldRuleString("TXG")]
        [PartNumber("AN5356YD")]
        public string DESCALLE_TXG;

        [FieldBinding("FILEALLE_FLG", null, false, true, "Id File Allegato")]
        [FieldRuleString("FLG")]
        [PartNumber("AN6356YD")]
        public string FILEALLE_FLG;

    }
}
