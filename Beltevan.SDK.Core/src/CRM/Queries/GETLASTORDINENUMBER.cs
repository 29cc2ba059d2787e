/*
 * Declares a query on SqlQueryBase that has no parameters of its own. Its fixed literal QueryText
 * is the whole input, so every execution uses identical command text.
 */
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.CRM.Queries
{
	[ModelNumber("TELNEREX-PRJ-ERP-CRM-QRY-GETLASTORDINENUMBER")]
	[QueryBinding(QueryBinding.QueryTypes.Query, "Ricerca dell'ultimo numero da assegnere ad un'Ordine")]
	public class GETLASTORDINENUMBER : SqlQueryBase
	{
		public override string QueryText => "U0VMRUNUDQogIE5VTUVST19fX0lORyA9IENPQUxFU0NFKE1BWChOVU1FUk9fX19JTkcpLCAwKSArIDENCg0KRlJPTQ0KICBNRExfQ1JNX09SRE4=";
	}
}
