/*
 * Defines a read query with a constant QueryText and two Input parameters, @ID_CONTATTO and
 * @ID_TIPOCONTATTO, both starting as DBNull. A caller sets both Values on one instance before use,
 * and nothing in the class checks that they were set.
 */
using System.Data;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.SEG.Queries {
	/// <summary >
	/// <para xml:lang="it">
	/// Seleziona l'indirizzo email di un tipo specifico per un determinato contatto
	/// </para >
	/// </summary >
	[ModelNumber("TELNEREX-PRJ-ERP-SEG-QRY-GETEMAILBYTYPE"), QueryBinding(QueryBinding.QueryTypes.Query, "Seleziona l'indirizzo email di un tipo specifico per un determinato contatto")]
	public class GETEMAILBYTYPE : SqlQueryBase {
		/// <summary>
		/// As in the other queries here, the getter returns a literal and does no other work, so
		/// repeated reads yield identical text.
		/// </summary>
		public override string QueryText {
			get {
				return "U0VMRUNUDQogIE1ETF9EREJfQ05UVC5QRUNFTUFJTF9FTUwNCkZST00NCiAgTURMX1NFR19DT05UDQpJTk5FUiBKT0lODQogIE1ETF9EREJfQ05UVCBPTiBNRExfU0VHX0NPTlQuSURfX19fX19fUkdEID0gTURMX0REQl9DTlRULklEUkVDT1JEX1VJRA0KV0hFUkUNCiAgTURMX1NFR19DT05ULklEX19fX19fX1JHRCA9IEBJRF9DT05UQVRUTw0KICBBTkQNCiAgTURMX0REQl9DTlRULklEVENPTl9fX1VJRCA9IEBJRF9USVBPQ09OVEFUVE8NCkdST1VQIEJZDQogIE1ETF9EREJfQ05UVC5QRUNFTUFJTF9FTUwNCkhBVklORyBDT1VOVCgxKSA9IDE=";
			}
		}
		/// <summary>
		/// With the DBNull default, an unset id is passed as NULL; this class raises no error for
		/// it.
		/// </summary>
		[PartNumber("AN2396JD"), ParameterBinding("Id Contatto")]
		public SqlParameter INPUT_ID_CONTATTO = new SqlParameter("@ID_CONTATTO", System.DBNull.Value) { Direction = ParameterDirection.Input };
		/// <summary>
		/// This input is separate from the contact id, so both must be set on the same instance for
		/// a single call.
		/// </summary>
		[PartNumber("AN3396JD"), ParameterBinding("Id del Tipo di contatto")]
		public SqlParameter INPUT_ID_TIPOCONTATTO = new SqlParameter("@ID_TIPOCONTATTO", System.DBNull.Value) { Direction = ParameterDirection.Input };
	}
}
