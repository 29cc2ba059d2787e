/*
 * Declares a query model class for SqlQueryBase with a fixed query text and two input parameters,
 * INPUT_ID_CONTRATTO and INPUT_ID_USER. Both default to DBNull, so a caller that sets only one
 * still sends SQL NULL for the other.
 */
using Beltevan.SDK.Core.Platform.Data;
using System.Data.Common;
using System.Data.SqlClient;

namespace Beltevan.SDK.Core.Modules.ACQ.Queries
{
   [ModelNumber("TELNEREX-PRJ-ERP-ACQ-QRY-LISTAREECONTRATTOBYUSER")]
   [QueryBinding(QueryBinding.QueryTypes.Query, "Seleziona le Aree abbinate ad un Contratto di un Componente di un Ufficio")]
   public class LISTAREECONTRATTOBYUSER : SqlQueryBase
   {
      /// <summary>
      /// SqlClient binds by name, so the order in which the two fields are declared does not affect
      /// which placeholder each value fills.
      /// </summary>
      public override string QueryText => "U0VMRUNUDQogIE1ETF9HRVNfQVJFQS5JRF9fX19fX19SR0QNCg0KRlJPTQ0KICBNRExfR0VTX0FSRUENCklOTkVSIEpPSU4NCiAgTURMX0dFU19BUlVGIE9OIE1ETF9HRVNfQVJVRi5JREFSRUFfX19VSUQgPSBNRExfR0VTX0FSRUEuSURfX19fX19fUkdEDQpJTk5FUiBKT0lODQogIFNZU19TRUNfVUZGQyBPTiBTWVNfU0VDX1VGRkMuSURfX19fX19fUkdEID0gTURMX0dFU19BUlVGLklEVUZGQ19fX1VJRA0KSU5ORVIgSk9JTg0KICBTWVNfU0VDX1VDT00gT04gU1lTX1NFQ19VQ09NLklEVUZGQ19fX1VJRCA9IFNZU19TRUNfVUZGQy5JRF9fX19fX19SR0QNCklOTkVSIEpPSU4NCiAgTURMX0FDUV9DTkFSIE9OIE1ETF9BQ1FfQ05BUi5JREFSRUFfX19VSUQgPSBNRExfR0VTX0FSRUEuSURfX19fX19fUkdEDQpXSEVSRQ0KICBNRExfQUNRX0NOQVIuSURDTlRSX19fVUlEID0gQElEX0NPTlRSQVRUTw0KICBBTkQNCiAgTURMX0dFU19BUkVBLkFUVElWQV9fX1NORyA9IDENCiAgQU5EDQogIFNZU19TRUNfVUNPTS5JRFVTRVJfX19VSUQgPSBASURfVVNFUg0KICBBTkQNCiAgR0VUREFURSgpIEJFVFdFRU4gTURMX0dFU19BUlVGLkRBVEFJTklaX0RUQyBBTkQgTURMX0dFU19BUlVGLkRBVEFGSU5FX0RUQw==";

      [PartNumber("MN4396ID")]
      [ParameterBinding("Id Contratto")]
      public SqlParameter INPUT_ID_CONTRATTO = new SqlParameter("@ID_CONTRATTO", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };

      [PartNumber("MN5396ID")]
      [ParameterBinding("Id User")]
      public SqlParameter INPUT_ID_USER = new SqlParameter("@ID_USER", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };

   }
}
