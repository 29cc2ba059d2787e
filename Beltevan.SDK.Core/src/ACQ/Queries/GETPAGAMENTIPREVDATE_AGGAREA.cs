/*
 * Declares a query model class for SqlQueryBase with a fixed query text and one input parameter
 * that starts as DBNull.
 */
using Beltevan.SDK.Core.Platform.Data;
using System.Data.Common;
using System.Data.SqlClient;

namespace Beltevan.SDK.Core.Modules.ACQ.Queries
{
   /// <summary>
   /// The QueryBinding description below is the same as the one on GETPAGAMENTIPREVDATE. Among the
   /// attributes, only the ModelNumber string tells the two classes apart.
   /// </summary>
   [ModelNumber("TELNEREX-PRJ-ERP-ACQ-QRY-GETPAGAMENTIPREVDATE_AGGAREA")]
   [QueryBinding(QueryBinding.QueryTypes.Query, "Query per il calcolo delle date dei pagamenti dei preventivi")]
   public class GETPAGAMENTIPREVDATE_AGGAREA : SqlQueryBase
   {
      public override string QueryText => "U0VMRUNUDQogIE1ETF9BQ1FfUFBBRy4qDQoNCkZST00NCiAgTURMX0FDUV9QUEFHDQpXSEVSRQ0KICBNRExfQUNRX1BQQUcuSURQUkVWX19fVUlEID0gQElEX1BSRVZFTlRJVk8NCk9SREVSIEJZDQogIE1ETF9BQ1FfUFBBRy5QRVJNRVNJX19JTkc=";

      [PartNumber("KN4396ID")]
      [ParameterBinding("Id Preventivo")]
      public SqlParameter INPUT_ID_PREVENTIVO = new SqlParameter("@ID_PREVENTIVO", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };

   }
}
