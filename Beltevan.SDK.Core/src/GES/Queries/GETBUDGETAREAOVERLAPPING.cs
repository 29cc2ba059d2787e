/*
 * Defines a query object that runs a constant text with an area identifier and two period boundary
 * values. All three are input-only parameters preset to a database null. A caller fills in the
 * identifier and both dates on one instance before the query runs. The class holds no logic of its
 * own; any comparison between the dates is left to the command text.
 */
using System;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.GES.Queries
{
  /// <summary>
  /// Verifica overlapping per Budget Area
  /// </summary>
  [QueryBinding(QueryBinding.QueryTypes.Query, "Verifica overlapping per Budget Area")]
  [ModelNumber("TELNEREX-PRJ-ERP-GES-QRY-GETBUDGETAREAOVERLAPPING")]
  public class GETBUDGETAREAOVERLAPPING : SqlQueryBase
  {
    public override string QueryText
    {
      get
      {
        return
          "U0VMRUNUDQogIE1ETF9HRVNfQlVBUi5JRF9fX19fX19SR0QNCg0KRlJPTQ0KICBNRExfR0VTX0JVQVINCklOTkVSIEpPSU4NCiAgTURMX0dFU19FUEVSIE9OIE1ETF9HRVNfRVBFUi5JRF9fX19fX19SR0QgPSBNRExfR0VTX0JVQVIuSURFUEVSX19fVUlEDQpJTk5FUiBKT0lODQogIE1ETF9HRVNfQVJFQSBPTiBNRExfR0VTX0FSRUEuSURfX19fX19fUkdEID0gTURMX0dFU19CVUFSLklEQVJFQV9fX1VJRA0KV0hFUkUNCiAgTURMX0dFU19BUkVBLklEX19fX19fX1JHRCA9IEBJRF9BUkVBDQogIEFORA0KICBkYm8uRVJQX0dFU19HR0lOVEVSU0VaMlAoTURMX0dFU19FUEVSLkRBVEFJTklaX0RUQywgTURMX0dFU19FUEVSLkRBVEFGSU5FX0RUQywgQEVQRVJfREFUQUlOSVpJTywgQEVQRVJfREFUQUZJTkUpID4gMA==";
      }
    }

    [ParameterBinding("Id Area")]
    [PartNumber("VN8396ND")]
    public SqlParameter INPUT_ID_AREA = new SqlParameter("@ID_AREA", System.DBNull.Value)
    {
      Direction = System.Data.ParameterDirection.Input
    };

    /// <summary>
    /// No database type is set, so SqlClient infers it from the value assigned later; a DateTime
    /// value gives a date-time parameter.
    /// </summary>
    [ParameterBinding("Data inizio Periodo")]
    [PartNumber("VN9396ND")]
    public SqlParameter INPUT_EPER_DATAINIZIO = new SqlParameter("@EPER_DATAINIZIO", System.DBNull.Value)
    {
      Direction = System.Data.ParameterDirection.Input
    };

    [ParameterBinding("Data Fine Periodo")]
    [PartNumber("WN0396ND")]
    public SqlParameter INPUT_EPER_DATAFINE = new SqlParameter("@EPER_DATAFINE", System.DBNull.Value)
    {
      Direction = System.Data.ParameterDirection.Input
    };
  }
}
