using System;
using System.Data.SqlClient;
using System.Text;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.GES.Queries
{
  /// <summary>
  /// Situazione dei Costi di un Centro di Costo in un Periodo: importo impegnato (ripartizioni RDCC dei
  /// documenti di acquisto) e importo effettivo (conti di costo FPCC delle fatture passive), limitati a una
  /// Voce di Costo o a un Gruppo di Costo quando indicati.
  /// </summary>
  [QueryBinding(QueryBinding.QueryTypes.Query, "Situazione dei Costi di un Centro di Costo in un Periodo")]
  [ModelNumber("TELNEREX-PRJ-ERP-GES-QRY-GETSITUAZIONECOSTI")]
  public class GETSITUAZIONECOSTI : SqlQueryBase
  {
    /// <summary>
    /// One row with IMPORTO_IMPEGNATO and IMPORTO_EFFETTIVO (0 when nothing matches).
    /// </summary>
    public override string QueryText
    {
      get
      {
        return Convert.ToBase64String(Encoding.UTF8.GetBytes(
          "SELECT " +
          "  ISNULL((SELECT SUM(RDCC.IMPORTO__IMP) FROM MDL_ACQ_RDCC RDCC " +
          "    LEFT JOIN MDL_CNT_CVOC CVOC ON CVOC.ID_______RGD = RDCC.IDCVOC___UID " +
          "    LEFT JOIN MDL_CNT_CMVC CMVC ON CMVC.ID_______RGD = CVOC.IDCMVC___UID " +
          "    WHERE RDCC.IDCNCO___UID = @IDCNCO AND RDCC.IDEPER___UID = @IDEPER " +
          "      AND (@IDCVOC IS NULL OR RDCC.IDCVOC___UID = @IDCVOC) " +
          "      AND (@IDCGRU IS NULL OR CMVC.IDCGRU___UID = @IDCGRU)), 0) AS IMPORTO_IMPEGNATO, " +
          "  ISNULL((SELECT SUM(FPCC.IMPORTO__IMP) FROM MDL_CNT_FPCC FPCC " +
          "    LEFT JOIN MDL_CNT_CVOC CVOC ON CVOC.ID_______RGD = FPCC.IDCVOC___UID " +
          "    LEFT JOIN MDL_CNT_CMVC CMVC ON CMVC.ID_______RGD = CVOC.IDCMVC___UID " +
          "    WHERE FPCC.IDCNCO___UID = @IDCNCO AND FPCC.IDEPER___UID = @IDEPER " +
          "      AND (@IDCVOC IS NULL OR FPCC.IDCVOC___UID = @IDCVOC) " +
          "      AND (@IDCGRU IS NULL OR CMVC.IDCGRU___UID = @IDCGRU)), 0) AS IMPORTO_EFFETTIVO"));
      }
    }

    [ParameterBinding("Id Centro di Costo")]
    public SqlParameter INPUT_IDCNCO = new SqlParameter("@IDCNCO", System.DBNull.Value)
    {
      Direction = System.Data.ParameterDirection.Input
    };

    [ParameterBinding("Id Periodo")]
    public SqlParameter INPUT_IDEPER = new SqlParameter("@IDEPER", System.DBNull.Value)
    {
      Direction = System.Data.ParameterDirection.Input
    };

    /// <summary>
    /// Optional: SQL NULL takes every Voce di Costo.
    /// </summary>
    [ParameterBinding("Id Voce di Costo")]
    public SqlParameter INPUT_IDCVOC = new SqlParameter("@IDCVOC", System.DBNull.Value)
    {
      Direction = System.Data.ParameterDirection.Input
    };

    /// <summary>
    /// Optional: SQL NULL takes every Gruppo di Costo.
    /// </summary>
    [ParameterBinding("Id Gruppo di Costo")]
    public SqlParameter INPUT_IDCGRU = new SqlParameter("@IDCGRU", System.DBNull.Value)
    {
      Direction = System.Data.ParameterDirection.Input
    };
  }
}
