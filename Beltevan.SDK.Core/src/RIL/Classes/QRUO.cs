/*
 * Stores one link row between a questionnaire and a CMS account role, each id bound as a parent
 * reference so the row hangs under both.
 */
using Beltevan.SDK.Core.Modules.CMS.Classes;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.RIL.Classes
{
	/// <summary>
	/// Links a questionnaire to a CMS account role.
	/// </summary>
	[TableBinding("MDL_RIL_QRUO")]
	[ModelNumber("MSTMDL-PRJ-ERP-RIL-QRUO")]
	public class QRUO: BoundEntity
	{
		/// <summary>
		/// Parent key to the questionnaire that owns this role link.
		/// </summary>
		[FieldBinding("IDQUEST__UID", null, false, false, "Id Questionario")]
		[FieldRuleString("UID")]
		[ParentBinding(typeof(QUES))]
		[PartNumber("SN1376CD")]
		public string IDQUEST_UID;
		/// <summary>
		/// Parent key to the linked CMS account role.
		/// </summary>
		[FieldBinding("IDRUOCMS_UID", null, true, true, "Id Ruolo Account CMS")]
		[FieldRuleString("UID")]
		[ParentBinding(typeof(RUOL))]
		[PartNumber("SN2376CD")]
		public string IDRUOCMS_UID;
	}
}
