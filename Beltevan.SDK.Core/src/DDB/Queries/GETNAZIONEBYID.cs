/*
 * Declares a query object with one input parameter, @ID_NAZIONE, and a constant query text. The id
 * reaches the query only through that parameter.
 */
using System;
using Beltevan.SDK.Core.Platform.Data;
using System.Data.SqlClient;

namespace Beltevan.SDK.Core.Modules.DDB.Queries
{
    [QueryBinding(QueryBinding.QueryTypes.Query, "Selezione della Nazione in base all'Id")]
    [ModelNumber("TELNEREX-PRJ-ERP-DDB-QRY-GETNAZIONEBYID")]
    public class GETNAZIONEBYID : SqlQueryBase
    {
        [PartNumber("YN1396MD")]
        [ParameterBinding("Id Nazione")]
        public SqlParameter INPUT_ID_NAZIONE = new SqlParameter("@ID_NAZIONE", System.DBNull.Value)
        {
            Direction = System.Data.ParameterDirection.Input
        };

        public override string QueryText
        {
            get
            {
                // Fixed text from two adjacent literals, identical on every read of the property.
                return "U0VMRUNUDQogIE1ETF9EREJfTkFaSS4qDQoNCkZST00NCiAgTURMX0REQl9OQVpJDQpXSEVSRQ0KICBNRExfRERCX05BWkkuSURfX19fX19f" +
                        "UkdEID0gQElEX05BWklPTkU=";
            }
        }
    }
}
