/*
 * Maps table MDL_ORG_TCAZ to an entity that pairs a COMM parent with a TCON parent by UID and
 * holds a sender e-mail address under the EML string rule. It adds no behavior beyond BoundEntity.
 * Its fields match TCPE apart from the table name and part numbers.
 */
using Beltevan.SDK.Core.Modules.DDB.Classes;
using Beltevan.SDK.Core.Modules.DMS.Classes;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using System.Data.SqlClient;
using System.Net.Mail;

namespace Beltevan.SDK.Core.Modules.ORG.Classes
{
    [TableBinding("MDL_ORG_TCAZ", false, true, false)]
    [ModelNumber("MSTMDL-PRJ-ERP-ORG-TCAZ")]
    public class TCAZ : BoundEntity
    {
        [FieldBinding("IDCOMM___UID", null, false, false, "Id Organo")]
        [FieldRuleString("UID", true)]
        [ParentBinding(typeof(COMM))]
        [PartNumber("FN7396OD")]
        public string IDCOMM_UID;
        [FieldBinding("IDTCON___UID", null, false, true, "Id tipo contatto")]
        [FieldRuleString("UID", true)]
        [ParentBinding(typeof(TCON))]
        [PartNumber("GN2396OD")]
        public string IDTCON_UID;
        [FieldBinding("MITTENTE_EML", null, true, true, "Indirizzo e-mail mittente")]
        [FieldRuleString("EML", false, null)]
        [PartNumber("HN3396OD")]
        public string MITTENTE_EML;
    }
}
