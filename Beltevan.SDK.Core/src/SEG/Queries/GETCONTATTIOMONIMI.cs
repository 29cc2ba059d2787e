namespace Beltevan.SDK.Core.Modules.SEG.Queries;
/// <summary>
/// Ritorna l'elenco dei contatti persona omonimi, anche se i oblio
/// </summary>
[Beltevan.SDK.Core.Platform.Data.ModelNumber("TELNEREX-PRJ-ERP-SEG-QRY-GETCONTATTIOMONIMI")]
[Beltevan.SDK.Core.Platform.Data.QueryBinding(Beltevan.SDK.Core.Platform.Data.QueryBinding.QueryTypes.Query, "Ritorna l'elenco dei contatti persona omonimi, anche se i oblio")]
public class GETCONTATTIOMONIMI : Beltevan.SDK.Core.Platform.Data.SqlQueryBase
{
	/// <summary>
	/// The adopted SQL query text.
	/// </summary>
	public override System.String QueryText
	{
		// The getter has no side effects and needs no state. It is safe to call repeatedly.
		get
		{
			// Same rule as the other encoded literals here. Change the whole string or nothing,
			// and keep the parameter names the query refers to in step with the two fields below.
			return "U0VMRUNUDQogIE1ETF9TRUdfQ09OVC5JRF9fX19fX19SR0QsDQogIE1ETF9TRUdfQ09OVC5EQVRPQkxJT19EVEMNCkZST00NCiAgTURMX1NFR19DT05UDQpXSEVSRQ0KICBNRExfU0VHX0NPTlQuVElQT19fX19fVFhDID0gJ1AnDQogIEFORA0KICBNRExfU0VHX0NPTlQuUEVSU0NPR05fQ09HID0gQENPR05PTUUNCiAgQU5EDQogIE1ETF9TRUdfQ09OVC5QRVJTTk9NRV9OT00gPSBATk9NRQ==";
		}
	}

	/// <summary>
	/// The Last name (Surname)<br/>
	/// Cognome.
	/// </summary>
	[Beltevan.SDK.Core.Platform.Data.PartNumber("FN7396PD")]
	[Beltevan.SDK.Core.Platform.Data.ParameterBinding("Cognome")]
	public System.Data.SqlClient.SqlParameter INPUT_COGNOME = new System.Data.SqlClient.SqlParameter("@COGNOME", (object)System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };

	/// <summary>
	/// The First Name<br/>
	/// Nome.
	/// </summary>
	[Beltevan.SDK.Core.Platform.Data.PartNumber("FN8396PD")]
	[Beltevan.SDK.Core.Platform.Data.ParameterBinding("Nome")]
	public System.Data.SqlClient.SqlParameter INPUT_NOME = new System.Data.SqlClient.SqlParameter("@NOME", (object)System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };
}
