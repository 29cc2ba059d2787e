/*
 * Defines a query object with a constant command text and two identifier inputs. Each instance
 * builds its own parameter objects from the field initializers, so two instances never share a
 * parameter. A value left unset is a database null, not a C# null.
 */
using System;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.GES.Queries
{
  /// <summary>
  /// Ricerca Sub budget centro di costo
  /// </summary>
  [QueryBinding(QueryBinding.QueryTypes.Query, "Ricerca Sub budget centro di costo")]
  [ModelNumber("TELNEREX-PRJ-ERP-GES-QRY-FINDSUBBUDGETGRUPPOCENTROCOSTO")]
  public class FINDSUBBUDGETGRUPPOCENTROCOSTO : SqlQueryBase
  {
    public override string QueryText
    {
      get
      {
        // Returned unchanged on every read; no input value is concatenated into it.
        return
          "U0VMRUNUDQogIE1ETF9HRVNfU0JHQy4qDQoNCkZST00NCiAgTURMX0dFU19TQkdDDQpXSEVSRQ0KICBNRExfR0VTX1NCR0MuSURCVUNPX19fVUlEID0gQElEX0JVREdFVF9DT1NUTw0KICBBTkQNCiAgTURMX0dFU19TQkdDLklEQ0dSVV9fX1VJRCA9IEBJRF9HUlVQUE9fQ09TVE8=";
      }
    }

    [ParameterBinding("Id Budget")]
    [PartNumber("VN0396ND")]
    public SqlParameter INPUT_ID_BUDGET_COSTO = new SqlParameter("@ID_BUDGET_COSTO", System.DBNull.Value)
    {
      Direction = System.Data.ParameterDirection.Input
    };

    [ParameterBinding("Id Gruppo di costo")]
    [PartNumber("VN1396ND")]
    public SqlParameter INPUT_ID_GRUPPO_COSTO = new SqlParameter("@ID_GRUPPO_COSTO", System.DBNull.Value)
    {
      Direction = System.Data.ParameterDirection.Input
    };
  }
}
