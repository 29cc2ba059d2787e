namespace Beltevan.SDK.Core.Modules.CMS.Classes {
	using Beltevan.SDK.Core.Platform;
	using System.Windows.Forms;
	using System;
	using System.Data.SqlClient;
	using Taldaro.SDK.Core;	
	using Beltevan.SDK.Core.Platform.Data;
	using Beltevan.SDK.Core.Platform.Application;
	using Beltevan.SDK.Core.Modules.CMS.Queries;

	/// <summary>
	/// Links an account to a role; both parent ids are required.
	/// </summary>
	[TableBinding(tableName: "MDL_CMS_RUAC", isUsingUid: false)]
	[ModelNumber(value: "MSTMDL-PRJ-ERP-CMS-RUAC")]
	public class RUAC : BoundEntity {

		[FieldBinding(fieldName: "IDACCOUN_UID", fieldLabel: "Id Account CMS")]
		[FieldRuleString(fieldType: "UID", required: true)]
		[ParentBinding(parentType: typeof(ACCN))]
		[PartNumber(value: "LN1366ID")]
		public string IDACCOUN_UID;

		[FieldBinding(fieldName: "IDRUOLO__UID", fieldLabel: "Id Ruolo")]
		[FieldRuleString(fieldType: "UID", required: true)]
		[ParentBinding(parentType: typeof(RUOL))]
		[PartNumber(value: "LN2366ID")]
		public string IDRUOLO_UID;

		/// <summary>
		/// When the value is not set, the database fills the creation date with GETDATE().
		/// </summary>
		[FieldBinding("REGDATA__DTR", "GETDATE()", false, false, "Data Creazione Record")]
		[FieldRuleDate(fieldType: "DTR")]
		[PartNumber(value: "LN0366ID")]
		public System.DateTime? REGDATA_DTR;
	}
}
