/*
 * Defines a query type whose caption says it selects the movements that follow a given progressive
 * number. It has two Input parameters, a progressive and an account id, both defaulting to SQL
 * NULL, and a QueryText override that returns a constant string.
 */
namespace Beltevan.SDK.Core.Modules.CNT.Queries
{
    using System;
    using System.Data;
    using System.Data.SqlClient;
    using Beltevan.SDK.Core.Platform.Data;
    
    
    [ModelNumber("TELNEREX-PRJ-ERP-CNT-QRY-GETMOVIMENTISUCCESSIVIBYPROGR")]
    [QueryBinding(QueryBinding.QueryTypes.Query, "Seleziona movimenti successivi ad un progressivo specifico")]
    public class GETMOVIMENTISUCCESSIVIBYPROGR : SqlQueryBase
    {
        
        /// <summary>
        /// Starting progressive input. Its Value is passed through with no check in this class.
        /// </summary>
        [PartNumber("WN8396LD")]
        [ParameterBinding("Progressivo")]
        public SqlParameter INPUT_PROGRESSIVO = new SqlParameter("@PROGRESSIVO", DBNull.Value) { Direction = ParameterDirection.Input };
        
        [PartNumber("WN9396LD")]
        [ParameterBinding("Id Conto")]
        public SqlParameter INPUT_ID_CONTO = new SqlParameter("@ID_CONTO", DBNull.Value) { Direction = ParameterDirection.Input };
        
        public override string QueryText
        {
            get
            {
                return "U0VMRUNUDQogIE1ETF9DTlRfTU9WTS4qDQogIA0KRlJPTQ0KICBNRExfQ05UX01PVk0NCldIRVJFDQog" +
                    "IE1ETF9DTlRfTU9WTS5QUk9HUkVTU19JTkcgPiBAUFJPR1JFU1NJVk8NCiAgQU5EDQogIE1ETF9DTlRf" +
                    "TU9WTS5OQ05USURfX19VSUQgPSBASURfQ09OVE8NCk9SREVSIEJZDQogIE1ETF9DTlRfTU9WTS5QUk9H" +
                    "UkVTU19JTkc=";
            }
        }
    }
}
