/*
 * Declares a query object with one input parameter, @SIGLA, and a constant query text. The
 * abbreviation is passed only as that parameter's Value.
 */
using System;
using Beltevan.SDK.Core.Platform.Data;
using System.Data.SqlClient;

namespace Beltevan.SDK.Core.Modules.DDB.Queries
{
    [QueryBinding(QueryBinding.QueryTypes.Query, "Selezione della Provincia in base alla sigla")]
    [ModelNumber("TELNEREX-PRJ-ERP-DDB-QRY-GETPROVINCIABYSIGLA")]
    public class GETPROVINCIABYSIGLA : SqlQueryBase
    {
        [PartNumber("YN9396MD")]
        [ParameterBinding("Sigla della provincia")]
        public SqlParameter INPUT_SIGLA = new SqlParameter("@SIGLA", System.DBNull.Value)
        {
            Direction = System.Data.ParameterDirection.Input
        };

        public override string QueryText
        {
            get
            {
                // Two fixed literals joined together: the text stays identical on every call.
                return "U0VMRUNUDQogIE1ETF9EREJfUFJWTi4qDQoNCkZST00NCiAgTURMX0REQl9QUlZODQpXSEVSRQ0KICBNRExfRERCX1BSVk4uU0lHTEFfX19f" +
                        "VFhDID0gQFNJR0xB";
            }
        }
    }
}
