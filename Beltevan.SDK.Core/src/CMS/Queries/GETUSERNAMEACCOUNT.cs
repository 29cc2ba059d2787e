/*
 * Pairs a fixed SQL command text with two input parameters, @ID_ACCOUNT and @USERNAME, each
 * created per instance with DBNull.Value and input direction.
 */
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.CMS.Queries
{
	[ModelNumber("TELNEREX-PRJ-ERP-CMS-QRY-GETUSERNAMEACCOUNT")]
	[QueryBinding(QueryBinding.QueryTypes.Query, "Controlla che la UserName dell'Account sia univoca")]
	public class GETUSERNAMEACCOUNT : SqlQueryBase {

		//#region ISqlQueryBase Members
		public override string QueryText {
			get
			{
				// Neither parameter has an explicit SqlDbType, so SqlClient infers it from the
				// assigned value: a string for @USERNAME goes as NVarChar, and a value left at
				// DBNull.Value is sent as NULL.
				return "U0VMRUNUDQogIE1ETF9DTVNfQUNDTi5VU0VSTkFNRV9UWEcNCiAgDQpGUk9NDQogIE1ETF9DTVNfQUNDTg0KV0hFUkUNCiAgTURMX0NNU19BQ0NOLlVTRVJOQU1FX1RYRyA9IEBVU0VSTkFNRQ0KICBBTkQNCiAgTURMX0NNU19BQ0NOLklEX19fX19fX1JHRCA8PiBASURfQUNDT1VOVA==";
			}
		}
		//#endregion

		//#region INPUT_ID_ACCOUNT
		[PartNumber("AN2396LD")]
		[ParameterBinding("Id Account")]
		public System.Data.SqlClient.SqlParameter INPUT_ID_ACCOUNT = new System.Data.SqlClient.SqlParameter("@ID_ACCOUNT", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };
		//#endregion
		//#region INPUT_USERNAME
		[PartNumber("AN3396LD")]
		[ParameterBinding("Username")]
		public System.Data.SqlClient.SqlParameter INPUT_USERNAME = new System.Data.SqlClient.SqlParameter("@USERNAME", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };
		//#endregion
	} // class -  GETUSERNAMEACCOUNT
} // ns
