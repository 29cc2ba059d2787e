/*
 * Declares a query model class for SqlQueryBase with a fixed query text and one input parameter,
 * INPUT_ID_ORDINE, which defaults to DBNull.
 */
using Beltevan.SDK.Core.Platform.Data;
using System.Data.Common;
using System.Data.SqlClient;

namespace Beltevan.SDK.Core.Modules.ACQ.Queries
{
   [ModelNumber("TELNEREX-PRJ-ERP-ACQ-QRY-GETRDAORDINE")]
   [QueryBinding(QueryBinding.QueryTypes.Query, "Seleziona la RDA di un Ordine con Preventivo")]
   public class GETRDAORDINE : SqlQueryBase
   {
      /// <summary>
      /// Returned unchanged on every read. Renaming a parameter below without matching the text
      /// leaves that placeholder without a value.
      /// </summary>
      public override string QueryText => "U0VMRUNUIERJU1RJTkNUDQogIE1ETF9BQ1FfUFJFVi5JRFJEQUNfX19VSUQNCkZST00NCiAgTURMX0FDUV9PUkRODQpJTk5FUiBKT0lODQogIE1ETF9BQ1FfT1JSRyBPTiBNRExfQUNRX09SUkcuSURPUkROX19fVUlEID0gTURMX0FDUV9PUkROLklEX19fX19fX1JHRA0KSU5ORVIgSk9JTg0KICBNRExfQUNRX1BSUkcgT04gTURMX0FDUV9QUlJHLklEX19fX19fX1JHRCA9IE1ETF9BQ1FfT1JSRy5JRFBSUkdfX19VSUQNCklOTkVSIEpPSU4NCiAgTURMX0FDUV9QUkVWIE9OIE1ETF9BQ1FfUFJSRy5JRFBSRVZfX19VSUQgPSBNRExfQUNRX1BSRVYuSURfX19fX19fUkdEDQpXSEVSRQ0KICBNRExfQUNRX09SRE4uSURfX19fX19fUkdEID0gQElEX09SRElORQ==";

      [PartNumber("LN3396ID")]
      [ParameterBinding("Id Ordine")]
      public SqlParameter INPUT_ID_ORDINE = new SqlParameter("@ID_ORDINE", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };

   }
}
