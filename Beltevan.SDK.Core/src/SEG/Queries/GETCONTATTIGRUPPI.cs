/*
 * Declares a query whose text is a fixed literal and whose two inputs, @ID_CONTATTO and
 * @ID_GRUPPO, are public SqlParameter fields. Both are initialised to DBNull with Input direction.
 */
using System.Data;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.SEG.Queries {
	/// <summary >
	/// <para xml:lang="it">
	/// Seleziona molti a molti tra Gruppo e Contatto in base ai parametri
	/// </para >
	/// </summary >
	[ModelNumber("TELNEREX-PRJ-ERP-SEG-QRY-GETCONTATTIGRUPPI"), QueryBinding(QueryBinding.QueryTypes.Query, "Seleziona molti a molti tra Gruppo e Contatto in base ai parametri")]
	public class GETCONTATTIGRUPPI : SqlQueryBase {
		/// <summary>
		/// No parameter values are spliced into this string. Inputs reach the query only through
		/// the SqlParameter fields, which keeps the text constant across calls.
		/// </summary>
		public override string QueryText {
			get {
				return "U0VMRUNUDQogIE1ETF9TRUdfQ05HUi5JRF9fX19fX19SR0QNCg0KRlJPTQ0KICBNRExfU0VHX0NOR1INCldIRVJFDQogIE1ETF9TRUdfQ05HUi5DT05USURfX19VSUQgPSBASURfQ09OVEFUVE8NCiAgQU5EDQogIE1ETF9TRUdfQ05HUi5HUlVQSURfX19VSUQgPSBASURfR1JVUFBP";
			}
		}
		/// <summary>
		/// The field is set to DBNull only at construction, so a reused instance keeps whatever
		/// Value was last set.
		/// </summary>
		[PartNumber("ZN4396ID"), ParameterBinding("Id Contatto")]
		public SqlParameter INPUT_ID_CONTATTO = new SqlParameter("@ID_CONTATTO", System.DBNull.Value) { Direction = ParameterDirection.Input };
		/// <summary>
		/// Its direction is Input, so nothing is written back here after execution.
		/// </summary>
		[PartNumber("ZN5396ID"), ParameterBinding("Id Gruppo")]
		public SqlParameter INPUT_ID_GRUPPO = new SqlParameter("@ID_GRUPPO", System.DBNull.Value) { Direction = ParameterDirection.Input };
	}
}
