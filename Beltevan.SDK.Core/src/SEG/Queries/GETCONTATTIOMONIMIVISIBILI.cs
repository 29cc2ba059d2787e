/*
 * Exposes a query that, per its QueryBinding description, lists active namesake contacts that are
 * visible under the CRM user context or through their presence in organs. Unlike the parameterless
 * queries beside it, it carries four public input fields, @ID_SESSIONE, @USERNAME, @COGNOME and
 * @NOME, each labelled by ParameterBinding and PartNumber. Every field is built per instance with
 * DBNull.Value and Input direction, so a caller sets each Value before running the query; any
 * field left alone goes to the server as SQL NULL. The query text itself never changes, so all
 * per-call input travels through these fields.
 */
namespace Beltevan.SDK.Core.Modules.SEG.Queries;
/// <summary>
/// Ritorna l'elenco dei contatti omonimi attivi rilevati tra i contatti visibili in base al contesto utente del CRM e alla loro presenza negli organi.
/// </summary>
[Beltevan.SDK.Core.Platform.Data.ModelNumber("TELNEREX-PRJ-ERP-SEG-QRY-GETCONTATTIOMONIMIVISIBILI")]
[Beltevan.SDK.Core.Platform.Data.QueryBinding(Beltevan.SDK.Core.Platform.Data.QueryBinding.QueryTypes.Query, "Ritorna l'elenco dei contatti omonimi attivi rilevati tra i contatti visibili in base al contesto utente del CRM e alla loro presenza negli organi.")]
public class GETCONTATTIOMONIMIVISIBILI : Beltevan.SDK.Core.Platform.Data.SqlQueryBase
{
	/// <summary>
	/// The adopted SQL query text.
	/// </summary>
	public override System.String QueryText
	{
		// Getter-only override; the text is the same for every instance, whatever the parameter
		// values are.
		get
		{
			// SqlClient binds parameters by name, so the names given to the four fields, such as
			// @ID_SESSIONE, must match the placeholders in this text, and renaming one means
			// changing both. Because the fields are instance members, two query objects never
			// share a SqlParameter. If one object's fields were added to two commands at once, the
			// same parameter would sit in two collections, which SqlClient rejects.
			return "U0VMRUNUDQogIFNVQjEuSURfX19fX19fUkdEDQpGUk9NICgNCglTRUxFQ1QgRElTVElOQ1QNCgkgIE1ETF9TRUdfQ09OVF9ESVBFTkRFTlRJLklEX19fX19fX1JHRA0KCUZST00NCgkgIE1ETF9TRUdfQ09OVCBNRExfU0VHX0NPTlRfRElQRU5ERU5USQ0KCUlOTkVSIEpPSU4NCgkgIFNZU19TRUNfUkVDTyBPTiBNRExfU0VHX0NPTlRfRElQRU5ERU5USS5JRF9fX19fX19SR0QgPSBTWVNfU0VDX1JFQ08uSURfX19fX19fUkdEDQoJSU5ORVIgSk9JTg0KCSAgU1lTX1NFQ19VU0VSIE9OIFNZU19TRUNfUkVDTy5PV05FUl9fX19PV04gPSBTWVNfU0VDX1VTRVIuSURfX19fX19fUkdEDQoJSU5ORVIgSk9JTg0KCSAgTURMX1NFR19SQVBQIE9OIE1ETF9TRUdfUkFQUC5JRFBSSVZBVF9VSUQgPSBNRExfU0VHX0NPTlRfRElQRU5ERU5USS5JRF9fX19fX19SR0QNCiAgICBMRUZUIE9VVEVSIEpPSU4gKA0KCSAgU0VMRUNUIERJU1RJTkNUDQoJICAgIE1ETF9TRUdfUkFQUC5JRFBSSVZBVF9VSUQNCgkgIEZST00NCgkgICAgTURMX1NFR19SQVBQDQoJICBJTk5FUiBKT0lODQogICAgICAgIE1ETF9TRUdfUFJDTCBPTiBNRExfU0VHX1JBUFAuSURQUkNMX19fVUlEID0gTURMX1NFR19QUkNMLklEX19fX19fX1JHRA0KICAgICAgSU5ORVIgSk9JTiANCiAgICAgICAgTURMX1NFR19QUlJVIE9OIE1ETF9TRUdfUFJSVS5JRFBSQ0xfX19VSUQgPSBNRExfU0VHX1BSQ0wuSURfX19fX19fUkdEDQogICAgICBJTk5FUiBKT0lODQogICAgICAgIE1ETF9DTVNfUlVPTCBPTiBNRExfQ01TX1JVT0wuSURfX19fX19fUkdEID0gTURMX1NFR19QUlJVLklEUlVPTF9fX1VJRA0KICAgICAgSU5ORVIgSk9JTiANCiAgICAgICAgTURMX0NNU19BQ1NTIE9OIE1ETF9DTVNfQUNTUy5ST0xFU19fX19UWFggTElLRSAnJXwnICsgQ09OVkVSVCh2YXJjaGFyKDI1NSksIE1ETF9DTVNfUlVPTC5JRF9fX19fX19SR0QpICsgJ3wlJw0KICAgICAgV0hFUkUNCgkgICAgKA0KCSAgICAgIE5PVCBNRExfU0VHX1JBUFAuSURGVU5aX19fVUlEIElTIE5VTEwNCgkgICAgICBPUg0KCSAgICAgIE5PVCBNRExfU0VHX1JBUFAuTk9URV9fX19fVFhYIElTIE5VTEwNCgkgICAgKQ0KCSAgICBBTkQNCiAgICAgICAgTURMX0NNU19BQ1NTLklEX19fX19fX1JHRCA9IEBJRF9TRVNTSU9ORQ0KICAgICkgQVMgRlVOWklPTkkgT04gTURMX1NFR19DT05UX0RJUEVOREVOVEkuSURfX19fX19fUkdEID0gRlVOWklPTkkuSURQUklWQVRfVUlEDQoJTEVGVCBPVVRFUiBKT0lODQoJICBNRExfT1JHX0NPTVAgT04gTURMX1NFR19DT05UX0RJUEVOREVOVEkuSURfX19fX19fUkdEID0gTURMX09SR19DT01QLklEQ09OUEVSX1VJRA0KCVdIRVJFDQoJICBNRExfU0VHX0NPTlRfRElQRU5ERU5USS5EQVRPQkxJT19EVEMgSVMgTlVMTA0KCSAgQU5EDQoJICAoDQoJICAgIC0tSSBjb250YXR0aSBjcmVhdGkgdHJhbWl0ZSBDUk0NCgkgICAgU1lTX1NFQ19VU0VSLlVTRVJOQU1FX1RYRyA9IEBVU0VSTkFNRQ0KCQlPUg0KCQktLW9wcHVyZSBpIGNvbnRhdHRpIGNoZSBzb25vIHByZXNlbnRpIGluIG9yZ2FuaQ0KCQlOT1QgTURMX09SR19DT01QLklEX19fX19fX1JHRCBJUyBOVUxMDQoJICApDQogICAgICBBTkQNCiAgICAgIE1ETF9TRUdfQ09OVF9ESVBFTkRFTlRJLlBFUlNDT0dOX0NPRyA9IEBDT0dOT01FDQogICAgICBBTkQNCiAgICAgIE1ETF9TRUdfQ09OVF9ESVBFTkRFTlRJLlBFUlNOT01FX05PTSA9IEBOT01FDQopU1VCMQ==";
		}
	}

	/// <summary>
	/// The Identity of User Session.<br/>
	/// Id Sessione account CMS.
	/// </summary>
	[Beltevan.SDK.Core.Platform.Data.PartNumber("GN1396PD")]
	[Beltevan.SDK.Core.Platform.Data.ParameterBinding("Id Sessione account CMS")]
	public System.Data.SqlClient.SqlParameter INPUT_ID_SESSIONE = new System.Data.SqlClient.SqlParameter("@ID_SESSIONE", (object)System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };

	/// <summary>
	/// The Username<br/>
	/// Nome utente owner da controllare.
	/// </summary>
	[Beltevan.SDK.Core.Platform.Data.PartNumber("GN2396PD")]
	[Beltevan.SDK.Core.Platform.Data.ParameterBinding("Nome utente owner da controllare")]
	public System.Data.SqlClient.SqlParameter INPUT_USERNAME = new System.Data.SqlClient.SqlParameter("@USERNAME", (object)System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };

	/// <summary>
	/// The Last name (Surname)<br/>
	/// Cognome.
	/// </summary>
	[Beltevan.SDK.Core.Platform.Data.PartNumber("GN3396PD")]
	[Beltevan.SDK.Core.Platform.Data.ParameterBinding("Cognome")]
	public System.Data.SqlClient.SqlParameter INPUT_COGNOME = new System.Data.SqlClient.SqlParameter("@COGNOME", (object)System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };

	/// <summary>
	/// The First Name<br/>
	/// Nome.
	/// </summary>
	[Beltevan.SDK.Core.Platform.Data.PartNumber("GN4396PD")]
	[Beltevan.SDK.Core.Platform.Data.ParameterBinding("Nome")]
	public System.Data.SqlClient.SqlParameter INPUT_NOME = new System.Data.SqlClient.SqlParameter("@NOME", (object)System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };
}
