/*
 * Defines a SqlQueryBase query with one input, @DATARIF, and a constant QueryText. The argument
 * reaches the database only as a bound SqlParameter, which starts as database NULL.
 */
using Beltevan.SDK.Core.Platform.Data;
using System;
using System.Data.SqlClient;
using System.ServiceModel;
using System.ServiceModel.Activation;

namespace Beltevan.SDK.Core.Modules.RAG.Queries
{
	/// <summary>
	/// Restituisce la configurazione del libro giornale attiva data una data di riferimento
	/// </summary>
	[ModelNumber( "TELNEREX-PRJ-ERP-RAG-QRY-GETCONFGIORNATTIVA" )]
	[QueryBinding( QueryBinding.QueryTypes.Query, @"Restituisce la configurazione del libro giornale attiva data una data di riferimento" )]
	public class GETCONFGIORNATTIVA : SqlQueryBase
	{

		/// <summary>
		/// No SqlDbType is set, so SqlClient infers it from Value at execution time. For example,
		/// assigning a DateTime gives a date-time parameter, while leaving DBNull.Value sends NULL.
		/// </summary>
		[ParameterBinding( "Data di riferimento (se null usa la data attuale)" )]
		[PartNumber( "QN4396QD" )]
		public SqlParameter INPUT_DATARIF = new SqlParameter( "@DATARIF", System.DBNull.Value ) { Direction = System.Data.ParameterDirection.Input };

		public override string QueryText
		{
			get
			{
				// The literal is fixed, so the reference date can vary only through @DATARIF and
				// never through the text.
				string query = "U0VMRUNUDQogIEVSUF9SQUdfQ0ZHSS4qDQpGUk9NIA0KICBFUlBfUkFHX0NGR0kNCldIRVJFDQogIENPQUxFU0NFKEBEQVRBUklGLCBHRVREQVRFKCkpIEJFVFdFRU4gRVJQX1JBR19DRkdJLkRBVEFJTklaX0RURyBBTkQgRVJQX1JBR19DRkdJLkRBVEFGSU5FX0RURw==";
				return query;
			}
		}

		
	}

}
