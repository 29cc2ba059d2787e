/*
 * Maps a row of MDL_TAX_TPRE holding a single bound text field, NOME_TXG, with no behaviour beyond
 * that binding.
 */
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.TAX.Classes
{
	[ModelNumber("MSTMDL-PRJ-ERP-TAX-TPRE")]
	[TableBinding("MDL_TAX_TPRE", false, true, false)]
	public partial class TPRE : BoundEntity
	{
		
		[FieldBinding("NOME_____TXG", null, true, true, "Nome")]
		[FieldRuleString("TXG", true, null)]
		[PartNumber("IN9356WD")]
		public string NOME_TXG;

	}
}
