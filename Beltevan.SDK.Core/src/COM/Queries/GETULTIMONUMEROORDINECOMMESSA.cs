/*
 * Defines a SQL query through SqlQueryBase with no parameter fields, so nothing has to be assigned
 * before it runs. Its result rests entirely on the fixed text and on the state of the database
 * when it runs.
 */
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.COM.Queries
{
	/// <summary>
	///		Ricerca ultimo numero da assegnare ad un Ordine della Commessa
	/// </summary>
	[QueryBinding(QueryBinding.QueryTypes.Query, "Ricerca ultimo numero da assegnare ad un Ordine della Commessa")]
	[ModelNumber("TELNEREX-PRJ-ERP-COM-QRY-GETULTIMONUMEROORDINECOMMESSA")]
	public class GETULTIMONUMEROORDINECOMMESSA : SqlQueryBase
	{
		#region Properties

		public override string QueryText
		{
			get { return "U0VMRUNUDQogIE5VTUVST19fX0lORyA9IENPQUxFU0NFKE1BWChOVU1FUk9fX19JTkcpLCAwKSArIDENCg0KRlJPTQ0KICBNRExfQ09NX0NPUkQNCldIRVJFDQogIFlFQVIoR0VUREFURSgpKSA9IFlFQVIoREFUQUlOSVpfRFRDKQ=="; }
		}

		#endregion
	}
}
