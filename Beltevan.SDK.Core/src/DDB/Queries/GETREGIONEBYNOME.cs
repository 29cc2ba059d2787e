/*
 * Query object with one input parameter, @NOME_REGIONE, and a fixed query text. Callers set the
 * parameter's Value, and the text never changes.
 */
using System;
using Beltevan.SDK.Core.Platform.Data;
using System.Data.SqlClient;

namespace Beltevan.SDK.Core.Modules.DDB.Queries
{
    [QueryBinding(QueryBinding.QueryTypes.Query, "Selezione della Regione in base al nome")]
    [ModelNumber("TELNEREX-PRJ-ERP-DDB-QRY-GETREGIONEBYNOME")]
    public class GETREGIONEBYNOME : SqlQueryBase
    {
        [PartNumber("ZN6396MD")]
        [ParameterBinding("Nome della Regione")]
        public SqlParameter INPUT_NOME_REGIONE = new SqlParameter("@NOME_REGIONE", System.DBNull.Value)
        {
            Direction = System.Data.ParameterDirection.Input
        };

        public override string QueryText
        {
            get
            {
                // A constant built from two literals. The searched name reaches the query only
                // through INPUT_NOME_REGIONE.
                return "U0VMRUNUDQogIE1ETF9EREJfUkVHSS4qDQoNCkZST00NCiAgTURMX0REQl9SRUdJDQpXSEVSRQ0KICBNRExfRERCX1JFR0kuTk9NRV9fX19f" +
                        "VFhHID0gQE5PTUVfUkVHSU9ORQ==";
            }
        }
    }
}
