namespace Beltevan.SDK.Core.Modules.SEG.Queries;
/// <summary>
/// Restituisce il numero totale dei contatti di tipo Azienda
/// </summary>
[Beltevan.SDK.Core.Platform.Data.ModelNumber("TELNEREX-PRJ-ERP-SEG-QRY-CRUSMACROINDAZIENDE")]
[Beltevan.SDK.Core.Platform.Data.QueryBinding(Beltevan.SDK.Core.Platform.Data.QueryBinding.QueryTypes.Query, "Restituisce il numero totale dei contatti di tipo Azienda")]
public class CRUSMACROINDAZIENDE : Beltevan.SDK.Core.Platform.Data.SqlQueryBase
{
	/// <summary>
	/// The adopted SQL query text.
	/// </summary>
	public override System.String QueryText
	{
		// It returns a fixed literal each time it is read.
		get
		{
			// Encoded query text with no parameters. The result does not vary with the caller.
			return "U0VMRUNUIA0KICAnVE9UQUxFJywNCiAgQ09VTlQoU1VCMS5JRF9DT05UQVRUTykNCg0KRlJPTQ0KICAoDQogICAgU0VMRUNUIERJU1RJTkNUDQoJICBNRExfU0VHX0NPTlQuSURfX19fX19fUkdEIEFTIElEX0NPTlRBVFRPDQoJRlJPTQ0KCSAgTURMX1NFR19DT05UDQoJV0hFUkUNCiAgICAgIE1ETF9TRUdfQ09OVC5EQVRPQkxJT19EVEMgSVMgTlVMTA0KICAgICAgQU5EDQogICAgICBNRExfU0VHX0NPTlQuVElQT19fX19fVFhDID0gJ0EnDQogIClTVUIx";
		}
	}
}
