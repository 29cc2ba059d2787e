/*
 * Defines a SqlQueryBase query whose single input is @IDFPAS, held in INPUT_IDFPAS, and whose
 * QueryText is a constant literal. The field uses a different name from the @IDFATT queries, so a
 * caller handling both kinds must assign the id to the field of the matching class.
 */
using Beltevan.SDK.Core.Platform.Data;
using System;
using System.Data.SqlClient;
using System.ServiceModel;
using System.ServiceModel.Activation;

namespace Beltevan.SDK.Core.Modules.RAG.Queries
{
	/// <summary>
	///  Indica se la fattura passiva è gia stata annotata sul libro giornale
	/// </summary>
	[ModelNumber( "TELNEREX-PRJ-ERP-RAG-QRY-FATTPASSIVAANNOTATA" )]
	[QueryBinding( QueryBinding.QueryTypes.Query, @"Indica se la fattura passiva è gia stata annotata sul libro giornale" )]
	public class FATTPASSIVAANNOTATA : SqlQueryBase
	{

		/// <summary>
		/// The parameter defaults to DBNull.Value. No SqlDbType is given, so SqlClient infers the
		/// type from whatever Value holds when the command runs.
		/// </summary>
		[ParameterBinding( "Id fattura passiva" )]
		[PartNumber( "RN8396QD" )]
		public SqlParameter INPUT_IDFPAS = new SqlParameter( "@IDFPAS", System.DBNull.Value ) { Direction = System.Data.ParameterDirection.Input };

		public override string QueryText
		{
			get
			{
				// Returns the same literal on every call, independent of the parameter's current
				// value.
				string query = "U0VMRUNUDQpDT05WRVJUKEJJVCwgQ0FTRSBXSEVOIENPVU5UKDEpID4gMCBUSEVOIDEgRUxTRSAwIEVORCkgQVMgQU5OT1RBVEENCkZST00NCkVSUF9SQUdfU0NHSQ0KV0hFUkUNCkVSUF9SQUdfU0NHSS5JREZQQVNfX19VSUQgPSBASURGUEFTDQpBTkQNCkVSUF9SQUdfU0NHSS5JRE1PVk1fX19VSUQgSVMgTlVMTA==";
				return query;
			}
		}

		
	}

}
