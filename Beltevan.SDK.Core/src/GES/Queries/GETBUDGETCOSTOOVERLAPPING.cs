/*
 * Defines a query object pairing a constant command text with a CNCO identifier and a start and
 * end date, all input-only and preset to a database null. Only the parameter values vary between
 * runs; the text is the same literal on every read. The class performs no check on the dates, so a
 * start later than the end is passed through as given.
 */
using System;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.GES.Queries
{
  /// <summary>
  /// Verifica overlapping per il Budget di costo
  /// </summary>
  [QueryBinding(QueryBinding.QueryTypes.Query, "Verifica overlapping per il Budget di costo")]
  [ModelNumber("TELNEREX-PRJ-ERP-GES-QRY-GETBUDGETCOSTOOVERLAPPING")]
  public class GETBUDGETCOSTOOVERLAPPING : SqlQueryBase
  {
    public override string QueryText
    {
      get
      {
        return
          "U0VMRUNUDQogIE1ETF9HRVNfQlVDTy5JRF9fX19fX19SR0QNCg0KRlJPTQ0KICBNRExfR0VTX0JVQ08NCklOTkVSIEpPSU4NCiAgTURMX0dFU19FUEVSIE9OIE1ETF9HRVNfRVBFUi5JRF9fX19fX19SR0QgPSBNRExfR0VTX0JVQ08uSURFUEVSX19fVUlEDQpJTk5FUiBKT0lODQogIE1ETF9HRVNfQ05DTyBPTiBNRExfR0VTX0NOQ08uSURfX19fX19fUkdEID0gTURMX0dFU19CVUNPLklEQ05DT19fX1VJRA0KV0hFUkUNCiAgTURMX0dFU19DTkNPLklEX19fX19fX1JHRCA9IEBJRF9DTkNPDQogIEFORA0KICBkYm8uRVJQX0dFU19HR0lOVEVSU0VaMlAoTURMX0dFU19FUEVSLkRBVEFJTklaX0RUQywgTURMX0dFU19FUEVSLkRBVEFGSU5FX0RUQywgQEVQRVJfREFUQUlOSVpJTywgQEVQRVJfREFUQUZJTkUpID4gMA==";
      }
    }

    [ParameterBinding("Id Centro di costo")]
    [PartNumber("WN2396ND")]
    public SqlParameter INPUT_ID_CNCO = new SqlParameter("@ID_CNCO", System.DBNull.Value)
    {
      Direction = System.Data.ParameterDirection.Input
    };

    /// <summary>
    /// The two date fields are independent objects: assigning the start does not set the end, which
    /// stays a database null until given its own value.
    /// </summary>
    [ParameterBinding("Data inizio Periodo")]
    [PartNumber("WN3396ND")]
    public SqlParameter INPUT_EPER_DATAINIZIO = new SqlParameter("@EPER_DATAINIZIO", System.DBNull.Value)
    {
      Direction = System.Data.ParameterDirection.Input
    };

    [ParameterBinding("Data Fine Periodo")]
    [PartNumber("WN4396ND")]
    public SqlParameter INPUT_EPER_DATAFINE = new SqlParameter("@EPER_DATAFINE", System.DBNull.Value)
    {
      Direction = System.Data.ParameterDirection.Input
    };
  }
}
