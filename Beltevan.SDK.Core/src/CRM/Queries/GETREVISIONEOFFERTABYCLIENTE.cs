/*
 * Declares a query on SqlQueryBase with fixed literal command text and three named inputs:
 * @ID_CLIENTE_CONTABIL, @ID_MERCATO and @ID_PRODOTTO. All three start as DBNull.Value, so an unset
 * input reaches the server as SQL NULL rather than being omitted.
 */
using Beltevan.SDK.Core.Platform.Data;
using System;
using System.Data;
using System.Data.SqlClient;

namespace Beltevan.SDK.Core.Modules.CRM.Queries
{
	[ModelNumber("TELNEREX-PRJ-ERP-CRM-QRY-GETREVISIONEOFFERTABYCLIENTE")]
	[QueryBinding(QueryBinding.QueryTypes.Query, "Query per verificare se il Cliente dell'Ordine ha un Listino (CLLS) che corrisponde per Prodotto e Mercato e nell'ambito della data odierna")]
	public class GETREVISIONEOFFERTABYCLIENTE : SqlQueryBase
	{
		/// <summary>
		/// The same constant is returned on every read. SqlClient binds the fields below to it by
		/// name, so their order does not matter.
		/// </summary>
		public override string QueryText => "U0VMRUNUDQogIE1ETF9DUk1fQ0xMUy5JRE9GUlZfX19VSUQNCg0KRlJPTQ0KICBNRExfQ1JNX0NMTFMgDQpXSEVSRQ0KICBNRExfQ1JNX0NMTFMuSURDTElDTlRfVUlEID0gQElEX0NMSUVOVEVfQ09OVEFCSUwNCiAgQU5EDQogIE1ETF9DUk1fQ0xMUy5JRFBST0RPVF9VSUQgPSBASURfUFJPRE9UVE8NCiAgQU5EDQogIE1ETF9DUk1fQ0xMUy5JRE1FUkNBVF9VSUQgPSBASURfTUVSQ0FUTw0KICBBTkQNCiAgR0VUREFURSgpIEJFVFdFRU4gTURMX0NSTV9DTExTLkRBVEFJTklaX0RUQyBBTkQgTURMX0NSTV9DTExTLkRBVEFGSU5FX0RUQw0KICBBTkQNCiAgTk9UIE1ETF9DUk1fQ0xMUy5JRE9GUlZfX19VSUQgSVMgTlVMTA==";

		[ParameterBinding("Id Cliente")]
		[PartNumber("PN0396MD")]
		public SqlParameter INPUT_ID_CLIENTE_CONTABIL = new SqlParameter("@ID_CLIENTE_CONTABIL", DBNull.Value) { Direction = ParameterDirection.Input };

		[ParameterBinding("Id Mercato")]
		[PartNumber("PN1396MD")]
		public SqlParameter INPUT_ID_MERCATO = new SqlParameter("@ID_MERCATO", DBNull.Value) { Direction = ParameterDirection.Input };

		/// <summary>
		/// SqlClient treats a null Value as not supplied, so an empty value should be set as
		/// DBNull.Value, never as null.
		/// </summary>
		[ParameterBinding("Id Prodotto")]
		[PartNumber("PN2396MD")]
		public SqlParameter INPUT_ID_PRODOTTO = new SqlParameter("@ID_PRODOTTO", DBNull.Value) { Direction = ParameterDirection.Input };
	}
}
