/*
 * Holds a query that takes three inputs, @ID_RDA, @ID_FORNITORE and @ID_CONTRATTO. The QueryText
 * override returns a fixed literal, and three public SqlParameter fields carry the values. Each
 * field starts at DBNull.Value, so any input left unassigned reaches the server as SQL NULL.
 */
#region Usings

using Beltevan.SDK.Core.Platform.Data;
using System;
using System.Data.SqlClient;
using System.Data;

#endregion

namespace Beltevan.SDK.Core.Modules.ACQ.Queries
{
	[ModelNumber("TELNEREX-PRJ-ERP-ACQ-QRY-GETLISTPREVAPPRFORNITORE")]
	[QueryBinding(QueryBinding.QueryTypes.Query, "Chiede una Lista di tutti i diversi Preventivi approvati per il Fornitore")]
	public class GETLISTPREVAPPRFORNITORE : SqlQueryBase
	{
		
			/// <summary>
			/// This constant literal is returned as is, and the three input values never become
			/// part of the text.
			/// </summary>
			public override String QueryText 
			{ 
				get
				{
					return "U0VMRUNUIERJU1RJTkNUDQogIE1ETF9BQ1FfUFJFVi4qDQoNCkZST00NCiAgTURMX0FDUV9QUkVWDQpJTk5FUiBKT0lOIA0KICBNRExfQUNRX1BSUkcgT04gTURMX0FDUV9QUlJHLklEUFJFVl9fX1VJRCA9IE1ETF9BQ1FfUFJFVi5JRF9fX19fX19SR0QNCklOTkVSIEpPSU4gDQogIFNZU19TRUNfUkVDTyBSRUNPX1BSRVYgT04gUkVDT19QUkVWLklEX19fX19fX1JHRCA9IE1ETF9BQ1FfUFJFVi5JRF9fX19fX19SR0QNCklOTkVSIEpPSU4gDQogIFNZU19XS0ZfU1RUTyBTVFRPX1BSRVYgT04gU1RUT19QUkVWLklEX19fX19fX1JHRCA9IFJFQ09fUFJFVi5JRFNUVE9VTF9VSUQNCkxFRlQgT1VURVIgSk9JTiANCiAgTURMX0FDUV9PUlJHIE9OIE1ETF9BQ1FfT1JSRy5JRFBSUkdfX19VSUQgPSBNRExfQUNRX1BSUkcuSURfX19fX19fUkdEDQpXSEVSRQ0KICBNRExfQUNRX1BSRVYuSURSREFDX19fVUlEID0gQElEX1JEQQ0KICBBTkQNCiAgTURMX0FDUV9QUkVWLklERk9STl9fX1VJRCA9IEBJRF9GT1JOSVRPUkUNCiAgQU5EDQogIE1ETF9BQ1FfUFJFVi5JRENOVFJfX19VSUQgPSBASURfQ09OVFJBVFRPIA0KICBBTkQNCiAgU1RUT19QUkVWLkNPRElDRV9fX1RYQyA9ICdBUFBSVicNCiAgQU5EDQogIE1ETF9BQ1FfT1JSRy5JRF9fX19fX19SR0QgSVMgTlVMTA==";
				}
			}

			/// <summary>
			/// This is a per-instance field, so two query objects never share this SqlParameter,
			/// and concurrent use with different ids needs separate instances.
			/// </summary>
			[PartNumber("IN2396ID")]
			[ParameterBinding("Id RDA")]
			public SqlParameter INPUT_ID_RDA = new SqlParameter(("@ID_RDA"), DBNull.Value)
				{ Direction = System.Data.ParameterDirection.Input };

			[PartNumber("IN3396ID")]
			[ParameterBinding("Id Fornitore")]
			public SqlParameter INPUT_ID_FORNITORE = new SqlParameter(("@ID_FORNITORE"), DBNull.Value)
				{ Direction = System.Data.ParameterDirection.Input };

			/// <summary>
			/// The type is inferred from Value at execution, since only the name and the initial
			/// DBNull.Value are given here.
			/// </summary>
			[PartNumber("IN4396ID")]
			[ParameterBinding("Id Contratto")]
			public SqlParameter INPUT_ID_CONTRATTO = new SqlParameter(("@ID_CONTRATTO"), DBNull.Value)
				{ Direction = System.Data.ParameterDirection.Input };


	}
}
