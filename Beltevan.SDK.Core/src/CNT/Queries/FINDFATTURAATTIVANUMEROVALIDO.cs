/*
 * Declares a query with two inputs, @DATA_FATTURA and @ID_SEZIONALE, held in public SqlParameter
 * fields for SqlQueryBase to run with the constant text from QueryText. The field initializers run
 * per instance, so each query object has its own parameter objects and values set on one instance
 * never reach another.
 */
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;



using System;
using System.Data.SqlClient;

namespace Beltevan.SDK.Core.Modules.CNT.Queries {
	[ModelNumber("TELNEREX-PRJ-ERP-CNT-QRY-FINDFATTURAATTIVANUMEROVALIDO")]
	[QueryBinding(QueryBinding.QueryTypes.Query, "Ricerca di un numero valido da assegnare per una nuova fattura")]
	public class FINDFATTURAATTIVANUMEROVALIDO :
		SqlQueryBase
		{
			public override string QueryText {
				get {
					// The text is a fixed constant with no string building, so input values can
					// reach the database only through the parameter fields below.
					return "U0VMRUNUDQogIENPQUxFU0NFKE1BWChOVU1FUk9fX19JTkcpLCAwKSArIDEgQVMgTlVNRVJPX1ZBTElETw0KDQpGUk9NDQogIE1ETF9DTlRfRkFUVA0KV0hFUkUNCiAgWUVBUihEQVRBX19fX19EVEMpID0gWUVBUihAREFUQV9GQVRUVVJBKQ0KICBBTkQNCiAgKChNRExfQ05UX0ZBVFQuSURTRVpOX19fVUlEIElTIE5VTEwgQU5EIEBJRF9TRVpJT05BTEUgSVMgTlVMTCkNCiAgIE9SIA0KICAgKE5PVCBNRExfQ05UX0ZBVFQuSURTRVpOX19fVUlEIElTIE5VTEwgQU5EIE1ETF9DTlRfRkFUVC5JRFNFWk5fX19VSUQgPSBASURfU0VaSU9OQUxFKSk=";
				}
			}

			
				[PartNumber("KN3396LD")]
				[ParameterBinding("Data fattura")]
				public SqlParameter INPUT_DATA_FATTURA =
					new SqlParameter("@DATA_FATTURA", System.DBNull.Value)
						{ Direction = System.Data.ParameterDirection.Input };
			
				/// <summary>
				/// Keeps DBNull.Value until a caller sets Value, so an unset section id is passed
				/// as a database NULL rather than left out.
				/// </summary>
				[PartNumber("KN4396LD")]
				[ParameterBinding("Id Sezionale")]
				public SqlParameter INPUT_ID_SEZIONALE =
					new SqlParameter("@ID_SEZIONALE", System.DBNull.Value)
						{ Direction = System.Data.ParameterDirection.Input };
		}
}
