/*
 * Defines a query object with a constant command text and a single input parameter, @ANNO. The
 * text is returned unchanged on every read.
 */
using System;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.GES.Queries
{
  /// <summary>
  /// Ricerca del Periodo in base all'Anno
  /// </summary>
  [QueryBinding(QueryBinding.QueryTypes.Query, "Ricerca del Periodo in base all'Anno")]
  [ModelNumber("TELNEREX-PRJ-ERP-GES-QRY-GETEPERBYANNO")]
  public class GETEPERBYANNO : SqlQueryBase
  {
    public override string QueryText
    {
      get
      {
        return
          "U0VMRUNUDQogIE1ETF9HRVNfRVBFUi4qDQpGUk9NDQogIE1ETF9HRVNfRVBFUg0KV0hFUkUNCllFQVIoREFUQUlOSVpfRFRDKSA9IEBBTk5PDQpBTkQNCk1PTlRIKERBVEFJTklaX0RUQykgPSAxDQpBTkQNCkRBWShEQVRBSU5JWl9EVEMpID0gMQ0KQU5EDQpZRUFSKERBVEFGSU5FX0RUQykgPSBAQU5OTw0KQU5EDQpNT05USChEQVRBRklORV9EVEMpID0gMTINCkFORA0KREFZKERBVEFGSU5FX0RUQykgPSAzMQ==";
      }
    }

    /// <summary>
    /// Starts as a database null. An int assigned to Value is sent as an integer parameter, while
    /// leaving it unset keeps the null.
    /// </summary>
    [ParameterBinding("Anno")]
    [PartNumber("XN4396ND")]
    public SqlParameter INPUT_ANNO = new SqlParameter("@ANNO", System.DBNull.Value)
    {
      Direction = System.Data.ParameterDirection.Input
    };
  }
}
