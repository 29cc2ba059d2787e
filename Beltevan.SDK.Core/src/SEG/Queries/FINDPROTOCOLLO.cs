/*
 * Pairs a fixed query text with two input parameters, @PROTDATA_DTR_YEAR and @PROTNUME_ING, each
 * starting as DBNull. Callers fill both Values on an instance before it is used.
 */
using System.Data;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.SEG.Queries {
	/// <summary >
	/// <para xml:lang="it">
	/// Restituisce un Id Protocollo in base all'Anno ed al Numero
	/// </para >
	/// </summary >
	[ModelNumber("TELNEREX-PRJ-ERP-SEG-QRY-FINDPROTOCOLLO"), QueryBinding(QueryBinding.QueryTypes.Query, "Restituisce un Id Protocollo in base all'Anno ed al Numero")]
	public class FINDPROTOCOLLO : SqlQueryBase {
		public override string QueryText {
			get {
				return "U0VMRUNUDQogIElEX19fX19fX1JHRA0KRlJPTQ0KICBNRExfU0VHX1BST1QNCldIRVJFDQogIFBST1ROVU1FX0lORyA9IEBQUk9UTlVNRV9JTkcNCiAgQU5EDQogIFlFQVIoUFJPVERBVEFfRFRSKSA9IEBQUk9UREFUQV9EVFJfWUVBUg==";
			}
		}
		/// <summary>
		/// The SqlParameter is created without an explicit type, so its type is inferred once a
		/// non-null Value is assigned.
		/// </summary>
		[PartNumber("YN8396ID"), ParameterBinding("Anno")]
		public SqlParameter INPUT_PROTDATA_DTR_YEAR = new SqlParameter("@PROTDATA_DTR_YEAR", System.DBNull.Value) { Direction = ParameterDirection.Input };
		/// <summary>
		/// This field is declared after the year field, but SqlClient binds text-command parameters
		/// by name, so field order does not decide which input it fills.
		/// </summary>
		[PartNumber("YN9396ID"), ParameterBinding("Numero")]
		public SqlParameter INPUT_PROTNUME_ING = new SqlParameter("@PROTNUME_ING", System.DBNull.Value) { Direction = ParameterDirection.Input };
	}
}
