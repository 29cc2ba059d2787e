/*
 * Pairs a fixed SQL command text with one input parameter, @ID_TEMPLATE, which is sent as SQL NULL
 * unless a caller sets its Value first.
 */
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.CMS.Queries
{
	[ModelNumber("TELNEREX-PRJ-ERP-CMS-QRY-GETSEZIONIULTPOS")]
	[QueryBinding(QueryBinding.QueryTypes.Query, "Seleziona l'ultima posizione delle Sezioni di un Template")]
	public class GETSEZIONIULTPOS : SqlQueryBase {

		//#region ISqlQueryBase Members
		public override string QueryText {
			get
			{
				// No SqlDbType is set on the parameter, so the type sent follows whatever value
				// the caller assigns.
				return "U0VMRUNUDQogIENPQUxFU0NFKE1BWChQT1NJWklPTl9JTkcpLCAwKSBBUyBVbHRpbWFQb3NpemlvbmUNCg0KRlJPTQ0KICBNRExfQ01TX1NFWk4NCldIRVJFDQogIE1ETF9DTVNfU0VaTi5JRFRFTVBMX19VSUQgPSBASURfVEVNUExBVEU=";
			}
		}
		//#endregion

		//#region INPUT_ID_TEMPLATE
		[PartNumber("ZN0396KD")]
		[ParameterBinding("Id Template")]
		public System.Data.SqlClient.SqlParameter INPUT_ID_TEMPLATE = new System.Data.SqlClient.SqlParameter("@ID_TEMPLATE", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };
		//#endregion
	} // class -  GETSEZIONIULTPOS
} // ns
