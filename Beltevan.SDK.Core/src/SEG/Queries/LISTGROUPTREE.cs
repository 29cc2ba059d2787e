/*
 * Provides a parameterless Query described by its QueryBinding as returning the groups table
 * ordered by depth level. As with the other SEG queries here, QueryText is the only member, so
 * ordering and depth are decided entirely by the constant text and nothing about a call can change
 * them.
 */
namespace Beltevan.SDK.Core.Modules.SEG.Queries;
/// <summary>
/// Restituisce la tabella dei gruppi ordinata per livello di profondità
/// </summary>
[Beltevan.SDK.Core.Platform.Data.ModelNumber("TELNEREX-PRJ-ERP-SEG-QRY-LISTGROUPTREE")]
[Beltevan.SDK.Core.Platform.Data.QueryBinding(Beltevan.SDK.Core.Platform.Data.QueryBinding.QueryTypes.Query, "Restituisce la tabella dei gruppi ordinata per livello di profondità")]
public class LISTGROUPTREE : Beltevan.SDK.Core.Platform.Data.SqlQueryBase
{
	/// <summary>
	/// The adopted SQL query text.
	/// </summary>
	public override System.String QueryText
	{
		// Getter-only override of SqlQueryBase.QueryText.
		get
		{
			// The same literal comes back on every read; no root group or depth limit is passed
			// in.
			return "V0lUSCBHUlVQUEkgQVMgKA0KICBTRUxFQ1QgICAgICAgDQogICAgTURMX1NFR19HUlVQLklEX19fX19fX1JHRCwNCiAgICBNRExfU0VHX0dSVVAuSURHUlVQRkhfVUlELA0KCTAgQVMgTElWRUxMTw0KICBGUk9NICAgICAgIA0KICAgIE1ETF9TRUdfR1JVUA0KICBXSEVSRQ0KICAgIE1ETF9TRUdfR1JVUC5JREdSVVBGSF9VSUQgSVMgTlVMTA0KICBVTklPTiBBTEwNCiAgU0VMRUNUICAgICAgIA0KICAgIE1ETF9TRUdfR1JVUC5JRF9fX19fX19SR0QsDQogICAgTURMX1NFR19HUlVQLklER1JVUEZIX1VJRCwNCglHUlVQUEkuTElWRUxMTyArIDEgQVMgTElWRUxMTw0KICBGUk9NICAgICAgIA0KICAgIE1ETF9TRUdfR1JVUA0KICBJTk5FUiBKT0lOIA0KICAgIEdSVVBQSSBPTiBNRExfU0VHX0dSVVAuSURHUlVQRkhfVUlEID0gR1JVUFBJLklEX19fX19fX1JHRA0KKQ0KU0VMRUNUDQogIE1ETF9TRUdfR1JVUC4qDQpGUk9NICANCiAgR1JVUFBJIA0KSU5ORVIgSk9JTg0KICBNRExfU0VHX0dSVVAgT04gR1JVUFBJLklEX19fX19fX1JHRCA9IE1ETF9TRUdfR1JVUC5JRF9fX19fX19SR0QNCk9SREVSIEJZDQogIEdSVVBQSS5MSVZFTExPLA0KICBNRExfU0VHX0dSVVAuTk9NRV9fX19fVFhH";
		}
	}
}
