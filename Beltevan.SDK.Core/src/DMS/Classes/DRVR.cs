using System;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.DMS.Classes
{
	/// <summary>
	/// DMS driver: links records to stored documents (LINK) and maps its fields onto the fields of
	/// one document class (DRVC).
	/// </summary>
	[TableBinding("SYS_DMS_DRVR", false, true, false)]
	[ModelNumber("MSTSYS-PRJ-ERP-DMS-DRVR")]
	public class DRVR : BoundEntity
	{
		/// <summary>
		/// Id Classe Documentale
		/// </summary>
		[FieldBinding("IDCLDC___UID", null, true, true, "Id Classe Documentale")]
		[FieldRuleString("UID", true, null)]
		[ParentBinding(typeof(CLDC))]
		[PartNumber("QA1009DM")]
		public string IDCLDC_UID;
	}
}
