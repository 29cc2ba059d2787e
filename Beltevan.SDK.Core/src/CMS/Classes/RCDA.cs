using System;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.CMS.Classes
{
	/// <summary>
	/// Role allowed to see a field of a DMS content block (CDMS): one record per role and field code.
	/// </summary>
	[TableBinding("MDL_CMS_RCDA", false, true, false)]
	[ModelNumber("MSTMDL-PRJ-ERP-CMS-RCDA")]
	public class RCDA : BoundEntity
	{
		/// <summary>
		/// Id Contenuto DMS
		/// </summary>
		[FieldBinding("IDCONDMS_UID", null, false, false, "Id Contenuto DMS")]
		[FieldRuleString("UID", true, null)]
		[ParentBinding(typeof(CDMS))]
		[PartNumber("QA1004CM")]
		public string IDCONDMS_UID;

		/// <summary>
		/// Id Ruolo
		/// </summary>
		[FieldBinding("IDRUOLO__UID", null, false, true, "Id Ruolo")]
		[FieldRuleString("UID", true, null)]
		[ParentBinding(typeof(RUOL))]
		[PartNumber("QA1005CM")]
		public string IDRUOLO_UID;

		/// <summary>
		/// Codice del campo del contenuto DMS
		/// </summary>
		[FieldBinding("CODCAMPO_TXG", null, true, true, "Codice Campo")]
		[FieldRuleString("TXG", true, null)]
		[PartNumber("QA1006CM")]
		public string CODCAMPO_TXG;
	}
}
