/*
 * Defines a query type whose caption says it finds the next number for a purchase-invoice row. It
 * has one purchase-invoice id Input parameter, which starts as SQL NULL, and a QueryText override
 * that returns a constant string.
 */
namespace Beltevan.SDK.Core.Modules.CNT.Queries
{
    using System;
    using System.Data;
    using System.Data.SqlClient;
    using Beltevan.SDK.Core.Platform.Data;
    
    
    [ModelNumber("TELNEREX-PRJ-ERP-CNT-QRY-GETLASTROWNUMBER")]
    [QueryBinding(QueryBinding.QueryTypes.Query, "Ricerca dell\'ultimo numero da assegnare ad una riga di fattura passiva")]
    public class GETLASTROWNUMBER : SqlQueryBase
    {
        
        /// <summary>
        /// Purchase-invoice id input. Set Value on this instance, since the field is mutable and a
        /// replacement SqlParameter would lose the name and direction set here.
        /// </summary>
        [PartNumber("WN0396LD")]
        [ParameterBinding("Id Fattura passiva")]
        public SqlParameter INPUT_ID_FATTURA_PASSIVA = new SqlParameter("@ID_FATTURA_PASSIVA", DBNull.Value) { Direction = ParameterDirection.Input };
        
        public override string QueryText
        {
            get
            {
                return "U0VMRUNUDQogIE5VTUVST19fX0lORyA9IENPQUxFU0NFKE1BWChNRExfQ05UX0ZQUkcuTlVNRVJPX19f" +
                    "SU5HKSwgMCkgKyAxDQoNCkZST00NCiAgTURMX0NOVF9GUFJHDQpXSEVSRQ0KICBNRExfQ05UX0ZQUkcu" +
                    "RlBBU0lEX19fVUlEID0gQElEX0ZBVFRVUkFfUEFTU0lWQQ==";
            }
        }
    }
}
