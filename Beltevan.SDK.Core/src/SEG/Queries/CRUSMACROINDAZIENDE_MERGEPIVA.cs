/*
 * Bound as a Query whose description says it selects company-type contacts sharing the same
 * Partita Iva, alongside the codice fiscale and Denominazione variants. Like them it has no
 * parameter fields, so an instance is usable as soon as it is constructed, and all its behaviour
 * lies in the constant QueryText.
 */
namespace Beltevan.SDK.Core.Modules.SEG.Queries;
/// <summary>
/// Seleziona i Contatti di tipo Azienda che hanno la stessa Partita Iva
/// </summary>
[Beltevan.SDK.Core.Platform.Data.ModelNumber("TELNEREX-PRJ-ERP-SEG-QRY-CRUSMACROINDAZIENDE_MERGEPIVA")]
[Beltevan.SDK.Core.Platform.Data.QueryBinding(Beltevan.SDK.Core.Platform.Data.QueryBinding.QueryTypes.Query, "Seleziona i Contatti di tipo Azienda che hanno la stessa Partita Iva")]
public class CRUSMACROINDAZIENDE_MERGEPIVA : Beltevan.SDK.Core.Platform.Data.SqlQueryBase
{
	/// <summary>
	/// The adopted SQL query text.
	/// </summary>
	public override System.String QueryText
	{
		// Getter-only override of SqlQueryBase.QueryText.
		get
		{
			// Returned as a constant, so changing what is matched means editing this literal,
			// since no input can alter it.
			return "U0VMRUNUIA0KICBNRExfU0VHX0NPTlQuSURfX19fX19fUkdEDQoNCkZST00NCiAgTURMX1NFR19DT05UDQpJTk5FUiBKT0lOICgNCglTRUxFQ1QgDQoJICBNRExfU0VHX0NPTlQuSVZBUEFSVF9fSVZBDQoNCglGUk9NIA0KCSAgTURMX1NFR19DT05UDQoJV0hFUkUNCgkgIE1ETF9TRUdfQ09OVC5EQVRPQkxJT19EVEMgSVMgTlVMTA0KCSAgQU5EDQoJICBNRExfU0VHX0NPTlQuVElQT19fX19fVFhDID0gJ0EnDQoJICBBTkQNCgkgIChOT1QgTURMX1NFR19DT05ULklWQVBBUlRfX0lWQSBJUyBOVUxMIEFORCBNRExfU0VHX0NPTlQuSVZBUEFSVF9fSVZBIDw+ICcnKQ0KCUdST1VQIEJZDQoJICBNRExfU0VHX0NPTlQuSVZBUEFSVF9fSVZBDQoJSEFWSU5HIENPVU5UKCopID4gMQ0KICApU1VCMSBPTiBTVUIxLklWQVBBUlRfX0lWQSA9IE1ETF9TRUdfQ09OVC5JVkFQQVJUX19JVkENCldIRVJFDQoJTURMX1NFR19DT05ULkRBVE9CTElPX0RUQyBJUyBOVUxMDQoJQU5EDQoJTURMX1NFR19DT05ULlRJUE9fX19fX1RYQyA9ICdBJw==";
		}
	}
}
