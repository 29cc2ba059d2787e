/*
 * Query object pairing one input parameter, @NOME_PROVINCIA, with a fixed query text. The value is
 * supplied through the parameter, not through the text.
 */
using System;
using Beltevan.SDK.Core.Platform.Data;
using System.Data.SqlClient;

namespace Beltevan.SDK.Core.Modules.DDB.Queries
{
    [QueryBinding(QueryBinding.QueryTypes.Query, "Selezione della Provincia in base al Nome")]
    [ModelNumber("TELNEREX-PRJ-ERP-DDB-QRY-GETPROVINCIABYNOME")]
    public class GETPROVINCIABYNOME : SqlQueryBase
    {
        [PartNumber("YN7396MD")]
        [ParameterBinding("Nome della Provincia")]
        public SqlParameter INPUT_NOME_PROVINCIA = new SqlParameter("@NOME_PROVINCIA", System.DBNull.Value)
        {
            Direction = System.Data.ParameterDirection.Input
        };

        public override string QueryText
        {
            get
            {
                // Built from literal segments only, so the property's result does not depend on
                // any state of the instance.
                return "U0VMRUNUDQogIE1ETF9EREJfUFJWTi4qDQoNCkZST00NCiAgTURMX0REQl9QUlZODQpXSEVSRQ0KICBNRExfRERCX1BSVk4uTk9NRV9fX19f" +
                        "VFhHID0gQE5PTUVfUFJPVklOQ0lB";
            }
        }
    }
}
