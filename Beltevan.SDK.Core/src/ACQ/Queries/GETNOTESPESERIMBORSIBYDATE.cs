/*
 * Holds a query that takes two inputs, @DATAINIZIO and @DATAFINE. The QueryText override returns a
 * constant literal, and two public SqlParameter fields carry the values. Both fields start as
 * DBNull.Value, so both must be set for the dates to reach the server as real values.
 */
#region Usings

using Beltevan.SDK.Core.Platform.Data;
using System;
using System.Data.SqlClient;
using System.Data;

#endregion

namespace Beltevan.SDK.Core.Modules.ACQ.Queries
{
	[ModelNumber("TELNEREX-PRJ-ERP-ACQ-QRY-GETNOTESPESERIMBORSIBYDATE")]
	[QueryBinding(QueryBinding.QueryTypes.Query, "Seleziona Note di Spesa approvate all'interno di due date")]
	public class GETNOTESPESERIMBORSIBYDATE : SqlQueryBase
	{
		
			/// <summary>
			/// The constant text is returned unchanged, and the two dates are bound separately
			/// rather than formatted into it.
			/// </summary>
			public override String QueryText 
			{ 
				get
				{
					return "U0VMRUNUICANCiAgTURMX0FDUV9OVFNQLioNCg0KRlJPTSAgICAgICAgIA0KICBNRExfQUNRX05UU1ANCiAgSU5ORVIgSk9JTg0KICBTWVNfU0VDX1JFQ08gT04gTURMX0FDUV9OVFNQLklEX19fX19fX1JHRCA9IFNZU19TRUNfUkVDTy5JRF9fX19fX19SR0QNCldIRVJFDQogIFNZU19TRUNfUkVDTy5TVE5BVElWT19UWEMgPSAnQVBQUlYnDQogIEFORA0KICBNRExfQUNRX05UU1AuRFRBUFBST1ZfRFRDIEJFVFdFRU4gQERBVEFJTklaSU8gQU5EIEBEQVRBRklORQ0KICBBTkQNCiAgTURMX0FDUV9OVFNQLklEX19fX19fX1JHRCBOT1QgSU4gKA0KCSAgU0VMRUNUDQoJCU1ETF9BQ1FfTlRTUC5JRF9fX19fX19SR0QNCgkgIEZST00NCgkJTURMX0FDUV9OVFNQDQoJICBJTk5FUiBKT0lODQoJCU1ETF9BQ1FfUklNQiBPTiBNRExfQUNRX1JJTUIuSUROVFNQX19fVUlEID0gTURMX0FDUV9OVFNQLklEX19fX19fX1JHRA0KCSk=";
				}
			}

			/// <summary>
			/// Since the type is inferred from Value, assigning a DateTime here makes it bind as a
			/// date-time. It stays SQL NULL until assigned.
			/// </summary>
			[PartNumber("JN1396ID")]
			[ParameterBinding("Data di inizio")]
			public SqlParameter INPUT_DATAINIZIO = new SqlParameter(("@DATAINIZIO"), DBNull.Value)
				{ Direction = System.Data.ParameterDirection.Input };

			[PartNumber("JN2396ID")]
			[ParameterBinding("Data di fine")]
			public SqlParameter INPUT_DATAFINE = new SqlParameter(("@DATAFINE"), DBNull.Value)
				{ Direction = System.Data.ParameterDirection.Input };


	}
}
