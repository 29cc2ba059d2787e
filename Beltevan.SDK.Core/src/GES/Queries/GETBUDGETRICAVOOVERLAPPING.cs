/*
 * Defines a query object that runs a constant command text with two period dates and a CNRI
 * identifier. Each is an input parameter preset to a database null. The fields are public and
 * mutable, so a caller sets their Value on one instance. The class adds no validation or
 * conversion of its own.
 */
using System;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.GES.Queries
{
  /// <summary>
  /// Verifica overlapping Budget Ricavo
  /// </summary>
  [QueryBinding(QueryBinding.QueryTypes.Query, "Verifica overlapping Budget Ricavo")]
  [ModelNumber("TELNEREX-PRJ-ERP-GES-QRY-GETBUDGETRICAVOOVERLAPPING")]
  public class GETBUDGETRICAVOOVERLAPPING : SqlQueryBase
  {
    public override string QueryText
    {
      get
      {
        return
          "U0VMRUNUDQogIE1ETF9HRVNfQlVSSS5JRF9fX19fX19SR0QNCg0KRlJPTQ0KICBNRExfR0VTX0JVUkkNCklOTkVSIEpPSU4NCiAgTURMX0dFU19FUEVSIE9OIE1ETF9HRVNfRVBFUi5JRF9fX19fX19SR0QgPSBNRExfR0VTX0JVUkkuSURFUEVSX19fVUlEDQpJTk5FUiBKT0lODQogIE1ETF9HRVNfQ05SSSBPTiBNRExfR0VTX0NOUkkuSURfX19fX19fUkdEID0gTURMX0dFU19CVVJJLklEQ05SSV9fX1VJRA0KV0hFUkUNCiAgTURMX0dFU19DTlJJLklEX19fX19fX1JHRCA9IEBJRF9DTlJJDQogIEFORA0KICBkYm8uRVJQX0dFU19HR0lOVEVSU0VaMlAoTURMX0dFU19FUEVSLkRBVEFJTklaX0RUQywgTURMX0dFU19FUEVSLkRBVEFGSU5FX0RUQywgQEVQRVJfREFUQUlOSVpJTywgQEVQRVJfREFUQUZJTkUpID4gMA==";
      }
    }

    [ParameterBinding("Data inizio Periodo")]
    [PartNumber("WN6396ND")]
    public SqlParameter INPUT_EPER_DATAINIZIO = new SqlParameter("@EPER_DATAINIZIO", System.DBNull.Value)
    {
      Direction = System.Data.ParameterDirection.Input
    };

    [ParameterBinding("Data Fine Periodo")]
    [PartNumber("WN7396ND")]
    public SqlParameter INPUT_EPER_DATAFINE = new SqlParameter("@EPER_DATAFINE", System.DBNull.Value)
    {
      Direction = System.Data.ParameterDirection.Input
    };

    /// <summary>
    /// This parameter is declared after the dates here, unlike in the sibling overlap queries.
    /// SqlClient matches parameters by name, not by position, so the order has no effect once the
    /// parameters reach a command.
    /// </summary>
    [ParameterBinding("Id Centro di ricavo")]
    [PartNumber("WN8396ND")]
    public SqlParameter INPUT_ID_CNRI = new SqlParameter("@ID_CNRI", System.DBNull.Value)
    {
      Direction = System.Data.ParameterDirection.Input
    };
  }
}
