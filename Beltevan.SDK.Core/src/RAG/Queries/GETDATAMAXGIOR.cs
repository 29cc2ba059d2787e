/*
 * Defines a SqlQueryBase query taking @IDESER as its only input and returning a constant
 * QueryText. The INPUT_IDESER field must receive the id before the query runs; otherwise SQL NULL
 * is sent. GETPROGRESSIVOGIORN uses the same parameter name, but each class keeps its own field.
 */
using Beltevan.SDK.Core.Platform.Data;
using System;
using System.Data.SqlClient;
using System.ServiceModel;
using System.ServiceModel.Activation;

namespace Beltevan.SDK.Core.Modules.RAG.Queries
{
	/// <summary>
	/// Restituisce la data massima registrata sul giornale per l'esercizio indicato
	/// </summary>
	[ModelNumber( "TELNEREX-PRJ-ERP-RAG-QRY-GETDATAMAXGIOR" )]
	[QueryBinding( QueryBinding.QueryTypes.Query, @"Restituisce la data massima registrata sul giornale per l'esercizio indicato" )]
	public class GETDATAMAXGIOR : SqlQueryBase
	{

		/// <summary>
		/// A separate SqlParameter per instance. Reusing the object for another call means
		/// reassigning Value, because nothing resets it.
		/// </summary>
		[ParameterBinding( "Identificativo esercizio" )]
		[PartNumber( "PN7396QD" )]
		public SqlParameter INPUT_IDESER = new SqlParameter( "@IDESER", System.DBNull.Value ) { Direction = System.Data.ParameterDirection.Input };

		public override string QueryText
		{
			get
			{
				// A fixed literal. Parameter names used in it must match "@IDESER" for SqlClient
				// to bind the value.
				string query = "U0VMRUNUDQogIENPQUxFU0NFKE1BWChFUlBfUkFHX1NDR0kuREFUQV9fX19fRFRHKSwgQ09OVkVSVChEQVRFVElNRSwgJzE5MDAtMDEtMDEnLCAxMDIpKQ0KRlJPTQ0KICBFUlBfUkFHX1NDR0kNCklOTkVSIEpPSU4NCiAgU1lTX1NFQ19SRUNPIE9OIEVSUF9SQUdfU0NHSS5JRF9fX19fX19SR0QgPSBTWVNfU0VDX1JFQ08uSURfX19fX19fUkdEDQpXSEVSRQ0KICBFUlBfUkFHX1NDR0kuSURFU0VSX19fVUlEID0gQElERVNFUg==";
				return query;
			}
		}

		
	}

}
