/*
 * Bound entity for table MDL_CMS_FFRR whose rows pair an IDFFRU_UID with an IDRUOLO_UID, each
 * declared with a parent binding to FFRU and RUOL respectively; it holds field declarations only.
 */
namespace Beltevan.SDK.Core.Modules.CMS.Classes
{
	using Beltevan.SDK.Core.Platform;
	using Beltevan.SDK.Core.Platform.Data;


	[ModelNumber("MSTMDL-PRJ-ERP-CMS-FFRR")]
	[TableBinding("MDL_CMS_FFRR", false, true, false)]
	public class FFRR : BoundEntity
	{
		// Id Regola Firewall
		[PartNumber("FN2376GD")]
		       [FieldBinding("IDFFRU___UID", null, false, false, "Id Regola Firewall")]
		[FieldRuleString("UID", true, null)]
		[ParentBinding(typeof(FFRU))]
		   	public string IDFFRU_UID;
		// Id Ruolo CMS
		[PartNumber("FN1376GD")]
		       [FieldBinding("IDRUOLO__UID", null, false, true, "Id Ruolo CMS")]
		[FieldRuleString("UID", true, null)]
		[ParentBinding(typeof(RUOL))]
		    public string IDRUOLO_UID;
	} // Fine class FFRR

} // Fine namespace Beltevan.SDK.Core.Modules.CMS.Classes
