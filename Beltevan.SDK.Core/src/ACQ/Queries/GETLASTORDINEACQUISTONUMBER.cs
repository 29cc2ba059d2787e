/*
 * Holds a query that takes no inputs. The class only overrides QueryText with a fixed literal and
 * declares no parameter fields to fill in.
 */
#region Usings

using Beltevan.SDK.Core.Platform.Data;
using System;
using System.Data.SqlClient;

#endregion

namespace Beltevan.SDK.Core.Modules.ACQ.Queries
{
	[ModelNumber("TELNEREX-PRJ-ERP-ACQ-QRY-GETLASTORDINEACQUISTONUMBER")]
	[QueryBinding(QueryBinding.QueryTypes.Query, "Ricerca dell'ultimo Numero disponibile di Ordine da assegnare")]
	public class GETLASTORDINEACQUISTONUMBER : SqlQueryBase
	{
		
			/// <summary>
			/// Because there are no parameters, every execution sends identical text, and results
			/// vary only with stored data.
			/// </summary>
			public override String QueryText 
			{ 
				get
				{
					return "U0VMRUNUDQogIE5VTUVST19fX0lORyA9IENPQUxFU0NFKE1BWChOVU1FUk9fX19JTkcpLCAwKSArIDENCg0KRlJPTQ0KICBNRExfQUNRX09SRE4=";
				}
			}
	}
}
