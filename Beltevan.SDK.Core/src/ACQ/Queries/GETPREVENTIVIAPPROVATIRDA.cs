/*
 * Declares a query model class for SqlQueryBase whose only input is INPUT_ID_RDAC, passed with a
 * fixed query text.
 */
using Beltevan.SDK.Core.Platform.Data;
using System.Data.Common;
using System.Data.SqlClient;

namespace Beltevan.SDK.Core.Modules.ACQ.Queries
{
   [ModelNumber("TELNEREX-PRJ-ERP-ACQ-QRY-GETPREVENTIVIAPPROVATIRDA")]
   [QueryBinding(QueryBinding.QueryTypes.Query, "Aggiorna Importi della RDA da Preventivi Approvati")]
   public class GETPREVENTIVIAPPROVATIRDA : SqlQueryBase
   {
      /// <summary>
      /// The class only returns this literal. Any processing of it before execution belongs to
      /// SqlQueryBase.
      /// </summary>
      public override string QueryText => "U0VMRUNUDQogIE1ETF9BQ1FfUFJFVi4qDQoNCkZST00NCiAgTURMX0FDUV9QUkVWDQpJTk5FUiBKT0lODQogIFNZU19TRUNfUkVDTyBSRUNPX1BSRVYgT04gUkVDT19QUkVWLklEX19fX19fX1JHRCA9IE1ETF9BQ1FfUFJFVi5JRF9fX19fX19SR0QNCklOTkVSIEpPSU4NCiAgU1lTX1dLRl9TVFRPIE9OIFNZU19XS0ZfU1RUTy5JRF9fX19fX19SR0QgPSBSRUNPX1BSRVYuSURTVFRPVUxfVUlEDQogICAgICAgICAgICAgICBPUiBTWVNfV0tGX1NUVE8uSURfX19fX19fUkdEID0gUkVDT19QUkVWLklEU1RUQVJCX1VJRA0KV0hFUkUNCiAgU1lTX1dLRl9TVFRPLkNPRElDRV9fX1RYQyA9ICdBUFBSVicNCiAgQU5EDQogIE1ETF9BQ1FfUFJFVi5JRFJEQUNfX19VSUQgPSBASURfUkRBQw==";

      [PartNumber("KN9396ID")]
      [ParameterBinding("Id della RDA")]
      public SqlParameter INPUT_ID_RDAC = new SqlParameter("@ID_RDAC", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };

   }
}
