/*
 * Declares a query on SqlQueryBase with a fixed literal as its command text and three named
 * inputs: @ID_CLIENTE, @ID_MERCATO and @ID_ACCOUNT. Every input defaults to DBNull.Value, so any
 * one the caller leaves unset still reaches the server as SQL NULL instead of being dropped. Each
 * instance owns its own three SqlParameter objects.
 */
using Beltevan.SDK.Core.Platform.Data;
using System;
using System.Data;
using System.Data.SqlClient;

namespace Beltevan.SDK.Core.Modules.CRM.Queries
{
	[ModelNumber("TELNEREX-PRJ-ERP-CRM-QRY-GETORDINICARRELLOBYCLIENTE")]
	[QueryBinding(QueryBinding.QueryTypes.Query, "Selezione degli ordini in stato Carrello di un Cliente")]
	public class GETORDINICARRELLOBYCLIENTE : SqlQueryBase
	{
		/// <summary>
		/// The same constant is returned on every read. SqlClient binds the three fields below to
		/// it by their @-names, not by their declaration order.
		/// </summary>
		public override string QueryText => "U0VMRUNUIA0KICBNRExfQ1JNX09SRE4uSURfX19fX19fUkdEDQpGUk9NDQogIE1ETF9DUk1fT1JETg0KV0hFUkUNCiAgTURMX0NSTV9PUkROLklEQ0xJRU5UX1VJRCA9IEBJRF9DTElFTlRFDQogIEFORA0KICBNRExfQ1JNX09SRE4uSURNRVJDQVRfVUlEID0gQElEX01FUkNBVE8NCiAgQU5EDQogIE1ETF9DUk1fT1JETi5JREFDQ0NNU19VSUQgPSBASURfQUNDT1VOVA0KICBBTkQNCiAgTURMX0NSTV9PUkROLlNUQVRPT1JEX1RYQyA9ICdDYXJyZWxsbycNCk9SREVSIEJZDQogIE1ETF9DUk1fT1JETi5SRUdEQVRBX19EVFI=";

		[ParameterBinding("Id Cliente")]
		[PartNumber("ON0396MD")]
		public SqlParameter INPUT_ID_CLIENTE = new SqlParameter("@ID_CLIENTE", DBNull.Value) { Direction = ParameterDirection.Input };
			
		/// <summary>
		/// Input direction means the value goes to the server only and is never written back here.
		/// </summary>
		[ParameterBinding("Id Mercato")]
		[PartNumber("ON1396MD")]
		public SqlParameter INPUT_ID_MERCATO = new SqlParameter("@ID_MERCATO", DBNull.Value) { Direction = ParameterDirection.Input };
			
		/// <summary>
		/// SqlClient omits a parameter whose Value is null, so the value should be replaced with
		/// DBNull.Value, never with null, to clear it.
		/// </summary>
		[ParameterBinding("Id Account")]
		[PartNumber("ON2396MD")]
		public SqlParameter INPUT_ID_ACCOUNT = new SqlParameter("@ID_ACCOUNT", DBNull.Value) { Direction = ParameterDirection.Input };
	}
}
