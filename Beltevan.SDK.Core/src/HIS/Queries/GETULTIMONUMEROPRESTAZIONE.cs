/*
 * Declares a query with no parameters whose SQL text is the fixed encoded string returned by
 * QueryText. No input fields exist, so callers set nothing before it runs.
 */
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.HIS.Queries
{
	[ModelNumber("TELNEREX-PRJ-ERP-HIS-QRY-GETULTIMONUMEROPRESTAZIONE")]
	[QueryBinding(QueryBinding.QueryTypes.Query, "Ultimo numero disponibile delle Prestazioni")]
    public class GETULTIMONUMEROPRESTAZIONE : SqlQueryBase
	{
		public override string QueryText
		{
			get
			{
				return "U0VMRUNUDQogIE5VTUVST19fX0lORyA9IENPQUxFU0NFKE1BWChOVU1FUk9fX19JTkcpLCAwKSArIDENCg0KRlJPTQ0KICBFUlBfSElTX1BSRVM=";
			}
		}
	}
}
