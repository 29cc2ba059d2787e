/*
 * Declares a query model class that gives SqlQueryBase a fixed query text and two named input
 * parameters, each tagged with binding attributes. Both parameters start as DBNull, so any value
 * the caller leaves unset is sent as SQL NULL.
 */
using Beltevan.SDK.Core.Platform.Data;
using System.Data.Common;
using System.Data.SqlClient;

namespace Beltevan.SDK.Core.Modules.ACQ.Queries
{
   [ModelNumber("TELNEREX-PRJ-ERP-ACQ-QRY-GETPAGAMENTIPREVDATE")]
   [QueryBinding(QueryBinding.QueryTypes.Query, "Query per il calcolo delle date dei pagamenti dei preventivi")]
   public class GETPAGAMENTIPREVDATE : SqlQueryBase
   {
      /// <summary>
      /// Expression-bodied, so every read returns the same literal. Any @-placeholder in the text
      /// gets a value only from a parameter whose name matches exactly, because SqlClient binds by
      /// name and not by field order.
      /// </summary>
      public override string QueryText => "U0VMRUNUDQogIFJPV19OVU1CRVIoKSBPVkVSIChPcmRlciBieSBNRExfQUNRX1BQQUcuUEVSTUVTSV9fSU5HKSBBUyBST1dOVU1CRVIsDQogIE1ETF9BQ1FfUFBBRy5JRF9fX19fX19SR0QgICAgICAgICAgICAgICAgICAgICAgICAgICAgICBBUyBJRF9QQUdBTUVOVE8sDQogIE1ETF9BQ1FfUFBBRy5QRVJNRVNJX19JTkcgICAgICAgICAgICAgICAgICAgICAgICAgICAgICBBUyBQRVJJT0RPX01FU0kNCg0KRlJPTQ0KICBNRExfQUNRX1BQQUcNCldIRVJFDQogIE1ETF9BQ1FfUFBBRy5JRFBSRVZfX19VSUQgPSBASURfUFJFVkVOVElWTw0KICBBTkQNCiAgTURMX0FDUV9QUEFHLk1PREZBVFRfX1RYQyA9IEBNT0RfRkFUVFVSQVpJT05FDQpPUkRFUiBCWQ0KICBNRExfQUNRX1BQQUcuUEVSTUVTSV9fSU5H";

      [PartNumber("KN1396ID")]
      [ParameterBinding("Id Preventivo")]
      public SqlParameter INPUT_ID_PREVENTIVO = new SqlParameter("@ID_PREVENTIVO", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };

      [PartNumber("KN2396ID")]
      [ParameterBinding("Modalità di fatturazione")]
      public SqlParameter INPUT_MOD_FATTURAZIONE = new SqlParameter("@MOD_FATTURAZIONE", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };

   }
}
