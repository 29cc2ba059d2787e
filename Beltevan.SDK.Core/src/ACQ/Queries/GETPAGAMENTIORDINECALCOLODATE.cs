/*
 * Holds a query that takes two inputs, @ID_ORDINE and @MOD_FATTURAZIONE. The QueryText override
 * returns a constant literal, and two public SqlParameter fields carry the values. Both fields
 * start as DBNull.Value, so each must be assigned before use, or it binds SQL NULL.
 */
#region Usings

using Beltevan.SDK.Core.Platform.Data;
using System;
using System.Data.SqlClient;
using System.Data;

#endregion

namespace Beltevan.SDK.Core.Modules.ACQ.Queries
{
	[ModelNumber("TELNEREX-PRJ-ERP-ACQ-QRY-GETPAGAMENTIORDINECALCOLODATE")]
	[QueryBinding(QueryBinding.QueryTypes.Query, "Seleziona pagamenti di un Ordine ordinati per mensilità")]
	public class GETPAGAMENTIORDINECALCOLODATE : SqlQueryBase
	{
		
			/// <summary>
			/// The literal is returned as is on each call, and neither input value is inserted into
			/// it.
			/// </summary>
			public override String QueryText 
			{ 
				get
				{
					return "U0VMRUNUDQogIFJPV19OVU1CRVIoKSBPVkVSIChPcmRlciBieSBNRExfQUNRX09QQUcuUEVSTUVTSV9fSU5HKSBBUyBST1dOVU1CRVIsDQogIE1ETF9BQ1FfT1BBRy5JRF9fX19fX19SR0QgICAgICAgICAgICAgICAgICAgICAgICAgICAgICBBUyBJRF9QQUdBTUVOVE8sDQogIE1ETF9BQ1FfT1BBRy5QRVJNRVNJX19JTkcgICAgICAgICAgICAgICAgICAgICAgICAgICAgICBBUyBQRVJJT0RPX01FU0kNCg0KRlJPTQ0KICBNRExfQUNRX09QQUcNCldIRVJFDQogIE1ETF9BQ1FfT1BBRy5JRE9SRE5fX19VSUQgPSBASURfT1JESU5FDQogIEFORA0KICBNRExfQUNRX09QQUcuTU9ERkFUVF9fVFhDID0gQE1PRF9GQVRUVVJBWklPTkUNCk9SREVSIEJZDQogIE1ETF9BQ1FfT1BBRy5QRVJNRVNJX19JTkc=";
				}
			}

			/// <summary>
			/// This is a per-instance, input-only parameter whose type is inferred from the value
			/// later stored in Value.
			/// </summary>
			[PartNumber("JN6396ID")]
			[ParameterBinding("Id Ordine")]
			public SqlParameter INPUT_ID_ORDINE = new SqlParameter(("@ID_ORDINE"), DBNull.Value)
				{ Direction = System.Data.ParameterDirection.Input };

			[PartNumber("JN7396ID")]
			[ParameterBinding("Modalità di fatturazione")]
			public SqlParameter INPUT_MOD_FATTURAZIONE = new SqlParameter(("@MOD_FATTURAZIONE"), DBNull.Value)
				{ Direction = System.Data.ParameterDirection.Input };


	}
}
