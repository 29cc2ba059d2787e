/*
 * Defines a query class that its ModelNumber and QueryBinding attributes register as a plain
 * Query; its only behaviour is the QueryText override, and it declares no parameters, so callers
 * supply no input.
 */
namespace Beltevan.SDK.Core.Modules.SMT.Queries
{
 using Beltevan.SDK.Core.Platform.Data;
 using System.Xml.Serialization;
 using System.Data.SqlClient;


 [ModelNumber("TELNEREX-PRJ-ERP-SMT-QRY-GETJOBSLAVORABILI")]
 [QueryBinding(QueryBinding.QueryTypes.Query, "Seleziona TOP 100 dei Jobs di Messaggi in uscita")]
 public class GETJOBSLAVORABILI : SqlQueryBase
 {
  public override string QueryText
  {
   get
   {
    // The getter returns the same constant literal on every call, so the text never varies by
    // instance or state.
    return @"U0VMRUNUIFRPUCAoMTAwKQ0KICBTWVNfU01UX0pPQlMuKg0KDQpGUk9NDQogIFNZU19TTVRfSk9CUw0KV0hFUkUNCiAgKFNZU19TTVRfSk9CUy5TVEFUT19fX19UWEMgPSAnUEVORElORycgT1IgU1lTX1NNVF9KT0JTLlNUQVRPX19fX1RYQyA9ICdSRVRSWScpDQogIEFORA0KICBTWVNfU01UX0pPQlMuREFUQVNDSERfRFRDIDwgR0VUREFURSgpDQpPUkRFUiBCWQ0KICBTWVNfU01UX0pPQlMuREFUQVNDSERfRFRD";
   }
  }
 }
}
