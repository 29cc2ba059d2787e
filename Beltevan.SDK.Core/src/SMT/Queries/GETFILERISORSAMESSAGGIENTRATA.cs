/*
 * Defines a query with one input parameter: QueryText supplies a fixed query string, and @ID
 * starts as DBNull until a caller assigns it.
 */
namespace Beltevan.SDK.Core.Modules.SMT.Queries
{
 using System;
 using Beltevan.SDK.Core.Platform.Data;
 using System.Xml.Serialization;
 using System.Data.SqlClient;


 [ModelNumber("TELNEREX-PRJ-ERP-SMT-QRY-GETFILERISORSAMESSAGGIENTRATA")]
 [QueryBinding(QueryBinding.QueryTypes.Query, "Seleziona gli FPTR delle risorse dei messaggi in entrata")]
 public class GETFILERISORSAMESSAGGIENTRATA : SqlQueryBase
 {
  public override string QueryText
  {
   get
   {
    // Every read returns the same literal, so parameter values are never spliced into the text.
    return @"U0VMRUNUDQogIFNZU19ETVNfRlBUUi4qDQoNCkZST00NCiAgU1lTX0RNU19GUFRSDQpJTk5FUiBKT0lODQogIFNZU19ETVNfRklMRSBPTiBTWVNfRE1TX0ZQVFIuSURGSUxFX19fVUlEID0gU1lTX0RNU19GSUxFLklEX19fX19fX1JHRA0KV0hFUkUNCiAgU1lTX0RNU19GUFRSLklERU5USVRZX1VJRCA9IEBJRCANCiAgQU5EDQogIFNZU19ETVNfRlBUUi5SVU9MT19fX19UWEMgPSAnUk1TVSc=";
   }
  }

  [PartNumber("RN3396JD")]
  [ParameterBinding("Id Messaggio in entrata")]
  public System.Data.SqlClient.SqlParameter INPUT_ID = new System.Data.SqlClient.SqlParameter("@ID", System.DBNull.Value)
  {
   Direction = System.Data.ParameterDirection.Input
  };
 }
}
