/*
 * Declares a query object with one input parameter, @ID_CODICETIPOCONT, and a constant query text.
 * The caller supplies the code through that parameter, never by editing the text.
 */
using System;
using Beltevan.SDK.Core.Platform.Data;
using System.Data.SqlClient;

namespace Beltevan.SDK.Core.Modules.DDB.Queries
{
    [QueryBinding(QueryBinding.QueryTypes.Query, "Selezione del Tipo di contatto in base al codice")]
    [ModelNumber("TELNEREX-PRJ-ERP-DDB-QRY-GETCONTACTTYPEBYCODE")]
    public class GETCONTACTTYPEBYCODE : SqlQueryBase
    {
        [PartNumber("XN0396MD")]
        [ParameterBinding("Id Codice contatto")]
        public SqlParameter INPUT_ID_CODICETIPOCONT = new SqlParameter("@ID_CODICETIPOCONT", System.DBNull.Value)
        {
            Direction = System.Data.ParameterDirection.Input
        };

        public override string QueryText
        {
            get
            {
                // Two literals are joined with +, so the property returns an identical string on
                // every call.
                return "U0VMRUNUDQogIE1ETF9EREJfVENPTi4qDQpGUk9NDQogIE1ETF9EREJfVENPTg0KV0hFUkUNCiAgTURMX0REQl9UQ09OLkNPRElDRV9fX1RYQyA9IEBJ" +
                        "RF9DT0RJQ0VUSVBPQ09OVA==";
            }
        }
    }
}
