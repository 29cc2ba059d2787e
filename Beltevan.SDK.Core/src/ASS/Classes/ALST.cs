/*
 * Maps table MDL_ASS_ALST onto ALST fields, one per column, each with binding, rule, label and
 * part-number attributes. SITOID_UID ties a record to a SITO parent, and REGDATA_DTR holds the
 * date labelled "Data Creazione Record".
 */
using System;
using System.Xml.Serialization;

using System.Data.SqlClient;

using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;


namespace Beltevan.SDK.Core.Modules.ASS.Classes
{
    [TableBinding("MDL_ASS_ALST")]
    [ModelNumber("MSTMDL-PRJ-ERP-ASS-ALST")]
    public class ALST : BoundEntity
    {
        /// <summary>
        /// GETDATE() in the binding is SQL Server's current date and time, given as this column's
        /// default.
        /// </summary>
        [FieldBinding("REGDATA__DTR", "GETDATE()", false, false, "Data Creazione Record")]
        [FieldRuleDate("DTR")]
        [PartNumber("YN0356XD")]
        public DateTime? REGDATA_DTR;

        [FieldBinding("SITOID___UID", null, false, false, "Id Sito Cliente")]
        [FieldRuleString("UID")]
        [ParentBinding(typeof(SITO))]
        [PartNumber("YN1356XD")]
        public string SITOID_UID;

        [FieldBinding("DESCALLE_TXG", null, true, true, "Descrizione Allegato")]
        [FieldRuleString("TXG")]
        [PartNumber("YN2356XD")]
        public string DESCALLE_TXG;

        [FieldBinding("FILEALLE_FLG", null, false, true, "Id File Allegato")]
        [FieldRuleString("FLG")]
        [PartNumber("YN3356XD")]
        public string FILEALLE_FLG;

    }
}
