/*
 * Holds a query that takes two inputs, @TIPO and @IDCNTR. The QueryText override returns a fixed
 * literal, and the two public SqlParameter fields carry the values. Both fields start as
 * DBNull.Value until a caller assigns them.
 */
#region Usings

using Beltevan.SDK.Core.Platform.Data;
using System;
using System.Data.SqlClient;
using System.Data;

#endregion

namespace Beltevan.SDK.Core.Modules.ACQ.Queries
{
	[ModelNumber("TELNEREX-PRJ-ERP-ACQ-QRY-GETLASTALLEGATOCONTRNUMBER")]
	[QueryBinding(QueryBinding.QueryTypes.Query, "Restituisce il numero da assegnare ad un allegato di un contratto a parità di tipo")]
	public class GETLASTALLEGATOCONTRNUMBER : SqlQueryBase
	{
		
			/// <summary>
			/// The text is a constant literal and is independent of the parameter values, which are
			/// bound separately.
			/// </summary>
			public override String QueryText 
			{ 
				get
				{
					return "U0VMRUNUDQogIENPQUxFU0NFKE1BWChOVU1FUk9fX19JTkcpLCAwKSArIDENCkZST00NCiAgTURMX0FDUV9BTENODQpXSEVSRQ0KICBNRExfQUNRX0FMQ04uVElQT19fX19fVFhDID0gQFRJUE8NCiAgQU5EDQogIE1ETF9BQ1FfQUxDTi5JRENOVFJfX19VSUQgPSBASURDTlRS";
				}
			}

			[PartNumber("BN3396PD")]
			[ParameterBinding("Tipo di allegato")]
			public SqlParameter INPUT_TIPO = new SqlParameter(("@TIPO"), DBNull.Value)
				{ Direction = System.Data.ParameterDirection.Input };

			[PartNumber("BN4396PD")]
			[ParameterBinding("Id Contratto")]
			public SqlParameter INPUT_IDCNTR = new SqlParameter(("@IDCNTR"), DBNull.Value)
				{ Direction = System.Data.ParameterDirection.Input };


	}
}
