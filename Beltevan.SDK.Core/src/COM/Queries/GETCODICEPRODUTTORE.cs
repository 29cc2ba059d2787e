/*
 * Defines a SQL query through SqlQueryBase that takes two inputs, @CODICE_PRODUTTORE and
 * @ID_PRODUTTORE, each in its own public SqlParameter field. Both start at DBNull.Value, so a
 * caller that assigns only one still sends the other as SQL NULL instead of leaving it out. Field
 * initializers run for each instance, so every query object owns its own two parameter objects.
 */
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using System;

namespace Beltevan.SDK.Core.Modules.COM.Queries
{
	/// <summary>
	///		Selezione del produttore tramite codice
	/// </summary>
	[QueryBinding(QueryBinding.QueryTypes.Query, "Selezione del produttore tramite codice")]
	[ModelNumber("TELNEREX-PRJ-ERP-COM-QRY-GETCODICEPRODUTTORE")]
	public class GETCODICEPRODUTTORE : SqlQueryBase
	{
		#region Input parameters

		/// <summary>
		///		Codice produttore
		/// </summary>
		[ParameterBinding("Codice produttore")]
		[PartNumber("GN4396MD")]
		public System.Data.SqlClient.SqlParameter INPUT_CODICE_PRODUTTORE = new System.Data.SqlClient.SqlParameter("@CODICE_PRODUTTORE", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };

		/// <summary>
		///		Id produttore
		/// </summary>
		[ParameterBinding("Id produttore")]
		[PartNumber("GN5396MD")]
		public System.Data.SqlClient.SqlParameter INPUT_ID_PRODUTTORE = new System.Data.SqlClient.SqlParameter("@ID_PRODUTTORE", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };

		#endregion

		#region Properties

		public override string QueryText
		{
			// Returns a constant, so what runs is set entirely by this literal together with the
			// two parameter values.
			get { return "U0VMRUNUDQogIE1ETF9DT01fUFJEUi5JRF9fX19fX19SR0QNCkZST00NCiAgTURMX0NPTV9QUkRSDQoNCldIRVJFDQogIE1ETF9DT01fUFJEUi5DT0RNQU5fX19UWEMgPSBAQ09ESUNFX1BST0RVVFRPUkUNCiAgQU5EDQogIE1ETF9DT01fUFJEUi5JRF9fX19fX19SR0QgPD4gQElEX1BST0RVVFRPUkU="; }
		}

		#endregion
	}
}
