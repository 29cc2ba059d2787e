/*
 * Links a firewall rule to one website. FFRU deletes these rows before deleting the rule, and
 * joins their site ids into the rule cache used for site matching.
 */
using System.Data.SqlClient;

using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;



namespace Beltevan.SDK.Core.Modules.CMS.Classes
{
	[TableBinding("MDL_CMS_FFSI", false, true, false)]
	[ModelNumber("MSTMDL-PRJ-ERP-CMS-FFSI")]
	public class FFSI : BoundEntity
	{
		[FieldBinding("IDFFRU___UID", null, false, false, "Id Regola Firewall")]
		[FieldRuleString("UID", true, null)]
		[ParentBinding(typeof(FFRU))]
		[PartNumber("FN8376GD")]
		public string IDFFRU_UID;

		[FieldBinding("IDSITW___UID", null, true, true, "Id Sito Web")]
		[FieldRuleString("UID", false, null)]
		[ParentBinding(typeof(SITW))]
		[PartNumber("FN7376GD")]
		public string IDSITW_UID;
	}
}
