/*
 * Defines a query type whose caption says it selects the allocation periods of an order. It has a
 * single order-id Input parameter that defaults to SQL NULL, and a QueryText override that returns
 * a constant string.
 */
namespace Beltevan.SDK.Core.Modules.CNT.Queries
{
    using System;
    using System.Data;
    using System.Data.SqlClient;
    using Beltevan.SDK.Core.Platform.Data;
    
    
    [ModelNumber("TELNEREX-PRJ-ERP-CNT-QRY-GETPERIODIIMPUTAZIONIORDINE")]
    [QueryBinding(QueryBinding.QueryTypes.Query, "Seleziona i periodi di imputazione di un\'Ordine")]
    public class GETPERIODIIMPUTAZIONIORDINE : SqlQueryBase
    {
        
        /// <summary>
        /// Order id input. The same parameter name appears in the order-allocation query, but each
        /// class holds its own instance.
        /// </summary>
        [PartNumber("XN4396LD")]
        [ParameterBinding("Id Ordine")]
        public SqlParameter INPUT_ID_ORDINE = new SqlParameter("@ID_ORDINE", DBNull.Value) { Direction = ParameterDirection.Input };
        
        public override string QueryText
        {
            get
            {
                // The joined pieces are all literals, so the property returns one constant,
                // interned string on each read.
                return "U0VMRUNUIERJU1RJTkNUDQogIE1ETF9DTlRfRlBDQy5JREVQRVJfX19VSUQgQVMgSURfUEVSSU9ETw0K" +
                    "DQpGUk9NDQogIE1ETF9DTlRfRlBDQw0KSU5ORVIgSk9JTg0KICBTWVNfU0VDX1JFQ08gUkVDT19PUkRJ" +
                    "TkUgT04gUkVDT19PUkRJTkUuSURfX19fX19fUkdEID0gTURMX0NOVF9GUENDLklEUkVDT19fX1VJRA0K" +
                    "SU5ORVIgSk9JTg0KICBNRExfQUNRX09SRE4gT04gTURMX0FDUV9PUkROLklEX19fX19fX1JHRCA9IFJF" +
                    "Q09fT1JESU5FLklEX19fX19fX1JHRA0KV0hFUkUNCiAgTURMX0FDUV9PUkROLklEX19fX19fX1JHRCA9" +
                    "IEBJRF9PUkRJTkU=";
            }
        }
    }
}
