/*
 * Declares a query with no inputs. It has no SqlParameter fields, so the constant from QueryText
 * runs with nothing bound, and a placeholder added to that text would need a matching field here.
 */
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;



using System.Data.SqlClient;

namespace Beltevan.SDK.Core.Modules.CNT.Queries {
	[ModelNumber("TELNEREX-PRJ-ERP-CNT-QRY-FINDFATTURAATTIVAPROGRINVIOVAL")]
	[QueryBinding(QueryBinding.QueryTypes.Query, "Ricerca di un progressivo di invio valido da assegnare ad una nuova fattura")]
	public class FINDFATTURAATTIVAPROGRINVIOVAL :
		SqlQueryBase
		{
			public override string QueryText {
				get {
					return "U0VMRUNUDQogIENPQUxFU0NFKE1BWChQUkdJTlZJT19JTkcpLCAwKSArIDEgQVMgUFJPR1JJTlZJT19WQUxJRE8NCg0KRlJPTQ0KICBNRExfQ05UX0ZBVFQ=";
				}
			}

			
		}
}
