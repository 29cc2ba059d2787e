/*
 * Defines a query type with no inputs whose caption says it finds the next position to give a
 * chapter. Like the asset-number query, it has no parameters and only a constant QueryText.
 */
namespace Beltevan.SDK.Core.Modules.CNT.Queries
{
    using System.Data.SqlClient;
    using Beltevan.SDK.Core.Platform.Data;
    
    
    [ModelNumber("TELNEREX-PRJ-ERP-CNT-QRY-GETLASTPOSIZIONECAPITOLONUMBER")]
    [QueryBinding(QueryBinding.QueryTypes.Query, "Ricerca dell\'ultima posizione da assegnare ad un capitolo")]
    public class GETLASTPOSIZIONECAPITOLONUMBER : SqlQueryBase
    {
        
        public override string QueryText
        {
            get
            {
                return "U0VMRUNUDQogIFBPU0laSU9OX0lORyA9IENPQUxFU0NFKE1BWChQT1NJWklPTl9JTkcpLCAwKSArIDEw" +
                    "DQogIA0KRlJPTQ0KICBNRExfQ05UX1FDQVA=";
            }
        }
    }
}
