/*
 * Binds ERP_HIS_DEMO rows, each linking a DEVI parent to a MODI parent through two required UID
 * fields. No override is present, so duplicate pairs are not checked here.
 */
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.HIS.Classes
{
	[TableBinding("ERP_HIS_DEMO", false, true, false)]
	[ModelNumber("TELNEREX-PRJ-ERP-HIS-DEMO")]
	public class DEMO : BoundEntity
	{

		[FieldBinding("IDDEVI___UID", null, false, true, "Id Device")]
		[FieldRuleString("UID", true, null)]
		[ParentBinding(typeof(DEVI))]
		[PartNumber("DN6396GD")]
		public string IDDEVI_UID;
		[FieldBinding("IDMODI___UID", null, false, true, "Id Modalità")]
		[FieldRuleString("UID", true, null)]
		[ParentBinding(typeof(MODI))]
		[PartNumber("DN7396GD")]
		public string IDMODI_UID;
	}
}
