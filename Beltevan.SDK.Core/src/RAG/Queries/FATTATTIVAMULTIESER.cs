/*
 * Defines a SqlQueryBase query with a single input parameter, @IDFATT, exposed as a public field,
 * and a QueryText override that returns a fixed literal. Because the text never changes, one
 * instance can be reused across calls by reassigning INPUT_IDFATT.Value. The parameter itself
 * still belongs to this one object.
 */
using Beltevan.SDK.Core.Platform.Data;
using System;
using System.Data.SqlClient;
using System.ServiceModel;
using System.ServiceModel.Activation;

namespace Beltevan.SDK.Core.Modules.RAG.Queries
{
	/// <summary>
	/// Indica se la fattura contiene righe di competenza esercizi differenti da quello di emissione
	/// </summary>
	[ModelNumber( "TELNEREX-PRJ-ERP-RAG-QRY-FATTATTIVAMULTIESER" )]
	[QueryBinding( QueryBinding.QueryTypes.Query, @"Indica se la fattura contiene righe di competenza esercizi differenti da quello di emissione" )]
	public class FATTATTIVAMULTIESER : SqlQueryBase
	{

		/// <summary>
		/// This is a public instance field, so each query object owns its own SqlParameter.
		/// SqlClient refuses to add a parameter that already sits in another command's parameter
		/// collection, so one instance cannot feed two commands at the same time.
		/// </summary>
		[ParameterBinding( "Id fattura" )]
		[PartNumber( "RN4396QD" )]
		public SqlParameter INPUT_IDFATT = new SqlParameter( "@IDFATT", System.DBNull.Value ) { Direction = System.Data.ParameterDirection.Input };

		public override string QueryText
		{
			get
			{
				// SqlClient matches named parameters by name. Renaming "@IDFATT" on the field
				// means the text returned here has to use the same new name.
				string query = "U0VMRUNUDQpDT05WRVJUKEJJVCwgQ0FTRSBXSEVOIENPVU5UKDEpID4gMCBUSEVOIDEgRUxTRSAwIEVORCkNCkZST00NCk1ETF9DTlRfRkFUVA0KSU5ORVIgSk9JTg0KTURMX0dFU19FU0VSIE9OIE1ETF9DTlRfRkFUVC5EQVRBX19fX19EVEMgQkVUV0VFTiBNRExfR0VTX0VTRVIuREFUQUlOSVpfRFRDIEFORCBNRExfR0VTX0VTRVIuREFUQUZJTkVfRFRDDQpJTk5FUiBKT0lODQpNRExfQ05UX0ZBUkcgT04gTURMX0NOVF9GQVRULklEX19fX19fX1JHRCA9IE1ETF9DTlRfRkFSRy5GQVRUSVZJRF9VSUQNCldIRVJFDQpNRExfQ05UX0ZBVFQuSURfX19fX19fUkdEID0gQElERkFUVA0KQU5EDQooDQogIE5PVCBNRExfQ05UX0ZBUkcuREFUQUlOUkZfRFRDIEJFVFdFRU4gTURMX0dFU19FU0VSLkRBVEFJTklaX0RUQyBBTkQgTURMX0dFU19FU0VSLkRBVEFGSU5FX0RUQw0KICBPUg0KICBOT1QgTURMX0NOVF9GQVJHLkRBVEFGTlJGX0RUQyBCRVRXRUVOIE1ETF9HRVNfRVNFUi5EQVRBSU5JWl9EVEMgQU5EIE1ETF9HRVNfRVNFUi5EQVRBRklORV9EVEMNCik=";
				return query;
			}
		}

		
	}

}
