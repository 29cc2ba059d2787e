/*
 * Defines an entity bound to table MDL_CMS_TAPP with a name and two configuration texts, which
 * TAPR records point to as their parent.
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
	[TableBinding("MDL_CMS_TAPP", false, true, false)]
	[ModelNumber("MSTMDL-PRJ-ERP-CMS-TAPP")]
	public class TAPP : BoundEntity
	{
		[FieldBinding("TEMPCONF_TXX", null, true, true, "Configurazione Template")]
		[FieldRuleString("TXX", false)]
		[PartNumber("TN6366YD")]
		public string TEMPCONF_TXX = null;

		[FieldBinding("XSDCONF__TXX", null, true, true, "Configurazione XSD")]
		[FieldRuleString("TXX", false)]
		[PartNumber("TN7366YD")]
		public string XSDCONF_TXX = null;

		/// <summary>
		/// Only this field passes true as the second FieldRuleString argument; the two
		/// configuration texts pass false.
		/// </summary>
		[FieldBinding("NOME_____TXG", null, true, true, "Nome")]
		[FieldRuleString("TXG", true)]
		[PartNumber("TN5366YD")]
		public string NOME_TXG = null;
	}
}
