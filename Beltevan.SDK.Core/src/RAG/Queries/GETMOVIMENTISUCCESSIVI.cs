/*
 * Declares a query object on SqlQueryBase with two inputs, @PROGRESSIVO and @IDESER. Both start as
 * DBNull, so the caller assigns each Value before the base class runs the query. The query text
 * itself is a fixed string constant.
 */
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.RAG.Queries
{
	[ModelNumber("TELNEREX-PRJ-ERP-RAG-QRY-GETMOVIMENTISUCCESSIVI")]
	[QueryBinding(QueryBinding.QueryTypes.Query, "Restituisce i movimenti successivi al progressivo indicato per un specifico esercizio")]
	public class GETMOVIMENTISUCCESSIVI : SqlQueryBase
	{
		public override string QueryText {
			// The text is constant and takes no part in binding. Values travel only through the
			// two named SqlParameter fields, so their names must stay in step with this string.
			get { return "U0VMRUNUDQpFUlBfUkFHX1NDR0kuKg0KRlJPTQ0KRVJQX1JBR19TQ0dJDQpXSEVSRQ0KRVJQX1JBR19TQ0dJLklERVNFUl9fX1VJRCA9IEBJREVTRVINCkFORA0KRVJQX1JBR19TQ0dJLk5VTVBST0dfX0lORyA+IEBQUk9HUkVTU0lWTw0KT1JERVIgQlkNCkVSUF9SQUdfU0NHSS5OVU1QUk9HX19JTkc="; }
		}

		/// <summary>
		/// Progressivo
		/// </summary>
		[ParameterBinding("Progressivo")]
		[PartNumber("WN6396QD")]
		public SqlParameter INPUT_PROGRESSIVO = new SqlParameter("@PROGRESSIVO", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };

		/// <summary>
		/// Id Esercizio
		/// </summary>
		[ParameterBinding("Id Esercizio")]
		[PartNumber("WN7396QD")]
		public SqlParameter INPUT_IDESER = new SqlParameter("@IDESER", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };

		#region Constructor
		/// <summary>
		/// Has no body; both parameters are created by their field initializers.
		/// </summary>
		public GETMOVIMENTISUCCESSIVI() : base()
		{ }
		#endregion
	}
}
