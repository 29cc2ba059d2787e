/*
 * Maps table ERP_LET_VERI to a BoundEntity with an active flag and two text fields, NOME_TXG and
 * SIGLA_TXG, and declares no methods of its own.
 */
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Core.Platform;

namespace Beltevan.SDK.Core.Modules.LET.Classes
{
	/// <summary>
	/// Versioni per i documenti di lettera
	/// </summary>
	[TableBinding("ERP_LET_VERI")]
	[ModelNumber("TELNEREX-PRJ-ERP-LET-VERI")]
	public class VERI : BoundEntity
	{
		/// <summary>
		/// Has no initialiser, so a new instance starts with ATTIVO_SNG false.
		/// </summary>
		[FieldBinding("ATTIVO___SNG", null, true, true, "Attivo")]
		[FieldRuleBoolean("SNG")]
		[PartNumber("ON1396FD")]
		public bool ATTIVO_SNG;

		
		[FieldBinding("NOME_____TXG", null, true, true, "Nome")]
		[FieldRuleString("TXG")]
		[PartNumber("ON2396FD")]
		public string NOME_TXG;
		
		[FieldBinding("SIGLA____TXG", null, true, true, "Sigla")]
		[FieldRuleString("TXG")]
		[PartNumber("ON3396FD")]
		public string SIGLA_TXG;
	}
}
