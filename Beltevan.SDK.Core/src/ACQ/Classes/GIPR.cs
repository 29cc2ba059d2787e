/*
 * Declares GIPR, an entity bound to table MDL_ACQ_GIPR with a code, a required name and an active
 * flag. It adds no behaviour, so saving, validation and deletion all come from BoundEntity.
 */
using System.Data.SqlClient;

using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Core.Modules;
using Beltevan.SDK.Core.Modules.APP.Classes;
using Beltevan.SDK.Core.Modules.SEC.Classes;
using Beltevan.SDK.Core.Modules.ACQ.Classes;

namespace Beltevan.SDK.Core.Modules.ACQ.Classes
{
    [TableBinding("MDL_ACQ_GIPR", false, true, false)]
	[ModelNumber("MSTMDL-PRJ-ERP-ACQ-GIPR")]
    public class GIPR : BoundEntity
    {
		[FieldBinding("CODICE___TXG", null, true, true, "Codice")]
		[FieldRuleString("TXG", false, null)]
		[PartNumber("PN8396PD")]
		public string CODICE_TXG;
		
		[FieldBinding("NOME_____TXG", null, true, true, "Nome")]
		[FieldRuleString("TXG", true, null)]
		[PartNumber("PN9396PD")]
		public string NOME_TXG;

		/// <summary>
		/// The rule and the initializer both default the flag to true, so new records start active.
		/// </summary>
		[FieldBinding("ATTIVO___SNG", null, true, true, "Attivo")]
		[FieldRuleBoolean("SNG", true)]
		[PartNumber("QN0396PD")]
		public bool ATTIVO_SNG = true;
    }
}
