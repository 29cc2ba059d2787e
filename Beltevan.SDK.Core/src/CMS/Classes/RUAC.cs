/*
 * Stores the assignment of a CMS account (ACCN) to a role (RUOL) in table MDL_CMS_RUAC, with the
 * registration date given the database default GETDATE(). The class adds no logic of its own, so
 * it only declares the bound fields.
 */
namespace Beltevan.SDK.Core.Modules.CMS.Classes {
	using Beltevan.SDK.Core.Platform;
	using System.Windows.Forms;
	using System;
	using System.Data.SqlClient;
	using Taldaro.SDK.Core;	
	using Beltevan.SDK.Core.Platform.Data;
	using Beltevan.SDK.Core.Modules.CMS.Queries;

	[TableBinding("MDL_CMS_RUAC")]
	[ModelNumber("MSTMDL-PRJ-ERP-CMS-RUAC")]
	public class RUAC : BoundEntity {

		[FieldBinding("IDACCOUN_UID", null, true, true, "Id Account CMS")]
		[FieldRuleString("UID", true)]
		[ParentBinding(typeof(ACCN))]
		[PartNumber("LN1366ID")]
		public string IDACCOUN_UID;

		[FieldBinding("IDRUOLO__UID", null, true, true, "Id Ruolo")]
		[FieldRuleString("UID", true)]
		[ParentBinding(typeof(RUOL))]
		[PartNumber("LN2366ID")]
		public string IDRUOLO_UID;

		[FieldBinding("REGDATA__DTR", "GETDATE()", false, false, "Data Creazione Record")]
		[FieldRuleDate("DTR", false, 0L)]
		[PartNumber("LN0366ID")]
		public System.DateTime? REGDATA_DTR;
	}
}
