using System;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.CMS.Classes
{
	/// <summary>
	/// Resource of a web site, to which roles are linked by RURI.
	/// </summary>
	[TableBinding("MDL_CMS_RISR", false, true, false)]
	[ModelNumber("MSTMDL-PRJ-ERP-CMS-RISR")]
	public class RISR : BoundEntity
	{
		/// <summary>
		/// Nome della Risorsa
		/// </summary>
		[FieldBinding("NOME_____TXG", null, true, true, "Nome")]
		[FieldRuleString("TXG", true, null)]
		[PartNumber("QA1007CM")]
		public string NOME_TXG;
	}
}
