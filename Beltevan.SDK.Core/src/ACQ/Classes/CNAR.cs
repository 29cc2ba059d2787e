/*
 * Links a contract to an area: each record holds the parent CNTR id and the parent AREA id, with
 * no logic beyond these bindings.
 */
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.ACQ.Classes
{
	[TableBinding("MDL_ACQ_CNAR", false, true, false)]

	[ModelNumber("MSTMDL-PRJ-ERP-ACQ-CNAR")]

	public class CNAR : BoundEntity
	{
		[FieldBinding("IDCNTR___UID", null, false, false, "Id Contratto")]
		[FieldRuleString("UID", true, null)]
		[ParentBinding(typeof(CNTR))]
		[PartNumber("CN4386ZD")]
		public string IDCNTR_UID;

		[FieldBinding("IDAREA___UID", null, false, true, "Id Area")]
		[FieldRuleString("UID", true, null)]
		[ParentBinding(typeof(Modules.GES.Classes.AREA))]
		[PartNumber("CN5386ZD")]
		public string IDAREA_UID;
	}
}
