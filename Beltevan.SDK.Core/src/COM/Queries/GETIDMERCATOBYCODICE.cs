/*
 * Defines a SQL query through SqlQueryBase with a single input, @CODICE, held in INPUT_CODICE. The
 * parameter fixes no SqlDbType, so SqlClient infers the database type from the CLR value the
 * caller assigns later; a string, for example, becomes NVarChar. Until a value is assigned, the
 * parameter carries DBNull.Value.
 */
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using System;

namespace Beltevan.SDK.Core.Modules.COM.Queries
{
	/// <summary>
	///		Seezione del mercato tramite codice
	/// </summary>
	[QueryBinding(QueryBinding.QueryTypes.Query, "Seezione del mercato tramite codice")]
	[ModelNumber("TELNEREX-PRJ-ERP-COM-QRY-GETIDMERCATOBYCODICE")]
	public class GETIDMERCATOBYCODICE : SqlQueryBase
	{
		#region Input parameters

		/// <summary>
		///		Codice
		/// </summary>
		[ParameterBinding("Codice")]
		[PartNumber("GN7396MD")]
		public System.Data.SqlClient.SqlParameter INPUT_CODICE = new System.Data.SqlClient.SqlParameter("@CODICE", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };

		#endregion

		#region Properties

		public override string QueryText
		{
			// The same literal is returned on each call, and the code value never becomes part of
			// it.
			get { return "U0VMRUNUDQogIE1ETF9DT01fTUVSQy5JRF9fX19fX19SR0QNCg0KRlJPTQ0KICBNRExfQ09NX01FUkMNCldIRVJFDQogIE1ETF9DT01fTUVSQy5DT0RJQ0VfX19UWEMgPSBAQ09ESUNF"; }
		}

		#endregion
	}
}
