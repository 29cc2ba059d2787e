/*
 * Defines a query object made of a constant command text and two input parameters that start as
 * database nulls. Callers set both parameter values on an instance before running it. The text
 * never changes, so inputs reach the database only through these parameter objects.
 */
using System;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.GES.Queries
{
  /// <summary>
  /// Ricerca del Periodo in base al Nome
  /// </summary>
  [QueryBinding(QueryBinding.QueryTypes.Query, "Ricerca del Periodo in base al Nome")]
  [ModelNumber("TELNEREX-PRJ-ERP-GES-QRY-FINDPERIODOBYNOME")]
  public class FINDPERIODOBYNOME : SqlQueryBase
  {
    public override string QueryText
    {
      get
      {
        return
          "U0VMRUNUDQogIE1ETF9HRVNfRVBFUi4qDQoNCkZST00NCiAgTURMX0dFU19FUEVSDQpXSEVSRQ0KICBNRExfR0VTX0VQRVIuTk9NRV9fX19fVFhHID0gQE5PTUVfUEVSSU9ETw0KICBBTkQNCiAgTURMX0dFU19FUEVSLklERVNFUl9fX1VJRCA9IEBJRF9FU0VSQ0laSU8=";
      }
    }

    [ParameterBinding("Nome Periodo")]
    [PartNumber("UN7396ND")]
    public SqlParameter INPUT_NOME_PERIODO = new SqlParameter("@NOME_PERIODO", System.DBNull.Value)
    {
      Direction = System.Data.ParameterDirection.Input
    };

    [ParameterBinding("Id Esercizio")]
    [PartNumber("UN8396ND")]
    public SqlParameter INPUT_ID_ESERCIZIO = new SqlParameter("@ID_ESERCIZIO", System.DBNull.Value)
    {
      Direction = System.Data.ParameterDirection.Input
    };
  }
}
