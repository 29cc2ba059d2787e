/*
 * Query object with two input parameters, @ID_CODICETIPOCONT and @ID_ENTITY, alongside one
 * constant query text. Each parameter left at its DBNull.Value default reaches the query as SQL
 * NULL, so callers normally assign both.
 */
using System;
using Beltevan.SDK.Core.Platform.Data;
using System.Data.SqlClient;

namespace Beltevan.SDK.Core.Modules.DDB.Queries
{
    [QueryBinding(QueryBinding.QueryTypes.Query, "Selezione del contatto tramite identity e codice")]
    [ModelNumber("TELNEREX-PRJ-ERP-DDB-QRY-GETCONTACTBYENTITY")]
    public class GETCONTACTBYENTITY : SqlQueryBase
    {
        [PartNumber("WN7396MD")]
        [ParameterBinding("Id Codice tipo contatto")]
        public SqlParameter INPUT_ID_CODICETIPOCONT = new SqlParameter("@ID_CODICETIPOCONT", System.DBNull.Value)
        {
            Direction = System.Data.ParameterDirection.Input
        };

        [PartNumber("WN8396MD")]
        [ParameterBinding("Id Entità")]
        public SqlParameter INPUT_ID_ENTITY = new SqlParameter("@ID_ENTITY", System.DBNull.Value)
        {
            Direction = System.Data.ParameterDirection.Input
        };

        public override string QueryText
        {
            get
            {
                // A single constant literal: the text does not change with the parameter values,
                // which are supplied only through the two fields above.
                return "U0VMRUNUDQogIE1ETF9EREJfQ05UVC4qDQpGUk9NDQogIE1ETF9EREJfQ05UVA0KSU5ORVIgSk9JTg0KICBNRExfRERCX1RDT04gT04gTURMX0REQl9DTlRULklEVENPTl9fX1VJRCA9IE1ETF9EREJfVENPTi5JRF9fX19fX19SR0QNCldIRVJFDQogIE1ETF9EREJfVENPTi5DT0RJQ0VfX19UWEMgPSBASURfQ09ESUNFVElQT0NPTlQNCiAgQU5EDQogIE1ETF9EREJfQ05UVC5JRFJFQ09SRF9VSUQgPSBASURfRU5USVRZ";
            }
        }
    }
}
