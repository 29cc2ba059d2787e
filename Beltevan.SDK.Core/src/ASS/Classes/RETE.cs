/*
 * Describes a network whose parent, through IDCLICNT_UID, is a CUST record from the CNT module. It
 * holds a name, description, notes, address and active flag. The class has no methods and does not
 * override GetSummary, so any summary comes from BoundEntity.
 */
#region		using directives

using System.Data.SqlClient;

using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Core.Platform;

#endregion
namespace Beltevan.SDK.Core.Modules.ASS.Classes
{
	[TableBinding("MDL_ASS_RETE")]
	[ModelNumber("MSTMDL-PRJ-ERP-ASS-RETE")]

	public class RETE : BoundEntity
	{
		/*
		 * GESTIONE RETI:
		 * SONO DEFINITE LE RETI CHE COSTITUISCONO L'ORGANIZZAZIONE LOGICA DEGLI ASSET
		 */

		[FieldBinding("IDCLICNT_UID", null, false, false, "Id Cliente CNT")]
		[FieldRuleString("UID", true)]
		[ParentBinding(typeof(Beltevan.SDK.Core.Modules.CNT.Classes.CUST))]
		[PartNumber("GN4376CD")]
		public string IDCLICNT_UID;

		[FieldBinding("NOME_____TXG", null, true, true, "Nome")]
		[FieldRuleString("TXG", true)]
		[PartNumber("EN9366ZD")]
		public string NOME_TXG;

		[FieldBinding("DESCRIZ__TXG", null, true, true, "Descrizione")]
		[FieldRuleString("TXG")]
		[PartNumber("FN1366ZD")]
		public string DESCRIZ_TXG;

		[FieldBinding("NOTE_____TXX", null, true, true, "Note")]
		[FieldRuleString("TXX")]
		[PartNumber("FN0366ZD")]
		public string NOTE_TXX;

		[FieldBinding("INDIRIZZ_TXG", null, true, true, "Indirizzo della Rete")]
		[FieldRuleString("TXG")]
		[PartNumber("FN2366ZD")]
		public string INDIRIZZ_TXG;

		/// <summary>
		/// The field initialiser makes a new network active. Here the column and field are named
		/// ATTIVA, not ATTIVO as in the other classes.
		/// </summary>
		[FieldBinding("ATTIVA___SNG", null, true, true, "Attiva")]
		[FieldRuleBoolean("SNG", true)]
		[PartNumber("EN7366ZD")]
		public bool ATTIVA_SNG = true;
	}
}
