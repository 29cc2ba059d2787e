/*
 * Declares a two-parameter SQL query class: a fixed QueryText literal plus two public SqlParameter
 * fields, labelled as a cost-centre id and a period id. The fields are independent, and each stays
 * NULL until its Value is assigned.
 */
namespace Beltevan.SDK.Core.Modules.ACQ.Queries
{
  using Taldaro.SDK.Core;
  using System;
  using System.Data.SqlClient;
  using Beltevan.SDK.Core;
  using Beltevan.SDK.Core.Platform;
  using Beltevan.SDK.Core.Platform.Data;

  [ModelNumber("TELNEREX-PRJ-ERP-ACQ-QRY-GETBUDGETCOSTOBYRDCC")]
  [QueryBinding(QueryBinding.QueryTypes.Query, "Esegue una Query per trovare tutti i Budget dei Centri di Costo sui quali intervenire")]
  public class GETBUDGETCOSTOBYRDCC : SqlQueryBase
  {
    #region Variables

    [PartNumber("FN5396ID")][ParameterBinding("Id del Centro di Costo")] public SqlParameter INPUT_ID_CENTROCOSTO = new SqlParameter("@ID_CENTROCOSTO", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };

    /// <summary>
    /// Defaults to DBNull.Value like its sibling, so setting only the cost-centre field leaves this
    /// one NULL.
    /// </summary>
    [PartNumber("FN6396ID")][ParameterBinding("Id del Periodo")] public SqlParameter INPUT_ID_PERIODO = new SqlParameter("@ID_PERIODO", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };

    #endregion

    public override string QueryText
    {
      get
      {
        // Constant text: the getter ignores both fields and returns the same literal every time.
        return "U0VMRUNUDQogIE1ETF9HRVNfQlVDTy5JRF9fX19fX19SR0QNCkZST00NCiAgTURMX0dFU19CVUNPDQpJTk5FUiBKT0lODQogIE1ETF9HRVNfRVBFUiBPTiBNRExfR0VTX0VQRVIuSURfX19fX19fUkdEID0gTURMX0dFU19CVUNPLklERVBFUl9fX1VJRA0KV0hFUkUNCiAgTURMX0dFU19FUEVSLklEX19fX19fX1JHRCA9IEBJRF9QRVJJT0RPDQogIEFORA0KICBNRExfR0VTX0JVQ08uSURDTkNPX19fVUlEID0gQElEX0NFTlRST0NPU1RP";
      }
    }
  }
}
