/*
 * Bound entity for table MDL_CMS_FDSI pairing a document firewall rule with a site id; FDRU
 * deletes these rows before deleting a rule, and its cache joins their IDSITW___UID values into
 * the SITES list that EvaluateSite checks.
 */
namespace Beltevan.SDK.Core.Modules.CMS.Classes
{
	using Beltevan.SDK.Core.Platform;
	using Beltevan.SDK.Core.Platform.Data;


	[ModelNumber("MSTMDL-PRJ-ERP-CMS-FDSI")]
	[TableBinding("MDL_CMS_FDSI", false, true, false)]
	public class FDSI : BoundEntity
	{
		// Id Firewall Documents Rules
		[PartNumber("VN7396AD")]
		       [FieldBinding("IDFDRU___UID", null, false, false, "Id Firewall Documents Rules")]
		[FieldRuleString("UID", true, null)]
		[ParentBinding(typeof(FDRU))]
		   	public string IDFDRU_UID;
		// Id Sito Web
		[PartNumber("VN8396AD")]
		       [FieldBinding("IDSITW___UID", null, true, true, "Id Sito Web")]
		[FieldRuleString("UID", true, null)]
		[ParentBinding(typeof(SITW))]
		    public string IDSITW_UID;
	} // Fine class FDSI

} // Fine namespace Beltevan.SDK.Core.Modules.CMS.Classes
