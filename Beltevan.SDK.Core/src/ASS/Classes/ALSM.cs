/*
 * Maps table MDL_ASS_ALSM onto ALSM fields, one per column, each with binding, rule, label and
 * part-number attributes. SISTEMID_UID ties a record to a SIST parent, and REGDATA_DTR holds the
 * date labelled "Data Creazione Record".
 */
using System;
using System.Xml.Serialization;

using System.Data.SqlClient;

using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;


namespace Beltevan.SDK.Core.Modules.ASS.Classes
{
    [TableBinding("MDL_ASS_ALSM")]
    [ModelNumber("MSTMDL-PRJ-ERP-ASS-ALSM")]
    public class ALSM : BoundEntity
    {
        [FieldBinding("SISTEMID_UID", null, false, false, "Id Sistema")]
        [FieldRuleString("UID")]
        [ParentBinding(typeof(SIST))]
        [PartNumber("HN0356YD")]
        public string SISTEMID_UID;

        /// <summary>
        /// GETDATE() in the binding is SQL Server's current date and time, given as this column's
        /// default.
        /// </summary>
        [FieldBinding("REGDATA__DTR", "GETDATE()", false, false, "Data Creazione Record")]
        [FieldRuleDate("DTR")]
        [PartNumber("HN2356YD")]
        public DateTime? REGDATA_DTR;

        [FieldBinding("DESCRIZ__TXG", null, true, true, "Descrizione")]
        [FieldRuleString("TXG")]
        [PartNumber("HN3356YD")]
        public string DESCRIZ_TXG;

        [FieldBinding("FILEALLE_FLG", null, false, true, "Id File Allegato")]
        [FieldRuleString("FLG")]
        [PartNumber("HN4356YD")]
        public string FILEALLE_FLG;

    }
}
