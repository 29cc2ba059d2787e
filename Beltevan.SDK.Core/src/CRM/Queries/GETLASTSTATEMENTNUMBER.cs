/*
 * Declares a query on SqlQueryBase with no parameters of its own. Its constant QueryText is the
 * only input, so the command text never varies between calls.
 */
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.CRM.Queries
{
	[ModelNumber("TELNEREX-PRJ-ERP-CRM-QRY-GETLASTSTATEMENTNUMBER")]
	[QueryBinding(QueryBinding.QueryTypes.Query, "Ricerca dell'ultimo numero assegnabile ad un rendiconto")]
	public class GETLASTSTATEMENTNUMBER : SqlQueryBase
	{
		public override string QueryText => "U0VMRUNUDQogIE5VTUVST19fX0lORyA9IENPQUxFU0NFKE1BWChOVU1FUk9fX19JTkcpLCAwKSArIDENCg0KRlJPTQ0KICBNRExfQ1JNX1JFTkQ=";
	}
}
