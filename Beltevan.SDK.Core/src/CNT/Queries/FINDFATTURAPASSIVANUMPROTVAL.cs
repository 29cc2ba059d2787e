/*
 * Declares a query with two inputs, @DATA_FATTURA and @ID_SEZIONALE, held in public SqlParameter
 * fields for SqlQueryBase to run with the constant text from QueryText. Each instance creates its
 * own parameter objects, and any input left unassigned reaches the database as NULL.
 */
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;



using System;
using System.Data.SqlClient;

namespace Beltevan.SDK.Core.Modules.CNT.Queries {
	[ModelNumber("TELNEREX-PRJ-ERP-CNT-QRY-FINDFATTURAPASSIVANUMPROTVAL")]
	[QueryBinding(QueryBinding.QueryTypes.Query, "Ricerca di un numero di protocollo valido per una fattura passiva")]
	public class FINDFATTURAPASSIVANUMPROTVAL :
		SqlQueryBase
		{
			public override string QueryText {
				get {
					// A fixed constant with no string building, so its placeholders must keep
					// matching the parameter names declared below.
					return "U0VMRUNUDQogIENPQUxFU0NFKE1BWChOVU1QUk9UX19JTkcpLCAwKSArIDEgQVMgTlVNRVJPX1ZBTElETw0KDQpGUk9NDQogIE1ETF9DTlRfRlBBUw0KV0hFUkUNCiAgWUVBUihEQVRBX19fX19EVEMpID0gWUVBUihAREFUQV9GQVRUVVJBKQ0KICBBTkQNCiAgKChNRExfQ05UX0ZQQVMuSURTRVpQX19fVUlEIElTIE5VTEwgQU5EIEBJRF9TRVpJT05BTEUgSVMgTlVMTCkNCiAgIE9SIA0KICAgKE5PVCBNRExfQ05UX0ZQQVMuSURTRVpQX19fVUlEIElTIE5VTEwgQU5EIE1ETF9DTlRfRlBBUy5JRFNFWlBfX19VSUQgPSBASURfU0VaSU9OQUxFKSk=";
				}
			}

			
				/// <summary>
				/// The SQL type is inferred from the assigned Value, so assigning a DateTime sends
				/// a date-time type rather than text.
				/// </summary>
				[PartNumber("MN1396LD")]
				[ParameterBinding("Data Fattura")]
				public SqlParameter INPUT_DATA_FATTURA =
					new SqlParameter("@DATA_FATTURA", System.DBNull.Value)
						{ Direction = System.Data.ParameterDirection.Input };
			
				/// <summary>
				/// Stays DBNull.Value unless assigned; C# null here would make SqlClient report the
				/// parameter as not supplied.
				/// </summary>
				[PartNumber("MN2396LD")]
				[ParameterBinding("Id Sezionale")]
				public SqlParameter INPUT_ID_SEZIONALE =
					new SqlParameter("@ID_SEZIONALE", System.DBNull.Value)
						{ Direction = System.Data.ParameterDirection.Input };
		}
}
