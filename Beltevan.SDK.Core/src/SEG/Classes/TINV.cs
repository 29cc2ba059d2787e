/*
 * Maps MDL_SEG_TINV rows to a BoundEntity with a name and a parent link to a TCAN record, and adds
 * no logic of its own.
 */
using Beltevan.SDK.Core.Platform.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Xml.Serialization;

namespace Beltevan.SDK.Core.Modules.SEG.Classes
{
        [TableBinding("MDL_SEG_TINV", false, true)]
        [ModelNumber("MSTMDL-PRJ-ERP-SEG-TINV")]
        public class TINV : BoundEntity
        {
                /// <summary>
                /// Holds the UID of the parent TCAN row named by ParentBinding; it has the same
                /// shape as the TCANID_UID field in TRIC.
                /// </summary>
                [FieldBinding("TCANID___UID", null, true, true, "Id Tipo Canale")]
                [PartNumber("AN1356XD")]
                [ParentBinding(typeof(TCAN))]
                [FieldRuleString("UID", true, null)]
                public string TCANID_UID = null;

                [FieldBinding("NOME_____TXG", null, true, true, "Nome")]
                [PartNumber("AN0356XD")]
                [FieldRuleString("TXG", true, null)]
                public string NOME_TXG = null;
        }
}
