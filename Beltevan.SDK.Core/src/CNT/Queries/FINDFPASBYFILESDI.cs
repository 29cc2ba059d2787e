/*
 * Declares a query with a single input, @FILEFATTURANOME, which SqlQueryBase runs against the
 * constant text from QueryText. The parameter is a public field created per instance with
 * DBNull.Value, so callers fill it with a name before running the query.
 */
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;



using System;
using System.Data.SqlClient;

namespace Beltevan.SDK.Core.Modules.CNT.Queries {
	[ModelNumber("TELNEREX-PRJ-ERP-CNT-QRY-FINDFPASBYFILESDI")]
	[QueryBinding(QueryBinding.QueryTypes.Query, "Trova e restituisce la fattura passiva abbinata al file SDI specificato")]
	public class FINDFPASBYFILESDI :
		SqlQueryBase
		{
			public override string QueryText {
				get {
					// A fixed constant with no string building, so the file name reaches the
					// database only through the parameter below.
					return "U0VMRUNUDQpNRExfQ05UX0ZQQVMuKg0KRlJPTQ0KTURMX0NOVF9GUEFTDQpMRUZUIE9VVEVSIEpPSU4NClNZU19ETVNfRlBUUiBTWVNfRE1TX0ZQVFJfWE1MIE9OIE1ETF9DTlRfRlBBUy5JRFBBWE1MX19VSUQgPSBTWVNfRE1TX0ZQVFJfWE1MLklEX19fX19fX1JHRA0KTEVGVCBPVVRFUiBKT0lODQpTWVNfRE1TX0ZQVFIgU1lTX0RNU19GUFRSX1A3TSBPTiBNRExfQ05UX0ZQQVMuSURQQVA3TV9fVUlEID0gU1lTX0RNU19GUFRSX1A3TS5JRF9fX19fX19SR0QNCkxFRlQgT1VURVIgSk9JTg0KU1lTX0RNU19GSUxFIFNZU19ETVNfRklMRV9YTUwgT04gU1lTX0RNU19GUFRSX1hNTC5JREZJTEVfX19VSUQgPSBTWVNfRE1TX0ZJTEVfWE1MLklEX19fX19fX1JHRA0KTEVGVCBPVVRFUiBKT0lODQpTWVNfRE1TX0ZJTEUgU1lTX0RNU19GSUxFX1A3TSBPTiBTWVNfRE1TX0ZQVFJfUDdNLklERklMRV9fX1VJRCA9IFNZU19ETVNfRklMRV9QN00uSURfX19fX19fUkdEDQpXSEVSRQ0KU1lTX0RNU19GSUxFX1hNTC5OT01FX19fX19UWEcgPSBARklMRUZBVFRVUkFOT01FDQpPUg0KU1lTX0RNU19GSUxFX1A3TS5OT01FX19fX19UWEcgPSBARklMRUZBVFRVUkFOT01F";
				}
			}

			
				/// <summary>
				/// A string Value is sent as NVarChar by inference, since no SqlDbType is set; left
				/// unassigned, NULL is passed instead.
				/// </summary>
				[PartNumber("FN8396RD")]
				[ParameterBinding("Nome del file fattura")]
				public SqlParameter INPUT_FILEFATTURANOME =
					new SqlParameter("@FILEFATTURANOME", System.DBNull.Value)
						{ Direction = System.Data.ParameterDirection.Input };
		}
}
