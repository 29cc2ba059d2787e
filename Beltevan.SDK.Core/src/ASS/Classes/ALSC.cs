/*
 * Maps table MDL_ASS_ALSC onto ALSC fields, one per column, each with binding, rule, label and
 * part-number attributes. SISCONID_UID ties a record to a CNSM parent, and REGDATA_DTR holds the
 * date labelled "Data Creazione Record".
 */
using System;
using System.Xml.Serialization;

using System.Data.SqlClient;

using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;


namespace Beltevan.SDK.Core.Modules.ASS.Classes
{
    [TableBinding("MDL_ASS_ALSC")]
    [ModelNumber("MSTMDL-PRJ-ERP-ASS-ALSC")]
    public class ALSC : BoundEntity
    {
        /// <summary>
        /// The parent type here is CNSM, as set by ParentBinding.
        /// </summary>
        [FieldBinding("SISCONID_UID", null, false, false, "Id Sistema di Controllo")]
        [FieldRuleString("UID")]
        [ParentBinding(typeof(CNSM))]
        [PartNumber("HN6356YD")]
        public string SISCONID_UID;

        /// <summary>
        /// GETDATE() in the binding is SQL Server's current date and time, given as this column's
        /// default.
        /// </summary>
        [FieldBinding("REGDATA__DTR", "GETDATE()", false, false, "Data Creazione Record")]
        [FieldRuleDate("DTR")]
        [PartNumber("HN8356YD")]
        public DateTime? REGDATA_DTR;

        [FieldBinding("DESCRIZ__TXG", null, true, true, "Descrizione")]
        [FieldRuleString("TXG")]
        [PartNumber("HN9356YD")]
        public string DESCRIZ_TXG;

        [FieldBinding("FILEALLE_FLG", null, false, true, "Id File Allegato")]
        [FieldRuleString("FLG")]
        [PartNumber("IN0356YD")]
        public string FILEALLE_FLG;

    }
}
