/*
 * Defines a single-parameter SQL query class. QueryText hands SqlQueryBase a fixed string literal,
 * and the one public SqlParameter field carries the value the caller sets before the query runs.
 * Its QueryBinding marks it as a Query and gives it the same description text as
 * GETBUDGETCOSTOBYRDCC.
 */
namespace Beltevan.SDK.Core.Modules.ACQ.Queries
{
  using Taldaro.SDK.Core;
  using System;
  using System.Data.SqlClient;
  using Beltevan.SDK.Core;
  using Beltevan.SDK.Core.Platform;
  using Beltevan.SDK.Core.Platform.Data;

  /// <summary>
  /// ModelNumber and QueryBinding are attribute metadata only, and nothing in this class reads the
  /// description text.
  /// </summary>
  [ModelNumber("TELNEREX-PRJ-ERP-ACQ-QRY-GETBUDGETCOSTOBYRDAC")]
  [QueryBinding(QueryBinding.QueryTypes.Query, "Esegue una Query per trovare tutti i Budget dei Centri di Costo sui quali intervenire")]
  public class GETBUDGETCOSTOBYRDAC : SqlQueryBase
  {
    public override string QueryText
    {
      get
      {
        // Returns the same literal on every call and never reads INPUT_ID_RDAC, so any id value
        // has to travel through the parameter object rather than through this text.
        return "U0VMRUNUIERJU1RJTkNUDQogIE1ETF9HRVNfQlVDTy5JRF9fX19fX19SR0QNCg0KRlJPTQ0KICBNRExfQUNRX1JEQUMNCklOTkVSIEpPSU4NCiAgTURMX0FDUV9SRENDIE9OIE1ETF9BQ1FfUkRDQy5JRFJFQ09fX19VSUQgPSBNRExfQUNRX1JEQUMuSURfX19fX19fUkdEDQpJTk5FUiBKT0lODQogIE1ETF9HRVNfRVBFUiBPTiBNRExfR0VTX0VQRVIuSURfX19fX19fUkdEID0gTURMX0FDUV9SRENDLklERVBFUl9fX1VJRA0KSU5ORVIgSk9JTg0KICBNRExfR0VTX0NOQ08gT04gTURMX0dFU19DTkNPLklEX19fX19fX1JHRCA9IE1ETF9BQ1FfUkRDQy5JRENOQ09fX19VSUQNCklOTkVSIEpPSU4NCiAgTURMX0dFU19CVUNPIE9OIE1ETF9HRVNfQlVDTy5JRENOQ09fX19VSUQgPSBNRExfR0VTX0NOQ08uSURfX19fX19fUkdEIEFORCBNRExfR0VTX0JVQ08uSURFUEVSX19fVUlEID0gTURMX0dFU19FUEVSLklEX19fX19fX1JHRA0KV0hFUkUNCiAgTURMX0FDUV9SREFDLklEX19fX19fX1JHRCA9IEBJRF9SREFD";
      }
    }

    /// <summary>
    /// Each instance gets its own parameter, starting at DBNull.Value, which SqlClient sends as SQL
    /// NULL. An unset field therefore stays NULL rather than failing here. Input direction means no
    /// value is written back to it.
    /// </summary>
    [PartNumber("FN3396ID")][ParameterBinding("Id della RDA")] public SqlParameter INPUT_ID_RDAC = new SqlParameter("@ID_RDAC", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };
  }
}
