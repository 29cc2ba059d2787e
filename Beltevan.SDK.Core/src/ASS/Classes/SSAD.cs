/*
 * Maps table MDL_ASS_SSAD onto four UID string fields; their attributes drive binding and
 * validation in BoundEntity. Each field has a ParentBinding, so a row points to one TPAS, one
 * AREA, one TPDS and one COMM record.
 */
using Beltevan.SDK.Core.Platform.Data;
using System.Data.SqlClient;

namespace Beltevan.SDK.Core.Modules.ASS.Classes
{
    [TableBinding("MDL_ASS_SSAD")]
    [ModelNumber("MSTMDL-PRJ-ERP-ASS-SADS")]
    public class SSAD : BoundEntity
    {
        [FieldBinding("IDTPAS___UID", null, false, true, "Id Tipo Assistenza")]
        [FieldRuleString("UID", true)]
        [ParentBinding(typeof(TPAS))]
        [PartNumber("LN5366ZD")]
        public string IDTPAS_UID;

        [FieldBinding("IDAREA___UID", null, false, false, "Id Area")]
        [FieldRuleString("UID", true)]
        [ParentBinding(typeof(AREA))]
        [PartNumber("LN3366ZD")]
        public string IDAREA_UID;

        [FieldBinding("IDTPDS___UID", null, false, true, "Id Tipo Dispositivo")]
        [FieldRuleString("UID", true)]
        [ParentBinding(typeof(TPDS))]
        [PartNumber("LN6366ZD")]
        public string IDTPDS_UID;

        /// <summary>
        /// Unlike the other three fields, this one has false as its FieldRuleString flag and true
        /// as the third FieldBinding argument.
        /// </summary>
        [FieldBinding("IDCOMMES_UID", null, true, true, "Id Commessa")]
        [FieldRuleString("UID", false)]
        [ParentBinding(typeof(COM.Classes.COMM))]
        [PartNumber("LN4366ZD")]
        public string IDCOMMES_UID;
    }
}
