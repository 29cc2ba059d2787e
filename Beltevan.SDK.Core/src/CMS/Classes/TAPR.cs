/*
 * Defines an entity bound to table MDL_CMS_TAPR that stores a name and a UID linking each record
 * to a TAPP parent.
 */
using System.Web.Security; 
using System.Data.SqlClient;
using System.Web.UI;
using Taldaro.Licence.Core;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Core.Modules.CMS;

namespace Beltevan.SDK.Core.Modules.CMS.Classes
{
	[TableBinding("MDL_CMS_TAPR", false, true, false)]
	[ModelNumber("MSTMDL-PRJ-ERP-CMS-TAPR")]
	public class TAPR : BoundEntity
	{
		/// <summary>
		/// The binding flags are false here while the name field passes true, and the ParentBinding
		/// ties this UID to TAPP.
		/// </summary>
		[FieldBinding("IDTAPP___UID", null, false, false, "Id Tipo Applicazione")]
		[FieldRuleString("UID", true)]
		[ParentBinding(typeof(TAPP))]
		[PartNumber("VN2366YD")]
		public string IDTAPP_UID = null;

		[FieldBinding("NOME_____TXG", null, true, true, "Nome")]
		[FieldRuleString("TXG", true)]
		[PartNumber("VN3366YD")]
		public string NOME_TXG = null;
	}
}
