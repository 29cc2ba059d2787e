/*
 * Defines a query with two inputs. QueryText returns a fixed literal, and two public SqlParameter
 * fields, @CONTACTID and @GROUPCODE, are declared with it. Both start as DBNull with Input
 * direction, so a caller sets their Value before use; if left unset, they carry a database NULL.
 */
using System.Data;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.SEG.Queries {
	/// <summary >
	/// <para xml:lang="it">
	/// Selezione della molti a molti tra Contatto e Gruppo in base a parametri
	/// </para >
	/// </summary >
	[ModelNumber("TELNEREX-PRJ-ERP-SEG-QRY-FINDCNGRBYCONTACTANDGROUPCODE"), QueryBinding(QueryBinding.QueryTypes.Query, "Selezione della molti a molti tra Contatto e Gruppo in base a parametri")]
	public class FINDCNGRBYCONTACTANDGROUPCODE : SqlQueryBase {
		public override string QueryText {
			get {
				return "U0VMRUNUDQogIE1ETF9TRUdfQ05HUi4qDQpGUk9NDQogIE1ETF9TRUdfQ05HUg0KSU5ORVIgSk9JTg0KICBNRExfU0VHX0dSVVAgT04gTURMX1NFR19DTkdSLkdSVVBJRF9fX1VJRCA9IE1ETF9TRUdfR1JVUC5JRF9fX19fX19SR0QNCldIRVJFDQogIE1ETF9TRUdfQ05HUi5DT05USURfX19VSUQgPSBAQ09OVEFDVElEDQogIEFORA0KICBNRExfU0VHX0dSVVAuQ09ESUNFX19fVFhDID0gQEdST1VQQ09ERQ==";
			}
		}
		/// <summary>
		/// Field initializers run once per instance, so two query objects never share this
		/// parameter object or its Value.
		/// </summary>
		[PartNumber("YN5396ID"), ParameterBinding("Id Contatto")]
		public SqlParameter INPUT_CONTACTID = new SqlParameter("@CONTACTID", System.DBNull.Value) { Direction = ParameterDirection.Input };
		/// <summary>
		/// Its direction is Input only, so no value is read back into it after execution.
		/// </summary>
		[PartNumber("YN6396ID"), ParameterBinding("Codice del Gruppo")]
		public SqlParameter INPUT_GROUPCODE = new SqlParameter("@GROUPCODE", System.DBNull.Value) { Direction = ParameterDirection.Input };
	}
}
