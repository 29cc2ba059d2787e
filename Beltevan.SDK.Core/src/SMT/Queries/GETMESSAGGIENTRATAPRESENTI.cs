/*
 * Defines a query class that its attributes register as a Query, with fixed text and three input
 * parameters that callers fill before running it. Each parameter is a public SqlParameter field
 * tagged with a PartNumber and a ParameterBinding label.
 */
namespace Beltevan.SDK.Core.Modules.SMT.Queries
{
 using System;
 using Beltevan.SDK.Core.Platform.Data;
 using System.Xml.Serialization;
 using System.Data.SqlClient;


 [ModelNumber("TELNEREX-PRJ-ERP-SMT-QRY-GETMESSAGGIENTRATAPRESENTI")]
 [QueryBinding(QueryBinding.QueryTypes.Query, "Seleziona Messaggi in entrata di un account POP in base all'identifier")]
 public class GETMESSAGGIENTRATAPRESENTI : SqlQueryBase
 {
  public override string QueryText
  {
   get
   {
    // The getter returns one constant literal, so only the three parameter values change between
    // runs.
    return @"U0VMRUNUDQogIFNZU19TTVRfTUVTRS5JRE1FU1NSVl9UWEcNCkZST00NCiAgU1lTX1NNVF9NRVNFDQpXSEVSRQ0KICBTWVNfU01UX01FU0UuSURBUE9QX19fVUlEID0gQElEQUNDT1VOVA0KICBBTkQNCiAgU1lTX1NNVF9NRVNFLklETUVTU1JWX1RYRyBCRVRXRUVOIEBMT1dJRCBBTkQgQEhJR0hJRA==";
   }
  }

  /// <summary>
  /// Each instance gets its own SqlParameter. The initial DBNull.Value makes an unset parameter go
  /// to the database as SQL NULL.
  /// </summary>
  [PartNumber("RN7396JD")]
  [ParameterBinding("HighId")]
  public System.Data.SqlClient.SqlParameter INPUT_HIGHID = new System.Data.SqlClient.SqlParameter("@HIGHID", System.DBNull.Value)
  {
   Direction = System.Data.ParameterDirection.Input
  };

  /// <summary>
  /// Starts as DBNull.Value like INPUT_HIGHID, so it is sent as NULL unless a value is assigned
  /// first.
  /// </summary>
  [PartNumber("RN8396JD")]
  [ParameterBinding("LowId")]
  public System.Data.SqlClient.SqlParameter INPUT_LOWID = new System.Data.SqlClient.SqlParameter("@LOWID", System.DBNull.Value)
  {
   Direction = System.Data.ParameterDirection.Input
  };

  [PartNumber("RN9396JD")]
  [ParameterBinding("Id Account POP")]
  public System.Data.SqlClient.SqlParameter INPUT_IDACCOUNT = new System.Data.SqlClient.SqlParameter("@IDACCOUNT", System.DBNull.Value)
  {
   Direction = System.Data.ParameterDirection.Input
  };
 }
}
