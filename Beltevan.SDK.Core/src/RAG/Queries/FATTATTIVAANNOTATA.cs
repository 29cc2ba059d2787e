/*
 * Defines a query object built on SqlQueryBase. It holds one input parameter, @IDFATT, and a
 * QueryText whose getter returns one constant literal. Nothing in the class writes the parameter's
 * value into that text, so the argument can reach the database only through the INPUT_IDFATT
 * field. A caller sets that field's Value before the query runs.
 */
using Beltevan.SDK.Core.Platform.Data;
using System;
using System.Data.SqlClient;
using System.ServiceModel;
using System.ServiceModel.Activation;

namespace Beltevan.SDK.Core.Modules.RAG.Queries
{
	/// <summary>
	/// Indica se la fattura attiva risulta annotata nel libro giornale
	/// </summary>
	[ModelNumber( "TELNEREX-PRJ-ERP-RAG-QRY-FATTATTIVAANNOTATA" )]
	[QueryBinding( QueryBinding.QueryTypes.Query, @"Indica se la fattura attiva risulta annotata nel libro giornale" )]
	public class FATTATTIVAANNOTATA : SqlQueryBase
	{

		/// <summary>
		/// The field starts as DBNull.Value. If it is sent through SqlClient without being set, the
		/// argument is SQL NULL rather than a missing parameter.
		/// </summary>
		[ParameterBinding( "Id Fattura" )]
		[PartNumber( "RN0396QD" )]
		public SqlParameter INPUT_IDFATT = new SqlParameter( "@IDFATT", System.DBNull.Value ) { Direction = System.Data.ParameterDirection.Input };

		public override string QueryText
		{
			get
			{
				// The literal does not depend on any field, and every get returns the same
				// interned string instance.
				string query = "U0VMRUNUDQpDT05WRVJUKEJJVCwgQ0FTRSBXSEVOIENPVU5UKDEpID4gMCBUSEVOIDEgRUxTRSAwIEVORCkgQVMgQU5OT1RBVEENCkZST00NCkVSUF9SQUdfU0NHSQ0KV0hFUkUNCkVSUF9SQUdfU0NHSS5JREZBVFRfX19VSUQgPSBASURGQVRUDQpBTkQNCkVSUF9SQUdfU0NHSS5JRE1PVk1fX19VSUQgSVMgTlVMTA==";
				return query;
			}
		}

		
	}

}
