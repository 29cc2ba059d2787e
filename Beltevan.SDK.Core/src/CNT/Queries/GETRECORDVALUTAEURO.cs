/*
 * Defines a query type with no inputs whose caption says it selects the Euro currency record. It
 * has no SqlParameter fields, so a caller sets nothing before use, and QueryText returns one
 * constant string that is the same interned instance on every read.
 */
namespace Beltevan.SDK.Core.Modules.CNT.Queries
{
    using System.Data.SqlClient;
    using Beltevan.SDK.Core.Platform.Data;
    
    
    [ModelNumber("TELNEREX-PRJ-ERP-CNT-QRY-GETRECORDVALUTAEURO")]
    [QueryBinding(QueryBinding.QueryTypes.Query, "Selezione della Valuta in Euro")]
    public class GETRECORDVALUTAEURO : SqlQueryBase
    {
        
        public override string QueryText
        {
            get
            {
                return "U0VMRUNUDQogIE1ETF9DTlRfVkFMVS4qDQoNCkZST00NCiAgTURMX0NOVF9WQUxVDQpXSEVSRQ0KICAo" +
                    "Tk9UIE1ETF9DTlRfVkFMVS5DT0RJQ0VfX19UWEMgSVMgTlVMTCBBTkQgTURMX0NOVF9WQUxVLkNPRElD" +
                    "RV9fX1RYQyA9ICdFVVInKQ0KICBPUg0KICBNRExfQ05UX1ZBTFUuTk9NRV9fX19fVFhHID0gJ0V1cm8n";
            }
        }
    }
}
