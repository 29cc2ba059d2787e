/*
 * Declares a query model class for SqlQueryBase with a fixed query text and one input parameter,
 * INPUT_ID_USER. The parameter starts as DBNull, so a caller must assign Value or SQL NULL is
 * sent.
 */
using Beltevan.SDK.Core.Platform.Data;
using System.Data.Common;
using System.Data.SqlClient;

namespace Beltevan.SDK.Core.Modules.ACQ.Queries
{
   [ModelNumber("TELNEREX-PRJ-ERP-ACQ-QRY-LISTAREEBYUSER")]
   [QueryBinding(QueryBinding.QueryTypes.Query, "Seleziona le Aree a cui ha accesso il Componente di un Ufficio")]
   public class LISTAREEBYUSER : SqlQueryBase
   {
      /// <summary>
      /// Expression-bodied: each read yields the same literal, and the class holds no other state
      /// apart from the parameter field.
      /// </summary>
      public override string QueryText => "U0VMRUNUIERJU1RJTkNUDQogIE1ETF9HRVNfQVJFQS4qDQoNCkZST00NCiAgTURMX0dFU19BUkVBDQpJTk5FUiBKT0lODQogIE1ETF9HRVNfQVJVRiBPTiBNRExfR0VTX0FSVUYuSURBUkVBX19fVUlEID0gTURMX0dFU19BUkVBLklEX19fX19fX1JHRA0KSU5ORVIgSk9JTg0KICBTWVNfU0VDX1VGRkMgT04gU1lTX1NFQ19VRkZDLklEX19fX19fX1JHRCA9IE1ETF9HRVNfQVJVRi5JRFVGRkNfX19VSUQNCklOTkVSIEpPSU4NCiAgU1lTX1NFQ19VQ09NIE9OIFNZU19TRUNfVUNPTS5JRFVGRkNfX19VSUQgPSBTWVNfU0VDX1VGRkMuSURfX19fX19fUkdEDQpXSEVSRQ0KICBNRExfR0VTX0FSRUEuQVRUSVZBX19fU05HID0gMQ0KICBBTkQNCiAgU1lTX1NFQ19VQ09NLklEVVNFUl9fX1VJRCA9IEBJRF9VU0VSDQogIEFORA0KICBHRVREQVRFKCkgQkVUV0VFTiBNRExfR0VTX0FSVUYuREFUQUlOSVpfRFRDIEFORCBNRExfR0VTX0FSVUYuREFUQUZJTkVfRFRDDQpPUkRFUiBCWQ0KICBNRExfR0VTX0FSRUEuTk9NRV9fX19fVFhH";

      [PartNumber("MN2396ID")]
      [ParameterBinding("Id User")]
      public SqlParameter INPUT_ID_USER = new SqlParameter("@ID_USER", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };

   }
}
