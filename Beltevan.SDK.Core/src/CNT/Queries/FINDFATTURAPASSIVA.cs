/*
 * Declares the query with the most inputs here: five SqlParameter fields, @IDFORNITORE, @NUMERO,
 * @ANNO, @TIPO and @ID. SqlQueryBase runs the constant text from QueryText. Every field is created
 * per instance with DBNull.Value and Input direction, so each value the caller leaves unset is
 * passed as NULL.
 */
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;



using System;
using System.Data.SqlClient;

namespace Beltevan.SDK.Core.Modules.CNT.Queries {
	[ModelNumber("TELNEREX-PRJ-ERP-CNT-QRY-FINDFATTURAPASSIVA")]
	[QueryBinding(QueryBinding.QueryTypes.Query, "Verifica l'esistenza di una determinata fattura passiva in base a parametri specifici in entrata")]
	public class FINDFATTURAPASSIVA :
		SqlQueryBase
		{
			public override string QueryText {
				get {
					// The text is constant, so the five placeholders it expects must match the
					// parameter names declared below exactly.
					return "U0VMRUNUDQogIENPVU5UICgxKQ0KRlJPTQ0KICBNRExfQ05UX0ZQQVMNCldIRVJFDQogIE1ETF9DTlRfRlBBUy5GT1JOSURfX19VSUQgPSBASURGT1JOSVRPUkUNCiAgQU5EDQogIE1ETF9DTlRfRlBBUy5OVU1FUk9fX19UWEcgPSBATlVNRVJPDQogIEFORA0KICBZRUFSKE1ETF9DTlRfRlBBUy5EQVRBX19fX19EVEMpID0gQEFOTk8NCiAgQU5EDQogIE1ETF9DTlRfRlBBUy5USVBPRE9DTV9UWEMgPSBAVElQTw0KICBBTkQNCiAgTURMX0NOVF9GUEFTLklEX19fX19fX1JHRCA8PiBASUQ=";
				}
			}

			
				/// <summary>
				/// SqlDbType is inferred from the assigned Value, so the CLR type the caller puts
				/// here decides the SQL type sent.
				/// </summary>
				[PartNumber("LN5396LD")]
				[ParameterBinding("Id Fornitore")]
				public SqlParameter INPUT_IDFORNITORE =
					new SqlParameter("@IDFORNITORE", System.DBNull.Value)
						{ Direction = System.Data.ParameterDirection.Input };
			
				/// <summary>
				/// Assigning a string sends NVarChar while assigning an int sends Int, so the CLR
				/// type the caller uses here decides what the query compares against.
				/// </summary>
				[PartNumber("LN6396LD")]
				[ParameterBinding("Numero")]
				public SqlParameter INPUT_NUMERO =
					new SqlParameter("@NUMERO", System.DBNull.Value)
						{ Direction = System.Data.ParameterDirection.Input };
			
				/// <summary>
				/// Holds a year value separate from any date; for example the caller assigns 2023
				/// as an int, not a DateTime.
				/// </summary>
				[PartNumber("LN7396LD")]
				[ParameterBinding("Anno")]
				public SqlParameter INPUT_ANNO =
					new SqlParameter("@ANNO", System.DBNull.Value)
						{ Direction = System.Data.ParameterDirection.Input };
			
				/// <summary>
				/// Starts as DBNull.Value like the others; set Value before running or NULL is
				/// sent.
				/// </summary>
				[PartNumber("LN8396LD")]
				[ParameterBinding("Tipo documento")]
				public SqlParameter INPUT_TIPO =
					new SqlParameter("@TIPO", System.DBNull.Value)
						{ Direction = System.Data.ParameterDirection.Input };
			
				/// <summary>
				/// Left as DBNull.Value when the caller has no value to give, so the query still
				/// receives the parameter as NULL.
				/// </summary>
				[PartNumber("LN9396LD")]
				[ParameterBinding("eventuale Id Fattura")]
				public SqlParameter INPUT_ID =
					new SqlParameter("@ID", System.DBNull.Value)
						{ Direction = System.Data.ParameterDirection.Input };
		}
}
