/*
 * Pairs a fixed SQL command text with one input parameter, @ID_SITO, created per instance as
 * DBNull.Value with input direction.
 */
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.CMS.Queries
{
	[ModelNumber("TELNEREX-PRJ-ERP-CMS-QRY-LISTCONTENUTIAPPLICAZIONESITO")]
	[QueryBinding(QueryBinding.QueryTypes.Query, "Lista dei Contenuti Applicazione di un sito")]
	public class LISTCONTENUTIAPPLICAZIONESITO : SqlQueryBase {

		//#region ISqlQueryBase Members
		public override string QueryText {
			get
			{
				// No SqlDbType is set, so the type sent for @ID_SITO follows the value a caller
				// assigns.
				return "U0VMRUNUICANCiAgTURMX0NNU19DQVBQLioNCg0KRlJPTSAgICAgICAgIA0KICBNRExfQ01TX0NBUFANCklOTkVSIEpPSU4NCiAgTURMX0NNU19TRVpOIE9OIE1ETF9DTVNfU0VaTi5JRF9fX19fX19SR0QgPSBNRExfQ01TX0NBUFAuSURTRVpJT05fVUlEDQpJTk5FUiBKT0lODQogIE1ETF9DTVNfVEVNUCBURU1QX1NFWklPTkUgT04gVEVNUF9TRVpJT05FLklEX19fX19fX1JHRCA9IE1ETF9DTVNfU0VaTi5JRFRFTVBMX19VSUQNCklOTkVSIEpPSU4NCiAgTURMX0NNU19TSVRXIE9OIE1ETF9DTVNfU0lUVy5JRF9fX19fX19SR0QgPSBURU1QX1NFWklPTkUuSURTSVRXRUJfVUlEDQpXSEVSRQ0KICBOT1QgTURMX0NNU19DQVBQLklEU0VaSU9OX1VJRCBJUyBOVUxMDQogIEFORA0KICBNRExfQ01TX1NJVFcuSURfX19fX19fUkdEID0gQElEX1NJVE8NCk9SREVSIEJZDQogIE1ETF9DTVNfQ0FQUC5QT1NJWklPTl9JTkcgQVND";
			}
		}
		//#endregion

		//#region INPUT_ID_SITO
		[PartNumber("BN1396LD")]
		[ParameterBinding("Id Sito")]
		public System.Data.SqlClient.SqlParameter INPUT_ID_SITO = new System.Data.SqlClient.SqlParameter("@ID_SITO", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };
		//#endregion
	} // class -  LISTCONTENUTIAPPLICAZIONESITO
} // ns
