/*
 * Pairs a fixed SQL command text with the single input parameter @ID_ACCOUNT_CMS, which holds
 * DBNull.Value until a caller assigns a value.
 */
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.CMS.Queries
{
	[ModelNumber("TELNEREX-PRJ-ERP-CMS-QRY-GETRUOLOMANAGER")]
	[QueryBinding(QueryBinding.QueryTypes.Query, "Selezione molti a molti del ruolo Manager di uno specifico account")]
	public class GETRUOLOMANAGER : SqlQueryBase {

		//#region ISqlQueryBase Members
		public override string QueryText {
			get
			{
				// This literal differs from the one in GETRUOLOMANAGERACCOUNTCMS, even though both
				// classes expose a parameter of the same name, so the two classes run different
				// text and editing one does not affect the other.
				return "U0VMRUNUICANCiAgTURMX0NNU19SVUFDLklEX19fX19fX1JHRA0KDQpGUk9NDQogIE1ETF9DTVNfUlVBQw0KSU5ORVIgSk9JTg0KICBNRExfQ01TX1JVT0wgT04gTURMX0NNU19SVU9MLklEX19fX19fX1JHRCA9IE1ETF9DTVNfUlVBQy5JRFJVT0xPX19VSUQNCklOTkVSIEpPSU4NCiAgTURMX0NNU19BQ0NOIE9OIE1ETF9DTVNfQUNDTi5JRF9fX19fX19SR0QgPSBNRExfQ01TX1JVQUMuSURBQ0NPVU5fVUlEDQpXSEVSRQ0KICBNRExfQ01TX0FDQ04uSURfX19fX19fUkdEID0gQElEX0FDQ09VTlRfQ01TDQogIEFORA0KICBNRExfQ01TX1JVT0wuQ09ESUNFX19fVFhHID0gJ01BTkFHRVIn";
			}
		}
		//#endregion

		//#region INPUT_ID_ACCOUNT_CMS
		[PartNumber("YN6396KD")]
		[ParameterBinding("Id Account")]
		public System.Data.SqlClient.SqlParameter INPUT_ID_ACCOUNT_CMS = new System.Data.SqlClient.SqlParameter("@ID_ACCOUNT_CMS", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };
		//#endregion
	} // class -  GETRUOLOMANAGER
} // ns
