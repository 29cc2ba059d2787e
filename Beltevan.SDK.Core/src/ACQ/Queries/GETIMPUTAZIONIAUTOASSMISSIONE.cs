/*
 * Holds one parameterized SQL query for the ACQ module. It overrides QueryText from SqlQueryBase
 * and declares two public input SqlParameter fields, @ID_MISSIONE and @TOTALE_NOTASPESE. Both
 * fields start as DBNull.Value, so their Value must be assigned before the query runs, or SQL NULL
 * is sent for them.
 */
#region Usings

using Beltevan.SDK.Core.Platform.Data;
using System;
using System.Data.SqlClient;
using System.Data;

#endregion

namespace Beltevan.SDK.Core.Modules.ACQ.Queries
{
	[ModelNumber("TELNEREX-PRJ-ERP-ACQ-QRY-GETIMPUTAZIONIAUTOASSMISSIONE")]
	[QueryBinding(QueryBinding.QueryTypes.Query, "Seleziona le imputazioni automatiche associate ad una Missione")]
	public class GETIMPUTAZIONIAUTOASSMISSIONE : SqlQueryBase
	{
		
			/// <summary>
			/// The getter returns the same string literal on every call. No parameter value is ever
			/// concatenated into the text, so inputs reach the server only through the SqlParameter
			/// fields below.
			/// </summary>
			public override String QueryText 
			{ 
				get
				{
					return "U0VMRUNUDQogIENBU0UNCiAgICBXSEVOIE1ETF9BQ1FfUkRDQy5JTVBPUlRPX19JTVAgPSAwICBBTkQgTURMX0FDUV9SRENDLkZSQVpERU5fX0lORyA+IDAgVEhFTiBAVE9UQUxFX05PVEFTUEVTRSAvIE1ETF9BQ1FfUkRDQy5GUkFaREVOX19JTkcgKiBNRExfQUNRX1JEQ0MuRlJBWk5VTV9fSU5HIC8gMTAwICogTURMX0FDUV9SRENDLlFVT1RBX19fX0FMSQ0KICAgIFdIRU4gTURMX0FDUV9SRENDLklNUE9SVE9fX0lNUCA9IDAgIEFORCBNRExfQUNRX1JEQ0MuRlJBWkRFTl9fSU5HID0gMCBUSEVOIEBUT1RBTEVfTk9UQVNQRVNFIC8gMTAwICogTURMX0FDUV9SRENDLlFVT1RBX19fX0FMSQ0KICAgIFdIRU4gTURMX0FDUV9SRENDLklNUE9SVE9fX0lNUCA8PiAwIEFORCBNRExfQUNRX01JU1MuQlVER1NUSU1fSU1QID4gMCBUSEVOIE1ETF9BQ1FfUkRDQy5JTVBPUlRPX19JTVAgLyBNRExfQUNRX01JU1MuQlVER1NUSU1fSU1QICogQFRPVEFMRV9OT1RBU1BFU0UNCiAgICBXSEVOIE1ETF9BQ1FfUkRDQy5JTVBPUlRPX19JTVAgPD4gMCBBTkQgTURMX0FDUV9NSVNTLkJVREdTVElNX0lNUCA9IDAgVEhFTiBNRExfQUNRX1JEQ0MuSU1QT1JUT19fSU1QDQogICAgRUxTRSAwDQogIEVORCBBUyBJTVBPUlRPLA0KICBNRExfQUNRX1JEQ0MuSURDTkNPX19fVUlELA0KICBNRExfQUNRX1JEQ0MuSURDVk9DX19fVUlELA0KICBNRExfQUNRX1JEQ0MuSURFUEVSX19fVUlEDQpGUk9NDQogIE1ETF9BQ1FfTUlTUw0KSU5ORVIgSk9JTg0KICBNRExfQUNRX1JEQ0MgT04gTURMX0FDUV9SRENDLklEUkVDT19fX1VJRCA9IE1ETF9BQ1FfTUlTUy5JRF9fX19fX19SR0QNCldIRVJFDQogIE1ETF9BQ1FfTUlTUy5JRF9fX19fX19SR0QgPSBASURfTUlTU0lPTkU=";
				}
			}

			/// <summary>
			/// This is an instance field, so each query object gets its own SqlParameter, and
			/// setting Value on one instance leaves other instances untouched. No SqlDbType is set,
			/// so the type is inferred from whatever Value holds when the command runs.
			/// </summary>
			[PartNumber("HN2396ID")]
			[ParameterBinding("Id Missione")]
			public SqlParameter INPUT_ID_MISSIONE = new SqlParameter(("@ID_MISSIONE"), DBNull.Value)
				{ Direction = System.Data.ParameterDirection.Input };

			[PartNumber("HN3396ID")]
			[ParameterBinding("Importo totale della Nota Spese")]
			public SqlParameter INPUT_TOTALE_NOTASPESE = new SqlParameter(("@TOTALE_NOTASPESE"), DBNull.Value)
				{ Direction = System.Data.ParameterDirection.Input };


	}
}
