/*
 * Declares a query on SqlQueryBase that defines no SqlParameter fields. Its fixed literal
 * QueryText is returned unchanged on every read and execution.
 */
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.CRM.Queries
{
	[ModelNumber("TELNEREX-PRJ-ERP-CRM-QRY-GETLASTTASKNUMBER")]
	[QueryBinding(QueryBinding.QueryTypes.Query, "Ricerca dell'ultimo numero assegnabile ad un Task")]
	public class GETLASTTASKNUMBER : SqlQueryBase
	{
		public override string QueryText => "U0VMRUNUDQogIE5VTUVST19fX0lORyA9IENPQUxFU0NFKE1BWChOVU1FUk9fX19JTkcpLCAwKSArIDENCg0KRlJPTQ0KICBNRExfUFNXX1RBU0s=";
	}
}
