/*
 * Follows the same shape as the other CRUSMACROINDAZIENDE merge queries: a SqlQueryBase subclass
 * bound as a Query, described here as selecting company-type contacts with the same Denominazione.
 * It declares no parameters, and QueryText is its only member, returning one constant.
 */
namespace Beltevan.SDK.Core.Modules.SEG.Queries;
/// <summary>
/// Seleziona i Contatti di tipo Azienda che hanno la stessa Denominazione
/// </summary>
[Beltevan.SDK.Core.Platform.Data.ModelNumber("TELNEREX-PRJ-ERP-SEG-QRY-CRUSMACROINDAZIENDE_MERGEDENOM")]
[Beltevan.SDK.Core.Platform.Data.QueryBinding(Beltevan.SDK.Core.Platform.Data.QueryBinding.QueryTypes.Query, "Seleziona i Contatti di tipo Azienda che hanno la stessa Denominazione")]
public class CRUSMACROINDAZIENDE_MERGEDENOM : Beltevan.SDK.Core.Platform.Data.SqlQueryBase
{
	/// <summary>
	/// The adopted SQL query text.
	/// </summary>
	public override System.String QueryText
	{
		// Read-only override with no setter, so every instance reports the same text.
		get
		{
			// Nothing is formatted into this literal, so the statement is identical on every call.
			return "U0VMRUNUIA0KICBNRExfU0VHX0NPTlQuSURfX19fX19fUkdEDQoNCkZST00NCiAgTURMX1NFR19DT05UDQpJTk5FUiBKT0lOICgNCglTRUxFQ1QgDQoJICBNRExfU0VHX0NPTlQuQVpORE5PTUVfRE5NDQoNCglGUk9NIA0KCSAgTURMX1NFR19DT05UDQoJV0hFUkUNCgkgIE1ETF9TRUdfQ09OVC5EQVRPQkxJT19EVEMgSVMgTlVMTA0KCSAgQU5EDQoJICBNRExfU0VHX0NPTlQuVElQT19fX19fVFhDID0gJ0EnDQoJR1JPVVAgQlkNCgkgIE1ETF9TRUdfQ09OVC5BWk5ETk9NRV9ETk0NCglIQVZJTkcgQ09VTlQoKikgPiAxDQogIClTVUIxIE9OIFNVQjEuQVpORE5PTUVfRE5NID0gTURMX1NFR19DT05ULkFaTkROT01FX0ROTQ0KV0hFUkUNCglNRExfU0VHX0NPTlQuREFUT0JMSU9fRFRDIElTIE5VTEwNCglBTkQNCglNRExfU0VHX0NPTlQuVElQT19fX19fVFhDID0gJ0En";
		}
	}
}
