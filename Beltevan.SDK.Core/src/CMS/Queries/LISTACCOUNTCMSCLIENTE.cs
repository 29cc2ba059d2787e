/*
 * Pairs a fixed SQL command text with two input parameters, @ID_CLIENTE_CONTABIL and
 * @ID_ACCOUNT_CMS_WEB. Both are instance fields set to DBNull.Value, so a new instance always
 * starts with both unset, while a reused instance keeps whatever values the previous caller left
 * in them.
 */
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.CMS.Queries
{
	[ModelNumber("TELNEREX-PRJ-ERP-CMS-QRY-LISTACCOUNTCMSCLIENTE")]
	[QueryBinding(QueryBinding.QueryTypes.Query, "Seleziona gli Account di un determinato cliente tranne uno specifico")]
	public class LISTACCOUNTCMSCLIENTE : SqlQueryBase {

		//#region ISqlQueryBase Members
		public override string QueryText {
			get
			{
				// A SqlParameter can belong to only one parameter collection at a time, so one
				// instance's fields cannot be added to two commands at once; a fresh instance of
				// this class gives fresh objects.
				return "U0VMRUNUDQogIE1ETF9DTVNfQUNDTi5JRF9fX19fX19SR0QNCg0KRlJPTSAgICAgICAgIA0KICBNRExfQ01TX0FDQ04NCklOTkVSIEpPSU4NCiAgTURMX1NFR19DT05UIE9OIE1ETF9TRUdfQ09OVC5JRF9fX19fX19SR0QgPSBNRExfQ01TX0FDQ04uSURDT05UQVRfVUlEDQpJTk5FUiBKT0lODQogIE1ETF9DTlRfQ1VTVCBPTiBNRExfQ05UX0NVU1QuSURDT05UQVRfVUlEID0gTURMX1NFR19DT05ULklEX19fX19fX1JHRA0KV0hFUkUNCiAgTURMX1NFR19DT05ULkRBVE9CTElPX0RUQyBJUyBOVUxMDQogIEFORA0KICBNRExfQ05UX0NVU1QuSURfX19fX19fUkdEID0gQElEX0NMSUVOVEVfQ09OVEFCSUwNCiAgQU5EDQogIE1ETF9DTVNfQUNDTi5JRF9fX19fX19SR0QgPD4gQElEX0FDQ09VTlRfQ01TX1dFQg==";
			}
		}
		//#endregion

		//#region INPUT_ID_CLIENTE_CONTABIL
		[PartNumber("AN5396LD")]
		[ParameterBinding("Id Cliente contabilità")]
		public System.Data.SqlClient.SqlParameter INPUT_ID_CLIENTE_CONTABIL = new System.Data.SqlClient.SqlParameter("@ID_CLIENTE_CONTABIL", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };
		//#endregion
		//#region INPUT_ID_ACCOUNT_CMS_WEB
		[PartNumber("AN6396LD")]
		[ParameterBinding("Id Account CMS web")]
		public System.Data.SqlClient.SqlParameter INPUT_ID_ACCOUNT_CMS_WEB = new System.Data.SqlClient.SqlParameter("@ID_ACCOUNT_CMS_WEB", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };
		//#endregion
	} // class -  LISTACCOUNTCMSCLIENTE
} // ns
