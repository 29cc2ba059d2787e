using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Modules.CMS.Classes;

namespace Beltevan.SDK.Core.Modules.LET.Classes
{
	/// <summary>
	/// Priorità di un servizio per un documento di lettera. In base alla priorità indica il ruolo che verrà impiegato per firmare
	/// il documento di lettera in base al servizio selezionato dall'utente
	/// </summary>
	[TableBinding("ERP_LET_SPRI")]
	[ModelNumber("TELNEREX-PRJ-ERP-LET-SPRI")]
	public class SPRI : BoundEntity
	{
		/// <summary>
		/// Service whose signing role this row defines; one service can have several SPRI rows, one
		/// per role.
		/// </summary>
		[FieldBinding("IDSERV___UID", null, false, false, "Id Servizio")]
		[FieldRuleString("UID", true)]
		[ParentBinding(typeof(SERV))]
		[PartNumber("NN3396FD")]
		public string IDSERV_UID;
		
		/// <summary>
		/// Role that will sign the letter when the user picks the service above, bound to RUOL.
		/// </summary>
		[FieldBinding("IDRUOL___UID", null, false, true, "Id Ruolo CMS")]
		[FieldRuleString("UID", true)]
		[ParentBinding(typeof(RUOL))]
		[PartNumber("NN4396FD")]
		public string IDRUOL_UID;
	}
}
