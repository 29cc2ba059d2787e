/*
 * Defines a SQL query through SqlQueryBase with one input, @ID_OFFERTA, exposed as
 * INPUT_ID_OFFERTA. SqlClient binds a parameter to command text by its exact name, so the name
 * given to the constructor here and the name the text uses have to stay identical. Until a value
 * is assigned, the parameter is sent as SQL NULL.
 */
using Beltevan.SDK.Core.Platform.Data;
using System;

namespace Beltevan.SDK.Core.Modules.COM.Queries
{
	/// <summary>
	///		Ricerca del numero da assegnare ad una revisione di offerta
	/// </summary>
	[QueryBinding(QueryBinding.QueryTypes.Query, "Ricerca del numero da assegnare ad una revisione di offerta")]
	[ModelNumber("TELNEREX-PRJ-ERP-COM-QRY-GETLASTREVISIONENUMBER")]
	public class GETLASTREVISIONENUMBER : SqlQueryBase
	{
		#region Input parameters

		/// <summary>
		///		Id Offerta
		/// </summary>
		[ParameterBinding("Id Offerta")]
		[PartNumber("HN8396MD")]
		public System.Data.SqlClient.SqlParameter INPUT_ID_OFFERTA = new System.Data.SqlClient.SqlParameter("@ID_OFFERTA", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };

		#endregion

		#region Properties

		public override string QueryText
		{
			// Returns the same literal on every call; only INPUT_ID_OFFERTA varies between runs.
			get { return "U0VMRUNUDQogIE5VTUVST19fX0lORyA9IENPQUxFU0NFKE1BWChOVU1FUk9fX19JTkcpLCAwKSArIDENCg0KRlJPTQ0KICBNRExfQ09NX09GUlYNCldIRVJFDQogIE1ETF9DT01fT0ZSVi5PRkZFUlRJRF9VSUQgPSBASURfT0ZGRVJUQQ=="; }
		}

		#endregion
	}
}
