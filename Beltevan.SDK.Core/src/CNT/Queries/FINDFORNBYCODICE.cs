/*
 * Declares a query that SqlQueryBase runs from the constant string returned by QueryText, with one
 * input, @CODICE, held in a public SqlParameter field.
 */
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;



using System;
using System.Data.SqlClient;

namespace Beltevan.SDK.Core.Modules.CNT.Queries {
	[ModelNumber("TELNEREX-PRJ-ERP-CNT-QRY-FINDFORNBYCODICE")]
	[QueryBinding(QueryBinding.QueryTypes.Query, "Restituisce l'entità fornitore in base al codice alfanumerico")]
	public class FINDFORNBYCODICE :
		SqlQueryBase
		{
			public override string QueryText {
				get {
					return "U0VMRUNUDQpNRExfQ05UX0ZPUk4uKg0KRlJPTQ0KTURMX0NOVF9GT1JODQpXSEVSRQ0KTURMX0NOVF9GT1JOLkZPUk5DT0RJX1RYRyA9IEBDT0RJQ0U=";
				}
			}

			
				[PartNumber("UN8396QD")]
				[ParameterBinding("Codice")]
				public SqlParameter INPUT_CODICE =
					new SqlParameter("@CODICE", System.DBNull.Value)
						{ Direction = System.Data.ParameterDirection.Input };
		}
}
