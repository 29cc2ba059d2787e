/*
 * Declares a query object whose SQL comes from QueryText and whose three input parameters are
 * exposed as public fields. A caller sets the parameter values before the query runs.
 */
using Beltevan.SDK.Core.Platform.Data;
using System.Data.SqlClient;

namespace Beltevan.SDK.Core.Modules.COM.Queries
{
    [QueryBinding(QueryBinding.QueryTypes.Query, "Verifica se a parità di Codice di Alernatività è usabile la flag 'Predefinito' per PASE")]
    [ModelNumber("TELNEREX-PRJ-ERP-COM-QRY-VERIFICAPREDEFINITOALTERNPASE")]
    public class VERIFICAPREDEFINITOALTERNPASE : SqlQueryBase
    {
        /// <summary>
        /// Returns a fixed string literal, not plain SQL text. Parameter names in it and in the
        /// fields below must match.
        /// </summary>
        public override string QueryText => "U0VMRUNUDQogIE1ETF9DT01fUEFTRS5JRF9fX19fX19SR0QNCkZST00NCiAgTURMX0NPTV9QQVNFDQoNCldIRVJFDQogIE1ETF9DT01fUEFTRS5JRFBBQ0tfX19VSUQgPSBASURfUEFDQ0hFVFRPDQogIEFORA0KICBNRExfQ09NX1BBU0UuQ09EQUxURVJfVFhDID0gQENPRElDRV9BTFRFUk4NCiAgQU5EDQogIE1ETF9DT01fUEFTRS5QUkVBTFRFUl9TTkcgPSAxDQogIEFORA0KICBNRExfQ09NX1BBU0UuSURfX19fX19fUkdEIDw+IEBJRF9QQVNF";

        /// <summary>
        /// Every parameter starts as DBNull.Value with input direction. Each instance creates its
        /// own SqlParameter objects, which matters because ADO.NET lets a parameter belong to only
        /// one collection at a time.
        /// </summary>
        [ParameterBinding("Id Pacchetto")]
        [PartNumber("LN3396MD")]
        public SqlParameter INPUT_ID_PACCHETTO = new SqlParameter("@ID_PACCHETTO", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };

        [ParameterBinding("Codice alternativo")]
        [PartNumber("LN4396MD")]
        public SqlParameter INPUT_CODICE_ALTERN = new SqlParameter("@CODICE_ALTERN", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };

        [ParameterBinding("Id PASE")]
        [PartNumber("LN5396MD")]
        public SqlParameter INPUT_ID_PASE = new SqlParameter("@ID_PASE", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };
      
    }
}
