/*
 * Defines a query type whose caption says it selects every reversal of an active invoice. It has a
 * single active-invoice id Input parameter, which defaults to SQL NULL, and a QueryText override
 * that returns a constant string.
 */
namespace Beltevan.SDK.Core.Modules.CNT.Queries
{
    using System;
    using System.Data;
    using System.Data.SqlClient;
    using Beltevan.SDK.Core.Platform.Data;
    
    
    [ModelNumber("TELNEREX-PRJ-ERP-CNT-QRY-GETLISTSTORNINOTACREDITOATTIVA")]
    [QueryBinding(QueryBinding.QueryTypes.Query, "Selezione di tutti gli storni di una fattura attiva")]
    public class GETLISTSTORNINOTACREDITOATTIVA : SqlQueryBase
    {
        
        /// <summary>
        /// Active-invoice id input, the only value a caller provides. It has no default other than
        /// DBNull.Value, so a parameter left untouched is sent as NULL.
        /// </summary>
        [PartNumber("WN2396LD")]
        [ParameterBinding("Id fattura attiva")]
        public SqlParameter INPUT_ID_FATTURA_ATTIVA = new SqlParameter("@ID_FATTURA_ATTIVA", DBNull.Value) { Direction = ParameterDirection.Input };
        
        public override string QueryText
        {
            get
            {
                return "U0VMRUNUDQogIE1ETF9DTlRfRkFTVC5JRF9fX19fX19SR0QNCiAgDQpGUk9NDQogIE1ETF9DTlRfRkFT" +
                    "VA0KSU5ORVIgSk9JTg0KICBNRExfQ05UX0ZBUkcgT04gTURMX0NOVF9GQVJHLklEX19fX19fX1JHRCA9" +
                    "IE1ETF9DTlRfRkFTVC5JREZBUkdSRl9VSUQNCldIRVJFDQogIE1ETF9DTlRfRkFSRy5GQVRUSVZJRF9V" +
                    "SUQgPSBASURfRkFUVFVSQV9BVFRJVkE=";
            }
        }
    }
}
