/*
 * Declares a query object on SqlQueryBase with two inputs, @NUMPROG and @IDESER. Each defaults to
 * DBNull with Direction set to Input, so a caller fills both Values before the base class runs the
 * query. The query text is a fixed string constant.
 */
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.RAG.Queries
{
	[ModelNumber("TELNEREX-PRJ-ERP-RAG-QRY-GETSCRITTSUCCCOMPLETATE")]
	[QueryBinding(QueryBinding.QueryTypes.Query, "Restituisce le scritture succesive ad uno specifico progressivo che sono completate")]
	public class GETSCRITTSUCCCOMPLETATE : SqlQueryBase
	{
		public override string QueryText {
			// Returned unchanged on every call. Parameter values are bound by name, so any renamed
			// SqlParameter below must keep the name this text uses.
			get { return "U0VMRUNUDQpFUlBfUkFHX1NDR0kuKg0KRlJPTQ0KRVJQX1JBR19TQ0dJDQpJTk5FUiBKT0lODQpTWVNfU0VDX1JFQ08gT04gRVJQX1JBR19TQ0dJLklEX19fX19fX1JHRCA9IFNZU19TRUNfUkVDTy5JRF9fX19fX19SR0QNCldIRVJFDQpOVU1QUk9HX19JTkcgPiBATlVNUFJPRw0KQU5EDQpJREVTRVJfX19VSUQgPSBASURFU0VSDQpBTkQNClNZU19TRUNfUkVDTy5TVE5BVElWT19UWEMgPSAnQ09NUEwnDQpPUkRFUiBCWQ0KTlVNUFJPR19fSU5HIERFU0M="; }
		}

		/// <summary>
		/// Numero progressivo
		/// </summary>
		[ParameterBinding("Numero progressivo")]
		[PartNumber("AN7396RD")]
		public SqlParameter INPUT_NUMPROG = new SqlParameter("@NUMPROG", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };

		/// <summary>
		/// Id Esercizio
		/// </summary>
		[ParameterBinding("Id Esercizio")]
		[PartNumber("AN8396RD")]
		public SqlParameter INPUT_IDESER = new SqlParameter("@IDESER", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };

		#region Constructor
		/// <summary>
		/// Has no body; both inputs come from their field initializers.
		/// </summary>
		public GETSCRITTSUCCCOMPLETATE() : base()
		{ }
		#endregion
	}
}
