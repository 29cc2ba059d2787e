/*
 * Defines a query type whose caption says it selects a single movement by its progressive number.
 * It takes the same two inputs as the "following movements" query, a progressive and an account
 * id, both starting as SQL NULL, and a QueryText override returns a constant string.
 */
namespace Beltevan.SDK.Core.Modules.CNT.Queries
{
    using System;
    using System.Data;
    using System.Data.SqlClient;
    using Beltevan.SDK.Core.Platform.Data;
    
    
    [ModelNumber("TELNEREX-PRJ-ERP-CNT-QRY-GETMOVIMENTOBYPROGRESSIVO")]
    [QueryBinding(QueryBinding.QueryTypes.Query, "Selezione di un movimento in base al progressivo")]
    public class GETMOVIMENTOBYPROGRESSIVO : SqlQueryBase
    {
        
        /// <summary>
        /// Progressive input. Together with the account id below, it is the only way a caller can
        /// narrow the result.
        /// </summary>
        [PartNumber("XN1396LD")]
        [ParameterBinding("Progressivo")]
        public SqlParameter INPUT_PROGRESSIVO = new SqlParameter("@PROGRESSIVO", DBNull.Value) { Direction = ParameterDirection.Input };
        
        /// <summary>
        /// Account id input. It defaults to DBNull.Value, like the progressive.
        /// </summary>
        [PartNumber("XN2396LD")]
        [ParameterBinding("Id Conto")]
        public SqlParameter INPUT_ID_CONTO = new SqlParameter("@ID_CONTO", DBNull.Value) { Direction = ParameterDirection.Input };
        
        public override string QueryText
        {
            get
            {
                return "U0VMRUNUDQogIE1ETF9DTlRfTU9WTS4qDQoNCkZST00NCiAgTURMX0NOVF9NT1ZNDQpXSEVSRQ0KICBN" +
                    "RExfQ05UX01PVk0uUFJPR1JFU1NfSU5HID0gQFBST0dSRVNTSVZPDQogIEFORA0KICBNRExfQ05UX01P" +
                    "Vk0uTkNOVElEX19fVUlEID0gQElEX0NPTlRP";
            }
        }
    }
}
