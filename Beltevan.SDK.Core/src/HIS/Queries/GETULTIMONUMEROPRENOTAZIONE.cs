/*
 * Declares a query with no parameters whose SQL text comes from QueryText as a fixed encoded
 * string. No input fields are declared, so it runs as is.
 */
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.HIS.Queries
{
	[ModelNumber("TELNEREX-PRJ-ERP-HIS-QRY-GETULTIMONUMEROPRENOTAZIONE")]
	[QueryBinding(QueryBinding.QueryTypes.Query, "Ultimo numero delle prenotazioni")]
    public class GETULTIMONUMEROPRENOTAZIONE : SqlQueryBase
	{
		public override string QueryText
		{
			get
			{
				return "U0VMRUNUDQogIE5VTUVST19fX0lORyA9IENPQUxFU0NFKE1BWChOVU1FUk9fX19JTkcpLCAwKSArIDENCg0KRlJPTQ0KICBFUlBfSElTX1BSRU4=";
			}
		}
	}
}
