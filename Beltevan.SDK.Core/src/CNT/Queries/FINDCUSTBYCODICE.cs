/*
 * Declares a query that SqlQueryBase runs from the constant string returned by QueryText, with one
 * input, @CODICE, held in a public SqlParameter field.
 */
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;



using System;
using System.Data.SqlClient;

namespace Beltevan.SDK.Core.Modules.CNT.Queries {
	[ModelNumber("TELNEREX-PRJ-ERP-CNT-QRY-FINDCUSTBYCODICE")]
	[QueryBinding(QueryBinding.QueryTypes.Query, "Restituisce il l'entità cliente in base al codice alfanumerico")]
	public class FINDCUSTBYCODICE :
		SqlQueryBase
		{
			public override string QueryText {
				get {
					return "U0VMRUNUDQpNRExfQ05UX0NVU1QuKg0KRlJPTQ0KTURMX0NOVF9DVVNUDQpXSEVSRQ0KTURMX0NOVF9DVVNULkNMSUVDT0RJX1RYRyA9IEBDT0RJQ0U=";
				}
			}

			
				[PartNumber("UN6396QD")]
				[ParameterBinding("Codice")]
				public SqlParameter INPUT_CODICE =
					new SqlParameter("@CODICE", System.DBNull.Value)
						{ Direction = System.Data.ParameterDirection.Input };
		}
}
