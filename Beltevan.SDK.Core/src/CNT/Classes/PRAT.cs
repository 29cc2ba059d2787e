/*
 * Links a PRDO profile to an ATEC code, storing each as a UID reference.
 */
using System.Data.SqlClient;
using System.Windows.Forms;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Core.Modules.GES.Classes;
using Beltevan.SDK.Core.Modules.GES.Queries;
using Beltevan.SDK.Core.Modules.CNT.Queries;

namespace Beltevan.SDK.Core.Modules.CNT.Classes
{
	//====================================================================================================
	[TableBinding("MDL_CNT_PRAT", false, true, false)]
	[ModelNumber("MSTMDL-PRJ-ERP-CNT-PRAT")]
	public class PRAT : BoundEntity
	{
		/// <summary>
		/// Parent reference to the PRDO record that owns this link.
		/// </summary>
		[FieldBinding("IDPRDO___UID", null, false, false, "Id Profilo Documentale")]
		[FieldRuleString("UID", true, null)]
		[ParentBinding(typeof(PRDO))]
		[PartNumber("JN1396BD")]
		public string IDPRDO_UID;

		/// <summary>
		/// Reference to the ATEC record, also bound as a parent and checked by the same UID string
		/// rule.
		/// </summary>
		[FieldBinding("IDATEC___UID", null, false, true, "Id Codice ATECO")]
		[FieldRuleString("UID", true, null)]
		[ParentBinding(typeof(ATEC))]
		[PartNumber("JN2396BD")]
		public string IDATEC_UID;
	}

	// ----------------------------------------------------------------------------------------------------
}
