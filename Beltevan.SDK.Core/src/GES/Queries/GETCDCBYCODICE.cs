/*
 * Defines a query object with a constant command text and one text input preset to a database
 * null.
 */
using System;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.GES.Queries
{
  /// <summary>
  /// Selezione Centro di costo attivo in base al codice
  /// </summary>
  [QueryBinding(QueryBinding.QueryTypes.Query, "Selezione Centro di costo attivo in base al codice")]
  [ModelNumber("TELNEREX-PRJ-ERP-GES-QRY-GETCDCBYCODICE")]
  public class GETCDCBYCODICE : SqlQueryBase
  {
    public override string QueryText
    {
      get
      {
        return
          "U0VMRUNUDQogIE1ETF9HRVNfQ05DTy4qDQpGUk9NDQogIE1ETF9HRVNfQ05DTw0KV0hFUkUNCiAgTURMX0dFU19DTkNPLkNPRElDRV9fX1RYQyA9IEBDT0RJQ0UNCiAgQU5EDQogIE1ETF9HRVNfQ05DTy5BVFRJVk9fX19TTkcgPSAx";
      }
    }

    /// <summary>
    /// The database type follows whatever is assigned, so a string here goes out as a Unicode text
    /// parameter sized by SqlClient.
    /// </summary>
    [ParameterBinding("Codice")]
    [PartNumber("XN2396ND")]
    public SqlParameter INPUT_CODICE = new SqlParameter("@CODICE", System.DBNull.Value)
    {
      Direction = System.Data.ParameterDirection.Input
    };
  }
}
