using Beltevan.SDK.Core.Modules.CMS.Classes;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.RIL.Classes
{
	/// <summary>
	/// Links a questionnaire to a CMS account role.
	/// </summary>
	[TableBinding(TableName = "MDL_RIL_QRUO")]
	[ModelNumber(ModelNumber = "MSTMDL-PRJ-ERP-RIL-QRUO")]
	public class QRUO: BoundEntity
	{
		[FieldBinding("IDQUEST__UID", null, false, false, "Id Questionario")]
		[FieldRuleString(IsUID = true)]
		[ParentBinding(ParentType = typeof(QUES))]
		[PartNumber(PartNumber = "SN1376CD")]
		public string IDQUEST_UID;
		[FieldBinding("IDRUOCMS_UID", null, true, true, "Id Ruolo Account CMS")]
		[FieldRuleString(IsUID = true)]
		[ParentBinding(ParentType = typeof(RUOL))]
		[PartNumber(PartNumber = "SN2376CD")]
		public string IDRUOCMS_UID;
	}
}
