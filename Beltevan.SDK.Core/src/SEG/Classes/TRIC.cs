/*
 * Maps MDL_SEG_TRIC rows to a BoundEntity with a name and a parent TCAN link, shaped like TINV but
 * bound to its own table.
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
        [TableBinding("MDL_SEG_TRIC", false, true)]
        [ModelNumber("MSTMDL-PRJ-ERP-SEG-TRIC")]
        public class TRIC : BoundEntity
        {
                /// <summary>
                /// References the parent TCAN by UID through ParentBinding, so TRIC and TINV rows
                /// can both sit under the same TCAN record.
                /// </summary>
                [FieldBinding("TCANID___UID", null, true, true, "Id Tipo Canale")]
                [PartNumber("YN0356WD")]
                [ParentBinding(typeof(TCAN))]
                [FieldRuleString("UID", true, null)]
                public string TCANID_UID = null;

                [FieldBinding("NOME_____TXG", null, true, true, "Nome")]
                [PartNumber("XN5356WD")]
                [FieldRuleString("TXG", true, null)]
                public string NOME_TXG = null;
        }
}
