/*
 * Holds a query that takes one input, @ID_ORDINE. The QueryText override returns a fixed literal,
 * and one SqlParameter field carries the value. That field starts as DBNull.Value.
 */
#region Usings

using Beltevan.SDK.Core.Platform.Data;
using System;
using System.Data.SqlClient;
using System.Data;

#endregion

namespace Beltevan.SDK.Core.Modules.ACQ.Queries
{
	[ModelNumber("TELNEREX-PRJ-ERP-ACQ-QRY-GETPAGAMENTIORDINEDATE_AGGAREA")]
	[QueryBinding(QueryBinding.QueryTypes.Query, "Query per l'aggiornamento delle date dei pagamenti")]
	public class GETPAGAMENTIORDINEDATE_AGGAREA : SqlQueryBase
	{
		
			/// <summary>
			/// The getter returns the same constant each time, and the order id is bound through
			/// the parameter, not the text.
			/// </summary>
			public override String QueryText 
			{ 
				get
				{
					return "U0VMRUNUDQogIE1ETF9BQ1FfT1BBRy4qDQoNCkZST00NCiAgTURMX0FDUV9PUEFHDQpXSEVSRQ0KICBNRExfQUNRX09QQUcuSURPUkROX19fVUlEID0gQElEX09SRElORQ0KT1JERVIgQlkNCiAgTURMX0FDUV9PUEFHLlBFUk1FU0lfX0lORw==";
				}
			}

			[PartNumber("JN9396ID")]
			[ParameterBinding("Id Ordine")]
			public SqlParameter INPUT_ID_ORDINE = new SqlParameter(("@ID_ORDINE"), DBNull.Value)
				{ Direction = System.Data.ParameterDirection.Input };


	}
}
