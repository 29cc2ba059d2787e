/*
 * Declares a query on SqlQueryBase with fixed literal command text and a single input,
 * @ID_CLIENTE_CONTABIL, which is sent as SQL NULL until a Value is assigned.
 */
using Beltevan.SDK.Core.Platform.Data;
using System;
using System.Data;
using System.Data.SqlClient;

namespace Beltevan.SDK.Core.Modules.CRM.Queries
{
	[ModelNumber("TELNEREX-PRJ-ERP-CRM-QRY-LISTCODIFICHETICKETCLIENTE")]
	[QueryBinding(QueryBinding.QueryTypes.Query, "Lista delle codifiche Ticket di un cliente")]
	public class LISTCODIFICHETICKETCLIENTE : SqlQueryBase
	{
		/// <summary>
		/// The same constant is returned on every read. The one field below is bound to it by its
		/// @-name.
		/// </summary>
		public override string QueryText => "U0VMRUNUDQogIE1ETF9DUk1fQ0RJVC4qDQoNCkZST00NCiAgTURMX0NSTV9DRElUDQpJTk5FUiBKT0lODQogIE1ETF9DTlRfQ1VTVCBPTiBNRExfQ05UX0NVU1QuSURfX19fX19fUkdEID0gTURMX0NSTV9DRElULklEQ0xJQ05UX1VJRA0KV0hFUkUNCiAgTURMX0NOVF9DVVNULklEX19fX19fX1JHRCA9IEBJRF9DTElFTlRFX0NPTlRBQklMDQogIEFORA0KICBNRExfQ1JNX0NESVQuQ0hJVVNBX19fU05HID0gMA==";

		[ParameterBinding("Id Cliente")]
		[PartNumber("PN9396MD")]
		public SqlParameter INPUT_ID_CLIENTE_CONTABIL = new SqlParameter("@ID_CLIENTE_CONTABIL", DBNull.Value) { Direction = ParameterDirection.Input };
	}
}
