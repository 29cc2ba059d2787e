/*
 * Declares a parameterised query object on SqlQueryBase whose text is one fixed string constant.
 * Its two inputs, @IDCOGI and @IDESER, start as DBNull, so a caller sets both Value properties
 * before the base class runs the query.
 */
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.RAG.Queries
{
	[ModelNumber("TELNEREX-PRJ-ERP-RAG-QRY-GETCHIUSUREESERCIZIO")]
	[QueryBinding(QueryBinding.QueryTypes.Query, "Restituisce le scritture di chiusura dato un esercizio")]
	public class GETCHIUSUREESERCIZIO : SqlQueryBase
	{
		public override string QueryText {
			// The string is returned unchanged and is not built from the parameters. Values reach
			// the query only through the named SqlParameter fields below, which are matched to the
			// query's placeholders by name.
			get { return "U0VMRUNUDQpFUlBfUkFHX1NDR0kuKg0KRlJPTQ0KRVJQX1JBR19TQ0dJDQpXSEVSRQ0KRVJQX1JBR19TQ0dJLklEQ09HSUNQX1VJRCA9IEBJRENPR0kNCkFORA0KRVJQX1JBR19TQ0dJLklERVNFUl9fX1VJRCA9IEBJREVTRVINCk9SREVSIEJZDQpFUlBfUkFHX1NDR0kuTlVNUFJPR19fSU5H"; }
		}

		/// <summary>
		/// Id Conto di chiusura
		/// </summary>
		[ParameterBinding("Id Conto di chiusura")]
		[PartNumber("ZN1396QD")]
		public SqlParameter INPUT_IDCOGI = new SqlParameter("@IDCOGI", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };

		/// <summary>
		/// Id Esercizio
		/// </summary>
		[ParameterBinding("Id Esercizio")]
		[PartNumber("ZN2396QD")]
		public SqlParameter INPUT_IDESER = new SqlParameter("@IDESER", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };

		#region Constructor
		/// <summary>
		/// Has no body; the parameter fields are set up by their initializers.
		/// </summary>
		public GETCHIUSUREESERCIZIO() : base()
		{ }
		#endregion
	}
}
