/*
 * Declares a query model class for SqlQueryBase with a fixed query text and two input parameters,
 * INPUT_DATA_INIZIO and INPUT_DATA_FINE. Both stay DBNull until the caller assigns them.
 */
using Beltevan.SDK.Core.Platform.Data;
using System.Data.Common;
using System.Data.SqlClient;

namespace Beltevan.SDK.Core.Modules.ACQ.Queries
{
   [ModelNumber("TELNEREX-PRJ-ERP-ACQ-QRY-GETPERIODOANNOSUCCESSIVO")]
   [QueryBinding(QueryBinding.QueryTypes.Query, "Seleziona l'anno successivo a quello in input")]
   public class GETPERIODOANNOSUCCESSIVO : SqlQueryBase
   {
      public override string QueryText => "U0VMRUNUDQogIE1ETF9HRVNfRVBFUi4qDQoNCkZST00NCiAgTURMX0dFU19FUEVSDQpXSEVSRQ0KICBDT05WRVJUKERBVEUsIE1ETF9HRVNfRVBFUi5EQVRBSU5JWl9EVEMpID0gREFURUFERChZRUFSLCAxLCBAREFUQV9JTklaSU8pDQogIEFORA0KICBDT05WRVJUKERBVEUsIE1ETF9HRVNfRVBFUi5EQVRBRklORV9EVEMpID0gREFURUFERChZRUFSLCAxLCBAREFUQV9GSU5FKQ==";

      [PartNumber("KN6396ID")]
      [ParameterBinding("Data inizio")]
      public SqlParameter INPUT_DATA_INIZIO = new SqlParameter("@DATA_INIZIO", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };

      [PartNumber("KN7396ID")]
      [ParameterBinding("Data fine")]
      public SqlParameter INPUT_DATA_FINE = new SqlParameter("@DATA_FINE", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };

   }
}
