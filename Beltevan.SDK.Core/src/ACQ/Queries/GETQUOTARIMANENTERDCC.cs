/*
 * Declares a query model class for SqlQueryBase that pairs a fixed query text with one input
 * parameter, INPUT_ID_RECO.
 */
using Beltevan.SDK.Core.Platform.Data;
using System.Data.Common;
using System.Data.SqlClient;

namespace Beltevan.SDK.Core.Modules.ACQ.Queries
{
   [ModelNumber("TELNEREX-PRJ-ERP-ACQ-QRY-GETQUOTARIMANENTERDCC")]
   [QueryBinding(QueryBinding.QueryTypes.Query, "Restituisce una percentuale di quota rimanente delle ripartizioni")]
   public class GETQUOTARIMANENTERDCC : SqlQueryBase
   {
      public override string QueryText => "U0VMRUNUDQogIDEwMCAtIENPQUxFU0NFKFNVTShNRExfQUNRX1JEQ0MuUVVPVEFfX19fQUxJKSwgMCkgQVMgUVVPVEFfUklNQU5FTlRFDQoNCkZST00NCiAgTURMX0FDUV9SRENDDQpXSEVSRQ0KICBNRExfQUNRX1JEQ0MuSURSRUNPX19fVUlEID0gQElEX1JFQ08=";

      [PartNumber("LN1396ID")]
      [ParameterBinding("Id del Record")]
      public SqlParameter INPUT_ID_RECO = new SqlParameter("@ID_RECO", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };

   }
}
