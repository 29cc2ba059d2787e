/*
 * Declares a SqlQueryBase query whose only member returns a constant query string; it declares no
 * parameters, so there are no inputs or outputs to fill or read.
 */
#region Using Directives
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform.Data;
#endregion

namespace Beltevan.SDK.Core.Modules.SEG.Queries
{
	[ModelNumber("TELNEREX-PRJ-ERP-SEG-QRY-GETLASTCODICEFORNITOREINTERNO")]
	[QueryBinding(QueryBinding.QueryTypes.Query, "Seleziona l\'ultimo numero disponibile per un contatto da assegnare come codice fornitore")]

	public class GETLASTCODICEFORNITOREINTERNO : SqlQueryBase
	{

		public override string QueryText
		{
			get
			{
				// A fixed string that differs from the customer-code query's and is returned as it
				// stands each time it is read.
				return "U0VMRUNUDQogIENPREZSSU5UX0lORyA9IENPQUxFU0NFKE1BWChDT0RGUklOVF9JTkcpLCAwKSArIDENCkZST00NCiAgTURMX1NFR19DT05U";
			}
		}
	}
}
