/*
 * Declares a query with no parameters whose SQL text comes from QueryText as a fixed encoded
 * string. No SqlParameter fields exist, so nothing needs setting before it runs.
 */
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.HIS.Queries
{
	[ModelNumber("TELNEREX-PRJ-ERP-HIS-QRY-GETLASTCODICEAUTOPAZIENTE")]
	[QueryBinding(QueryBinding.QueryTypes.Query, "Ultimo numero di codice del Paziente")]
    public class GETLASTCODICEAUTOPAZIENTE : SqlQueryBase
	{
		public override string QueryText
		{
			get
			{
				return "U0VMRUNUDQogIENPREFVVE9fX0lORyA9IENPQUxFU0NFKE1BWChDT0RBVVRPX19JTkcpLCAwKSArIDENCg0KRlJPTQ0KICBFUlBfSElTX1BBWk4=";
			}
		}
	}
}
