/*
 * Declares a bound query type with a fixed query text and two input parameters for a priority
 * range. Both parameters start as DBNull.Value with Input direction, so a caller has to set their
 * values before the query receives real bounds.
 */
using Beltevan.SDK.Core.Platform.Data;
using System.Data;
using System.Data.SqlClient;

namespace Beltevan.SDK.Core.Modules.ARC.Queries
{
  /// <summary>
  ///   This query finds the active policies whose priority lies
  ///   between the start and end values
  /// </summary>
  [ModelNumber("TELNEREX-PRJ-ERP-ARC-QRY-GETPOLICYFORENQUEUE")]
  [QueryBinding(QueryBinding.QueryTypes.Query, "Ricerca Policy attive e con priorita compresa tra start e end")]
  public class GETPOLICYFORENQUEUE : SqlQueryBase
  {
    #region " QUERY "

    /// <summary>
    ///  Il testo che rappresenta la query extra archiviata in SqlServer
    /// </summary>
    public override string QueryText
    {
      get
      {
        // The getter returns this literal unchanged on every read; nothing in this class
        // transforms it.
        string tStrConvert = "U0VMRUNUDQogIEVSUF9BUkNfUExDWS4qDQoNCkZST00NCiAgRVJQX0FSQ19QTENZDQpXSEVSRQ0KICBFUlBfQVJDX1BMQ1kuQVRUSVZBX19fU05HID0gMQ0KICBBTkQNCiAgRVJQX0FSQ19QTENZLlBSSU9SSVRBX0lORyBCRVRXRUVOIA0KICBAUFJJT1JJVEFfU1RBUlQgDQogIEFORCANCiAgQFBSSU9SSVRBX0VORA0KT1JERVIgQlkNCiAgRVJQX0FSQ19QTENZLlBSSU9SSVRBX0lORyBERVND";
        return (tStrConvert);
      }
    }

    #endregion " QUERY "

    #region " PARAMETER INPUT VARIABLE MANAGEMENT "

    /// <summary>
    /// Lower bound of the range, starting at DBNull.Value until assigned.
    /// </summary>
    [PartNumber("VN8396JD")]
    [ParameterBinding("Priorità start")]
    public SqlParameter INPUT_PRIORITA_START = new SqlParameter("@PRIORITA_START", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };

    [PartNumber("VN9396JD")]
    [ParameterBinding("Priorità end")]
    public SqlParameter INPUT_PRIORITA_END = new SqlParameter("@PRIORITA_END", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };

    #endregion " PARAMETER INPUT VARIABLE MANAGEMENT "
  }
}
