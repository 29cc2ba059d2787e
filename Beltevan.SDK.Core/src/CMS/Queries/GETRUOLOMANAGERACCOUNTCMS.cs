/*
 * Pairs a fixed SQL command text with one input parameter, @ID_ACCOUNT_CMS, created per instance
 * with DBNull.Value and input direction, so its value only travels to the server and is not read
 * back.
 */
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.CMS.Queries
{
	[ModelNumber("TELNEREX-PRJ-ERP-CMS-QRY-GETRUOLOMANAGERACCOUNTCMS")]
	[QueryBinding(QueryBinding.QueryTypes.Query, "Selezione del Ruolo di tipo Manager di un'Account")]
	public class GETRUOLOMANAGERACCOUNTCMS : SqlQueryBase {

		//#region ISqlQueryBase Members
		public override string QueryText {
			get
			{
				// The same parameter name appears in GETRUOLOCONTABILITAACCOUNTCMS and
				// GETRUOLOMANAGER, but each class owns its own SqlParameter object and each
				// returns a different literal here.
				return "U0VMRUNUIERJU1RJTkNUDQogIE1ETF9DTVNfUlVPTC5JRF9fX19fX19SR0QNCg0KRlJPTQ0KICBNRExfQ01TX1JVT0wNCklOTkVSIEpPSU4NCiAgTURMX0NNU19SVUFDIE9OIE1ETF9DTVNfUlVBQy5JRFJVT0xPX19VSUQgPSBNRExfQ01TX1JVT0wuSURfX19fX19fUkdEDQpJTk5FUiBKT0lODQogIE1ETF9DTVNfQUNDTiBPTiBNRExfQ01TX0FDQ04uSURfX19fX19fUkdEID0gTURMX0NNU19SVUFDLklEQUNDT1VOX1VJRA0KV0hFUkUNCiAgTURMX0NNU19SVU9MLkNPRElDRV9fX1RYRyA9ICdNQU5BR0VSJw0KICBBTkQNCiAgTURMX0NNU19BQ0NOLklEX19fX19fX1JHRCA9IEBJRF9BQ0NPVU5UX0NNUw==";
			}
		}
		//#endregion

		//#region INPUT_ID_ACCOUNT_CMS
		[PartNumber("YN8396KD")]
		[ParameterBinding("Id Account")]
		public System.Data.SqlClient.SqlParameter INPUT_ID_ACCOUNT_CMS = new System.Data.SqlClient.SqlParameter("@ID_ACCOUNT_CMS", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };
		//#endregion
	} // class -  GETRUOLOMANAGERACCOUNTCMS
} // ns
