/*
 * Pairs a fixed SQL command text with one input parameter, @ID_SITO, that defaults to DBNull.Value
 * and carries values to the server only.
 */
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.CMS.Queries
{
	/// <summary>
	/// LISTCONTENUTIAPPLICAZIONESITO declares a parameter with this same name, but the objects are
	/// separate per class and per instance.
	/// </summary>
	[ModelNumber("TELNEREX-PRJ-ERP-CMS-QRY-LISTAREESITO")]
	[QueryBinding(QueryBinding.QueryTypes.Query, "Seleziona le Aree di un sito ordinate per posizione")]
	public class LISTAREESITO : SqlQueryBase {

		//#region ISqlQueryBase Members
		public override string QueryText {
			// The getter does not branch on the parameter's value: the text is identical whether
			// @ID_SITO is set or left as NULL, so only the server-side evaluation differs.
			get
			{
				return "U0VMRUNUICANCiAgTURMX0NNU19BUkVBLioNCg0KRlJPTSAgDQogIE1ETF9DTVNfQVJFQQ0KSU5ORVIgSk9JTg0KICBNRExfQ01TX01FTlUgT04gTURMX0NNU19NRU5VLklEX19fX19fX1JHRCA9IE1ETF9DTVNfQVJFQS5JRE1FTlVfX19VSUQgICAgICAgDQpJTk5FUiBKT0lODQogIE1ETF9DTVNfU0VaTiBPTiBNRExfQ01TX1NFWk4uSURfX19fX19fUkdEID0gTURMX0NNU19NRU5VLklEU0VaSU9OX1VJRA0KSU5ORVIgSk9JTg0KICBNRExfQ01TX1RFTVAgT04gTURMX0NNU19URU1QLklEX19fX19fX1JHRCA9IE1ETF9DTVNfU0VaTi5JRFRFTVBMX19VSUQNCklOTkVSIEpPSU4NCiAgTURMX0NNU19TSVRXIE9OIE1ETF9DTVNfU0lUVy5JRF9fX19fX19SR0QgPSBNRExfQ01TX1RFTVAuSURTSVRXRUJfVUlEDQpXSEVSRQ0KICBNRExfQ01TX1NJVFcuSURfX19fX19fUkdEID0gQElEX1NJVE8NCk9SREVSIEJZDQogIE1ETF9DTVNfQVJFQS5QT1NJWklPTl9JTkcgQVND";
			}
		}
		//#endregion

		//#region INPUT_ID_SITO
		[PartNumber("AN8396LD")]
		[ParameterBinding("Id Sito web")]
		public System.Data.SqlClient.SqlParameter INPUT_ID_SITO = new System.Data.SqlClient.SqlParameter("@ID_SITO", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };
		//#endregion
	} // class -  LISTAREESITO
} // ns
