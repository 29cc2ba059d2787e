/*
 * Declares a query object that joins a constant query text to one named input parameter,
 * @NOME_COMUNE. Callers set that parameter's Value and leave QueryText as it is.
 */
using System;
using Beltevan.SDK.Core.Platform.Data;
using System.Data.SqlClient;

namespace Beltevan.SDK.Core.Modules.DDB.Queries
{
    [QueryBinding(QueryBinding.QueryTypes.Query, "Selezione di un Comune in base al Nome")]
    [ModelNumber("TELNEREX-PRJ-ERP-DDB-QRY-GETCOMUNEBYNOME")]
    public class GETCOMUNEBYNOME : SqlQueryBase
    {
        [PartNumber("WN5396MD")]
        [ParameterBinding("Nome del Comune")]
        public SqlParameter INPUT_NOME_COMUNE = new SqlParameter("@NOME_COMUNE", System.DBNull.Value)
        {
            Direction = System.Data.ParameterDirection.Input
        };

        public override string QueryText
        {
            get
            {
                // A fixed literal: the name to match is passed only through INPUT_NOME_COMUNE and
                // is never spliced into this text.
                return "U0VMRUNUDQogIE1ETF9EREJfQ09NVS4qDQoNCkZST00NCiAgTURMX0REQl9DT01VDQpXSEVSRQ0KICBNRExfRERCX0NPTVUuTk9NRV9fX19fVFh" +
                        "HID0gQE5PTUVfQ09NVU5F";
            }
        }
    }
}
