/*
 * Declares a query on SqlQueryBase with a fixed literal as its command text and a single input,
 * @ID_TICKET, which is sent as SQL NULL until a value is assigned.
 */
using Beltevan.SDK.Core.Platform.Data;
using System;
using System.Data;
using System.Data.SqlClient;

namespace Beltevan.SDK.Core.Modules.CRM.Queries
{
	[ModelNumber("TELNEREX-PRJ-ERP-CRM-QRY-GETEVENTOINACCETTAZIONESTIMA")]
	[QueryBinding(QueryBinding.QueryTypes.Query, "Ricerca dell'evento di tipo Stima in accettazione di un Ticket")]
	public class GETEVENTOINACCETTAZIONESTIMA : SqlQueryBase
	{
		public override string QueryText => "U0VMRUNUDQogIE1ETF9DUk1fRVZFTi4qDQoNCkZST00NCiAgTURMX0NSTV9FVkVODQpXSEVSRQ0KICBNRExfQ1JNX0VWRU4uSURUSUNLRVRfVUlEID0gQElEX1RJQ0tFVA0KICBBTkQNCiAgTURMX0NSTV9FVkVOLlRJUE9FVkVOX1RYQyA9ICdTdGltYSBpbiBhY2NldHRhemlvbmUn";

		/// <summary>
		/// Each instance gets its own parameter object from this field initializer.
		/// </summary>
		[ParameterBinding("Id Ticket")]
		[PartNumber("NN4396MD")]
		public SqlParameter INPUT_ID_TICKET = new SqlParameter("@ID_TICKET", DBNull.Value) { Direction = ParameterDirection.Input };
	}
}
