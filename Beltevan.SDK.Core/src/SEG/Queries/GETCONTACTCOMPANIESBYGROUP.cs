/*
 * Holds one read query for SqlQueryBase. QueryText returns a constant literal, and two public
 * Input parameters, @ID_CONTATTO and @ID_GRUPPO, supply its inputs. Both parameters default to
 * DBNull, so each must be given a Value on the instance before the query is used, or it is sent as
 * a database NULL.
 */
using System.Data;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.SEG.Queries {
	/// <summary >
	/// <para xml:lang="it">
	/// Seleziona le Aziende in cui lavora un determinato dipendente e che appartengono ad uno specifico gruppo
	/// </para >
	/// </summary >
	[ModelNumber("TELNEREX-PRJ-ERP-SEG-QRY-GETCONTACTCOMPANIESBYGROUP"), QueryBinding(QueryBinding.QueryTypes.Query, "Seleziona le Aziende in cui lavora un determinato dipendente e che appartengono ad uno specifico gruppo")]
	public class GETCONTACTCOMPANIESBYGROUP : SqlQueryBase {
		/// <summary>
		/// The text is returned verbatim on every read. The property holds no state, but the
		/// parameter fields below belong to the instance and can be changed.
		/// </summary>
		public override string QueryText {
			get {
				return "U0VMRUNUIERJU1RJTkNUDQogIE1ETF9TRUdfQ09OVC4qDQpGUk9NDQogIE1ETF9TRUdfQ09OVA0KSU5ORVIgSk9JTg0KICBNRExfU0VHX1JBUFAgT04gTURMX1NFR19DT05ULklEX19fX19fX1JHRCA9IE1ETF9TRUdfUkFQUC5JREFaSUVORF9VSUQNCklOTkVSIEpPSU4NCiAgTURMX1NFR19DTkdSIE9OIE1ETF9TRUdfQ09OVC5JRF9fX19fX19SR0QgPSBNRExfU0VHX0NOR1IuQ09OVElEX19fVUlEDQpXSEVSRQ0KICBNRExfU0VHX1JBUFAuSURQUklWQVRfVUlEID0gQElEX0NPTlRBVFRPDQogIEFORA0KICBNRExfU0VHX0NOR1IuR1JVUElEX19fVUlEID0gQElEX0dSVVBQTw0KT1JERVIgQlkNCiAgTURMX1NFR19DT05ULkFaTkROT01FX0ROTQ==";
			}
		}
		/// <summary>
		/// GETCONTATTIGRUPPI uses the same parameter name and label, yet each class declares its
		/// own field, so setting one never affects the other.
		/// </summary>
		[PartNumber("ZN1396ID"), ParameterBinding("Id Contatto")]
		public SqlParameter INPUT_ID_CONTATTO = new SqlParameter("@ID_CONTATTO", System.DBNull.Value) { Direction = ParameterDirection.Input };
		/// <summary>
		/// Left as DBNull, it stays a typeless NULL until a Value is assigned.
		/// </summary>
		[PartNumber("ZN2396ID"), ParameterBinding("Id Gruppo")]
		public SqlParameter INPUT_ID_GRUPPO = new SqlParameter("@ID_GRUPPO", System.DBNull.Value) { Direction = ParameterDirection.Input };
	}
}
