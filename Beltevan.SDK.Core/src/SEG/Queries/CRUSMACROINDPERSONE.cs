/*
 * Parameterless counterpart of CRUSMACROINDAZIENDE, described by its QueryBinding as returning the
 * total of Person-type contacts; its single member returns a fixed query text.
 */
namespace Beltevan.SDK.Core.Modules.SEG.Queries;
/// <summary>
/// Restituisce il totale dei Contatti di tipo Persona
/// </summary>
[Beltevan.SDK.Core.Platform.Data.ModelNumber("TELNEREX-PRJ-ERP-SEG-QRY-CRUSMACROINDPERSONE")]
[Beltevan.SDK.Core.Platform.Data.QueryBinding(Beltevan.SDK.Core.Platform.Data.QueryBinding.QueryTypes.Query, "Restituisce il totale dei Contatti di tipo Persona")]
public class CRUSMACROINDPERSONE : Beltevan.SDK.Core.Platform.Data.SqlQueryBase
{
	/// <summary>
	/// The adopted SQL query text.
	/// </summary>
	public override System.String QueryText
	{
		// No setter, so the text is fixed for the type.
		get
		{
			// Constant literal, identical on every read.
			return "U0VMRUNUIA0KICAnVE9UQUxFJywNCiAgQ09VTlQoU1VCMS5JRF9DT05UQVRUTykNCg0KRlJPTQ0KICAoDQogICAgU0VMRUNUIERJU1RJTkNUDQoJICBNRExfU0VHX0NPTlQuSURfX19fX19fUkdEIEFTIElEX0NPTlRBVFRPDQoJRlJPTQ0KCSAgTURMX1NFR19DT05UDQoJV0hFUkUNCiAgICAgIE1ETF9TRUdfQ09OVC5EQVRPQkxJT19EVEMgSVMgTlVMTA0KICAgICAgQU5EDQogICAgICBNRExfU0VHX0NPTlQuVElQT19fX19fVFhDID0gJ1AnDQogIClTVUIx";
		}
	}
}
