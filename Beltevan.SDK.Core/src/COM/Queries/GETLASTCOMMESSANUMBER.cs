/*
 * Defines a SQL query through SqlQueryBase with one input, @ANNO, in INPUT_ANNO. The CLR type the
 * caller assigns decides the parameter's SqlDbType through SqlClient inference: an int becomes an
 * Int parameter and a string becomes an NVarChar one. Pass the type the query expects so that the
 * server does not have to convert the value.
 */
using Beltevan.SDK.Core.Platform.Data;
using System;

namespace Beltevan.SDK.Core.Modules.COM.Queries
{
	/// <summary>
	///		Ricerca dell'ultimo numero di commessa da assegnare per anno
	/// </summary>
	[QueryBinding(QueryBinding.QueryTypes.Query, "Ricerca dell'ultimo numero di commessa da assegnare per anno")]
	[ModelNumber("TELNEREX-PRJ-ERP-COM-QRY-GETLASTCOMMESSANUMBER")]
	public class GETLASTCOMMESSANUMBER : SqlQueryBase
	{
		#region Input parameters

		/// <summary>
		///		Anno
		/// </summary>
		[ParameterBinding("Anno")]
		[PartNumber("HN4396MD")]
		public System.Data.SqlClient.SqlParameter INPUT_ANNO = new System.Data.SqlClient.SqlParameter("@ANNO", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };

		#endregion

		#region Properties

		public override string QueryText
		{
			// The text is constant, and INPUT_ANNO is its only variable input.
			get { return "U0VMRUNUDQogIE5VTUVST19fX0lORyA9IENPQUxFU0NFKE1BWChOVU1FUk9fX19JTkcpLCAwKSArIDENCg0KRlJPTQ0KICBNRExfQ09NX0NPTU0NCldIRVJFDQogIE1ETF9DT01fQ09NTS5BTk5PX19fX19JTkcgPSBAQU5OTw=="; }
		}

		#endregion
	}
}
