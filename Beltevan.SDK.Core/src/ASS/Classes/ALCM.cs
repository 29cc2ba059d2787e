/*
 * Maps table MDL_ASS_ALCM onto ALCM fields, one per column, each tagged with its binding, rule
 * code, label and part number. Every record is tied to a COMP row through COMPONID_UID.
 */
using System;
using System.Xml.Serialization;

using System.Data.SqlClient;

using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;


namespace Beltevan.SDK.Core.Modules.ASS.Classes
{
    [TableBinding("MDL_ASS_ALCM")]
    [ModelNumber("MSTMDL-PRJ-ERP-ASS-ALCM")]
    public class ALCM : BoundEntity
    {
        [FieldBinding("COMPONID_UID", null, false, false, "Id Componente")]
        [FieldRuleString("UID")]
        [ParentBinding(typeof(COMP))]
        [PartNumber("GN4356YD")]
        public string COMPONID_UID;

        /// <summary>
        /// The binding names GETDATE(), SQL Server's current date and time, as the column default.
        /// The field is a nullable DateTime, so it can hold null in memory.
        /// </summary>
        [FieldBinding("REGDATA__DTR", "GETDATE()", false, false, "Data Creazione Record")]
        [FieldRuleDate("DTR")]
        [PartNumber("GN6356YD")]
        public DateTime? REGDATA_DTR;

        [FieldBinding("DESCRIZ__TXG", null, true, true, "Descrizione")]
        [FieldRuleString("TXG")]
        [PartNumber("GN7356YD")]
        public string DESCRIZ_TXG;

        [FieldBinding("FILEALLE_FLG", null, false, true, "Id File Allegato")]
        [FieldRuleString("FLG")]
        [PartNumber("GN8356YD")]
        public string FILEALLE_FLG;

    }
}
