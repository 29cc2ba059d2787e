/*
 * Holds a query that takes no inputs. The QueryText override returns a constant literal, and the
 * class declares no SqlParameter fields.
 */
#region Usings

using Beltevan.SDK.Core.Platform.Data;
using System;
using System.Data.SqlClient;

#endregion

namespace Beltevan.SDK.Core.Modules.ACQ.Queries
{
	[ModelNumber("TELNEREX-PRJ-ERP-ACQ-QRY-GETLASTNOTASPESANUMBER")]
	[QueryBinding(QueryBinding.QueryTypes.Query, "Cerca l'ultimo Numero disponibile da assegnare alla Nota Spese")]
	public class GETLASTNOTASPESANUMBER : SqlQueryBase
	{
		
			/// <summary>
			/// The getter builds nothing, so repeated reads of QueryText give identical text.
			/// </summary>
			public override String QueryText 
			{ 
				get
				{
					return "U0VMRUNUDQogIE5VTUVST19fX0lORyA9IENPQUxFU0NFKE1BWChOVU1FUk9fX19JTkcpLCAwKSArIDENCg0KRlJPTQ0KICBNRExfQUNRX05UU1A=";
				}
			}
	}
}
