/*
 * Defines a query type whose caption says it finds the next position for a question within a
 * chapter. It has one chapter-id Input parameter that defaults to SQL NULL, and a QueryText
 * override that returns a constant string.
 */
namespace Beltevan.SDK.Core.Modules.CNT.Queries
{
    using System;
    using System.Data;
    using System.Data.SqlClient;
    using Beltevan.SDK.Core.Platform.Data;
    
    
    [ModelNumber("TELNEREX-PRJ-ERP-CNT-QRY-GETLASTPOSIZIONEQUESITONUMBER")]
    [QueryBinding(QueryBinding.QueryTypes.Query, "Ricerca dell\'ultima posizione da assegnare al quesito di un capitolo")]
    public class GETLASTPOSIZIONEQUESITONUMBER : SqlQueryBase
    {
        
        /// <summary>
        /// Chapter id input. If it is left unset it goes out as SQL NULL, so a caller must supply
        /// the chapter explicitly.
        /// </summary>
        [PartNumber("VN8396LD")]
        [ParameterBinding("Id Capitolo")]
        public SqlParameter INPUT_ID_CAPITOLO = new SqlParameter("@ID_CAPITOLO", DBNull.Value) { Direction = ParameterDirection.Input };
        
        public override string QueryText
        {
            get
            {
                return "U0VMRUNUDQogIFBPU0laSU9OX0lORyA9IENPQUxFU0NFKE1BWChQT1NJWklPTl9JTkcpLCAwKSArIDEw" +
                    "DQogIA0KRlJPTQ0KICBNRExfQ05UX1FDUVMNCldIRVJFDQogIE1ETF9DTlRfUUNRUy5JRFFDQVBfX19V" +
                    "SUQgPSBASURfQ0FQSVRPTE8=";
            }
        }
    }
}
