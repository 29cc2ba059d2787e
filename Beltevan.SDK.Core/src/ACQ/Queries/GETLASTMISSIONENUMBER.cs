/*
 * Holds a query that takes no inputs. It consists only of a QueryText override returning a fixed
 * literal, so nothing needs to be set before it runs.
 */
#region Usings

using Beltevan.SDK.Core.Platform.Data;
using System;
using System.Data.SqlClient;

#endregion

namespace Beltevan.SDK.Core.Modules.ACQ.Queries
{
	[ModelNumber("TELNEREX-PRJ-ERP-ACQ-QRY-GETLASTMISSIONENUMBER")]
	[QueryBinding(QueryBinding.QueryTypes.Query, "Cerca l'ultimo Numero di Missione da poter assegnare")]
	public class GETLASTMISSIONENUMBER : SqlQueryBase
	{
		
			/// <summary>
			/// The same literal comes back on every call, and with no parameter fields the result
			/// depends only on database state.
			/// </summary>
			public override String QueryText 
			{ 
				get
				{
					return "U0VMRUNUDQogIE5VTUVST19fX0lORyA9IENPQUxFU0NFKE1BWChOVU1FUk9fX19JTkcpLCAwKSArIDENCg0KRlJPTQ0KICBNRExfQUNRX01JU1M=";
				}
			}
	}
}
