/*
 * Declares a query object taking one input, @ID_PROVINCIA, and a constant query text. The text
 * here is built from three literal pieces instead of two.
 */
using System;
using Beltevan.SDK.Core.Platform.Data;
using System.Data.SqlClient;

namespace Beltevan.SDK.Core.Modules.DDB.Queries
{
    [QueryBinding(QueryBinding.QueryTypes.Query, "Selezione della Regione in base alla Provincia")]
    [ModelNumber("TELNEREX-PRJ-ERP-DDB-QRY-GETREGIONEBYIDPROVINCIA")]
    public class GETREGIONEBYIDPROVINCIA : SqlQueryBase
    {
        [PartNumber("ZN4396MD")]
        [ParameterBinding("Id Provincia")]
        public SqlParameter INPUT_ID_PROVINCIA = new SqlParameter("@ID_PROVINCIA", System.DBNull.Value)
        {
            Direction = System.Data.ParameterDirection.Input
        };

        public override string QueryText
        {
            get
            {
                // Three literal segments joined with +. A change to any one segment alters the
                // text as a whole, and the result is the same on every call.
                return "U0VMRUNUDQogIE1ETF9EREJfUkVHSS4qDQoNCkZST00NCiAgTURMX0REQl9SRUdJDQpJTk5FUiBKT0lODQogIE1ETF9EREJfUFJWTiBPTiBN" +
                        "RExfRERCX1BSVk4uSURSRUdJT05fVUlEID0gTURMX0REQl9SRUdJLklEX19fX19fX1JHRA0KV0hFUkUNCiAgTURMX0REQl9QUlZOLklE" +
                        "X19fX19fX1JHRCA9IEBJRF9QUk9WSU5DSUE=";
            }
        }
    }
}
