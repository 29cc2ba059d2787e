/*
 * Declares a query model class for SqlQueryBase with a fixed query text and one input parameter,
 * INPUT_ID_MISSIONE, which starts as DBNull.
 */
using Beltevan.SDK.Core.Platform.Data;
using System.Data.Common;
using System.Data.SqlClient;

namespace Beltevan.SDK.Core.Modules.ACQ.Queries
{
   [ModelNumber("TELNEREX-PRJ-ERP-ACQ-QRY-GETVOCISPESAASSOCIATEMISSIONE")]
   [QueryBinding(QueryBinding.QueryTypes.Query, "Seleziona le Voci di Nota spese di una Missione")]
   public class GETVOCISPESAASSOCIATEMISSIONE : SqlQueryBase
   {
      /// <summary>
      /// The text is a constant literal, so the only value that changes between runs of this class
      /// is the one assigned to INPUT_ID_MISSIONE.
      /// </summary>
      public override string QueryText => "U0VMRUNUDQogIE1ETF9BQ1FfTlRWQy5JRF9fX19fX19SR0QNCg0KRlJPTQ0KICBNRExfQUNRX05UVkMNCklOTkVSIEpPSU4NCiAgTURMX0FDUV9OVFNQIE9OIE1ETF9BQ1FfTlRTUC5JRF9fX19fX19SR0QgPSBNRExfQUNRX05UVkMuSUROVFNQX19fVUlEDQpJTk5FUiBKT0lODQogIE1ETF9BQ1FfTUlTUyBPTiBNRExfQUNRX01JU1MuSURfX19fX19fUkdEID0gTURMX0FDUV9OVFNQLklETUlTU19fX1VJRA0KV0hFUkUNCiAgTURMX0FDUV9NSVNTLklEX19fX19fX1JHRCA9IEBJRF9NSVNTSU9ORQ==";

      [PartNumber("MN0396ID")]
      [ParameterBinding("Id della Missione")]
      public SqlParameter INPUT_ID_MISSIONE = new SqlParameter("@ID_MISSIONE", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };

   }
}
