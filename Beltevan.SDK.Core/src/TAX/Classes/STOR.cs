/*
 * Maps a row of MDL_TAX_STOR that links two IMPO records, through IDIMPNEW_UID and IDIMPOLD_UID,
 * and holds an amount. IMPO's delete hook removes these rows through the IDIMPNEW_UID column. No
 * behaviour beyond the bound fields is defined here.
 */
using Beltevan.SDK.Core.Modules.GES.Classes;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.TAX.Classes
{
		[ModelNumber("MSTMDL-PRJ-ERP-TAX-STOR")]
	[TableBinding("MDL_TAX_STOR", false, true, false)]
	public partial class STOR : BoundEntity
	{
		
		[FieldBinding("IDIMPNEW_UID", null, false, false, "Imposta che storna")]
		[FieldRuleString("UID", true, null)]
		[PartNumber("PN6356WD")]
		[ParentBinding(typeof(IMPO))]
		public string IDIMPNEW_UID;

		[FieldBinding("IDIMPOLD_UID", null, false, true, "Imposta stornata")]
		[FieldRuleString("UID", true, null)]
		[PartNumber("PN7356WD")]
		[ParentBinding(typeof(IMPO))]
		public string IDIMPOLD_UID;

		[FieldBinding("IMPORTO__IMP", null, true, true, "Importo")]
		[FieldRuleNumeric("IMP", 0d)]
		[PartNumber("PN5356WD")]
		public decimal IMPORTO_IMP = 0.000000m;

	}
}
