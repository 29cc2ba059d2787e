/*
 * Bound entity for table MDL_CMS_FDRR pairing a document firewall rule with a role id; FDRU's rule
 * cache reads these rows by IDFDRU___UID and joins their IDRUOLO__UID values into the
 * comma-separated ROLES list that EvaluateUser matches against.
 */
namespace Beltevan.SDK.Core.Modules.CMS.Classes
{
	using Beltevan.SDK.Core.Platform;
	using Beltevan.SDK.Core.Platform.Data;


	[ModelNumber("MSTMDL-PRJ-ERP-CMS-FDRR")]
	[TableBinding("MDL_CMS_FDRR", false, true, false)]
	public class FDRR : BoundEntity
	{
		// Id Firewall Documents Rules
		[PartNumber("WN0396AD")]
		       [FieldBinding("IDFDRU___UID", null, false, false, "Id Firewall Documents Rules")]
		[FieldRuleString("UID", true, null)]
		[ParentBinding(typeof(FDRU))]
		   	public string IDFDRU_UID;
		// Id Ruolo CMS
		[PartNumber("WN1396AD")]
		       [FieldBinding("IDRUOLO__UID", null, true, true, "Id Ruolo CMS")]
		[FieldRuleString("UID", true, null)]
		[ParentBinding(typeof(RUOL))]
		    public string IDRUOLO_UID;
	} // Fine class FDRR

} // Fine namespace Beltevan.SDK.Core.Modules.CMS.Classes
