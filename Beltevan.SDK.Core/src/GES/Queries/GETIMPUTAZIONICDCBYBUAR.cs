using System;
using System.Data.SqlClient;
using System.Text;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.GES.Queries
{
  /// <summary>
  /// Oneri maturati dei Centri di Costo dell'Area di un Budget Area: somma di ONERI____IMP dei Budget CdC
  /// (BUCO) dello stesso Periodo, per i Centri di Costo collegati all'Area (ARCO).
  /// </summary>
  [QueryBinding(QueryBinding.QueryTypes.Query, "Oneri maturati dei Centri di Costo in base all'Area")]
  [ModelNumber("TELNEREX-PRJ-ERP-GES-QRY-GETIMPUTAZIONICDCBYBUAR")]
  public class GETIMPUTAZIONICDCBYBUAR : SqlQueryBase
  {
    /// <summary>
    /// One row with TOTALE_ONERI_CC (0 when nothing matches).
    /// </summary>
    public override string QueryText
    {
      get
      {
        return Convert.ToBase64String(Encoding.UTF8.GetBytes(
          "SELECT ISNULL(SUM(BUCO.ONERI____IMP), 0) AS TOTALE_ONERI_CC " +
          "FROM MDL_GES_BUAR BUAR " +
          "  INNER JOIN MDL_GES_ARCO ARCO ON ARCO.IDAREA___UID = BUAR.IDAREA___UID " +
          "  INNER JOIN MDL_GES_BUCO BUCO ON BUCO.IDCNCO___UID = ARCO.IDCNCO___UID AND BUCO.IDEPER___UID = BUAR.IDEPER___UID " +
          "WHERE BUAR.ID_______RGD = @ID_BUDGET_AREA"));
      }
    }

    [ParameterBinding("Id Budget Area")]
    public SqlParameter INPUT_ID_BUDGET_AREA = new SqlParameter("@ID_BUDGET_AREA", System.DBNull.Value)
    {
      Direction = System.Data.ParameterDirection.Input
    };
  }
}
