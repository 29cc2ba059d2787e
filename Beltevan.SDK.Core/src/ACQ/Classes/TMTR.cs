/*
 * Declares TMTR, an entity bound to table MDL_ACQ_TMTR with a name, a code and an active flag, and
 * no behaviour beyond BoundEntity.
 */
using System.Data.SqlClient;

using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Core.Modules;

using Beltevan.SDK.Core.Modules.ACQ.Classes;
using Beltevan.SDK.Core.Modules.APP.Classes;


namespace Beltevan.SDK.Core.Modules.ACQ.Classes
{
    [TableBinding("MDL_ACQ_TMTR", false, true, false)]
	[ModelNumber("MSTMDL-PRJ-ERP-ACQ-TMTR")]
    public class TMTR : BoundEntity
    {
		/// <summary>
		/// Unlike the TXG name fields elsewhere, this one has explicit rule bounds of 0 and 25.
		/// </summary>
		[FieldBinding("NOME_____TXC", null, true, true, "Nome")]
		[FieldRuleString(0, 25, null, true, null)]
		[PartNumber("WN5396PD")]
		public string NOME_TXC;

		[FieldBinding("CODICE___TXG", null, true, true, "Codice")]
		[FieldRuleString("TXG", true, null)]
		[PartNumber("WN7396PD")]
		public string CODICE_TXG;

		/// <summary>
		/// Starts true, matching the rule's default.
		/// </summary>
		[FieldBinding("ATTIVO___SNG", null, true, true, "Attivo")]
		[FieldRuleBoolean("SNG", true)]
		[PartNumber("WN6396PD")]
		public bool ATTIVO_SNG = true;
	}

}
