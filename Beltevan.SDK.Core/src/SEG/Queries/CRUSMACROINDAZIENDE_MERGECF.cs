/*
 * Supplies SqlQueryBase with one fixed, parameterless query. It is registered through QueryBinding
 * as a plain Query, and its description says it selects company-type contacts that share the same
 * codice fiscale. The ModelNumber string follows the same pattern as the other CRUSMACROINDAZIENDE
 * queries. The class declares no SqlParameter fields, so nothing needs setting on an instance
 * before it is used.
 */
namespace Beltevan.SDK.Core.Modules.SEG.Queries;
/// <summary>
/// Seleziona i Contatti di tipo Azienda che hanno lo stesso codice fiscale
/// </summary>
[Beltevan.SDK.Core.Platform.Data.ModelNumber("TELNEREX-PRJ-ERP-SEG-QRY-CRUSMACROINDAZIENDE_MERGECF")]
[Beltevan.SDK.Core.Platform.Data.QueryBinding(Beltevan.SDK.Core.Platform.Data.QueryBinding.QueryTypes.Query, "Seleziona i Contatti di tipo Azienda che hanno lo stesso codice fiscale")]
public class CRUSMACROINDAZIENDE_MERGECF : Beltevan.SDK.Core.Platform.Data.SqlQueryBase
{
	/// <summary>
	/// The adopted SQL query text.
	/// </summary>
	public override System.String QueryText
	{
		// Only a getter overrides QueryText, so the text cannot be replaced on an instance.
		get
		{
			// The literal is returned unchanged on every read, and no caller values are joined
			// into it.
			return "U0VMRUNUIA0KICBNRExfU0VHX0NPTlQuSURfX19fX19fUkdEDQoNCkZST00NCiAgTURMX1NFR19DT05UDQpJTk5FUiBKT0lOICgNCglTRUxFQ1QgDQoJICBNRExfU0VHX0NPTlQuQ09ERklTQ19fQ0ZTDQoNCglGUk9NIA0KCSAgTURMX1NFR19DT05UDQoJV0hFUkUNCgkgIE1ETF9TRUdfQ09OVC5EQVRPQkxJT19EVEMgSVMgTlVMTA0KCSAgQU5EDQoJICBNRExfU0VHX0NPTlQuVElQT19fX19fVFhDID0gJ0EnDQoJICBBTkQNCgkgIChOT1QgTURMX1NFR19DT05ULkNPREZJU0NfX0NGUyBJUyBOVUxMIEFORCBNRExfU0VHX0NPTlQuQ09ERklTQ19fQ0ZTIDw+ICcnKQ0KCUdST1VQIEJZDQoJICBNRExfU0VHX0NPTlQuQ09ERklTQ19fQ0ZTDQoJSEFWSU5HIENPVU5UKCopID4gMQ0KICApU1VCMSBPTiBTVUIxLkNPREZJU0NfX0NGUyA9IE1ETF9TRUdfQ09OVC5DT0RGSVNDX19DRlMNCldIRVJFDQoJTURMX1NFR19DT05ULkRBVE9CTElPX0RUQyBJUyBOVUxMDQoJQU5EDQoJTURMX1NFR19DT05ULlRJUE9fX19fX1RYQyA9ICdBJw==";
		}
	}
}
