/*
 * Pairs a fixed SQL command text with two input parameters, @ID_SITOWEB and @ID_TEMPLATE, both
 * starting as DBNull.Value. The same names occur in GETTEMPLATEULTPOS1 and GETSEZIONIULTPOS, but
 * each class creates its own objects, so setting one instance's value does not affect another's.
 */
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.CMS.Queries
{
	[ModelNumber("TELNEREX-PRJ-ERP-CMS-QRY-GETTEMPLATEULTPOS2")]
	[QueryBinding(QueryBinding.QueryTypes.Query, "Seleziona l'ultima posizione media di un Template che sia figlio di uno specifico Template")]
	public class GETTEMPLATEULTPOS2 : SqlQueryBase {

		//#region ISqlQueryBase Members
		public override string QueryText {
			get
			{
				// Because binding is by name, the two fields may be declared in any order, and a
				// caller that sets only one Value sends the other as SQL NULL.
				return "U0VMRUNUDQogIENPQUxFU0NFKE1BWChQT1NNRURJQV9JTkcpLCAwKSBBUyBVbHRpbWFQb3NpemlvbmUNCg0KRlJPTQ0KICBNRExfQ01TX1RFTVANCldIRVJFDQogIE1ETF9DTVNfVEVNUC5JRFNJVFdFQl9VSUQgPSBASURfU0lUT1dFQg0KICBBTkQNCiAgTURMX0NNU19URU1QLklEVEVNUExfX1VJRCA9IEBJRF9URU1QTEFURQ==";
			}
		}
		//#endregion

		//#region INPUT_ID_SITOWEB
		[PartNumber("ZN9396KD")]
		[ParameterBinding("Id Sito web")]
		public System.Data.SqlClient.SqlParameter INPUT_ID_SITOWEB = new System.Data.SqlClient.SqlParameter("@ID_SITOWEB", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };
		//#endregion
		//#region INPUT_ID_TEMPLATE
		[PartNumber("AN0396LD")]
		[ParameterBinding("Id Template")]
		public System.Data.SqlClient.SqlParameter INPUT_ID_TEMPLATE = new System.Data.SqlClient.SqlParameter("@ID_TEMPLATE", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };
		//#endregion
	} // class -  GETTEMPLATEULTPOS2
} // ns
