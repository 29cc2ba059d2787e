/*
 * Declares a SQL query class with three input parameters, labelled as a cost-centre id, a period
 * id and a cost-item id, plus a fixed QueryText. The first two names repeat those of
 * GETBUDGETCOSTOBYRDCC but live in separate SqlParameter objects created per instance, so values
 * set on one query object never carry over to another. Its QueryBinding description, unlike those
 * of the two budget queries before it, speaks of checking that a budget exists for the following
 * year.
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
  /// The description is only attached as attribute data, and nothing in this class reads it.
  /// </summary>
  [ModelNumber("TELNEREX-PRJ-ERP-ACQ-QRY-GETBUDGETCOSTOBYVOCECOSTO")]
  [QueryBinding(QueryBinding.QueryTypes.Query, "Verifica dell'esistenza del relativo Budget per l'anno successivo")]
  public class GETBUDGETCOSTOBYVOCECOSTO : SqlQueryBase
  {
    #region Variables

    /// <summary>
    /// Each of the three fields starts as DBNull.Value with Input direction and stays NULL until
    /// its Value is assigned.
    /// </summary>
    [PartNumber("FN8396ID")][ParameterBinding("Id del Centro di Costo")] public SqlParameter INPUT_ID_CENTROCOSTO = new SqlParameter("@ID_CENTROCOSTO", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };

    [PartNumber("FN9396ID")][ParameterBinding("Id del Periodo")] public SqlParameter INPUT_ID_PERIODO = new SqlParameter("@ID_PERIODO", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };

    /// <summary>
    /// The names carry the @ prefix SqlClient uses for named binding, so renaming one here without
    /// changing the query text would leave its placeholder unbound.
    /// </summary>
    [PartNumber("GN0396ID")][ParameterBinding("Id della Voce di Costo")] public SqlParameter INPUT_ID_VOCECOSTO = new SqlParameter("@ID_VOCECOSTO", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };

		#endregion

		public override string QueryText
    {
      get
      {
        // The getter builds nothing: it returns one literal, so the query text is the same
        // whichever parameters hold values.
        return "U0VMRUNUICANCiAgTURMX0dFU19CVUNPLioNCg0KRlJPTQ0KICBNRExfQ05UX0NWT0MNCklOTkVSIEpPSU4NCiAgTURMX0NOVF9DTVZDIE9OIE1ETF9DTlRfQ01WQy5JRF9fX19fX19SR0QgPSBNRExfQ05UX0NWT0MuSURDTVZDX19fVUlEDQpJTk5FUiBKT0lODQogIE1ETF9DTlRfQ0dSVSBPTiBNRExfQ05UX0NHUlUuSURfX19fX19fUkdEID0gTURMX0NOVF9DTVZDLklEQ0dSVV9fX1VJRA0KSU5ORVIgSk9JTg0KICBNRExfR0VTX1NCVkMgT04gTURMX0dFU19TQlZDLklEQ1ZPQ19fX1VJRCA9IE1ETF9DTlRfQ1ZPQy5JRF9fX19fX19SR0QNCklOTkVSIEpPSU4NCiAgTURMX0dFU19TQkdDIE9OIE1ETF9HRVNfU0JHQy5JRF9fX19fX19SR0QgPSBNRExfR0VTX1NCVkMuSURTQkdDX19fVUlEDQoJCQkgIEFORCBNRExfR0VTX1NCR0MuSURDR1JVX19fVUlEID0gTURMX0NOVF9DR1JVLklEX19fX19fX1JHRA0KSU5ORVIgSk9JTg0KICBNRExfR0VTX0JVQ08gT04gTURMX0dFU19CVUNPLklEX19fX19fX1JHRCA9IE1ETF9HRVNfU0JHQy5JREJVQ09fX19VSUQNCldIRVJFDQogIE1ETF9HRVNfQlVDTy5JRENOQ09fX19VSUQgPSBASURfQ0VOVFJPQ09TVE8NCiAgQU5EDQogIE1ETF9HRVNfQlVDTy5JREVQRVJfX19VSUQgPSBASURfUEVSSU9ETw0KICBBTkQNCiAgTURMX0NOVF9DVk9DLklEX19fX19fX1JHRCA9IEBJRF9WT0NFQ09TVE8=";
      }
    }
  }
}
