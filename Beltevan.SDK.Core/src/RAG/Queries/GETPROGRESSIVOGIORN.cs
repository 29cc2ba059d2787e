/*
 * Defines a SqlQueryBase query with one input, @IDESER, stored in a public SqlParameter, and a
 * constant QueryText. Its parameter name matches GETDATAMAXGIOR's, but each instance carries its
 * own SqlParameter, so a value must be set separately on each.
 */
using Beltevan.SDK.Core.Platform.Data;
using System;
using System.Data.SqlClient;
using System.ServiceModel;
using System.ServiceModel.Activation;

namespace Beltevan.SDK.Core.Modules.RAG.Queries
{
	/// <summary>
	/// Restituisce il progressivo per la nuova scrittua sul libro giornale per l'esercizio indicato
	/// </summary>
	[ModelNumber( "TELNEREX-PRJ-ERP-RAG-QRY-GETPROGRESSIVOGIORN" )]
	[QueryBinding( QueryBinding.QueryTypes.Query, @"Restituisce il progressivo per la nuova scrittua sul libro giornale per l'esercizio indicato" )]
	public class GETPROGRESSIVOGIORN : SqlQueryBase
	{

		/// <summary>
		/// Defaults to DBNull.Value, so an unset field is sent as SQL NULL. No SqlDbType is set, so
		/// the type follows the Value assigned.
		/// </summary>
		[ParameterBinding( "Identificativo dell'esercizio" )]
		[PartNumber( "PN5396QD" )]
		public SqlParameter INPUT_IDESER = new SqlParameter( "@IDESER", System.DBNull.Value ) { Direction = System.Data.ParameterDirection.Input };

		public override string QueryText
		{
			get
			{
				// The getter returns one fixed literal on every call, with no dependence on the
				// field.
				string query = "U0VMRUNUDQogIENPQUxFU0NFKE1BWChFUlBfUkFHX1NDR0kuTlVNUFJPR19fSU5HKSwgMCkgKyAxDQpGUk9NDQogIEVSUF9SQUdfU0NHSQ0KV0hFUkUNCiAgRVJQX1JBR19TQ0dJLklERVNFUl9fX1VJRCA9IEBJREVTRVI=";
				return query;
			}
		}

		
	}

}
