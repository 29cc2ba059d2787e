/*
 * Models a sender address with active and default flags, stored in MDL_EML_MITT, with no logic of
 * its own.
 */
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.EML.Classes
{
	[TableBinding("MDL_EML_MITT", false, true, false)]
    [ModelNumber("MSTMDL-PRJ-ERP-EML-MITT")]
	public class MITT : BoundEntity
    {
		/// <summary>
		/// Reference to the REPL record that supplies this sender's reply-to address.
		/// </summary>
		[FieldBinding("INDREPL__UID", null, true, true, "Indirizzo per le risposte")]
		[FieldRuleString("UID", false, null)]
		[ParentBinding(typeof(REPL))]
        [PartNumber("CN5396PD")]
		public string INDREPL_UID; 
		[FieldBinding("INDIRIZZ_EML", null, true, true, "Indirizzo e-mail")]
		[FieldRuleString("EML", true, null)]
        [PartNumber("CN2396PD")]
		public string INDIRIZZ_EML; 
		[FieldBinding("ATTIVO___SNG", null, true, true, "Attivo")]
		[FieldRuleBoolean("SNG", false)]
        [PartNumber("CN3396PD")]
		public bool ATTIVO_SNG; 
		/// <summary>
		/// PREDEFIN_SNG and ATTIVO_SNG are separate flags, and nothing in this class allows only
		/// one default sender.
		/// </summary>
		[FieldBinding("PREDEFIN_SNG", null, true, true, "Predefinito")]
		[FieldRuleBoolean("SNG", false)]
        [PartNumber("CN4396PD")]
		public bool PREDEFIN_SNG; 
	}
}
