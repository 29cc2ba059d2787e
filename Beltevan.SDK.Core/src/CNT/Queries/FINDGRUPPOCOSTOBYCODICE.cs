/*
 * Declares a query with one input, @CODICE_GRUPPOCOSTO, which SqlQueryBase runs against the
 * constant text from QueryText. The parameter is a public SqlParameter field created for each
 * instance with DBNull.Value and Input direction.
 */
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;



using System;
using System.Data.SqlClient;

namespace Beltevan.SDK.Core.Modules.CNT.Queries {
	[ModelNumber("TELNEREX-PRJ-ERP-CNT-QRY-FINDGRUPPOCOSTOBYCODICE")]
	[QueryBinding(QueryBinding.QueryTypes.Query, "Ricerca di un Gruppo di costo in base al codice")]
	public class FINDGRUPPOCOSTOBYCODICE :
		SqlQueryBase
		{
			public override string QueryText {
				get {
					return "U0VMRUNUDQogIE1ETF9DTlRfQ0dSVS4qDQoNCkZST00NCiAgTURMX0NOVF9DR1JVDQpXSEVSRQ0KICBOT1QgTURMX0NOVF9DR1JVLkNPRElDRV9fX1RYQyBJUyBOVUxMDQogIEFORA0KICBNRExfQ05UX0NHUlUuQ09ESUNFX19fVFhDID0gQENPRElDRV9HUlVQUE9DT1NUTw==";
				}
			}

			
				/// <summary>
				/// Remains DBNull.Value until assigned, so an unset code is passed as NULL;
				/// assigning C# null instead would make SqlClient treat the parameter as not
				/// supplied.
				/// </summary>
				[PartNumber("MN4396LD")]
				[ParameterBinding("Codice Gruppo di costo")]
				public SqlParameter INPUT_CODICE_GRUPPOCOSTO =
					new SqlParameter("@CODICE_GRUPPOCOSTO", System.DBNull.Value)
						{ Direction = System.Data.ParameterDirection.Input };
		}
}
