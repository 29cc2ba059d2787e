/*
 * Declares a SQL query class labelled as returning the total quoted amount of an order. It takes
 * one order-id parameter and returns a fixed QueryText literal.
 */
namespace Beltevan.SDK.Core.Modules.ACQ.Queries
{
  using Taldaro.SDK.Core;
  using System;
  using System.Data.SqlClient;
  using Beltevan.SDK.Core;
  using Beltevan.SDK.Core.Platform;
  using Beltevan.SDK.Core.Platform.Data;

  [ModelNumber("TELNEREX-PRJ-ERP-ACQ-QRY-GETIMPORTIDAPREVENTIVIORDINE")]
  [QueryBinding(QueryBinding.QueryTypes.Query, "Seleziona l'importo totale dei preventivi di un Ordine")]
  public class GETIMPORTIDAPREVENTIVIORDINE : SqlQueryBase
  {
    #region Variables

    [PartNumber("GN6396ID")][ParameterBinding("Id Ordine")] public SqlParameter INPUT_ID_ORDINE = new SqlParameter("@ID_ORDINE", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };

    #endregion

    public override string QueryText
    {
      get
      {
        // Returns the same literal on every call; the getter neither reads INPUT_ID_ORDINE nor
        // caches anything.
        return "U0VMRUNUDQogIENPQUxFU0NFKFNVTShNRExfQUNRX09SUkcuSU1QVE9UQUxfSU1QKSwgMCkgICAgQVMgRElDVUlfUFJFVkVOVElWQVRPLA0KICBDT0FMRVNDRShTVU0oRElTVElOQ1QgTURMX0FDUV9QUlJHLklNUFRPVEFMX0lNUCksIDApICAgIEFTIElNUE9SVE9fUFJFVkVOVElWQVRPDQoNCkZST00NCiAgTURMX0FDUV9PUkRODQpJTk5FUiBKT0lODQogIE1ETF9BQ1FfT1JSRyBPTiBNRExfQUNRX09SUkcuSURPUkROX19fVUlEID0gTURMX0FDUV9PUkROLklEX19fX19fX1JHRA0KSU5ORVIgSk9JTg0KICBNRExfQUNRX1BSUkcgT04gTURMX0FDUV9QUlJHLklEX19fX19fX1JHRCA9IE1ETF9BQ1FfT1JSRy5JRFBSUkdfX19VSUQNCldIRVJFDQogIE1ETF9BQ1FfT1JETi5JRF9fX19fX19SR0QgPSBASURfT1JESU5F";
      }
    }
  }
}
