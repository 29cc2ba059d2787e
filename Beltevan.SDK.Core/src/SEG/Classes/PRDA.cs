#pragma warning disable RECS0092
#pragma warning disable IDE1006
#pragma warning disable RECS0060
#pragma warning disable RECS0063
#pragma warning disable RECS0054
#pragma warning disable SA1200 // 0 warnings
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Core.Modules.SEG.Queries;

/// <summary>
/// Gestione Organizzazione Aziendale
/// </summary>
namespace Beltevan.SDK.Core.Modules.SEG.Classes 
{
	// - - - - - - - - - - T A B L E   B I N D I N G S - - - - - - - - - -
	/// <summary>
	/// MDL_SEG_PRDA
	/// </summary>
	[TableBinding("MDL_SEG_PRDA")]
	[ModelNumber("MSTMDL-PRJ-ERP-SEG-PRDA")]
	public class PRDA : BoundEntity
	{
		// - - - - - - - - - - F I E L D S / M E M B E R S - - - - - - - - - -
		/// <summary>
		/// Nome
		/// </summary>
		[FieldBinding("NOME_____TXG", null, true, true, "Nome")]
		[FieldRuleString("TXG", true)]
		[PartNumber("EN7366OD")]
		public string NOME_TXG;
	}	// c.class PRDA
}  // ns.Beltevan.SDK.Core.Modules.SEG.Classes
