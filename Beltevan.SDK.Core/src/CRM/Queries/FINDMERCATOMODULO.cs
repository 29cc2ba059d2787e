/*
 * Declares a query on SqlQueryBase with a fixed literal as its command text and two inputs,
 * @ID_MERCATO and @ID_MODULO. Each query instance creates its own pair of SqlParameter objects,
 * because field initializers run once per instance.
 */
using Beltevan.SDK.Core.Platform.Data;
using System;
using System.Data;
using System.Data.SqlClient;

namespace Beltevan.SDK.Core.Modules.CRM.Queries
{
	[ModelNumber("TELNEREX-PRJ-ERP-CRM-QRY-FINDMERCATOMODULO")]
	[QueryBinding(QueryBinding.QueryTypes.Query, "Ricerca dell'id tra Mercato e Modulo")]
	public class FINDMERCATOMODULO : SqlQueryBase
	{
		public override string QueryText => "U0VMRUNUICANCiAgTURMX0xJQ19NT01FLklEX19fX19fX1JHRA0KDQpGUk9NDQogIE1ETF9MSUNfTU9NRQ0KV0hFUkUNCiAgTURMX0xJQ19NT01FLklETUVSQ0FUX1VJRCA9IEBJRF9NRVJDQVRPDQogIEFORA0KICBNRExfTElDX01PTUUuSURNT0RVTE9fVUlEID0gQElEX01PRFVMTw==";

		[ParameterBinding("Id Mercato")]
		[PartNumber("MN5396MD")]
		public SqlParameter INPUT_ID_MERCATO = new SqlParameter("@ID_MERCATO", DBNull.Value) { Direction = ParameterDirection.Input };

		/// <summary>
		/// Input direction means the value only travels to the server and nothing is read back into
		/// this field after execution.
		/// </summary>
		[ParameterBinding("Id Modulo")]
		[PartNumber("MN6396MD")]
		public SqlParameter INPUT_ID_MODULO = new SqlParameter("@ID_MODULO", DBNull.Value) { Direction = ParameterDirection.Input };
	}
}
