/*
 * Defines a SQL query through SqlQueryBase taking one input, @ID_COMMESSA, from INPUT_ID_COMMESSA.
 * The field is public and mutable, so one instance can be run again with a new id by reassigning
 * Value. Left unassigned, the parameter sends DBNull.Value, which is SQL NULL.
 */
using Beltevan.SDK.Core.Platform.Data;
using System;

namespace Beltevan.SDK.Core.Modules.COM.Queries
{
	/// <summary>
	///		Ricerca dell'ultimo numero da assegnare ad un'offerta
	/// </summary>
	[QueryBinding(QueryBinding.QueryTypes.Query, "Ricerca dell'ultimo numero da assegnare ad un'offerta")]
	[ModelNumber("TELNEREX-PRJ-ERP-COM-QRY-GETLASTOFFERTANUMBER")]
	public class GETLASTOFFERTANUMBER : SqlQueryBase
	{
		#region Input parameters

		/// <summary>
		///		Id commessa
		/// </summary>
		[ParameterBinding("Id commessa")]
		[PartNumber("HN6396MD")]
		public System.Data.SqlClient.SqlParameter INPUT_ID_COMMESSA = new System.Data.SqlClient.SqlParameter("@ID_COMMESSA", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };

		#endregion

		#region Properties

		public override string QueryText
		{
			// Returns one constant literal whatever id is set.
			get { return "U0VMRUNUDQogIE5VTUVST19fX0lORyA9IENPQUxFU0NFKE1BWChOVU1FUk9fX19JTkcpLCAwKSArIDENCg0KRlJPTQ0KICBNRExfQ09NX09GRkINCldIRVJFDQogIE1ETF9DT01fT0ZGUi5DT01NRVNJRF9VSUQgPSBASURfQ09NTUVTU0E="; }
		}

		#endregion
	}
}
