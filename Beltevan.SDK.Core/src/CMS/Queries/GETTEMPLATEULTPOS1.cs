/*
 * Pairs a fixed SQL command text with one input parameter, @ID_SITOWEB, created per instance and
 * holding DBNull.Value until assigned.
 */
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.CMS.Queries
{
	[ModelNumber("TELNEREX-PRJ-ERP-CMS-QRY-GETTEMPLATEULTPOS1")]
	[QueryBinding(QueryBinding.QueryTypes.Query, "Selezione dell'ultima posizione dei Template del Sito web")]
	public class GETTEMPLATEULTPOS1 : SqlQueryBase {

		//#region ISqlQueryBase Members
		public override string QueryText {
			get
			{
				// The getter returns this literal on every read and performs no substitution, so
				// values reach the server only through the parameter object.
				return "U0VMRUNUDQogIENPQUxFU0NFKE1BWChQT1NNRURJQV9JTkcpLCAwKSBBUyBVbHRpbWFQb3NpemlvbmUNCg0KRlJPTQ0KICBNRExfQ01TX1RFTVANCldIRVJFDQogIE1ETF9DTVNfVEVNUC5JRFNJVFdFQl9VSUQgPSBASURfU0lUT1dFQg==";
			}
		}
		//#endregion

		//#region INPUT_ID_SITOWEB
		[PartNumber("ZN7396KD")]
		[ParameterBinding("Id Sito web")]
		public System.Data.SqlClient.SqlParameter INPUT_ID_SITOWEB = new System.Data.SqlClient.SqlParameter("@ID_SITOWEB", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };
		//#endregion
	} // class -  GETTEMPLATEULTPOS1
} // ns
