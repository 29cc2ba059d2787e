/*
 * Declares a SQL query class whose QueryBinding says it reports the total of order lines in the
 * approved state that refer to a given quote. It takes one input, the quote id, through a public
 * SqlParameter and returns a constant QueryText. Since the class has no other logic, any
 * filtering, such as the approval state named in the description, can only come from that literal.
 */
namespace Beltevan.SDK.Core.Modules.ACQ.Queries
{
  using Taldaro.SDK.Core;
  using System;
  using System.Data.SqlClient;
  using Beltevan.SDK.Core;
  using Beltevan.SDK.Core.Platform;
  using Beltevan.SDK.Core.Platform.Data;

  /// <summary>
  /// Only this description mentions a workflow state, and nothing in the C# checks it, so changing
  /// which state counts would mean editing the query literal, not this attribute.
  /// </summary>
  [ModelNumber("TELNEREX-PRJ-ERP-ACQ-QRY-GETIMPORTOORDINATORIGHE")]
  [QueryBinding(QueryBinding.QueryTypes.Query, "La query riporta l'importo totale delle Righe d'ordine in stato 'Approvato' che fanno riferimento a questo Preventivo")]
  public class GETIMPORTOORDINATORIGHE : SqlQueryBase
  {
    #region Variables

    [PartNumber("HN0396ID")][ParameterBinding("Id Preventivo")] public SqlParameter INPUT_ID_PREVENTIVO = new SqlParameter("@ID_PREVENTIVO", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };

		#endregion

		public override string QueryText
    {
      get
      {
        // Returned unchanged whatever the parameter holds. The class declares no output parameter,
        // so any total it yields comes back as query results rather than through a field here.
        return "U0VMRUNUDQogIENPQUxFU0NFKFNVTShNRExfQUNRX09SUkcuSU1QVE9UQUxfSU1QKSwgMCkgQVMgSU1QT1JUT19PUkRJTkFUTw0KDQpGUk9NDQogIE1ETF9BQ1FfT1JSRw0KSU5ORVIgSk9JTg0KICBNRExfQUNRX1BSUkcgT04gTURMX0FDUV9QUlJHLklEX19fX19fX1JHRCA9IE1ETF9BQ1FfT1JSRy5JRFBSUkdfX19VSUQNCklOTkVSIEpPSU4NCiAgTURMX0FDUV9QUkVWIE9OIE1ETF9BQ1FfUFJFVi5JRF9fX19fX19SR0QgPSBNRExfQUNRX1BSUkcuSURQUkVWX19fVUlEDQpJTk5FUiBKT0lODQogIE1ETF9BQ1FfT1JETiBPTiBNRExfQUNRX09SRE4uSURfX19fX19fUkdEID0gTURMX0FDUV9PUlJHLklET1JETl9fX1VJRA0KSU5ORVIgSk9JTiANCiAgU1lTX1NFQ19SRUNPIFJFQ09fT1JETiBPTiBSRUNPX09SRE4uSURfX19fX19fUkdEID0gTURMX0FDUV9PUkROLklEX19fX19fX1JHRA0KSU5ORVIgSk9JTiANCiAgU1lTX1dLRl9TVFRPIE9OIFNZU19XS0ZfU1RUTy5JRF9fX19fX19SR0QgPSBSRUNPX09SRE4uSURTVFRPVUxfVUlEDQogICAgICAgICAgICAgICBPUiBTWVNfV0tGX1NUVE8uSURfX19fX19fUkdEID0gUkVDT19PUkROLklEU1RUQVJCX1VJRA0KV0hFUkUNCiAgU1lTX1dLRl9TVFRPLkNPRElDRV9fX1RYQyA9ICdBUFBSVicNCiAgQU5EDQogIE1ETF9BQ1FfUFJFVi5JRF9fX19fX19SR0QgPSBASURfUFJFVkVOVElWTw==";
      }
    }
  }
}
