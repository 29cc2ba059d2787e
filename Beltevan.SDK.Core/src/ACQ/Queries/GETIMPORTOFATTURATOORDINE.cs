/*
 * Declares a SQL query class labelled as returning the invoiced amount of an order, with one
 * @ID_ORDINE input and a constant QueryText.
 */
namespace Beltevan.SDK.Core.Modules.ACQ.Queries
{
  using Taldaro.SDK.Core;
  using System;
  using System.Data.SqlClient;
  using Beltevan.SDK.Core;
  using Beltevan.SDK.Core.Platform;
  using Beltevan.SDK.Core.Platform.Data;

  [ModelNumber("TELNEREX-PRJ-ERP-ACQ-QRY-GETIMPORTOFATTURATOORDINE")]
  [QueryBinding(QueryBinding.QueryTypes.Query, "Seleziona l'importo fatturato di un'Ordine")]
  public class GETIMPORTOFATTURATOORDINE : SqlQueryBase
  {
    #region Variables

    /// <summary>
    /// Has the same name, label and default as the parameter in GETIMPORTIDAPREVENTIVIORDINE, but
    /// is a separate object per instance. Left unset, it holds DBNull.Value and is bound as NULL.
    /// </summary>
    [PartNumber("GN8396ID")][ParameterBinding("Id Ordine")] public SqlParameter INPUT_ID_ORDINE = new SqlParameter("@ID_ORDINE", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };

		#endregion

		public override string QueryText
    {
      get
      {
        // Constant text: the order id is never concatenated into it, so any id value has to travel
        // in the parameter.
        return "U0VMRUNUDQogIENPQUxFU0NFKFNVTShNRExfQ05UX0ZQSU8uSU1QT1JUT19fSU1QKSwgMCkgQVMgSU1QT1JUT19GQVRUVVJBVE8NCg0KRlJPTQ0KICBNRExfQ05UX0ZQSU8NCklOTkVSIEpPSU4NCiAgTURMX0FDUV9PUlJHIE9OIE1ETF9BQ1FfT1JSRy5JRF9fX19fX19SR0QgPSBNRExfQ05UX0ZQSU8uSURPUlJHQUNfVUlEDQpXSEVSRQ0KICBNRExfQUNRX09SUkcuSURPUkROX19fVUlEID0gQElEX09SRElORQ==";
      }
    }
  }
}
