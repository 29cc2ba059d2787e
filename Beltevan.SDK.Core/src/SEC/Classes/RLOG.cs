/*
 * Declares RLOG, an entity bound to table SYS_SEC_RLOG. Its rows belong to a RECO record through
 * IDRECORD_UID and carry an optional ACCN account, a date, a type, a user, XML text and notes;
 * each field's attributes give its column, label, rule and part number.
 */
using Beltevan.SDK.Core.Modules.CMS.Classes;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using System;
using System.Data.SqlClient;

namespace Beltevan.SDK.Core.Modules.SEC.Classes
{
    [TableBinding("SYS_SEC_RLOG", false, true, false)]
    [ModelNumber("MSTSYS-PRJ-ERP-SEC-RLOG")]
    public class RLOG : BoundEntity
    {
        /// <summary>
        /// GarbageGhostRecord deletes RLOG rows by matching this field to the RECO being removed.
        /// </summary>
        [FieldBinding("IDRECORD_UID", null, false, false, "Id del Record")]
        [FieldRuleString("UID", true, null)]
        [ParentBinding(typeof(RECO))]
        [PartNumber("QN4366MD")]
        public string IDRECORD_UID;

        [FieldBinding("IDACCN___UID", null, true, false, "Id Account CMS")]
        [FieldRuleString("UID", false, null)]
        [ParentBinding(typeof(ACCN))]
        [PartNumber("GN2396CD")]
        public string IDACCN_UID;

        /// <summary>
        /// Unlike the other fields, its binding carries the SQL Server expression GETDATE() as the
        /// second argument, where the rest carry null.
        /// </summary>
        [FieldBinding("DATA_____DTR", "GETDATE()", false, false, "Data")]
        [FieldRuleDate("DTR", true, 0L)]
        [PartNumber("QN5366MD")]
        public DateTime? DATA_DTR;

        [FieldBinding("XMLDOC___TXX", null, false, false, "XML del Documento")]
        [FieldRuleString("TXX", false, null)]
        [PartNumber("QN8366MD")]
        public string XMLDOC_TXX;

        [FieldBinding("TIPO_____TXG", null, false, false, "Tipo di Log")]
        [FieldRuleString("TXG", true, null)]
        [PartNumber("QN7366MD")]
        public string TIPO_TXG;

        [FieldBinding("USERID___UID", null, false, false, "Utente del Log")]
        [FieldRuleString("UID", true, null)]
        [PartNumber("QN6366MD")]
        public string USERID_UID;

        [FieldBinding("STNATIVO_TXC", null, true, false, "Codice dello Stato Nativo")]
        [FieldRuleString(5, 5, null, false, null)]
        [PartNumber("BN0396CD")]
        public string STNATIVO_TXC;

        [FieldBinding("NOTE_____TXX", null, false, false, "Note")]
        [FieldRuleString("TXX", false, null)]
        [PartNumber("MN5396PD")]
        public string NOTE_TXX;
    }
}
