/*
 * Defines a SqlQueryBase query with one input, @CODICECONTO, held in a public SqlParameter field,
 * and a fixed QueryText literal.
 */
using Beltevan.SDK.Core.Platform.Data;
using System;
using System.Data.SqlClient;
using System.ServiceModel;
using System.ServiceModel.Activation;

namespace Beltevan.SDK.Core.Modules.RAG.Queries
{
	/// <summary>
	/// Restituisce un conto dato il codice
	/// </summary>
	[ModelNumber( "TELNEREX-PRJ-ERP-RAG-QRY-GETCONTOBYCODICE" )]
	[QueryBinding( QueryBinding.QueryTypes.Query, @"Restituisce un conto dato il codice" )]
	public class GETCONTOBYCODICE : SqlQueryBase
	{

		/// <summary>
		/// No SqlDbType or Size is given. If a string is assigned to Value, SqlClient infers an
		/// nvarchar parameter and sizes it from that string's length.
		/// </summary>
		[ParameterBinding( "Codice del conto" )]
		[PartNumber( "QN6396QD" )]
		public SqlParameter INPUT_CODICECONTO = new SqlParameter( "@CODICECONTO", System.DBNull.Value ) { Direction = System.Data.ParameterDirection.Input };

		public override string QueryText
		{
			get
			{
				// Every get returns the same literal, and the code value is never concatenated
				// into it.
				string query = "U0VMRUNUDQogIEVSUF9SQUdfQ09HSS4qDQpGUk9NIA0KICBFUlBfUkFHX0NPR0kNCldIRVJFDQogIEVSUF9SQUdfQ09HSS5BVFRJVk9fX19TTkcgPSAxDQogIEFORA0KICBFUlBfUkFHX0NPR0kuQ09ESUNFX19fVFhHID0gQENPRElDRUNPTlRP";
				return query;
			}
		}

		
	}

}
