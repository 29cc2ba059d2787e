/*
 * Maps table ERP_LET_REDA to a BoundEntity with an active flag and two text fields, NOME_TXG and
 * SIGLA_TXG, and has no custom logic.
 */
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Core.Platform;

namespace Beltevan.SDK.Core.Modules.LET.Classes
{
	/// <summary>
	/// Reparto per i documenti di lettera
	/// </summary>
	[TableBinding("ERP_LET_REDA")]
	[ModelNumber("TELNEREX-PRJ-ERP-LET-REDA")]
	public class REDA : BoundEntity
	{
		/// <summary>
		/// A bool with no initialiser, so a new instance starts inactive.
		/// </summary>
		[FieldBinding("ATTIVO___SNG", null, true, true, "Attivo")]
		[FieldRuleBoolean("SNG")]
		[PartNumber("NN6396FD")]
		public bool ATTIVO_SNG;

		[FieldBinding("NOME_____TXG", null, true, true, "Nome")]
		[FieldRuleString("TXG")]
		[PartNumber("NN7396FD")]
		public string NOME_TXG;

		[FieldBinding("SIGLA____TXG", null, true, true, "Sigla")]
		[FieldRuleString("TXG")]
		[PartNumber("NN8396FD")]
		public string SIGLA_TXG;
	}
}
