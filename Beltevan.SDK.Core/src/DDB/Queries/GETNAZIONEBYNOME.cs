/*
 * Query object carrying one named input, @NOME_NAZIONE, next to a constant query text. The caller
 * assigns the parameter's Value before the query runs.
 */
using System;
using Beltevan.SDK.Core.Platform.Data;
using System.Data.SqlClient;

namespace Beltevan.SDK.Core.Modules.DDB.Queries
{
    [QueryBinding(QueryBinding.QueryTypes.Query, "Selezione della Nazione in base al Nome")]
    [ModelNumber("TELNEREX-PRJ-ERP-DDB-QRY-GETNAZIONEBYNOME")]
    public class GETNAZIONEBYNOME : SqlQueryBase
    {
        [PartNumber("YN3396MD")]
        [ParameterBinding("Nome della nazione")]
        public SqlParameter INPUT_NOME_NAZIONE = new SqlParameter("@NOME_NAZIONE", System.DBNull.Value)
        {
            Direction = System.Data.ParameterDirection.Input
        };

        public override string QueryText
        {
            get
            {
                // The text is assembled only from literals, so the searched name is never
                // concatenated into it.
                return "U0VMRUNUDQogIE1ETF9EREJfTkFaSS4qDQoNCkZST00NCiAgTURMX0REQl9OQVpJDQpXSEVSRQ0KICBNRExfRERCX05BWkkuTk9NRV9fX19f" +
                        "VFhHID0gQE5PTUVfTkFaSU9ORQ==";
            }
        }
    }
}
