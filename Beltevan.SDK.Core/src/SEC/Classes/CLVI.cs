/*
 * Maps one row of SYS_SEC_CLVI to a BoundEntity that links an OBJC record and a CLPR record, each
 * by UID, and carries one boolean flag. Reading and writing go through the BoundEntity base,
 * driven by the binding attributes.
 */
using Beltevan.SDK.Core.Platform.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Xml.Serialization;

namespace Beltevan.SDK.Core.Modules.SEC.Classes
{
        [TableBinding("SYS_SEC_CLVI", false, true)]
        [ModelNumber("MSTSYS-PRJ-ERP-SEC-CLVI")]
        public class CLVI : BoundEntity
        {
                [FieldBinding("IDOBJC___UID", null, false, true, "Id dell'oggetto")]
                [PartNumber("VN2396QD")]
                [ParentBinding(typeof(OBJC))]
                [FieldRuleString("UID", true, null)]
                public string IDOBJC_UID = null;

                [FieldBinding("IDCLPR___UID", null, false, true, "Id privilegio della classe")]
                [PartNumber("VN3396QD")]
                [ParentBinding(typeof(CLPR))]
                [FieldRuleString("UID", true, null)]
                public string IDCLPR_UID = null;

                /// <summary>
                /// Unlike the two parent ids, this flag is a plain bool, so it can never be null
                /// and a new instance starts at false.
                /// </summary>
                [FieldBinding("GRUPESCL_SNG", null, true, true, "Presenza in gruppo esclusiva")]
                [PartNumber("VN1396QD")]
                [FieldRuleBoolean("SNG", false)]
                public bool GRUPESCL_SNG = false;
        }
}
