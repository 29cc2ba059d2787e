/*
 * Declares a query object on SqlQueryBase with a single input, @IDESER, which stays DBNull until
 * the caller assigns its Value. The query text is a fixed string constant returned as is.
 */
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.RAG.Queries
{
	[ModelNumber("TELNEREX-PRJ-ERP-RAG-QRY-GETDATAMAXGIORCOMPL")]
	[QueryBinding(QueryBinding.QueryTypes.Query, "Restituisce la data massima per le scritture completate di un esercizio")]
	public class GETDATAMAXGIORCOMPL : SqlQueryBase
	{
		public override string QueryText {
			// SqlParameter values are matched to placeholders by name, so renaming @IDESER in the
			// field below also needs that name changed inside this text.
			get { return "U0VMRUNUDQogIENPQUxFU0NFKE1BWChFUlBfUkFHX1NDR0kuREFUQV9fX19fRFRHKSwgQ09OVkVSVChEQVRFVElNRSwgJzE5MDAtMDEtMDEnLCAxMDIpKQ0KRlJPTQ0KICBFUlBfUkFHX1NDR0kNCklOTkVSIEpPSU4NCiAgU1lTX1NFQ19SRUNPIE9OIEVSUF9SQUdfU0NHSS5JRF9fX19fX19SR0QgPSBTWVNfU0VDX1JFQ08uSURfX19fX19fUkdEDQpXSEVSRQ0KICBFUlBfUkFHX1NDR0kuSURFU0VSX19fVUlEID0gQElERVNFUg0KICBBTkQNCiAgU1lTX1NFQ19SRUNPLlNUTkFUSVZPX1RYQyA9ICdDT01QTCc="; }
		}

		/// <summary>
		/// Id Esercizio
		/// </summary>
		[ParameterBinding("Id Esercizio")]
		[PartNumber("BN1396RD")]
		public SqlParameter INPUT_IDESER = new SqlParameter("@IDESER", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };

		#region Constructor
		/// <summary>
		/// Has no body; the single parameter comes from its field initializer.
		/// </summary>
		public GETDATAMAXGIORCOMPL() : base()
		{ }
		#endregion
	}
}
