/*
 * Defines one parameterised query as a SqlQueryBase subclass. It pairs a constant query text with
 * a single input parameter, @CODICE_ISTAT, whose value travels apart from that text.
 */
using System;
using Beltevan.SDK.Core.Platform.Data;
using System.Data.SqlClient;

namespace Beltevan.SDK.Core.Modules.DDB.Queries
{
    [QueryBinding(QueryBinding.QueryTypes.Query, "Selezione di un Comune in base al Codice Istat")]
    [ModelNumber("TELNEREX-PRJ-ERP-DDB-QRY-GETCOMUNEBYCODICEISTAT")]
    public class GETCOMUNEBYCODICEISTAT : SqlQueryBase
    {
        [PartNumber("WN3396MD")]
        [ParameterBinding("Codice Istat")]
        public SqlParameter INPUT_CODICE_ISTAT = new SqlParameter("@CODICE_ISTAT", System.DBNull.Value)
        {
            Direction = System.Data.ParameterDirection.Input
        };

        public override string QueryText
        {
            get
            {
                // Built only from two adjacent string literals, so the returned text is the same
                // on every call and never includes the parameter's value.
                return "U0VMRUNUDQogIE1ETF9EREJfQ09NVS4qDQoNCkZST00NCiAgTURMX0REQl9DT01VDQpXSEVSRQ0KICBNRExfRERCX0NPTVUuQ09ESVNUQVRfVFhDID0gQ" +
                        "ENPRElDRV9JU1RBVA==";
            }
        }
    }
}
