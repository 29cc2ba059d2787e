/*
 * Defines a SqlQueryBase query that takes two inputs, @NUMPROG and @IDESER, each in its own public
 * SqlParameter field, and returns a constant QueryText. Both start as database NULL and are
 * independent, so setting one does not set the other. When they are sent through a SqlClient text
 * command, binding is by name, so the order of the two fields does not matter.
 */
using Beltevan.SDK.Core.Platform.Data;
using System;
using System.Data.SqlClient;
using System.ServiceModel;
using System.ServiceModel.Activation;

namespace Beltevan.SDK.Core.Modules.RAG.Queries
{
	/// <summary>
	/// Restituisce il numero di scritture precedenti al progressivo indicato e per l'esercizio indicato che sono in bozza
	/// </summary>
	[ModelNumber( "TELNEREX-PRJ-ERP-RAG-QRY-GETSCRITTPRECBOZZA" )]
	[QueryBinding( QueryBinding.QueryTypes.Query, @"Restituisce il numero di scritture precedenti al progressivo indicato e per l'esercizio indicato che sono in bozza" )]
	public class GETSCRITTPRECBOZZA : SqlQueryBase
	{

		/// <summary>
		/// The first parameter. Its type is inferred from the Value assigned; for example, an int
		/// gives an int parameter.
		/// </summary>
		[ParameterBinding( "Numero progressivo" )]
		[PartNumber( "QN1396QD" )]
		public SqlParameter INPUT_NUMPROG = new SqlParameter( "@NUMPROG", System.DBNull.Value ) { Direction = System.Data.ParameterDirection.Input };
		/// <summary>
		/// The second parameter. It keeps DBNull.Value unless a caller sets it, even if
		/// INPUT_NUMPROG has been assigned.
		/// </summary>
		[ParameterBinding( "Identificativo dell'esercizio" )]
		[PartNumber( "QN2396QD" )]
		public SqlParameter INPUT_IDESER = new SqlParameter( "@IDESER", System.DBNull.Value ) { Direction = System.Data.ParameterDirection.Input };

		public override string QueryText
		{
			get
			{
				// A fixed literal. Both parameter names referenced in it must stay in step with
				// the two field names above.
				string query = "U0VMRUNUDQpFUlBfUkFHX1NDR0kuKg0KRlJPTQ0KRVJQX1JBR19TQ0dJDQpJTk5FUiBKT0lODQpTWVNfU0VDX1JFQ08gT04gRVJQX1JBR19TQ0dJLklEX19fX19fX1JHRCA9IFNZU19TRUNfUkVDTy5JRF9fX19fX19SR0QNCldIRVJFDQpOVU1QUk9HX19JTkcgPCBATlVNUFJPRw0KQU5EDQpJREVTRVJfX19VSUQgPSBASURFU0VSDQpBTkQNClNZU19TRUNfUkVDTy5TVE5BVElWT19UWEMgPSAnQk9aWkEnDQpPUkRFUiBCWQ0KTlVNUFJPR19fSU5H";
				return query;
			}
		}

		
	}

}
