/*
 * Defines a query object for the SqlQueryBase machinery, made of a fixed query text and one input
 * parameter, @RESOURCEID, which starts as DBNull until a value is assigned.
 */
using System;
using System.Data.SqlClient;
namespace Beltevan.SDK.Core.Modules.CMS.Queries
{
	/// <summary>
	/// TELNEREX-PRJ-ERP-CMS-QRY-RESOURCEREQUIRESAUTHENTICATION - Verifica se per la Risorsa occorre l'autenticazione
	/// </summary>
	[global::Beltevan.SDK.Core.Platform.Data.ModelNumber("TELNEREX-PRJ-ERP-CMS-QRY-RESOURCEREQUIRESAUTHENTICATION")]
	[global::Beltevan.SDK.Core.Platform.Data.QueryBinding(global::Beltevan.SDK.Core.Platform.Data.QueryBinding.QueryTypes.Query, "Verifica se per la Risorsa occorre l'autenticazione")]
	public class RESOURCEREQUIRESAUTHENTICATION : global::Beltevan.SDK.Core.Platform.Data.SqlQueryBase
	{
		/// <summary>
		/// The statement is kept as a fixed encoded string, not as readable SQL, so changing the
		/// query means replacing this whole value.
		/// </summary>
		public override string QueryText { get { return "SUYgRVhJU1RTKA0KICBTRUxFQ1QNCiAgICBNRExfQ01TX1JVUkkuSURfX19fX19fUkdEDQogIEZST00NCiAgICBNRExfQ01TX1JJU1INCiAgSU5ORVIgSk9JTg0KICAgIE1ETF9DTVNfUlVSSSBPTiBNRExfQ01TX1JJU1IuSURfX19fX19fUkdEID0gTURMX0NNU19SVVJJLklEUklTT1JTX1VJRA0KICBXSEVSRQ0KICAgIE1ETF9DTVNfUklTUi5JRF9fX19fX19SR0QgPSBAUkVTT1VSQ0VJRA0KKSBCRUdJTg0KICBTRUxFQ1QgQ09OVkVSVChiaXQsIDEpDQpFTkQNCkVMU0UgQkVHSU4NCiAgU0VMRUNUIENPTlZFUlQoYml0LCAwKQ0KRU5E"; } }
		/// <summary>
		/// [Input] Id Risorsa GN7396LD - Custom: RESOURCEID
		/// </summary>
		[global::Beltevan.SDK.Core.Platform.Data.PartNumber("GN7396LD")]
		[global::Beltevan.SDK.Core.Platform.Data.ParameterBinding("Id Risorsa")]
		public SqlParameter INPUT_RESOURCEID = new SqlParameter("@RESOURCEID", System.DBNull.Value) { Direction = global::System.Data.ParameterDirection.Input };
	}
}
