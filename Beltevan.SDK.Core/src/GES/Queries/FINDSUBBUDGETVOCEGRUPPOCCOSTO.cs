/*
 * Defines a query object whose constant text runs with two identifier inputs, both preset to a
 * database null. The two fields are independent: setting one does not touch the other, and one
 * left unset stays a null.
 */
using System;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.GES.Queries
{
  /// <summary>
  /// Verifica che non ci sia già una Voce per Gruppo di Costo simile nel Budget
  /// </summary>
  [QueryBinding(QueryBinding.QueryTypes.Query, "Verifica che non ci sia già una Voce per Gruppo di Costo simile nel Budget")]
  [ModelNumber("TELNEREX-PRJ-ERP-GES-QRY-FINDSUBBUDGETVOCEGRUPPOCCOSTO")]
  public class FINDSUBBUDGETVOCEGRUPPOCCOSTO : SqlQueryBase
  {
    public override string QueryText
    {
      get
      {
        return
          "U0VMRUNUDQogIE1ETF9HRVNfU0JWQy4qDQoNCkZST00NCiAgTURMX0dFU19TQlZDDQpXSEVSRQ0KICBNRExfR0VTX1NCVkMuSURTQkdDX19fVUlEID0gQElEX1NVQkJVREdFVF9HUkNPU1RPDQogIEFORA0KICBNRExfR0VTX1NCVkMuSURDVk9DX19fVUlEID0gQElEX1ZPQ0VfQ09TVE8=";
      }
    }

    /// <summary>
    /// The name keeps its @ prefix, which SqlClient matches against the name used in the command
    /// text. Renaming it here alone would break that match.
    /// </summary>
    [ParameterBinding("Id subbudget gruppo di costo")]
    [PartNumber("VN3396ND")]
    public SqlParameter INPUT_ID_SUBBUDGET_GRCOSTO = new SqlParameter("@ID_SUBBUDGET_GRCOSTO", System.DBNull.Value)
    {
      Direction = System.Data.ParameterDirection.Input
    };

    [ParameterBinding("Id Voce di costo")]
    [PartNumber("VN4396ND")]
    public SqlParameter INPUT_ID_VOCE_COSTO = new SqlParameter("@ID_VOCE_COSTO", System.DBNull.Value)
    {
      Direction = System.Data.ParameterDirection.Input
    };
  }
}
