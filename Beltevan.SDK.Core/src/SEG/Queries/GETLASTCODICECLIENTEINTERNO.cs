/*
 * Declares a SqlQueryBase query that only supplies a constant query string and defines no
 * SqlParameter fields, so a caller has no input to set.
 */
#region Using Directives
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform.Data;
#endregion

namespace Beltevan.SDK.Core.Modules.SEG.Queries
{
	[ModelNumber("TELNEREX-PRJ-ERP-SEG-QRY-GETLASTCODICECLIENTEINTERNO")]
	[QueryBinding(QueryBinding.QueryTypes.Query, "Seleziona l\'ultimo numero disponibile da assegnare ad un contatto come codice cliente")]

	public class GETLASTCODICECLIENTEINTERNO : SqlQueryBase
	{

		public override string QueryText
		{
			get
			{
				// Returned unchanged on every read, with nothing substituted into it by this
				// class.
				return "U0VMRUNUDQogIENPRENMSU5UX0lORyA9IENPQUxFU0NFKE1BWChDT0RDTElOVF9JTkcpLCAwKSArIDENCkZST00NCiAgTURMX1NFR19DT05U";
			}
		}
	}
}
