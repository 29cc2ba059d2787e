using Beltevan.SDK.Core.Platform.Data;
using System.Data;
using System.Data.SqlClient;

namespace Beltevan.SDK.Core.Modules.ARC.Queries
{
  /// <summary>
  ///   This method run query to find last ordinale used for the selected volumi
  ///   to realize only on key for the serie
  /// </summary>
  [ModelNumber("TELNEREX-PRJ-ERP-ARC-QRY-GETLASTORDINALEVOLUME")]
  [QueryBinding(QueryBinding.QueryTypes.Query, "Ricerca l'ultimo numero di ordinale da assegnare in base al set di volumi")]
  public class GETLASTORDINALEVOLUME : SqlQueryBase
  {
    #region " QUERY "

    /// <summary>
    ///  Il testo che rappresenta la query extra archiviata in SqlServer
    /// </summary>
    public override string QueryText
    {
      get
      {
        // The text is returned exactly as stored. Keep this string and the parameter name below in
        // step, because the parameter is bound by that name.
        string tStrConvert = "U0VMRUNUDQogIE9SRElOQUxFX0lORyA9IENPQUxFU0NFKE1BWChPUkRJTkFMRV9JTkcpLCAwKSArIDENCg0KRlJPTQ0KICBFUlBfQVJDX1ZPTFUNCldIRVJFDQogIEVSUF9BUkNfVk9MVS5JRFZTRVRfX19VSUQgPSBASURfU0VUVk9MVU1J";
        return (tStrConvert);
      }
    }

    #endregion " QUERY "

    #region " PARAMETER INPUT VARIABLE MANAGEMENT "

    /// <summary>
    /// The value starts as DBNull, so the caller must set it to the set id before running, or the
    /// filter compares against NULL and matches nothing.
    /// </summary>
    [PartNumber("VN6396JD")]
    [ParameterBinding("Id Set dei Volumi")]
    public SqlParameter INPUT_ID_SETVOLUMI = new SqlParameter("@ID_SETVOLUMI", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };

    #endregion " PARAMETER INPUT VARIABLE MANAGEMENT "
  }
}
