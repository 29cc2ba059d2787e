/*
 * Query model that gives SqlQueryBase a fixed encoded SQL text through QueryText and exposes one
 * input parameter, @IDFILE, which the caller sets before the query runs.
 */
using Beltevan.SDK.Core.Platform.Data;
using System;
using System.Data.SqlClient;


namespace Beltevan.SDK.Core.Modules.DMS.Queries
{
	[ModelNumber("TELNEREX-PRJ-ERP-DMS-QRY-GETNUMEROPUNTATORISTESSOFILE"), // WEKA VERSION: 1.10.0.0
	 QueryBinding(QueryBinding.QueryTypes.Query,"Numero dei puntatori ad un file")]
	public class GETNUMEROPUNTATORISTESSOFILE : SqlQueryBase
	{
		public override string QueryText
		{
			get
			{
                return "U0VMRUNUIENPVU5UKDEpDQpGUk9NDQpTWVNfRE1TX0ZQVFINCldIRVJFDQpJREZJTEVfX19VSUQgPSBASURGSUxF";
			}
		}
		
		/// <summary>
		/// Each instance gets its own SqlParameter set to DBNull.Value, so if Value is never
		/// assigned a database null is sent.
		/// </summary>
		[ParameterBinding("Id File"), // WEKA VERSION: 1.7.0.0
		PartNumber("KN5396ND")]
		public System.Data.SqlClient.SqlParameter INPUT_IDFILE = new System.Data.SqlClient.SqlParameter("@IDFILE", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };
		
	}
}
