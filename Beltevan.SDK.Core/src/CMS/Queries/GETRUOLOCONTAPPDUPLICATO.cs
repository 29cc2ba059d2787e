/*
 * Pairs a fixed SQL command text with three input parameters, @ID_CONTENUTO_APP, @ID_RUOLO_CMS and
 * @ID_PRIV_TIP_CONT_APP. Each has its own field initializer, so every instance of the class gets
 * fresh SqlParameter objects rather than sharing them. All three start as DBNull.Value with input
 * direction, so values go to the server and nothing is written back into them after execution.
 */
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.CMS.Queries
{
	[ModelNumber("TELNEREX-PRJ-ERP-CMS-QRY-GETRUOLOCONTAPPDUPLICATO")]
	[QueryBinding(QueryBinding.QueryTypes.Query, "Verifica se un determinato Ruolo di un contatto esiste già")]
	public class GETRUOLOCONTAPPDUPLICATO : SqlQueryBase {

		//#region ISqlQueryBase Members
		public override string QueryText {
			get
			{
				// SqlClient binds text-command parameters by name, so the @ names on the fields
				// decide which value is used where, not the order in which the fields are
				// declared.
				return "U0VMRUNUICANCiAgTURMX0NNU19SQ0FQLklEX19fX19fX1JHRA0KDQpGUk9NICAgICAgICAgDQogIE1ETF9DTVNfUkNBUA0KV0hFUkUNCiAgTURMX0NNU19SQ0FQLklEQ0FQUF9fX1VJRCA9IEBJRF9DT05URU5VVE9fQVBQDQogIEFORA0KICBNRExfQ01TX1JDQVAuSURUQVBSX19fVUlEID0gQElEX1BSSVZfVElQX0NPTlRfQVBQDQogIEFORA0KICBNRExfQ01TX1JDQVAuSURSVU9DTVNfVUlEID0gQElEX1JVT0xPX0NNUw==";
			}
		}
		//#endregion

		//#region INPUT_ID_CONTENUTO_APP
		[PartNumber("YN2396KD")]
		[ParameterBinding("Id Contenuto App")]
		public System.Data.SqlClient.SqlParameter INPUT_ID_CONTENUTO_APP = new System.Data.SqlClient.SqlParameter("@ID_CONTENUTO_APP", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };
		//#endregion

		//#region INPUT_ID_RUOLO_CMS
		[PartNumber("YN3396KD")]
		[ParameterBinding("Id Ruolo CMS")]
		public System.Data.SqlClient.SqlParameter INPUT_ID_RUOLO_CMS = new System.Data.SqlClient.SqlParameter("@ID_RUOLO_CMS", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };
		//#endregion

		//#region INPUT_ID_PRIV_TIP_CONT_APP
		[PartNumber("YN4396KD")]
		[ParameterBinding("Id Tipo contatto App")]
		public System.Data.SqlClient.SqlParameter INPUT_ID_PRIV_TIP_CONT_APP = new System.Data.SqlClient.SqlParameter("@ID_PRIV_TIP_CONT_APP", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };
		//#endregion
	} // class -  GETRUOLOCONTAPPDUPLICATO
} // ns
