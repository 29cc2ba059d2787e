/*
 * Declares a query on SqlQueryBase that has no inputs of its own. The constant QueryText literal
 * is the entire command, so repeated executions always send the same text.
 */
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.CRM.Queries
{
	[ModelNumber("TELNEREX-PRJ-ERP-CRM-QRY-GETLASTTICKETNUMBER")]
	[QueryBinding(QueryBinding.QueryTypes.Query, "Selezione dell'ultimo numero assegnabile ad un Ticket")]
	public class GETLASTTICKETNUMBER : SqlQueryBase
	{
		public override string QueryText => "U0VMRUNUDQogIE5VTUVST19fX0lORyA9IENPQUxFU0NFKE1BWChOVU1FUk9fX19JTkcpLCAwKSArIDENCg0KRlJPTQ0KICBNRExfQ1JNX1RJQ0s=";
	}
}
