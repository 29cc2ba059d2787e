/*
 * Bound entity for table MDL_CMS_FASI whose rows pair an IDFARU_UID with an IDSITW_UID, each
 * declared with a parent binding to FARU and SITW respectively; it holds field declarations only.
 */
namespace Beltevan.SDK.Core.Modules.CMS.Classes
{
	using Beltevan.SDK.Core.Platform;
	using Beltevan.SDK.Core.Platform.Data;


	[ModelNumber("MSTMDL-PRJ-ERP-CMS-FASI")]
	[TableBinding("MDL_CMS_FASI", false, true, false)]
	public class FASI : BoundEntity
	{
		// Id Firewall API Rules
		[PartNumber("VN4396AD")]
		       [FieldBinding("IDFARU___UID", null, false, false, "Id Firewall API Rules")]
		[FieldRuleString("UID", true, null)]
		[ParentBinding(typeof(FARU))]
		   	public string IDFARU_UID;
		// Id Sito Web
		[PartNumber("VN5396AD")]
		       [FieldBinding("IDSITW___UID", null, true, true, "Id Sito Web")]
		[FieldRuleString("UID", true, null)]
		[ParentBinding(typeof(SITW))]
		    public string IDSITW_UID;
	} // Fine class FASI

} // Fine namespace Beltevan.SDK.Core.Modules.CMS.Classes
