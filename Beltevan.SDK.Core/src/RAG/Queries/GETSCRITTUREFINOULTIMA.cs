/*
 * Declares a query object on SqlQueryBase whose text is a fixed string constant. It has two
 * inputs, @IDESER and @PROGRESSIVO, both DBNull by default, so a caller assigns their Values
 * before the base class executes it.
 */
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.RAG.Queries
{
	[ModelNumber("TELNEREX-PRJ-ERP-RAG-QRY-GETSCRITTUREFINOULTIMA")]
	[QueryBinding(QueryBinding.QueryTypes.Query, "Restituisce le scritture a partire da un determinato progressivo")]
	public class GETSCRITTUREFINOULTIMA : SqlQueryBase
	{
		public override string QueryText {
			// The constant is returned as is. The values of @IDESER and @PROGRESSIVO reach the
			// query only through the named parameter fields below, bound by name.
			get { return "U0VMRUNUDQogIEVSUF9SQUdfU0NHSS4qDQpGUk9NDQogIEVSUF9SQUdfU0NHSQ0KV0hFUkUNCiAgRVJQX1JBR19TQ0dJLklERVNFUl9fX1VJRCA9IEBJREVTRVINCiAgQU5EDQogIE5VTVBST0dfX0lORyA+PSBAUFJPR1JFU1NJVk8="; }
		}

		/// <summary>
		/// Id Esercizio
		/// </summary>
		[ParameterBinding("Id Esercizio")]
		[PartNumber("ZN4396QD")]
		public SqlParameter INPUT_IDESER = new SqlParameter("@IDESER", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };

		/// <summary>
		/// Progressivo
		/// </summary>
		[ParameterBinding("Progressivo")]
		[PartNumber("ZN5396QD")]
		public SqlParameter INPUT_PROGRESSIVO = new SqlParameter("@PROGRESSIVO", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };

		#region Constructor
		/// <summary>
		/// Has no body; both parameters come from their field initializers.
		/// </summary>
		public GETSCRITTUREFINOULTIMA() : base()
		{ }
		#endregion
	}
}
