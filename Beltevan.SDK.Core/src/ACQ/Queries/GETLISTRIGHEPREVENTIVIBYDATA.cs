/*
 * Holds a query that takes one input, @ID_PREVENTIVO. A QueryText override returns a fixed
 * literal, and one public SqlParameter field carries the value. That field starts as DBNull.Value.
 */
#region Usings

using Beltevan.SDK.Core.Platform.Data;
using System;
using System.Data.SqlClient;
using System.Data;

#endregion

namespace Beltevan.SDK.Core.Modules.ACQ.Queries
{
	[ModelNumber("TELNEREX-PRJ-ERP-ACQ-QRY-GETLISTRIGHEPREVENTIVIBYDATA")]
	[QueryBinding(QueryBinding.QueryTypes.Query, "Ordina le Righe in base alla Data di Creazione")]
	public class GETLISTRIGHEPREVENTIVIBYDATA : SqlQueryBase
	{
		
			/// <summary>
			/// The getter has no logic beyond returning this constant, so the command text is
			/// identical across calls.
			/// </summary>
			public override String QueryText 
			{ 
				get
				{
					return "U0VMRUNUICANCiAgTURMX0FDUV9QUlJHLioNCg0KRlJPTSAgICAgICAgIA0KICBNRExfQUNRX1BSUkcNCklOTkVSIEpPSU4NCiAgU1lTX1NFQ19SRUNPIE9OIFNZU19TRUNfUkVDTy5JRF9fX19fX19SR0QgPSBNRExfQUNRX1BSUkcuSURfX19fX19fUkdEDQpXSEVSRQ0KICBNRExfQUNRX1BSUkcuSURQUkVWX19fVUlEID0gQElEX1BSRVZFTlRJVk8NCk9SREVSIEJZDQogIFNZU19TRUNfUkVDTy5SRUdEQVRBX19EVFI=";
				}
			}

			[PartNumber("IN9396ID")]
			[ParameterBinding("Id Preventivo")]
			public SqlParameter INPUT_ID_PREVENTIVO = new SqlParameter(("@ID_PREVENTIVO"), DBNull.Value)
				{ Direction = System.Data.ParameterDirection.Input };


	}
}
