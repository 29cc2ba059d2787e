/*
 * Binds ERP_HIS_DEME rows, each linking a DEVI parent to a MEDI parent through two required UID
 * fields. Unlike BRTP and CBLY, it adds no check against duplicate pairs.
 */
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.HIS.Classes
{
	[TableBinding("ERP_HIS_DEME", false, true, false)]
	[ModelNumber("TELNEREX-PRJ-ERP-HIS-DEME")]
	public class DEME : BoundEntity
	{

		[FieldBinding("IDDEVI___UID", null, false, true, "Id Device")]
		[FieldRuleString("UID", true, null)]
		[ParentBinding(typeof(DEVI))]
		[PartNumber("GN2396GD")]
		public string IDDEVI_UID;
		[FieldBinding("IDMEDI___UID", null, false, true, "Id Medico")]
		[FieldRuleString("UID", true, null)]
		[ParentBinding(typeof(MEDI))]
		[PartNumber("GN3396GD")]
		public string IDMEDI_UID;
	}
}
