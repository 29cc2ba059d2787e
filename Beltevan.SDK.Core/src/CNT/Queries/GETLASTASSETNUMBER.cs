/*
 * Defines a query type with no inputs. Its caption says it finds the next free number for a fixed
 * asset, and QueryText returns one constant string. With no SqlParameter fields, a caller has
 * nothing to set before use.
 */
namespace Beltevan.SDK.Core.Modules.CNT.Queries
{
    using System.Data.SqlClient;
    using Beltevan.SDK.Core.Platform.Data;
    
    
    [ModelNumber("TELNEREX-PRJ-ERP-CNT-QRY-GETLASTASSETNUMBER")]
    [QueryBinding(QueryBinding.QueryTypes.Query, "Ricerca dell\'ultimo numero disponibile da assegnare ad un cespite")]
    public class GETLASTASSETNUMBER : SqlQueryBase
    {
        
        public override string QueryText
        {
            get
            {
                return "U0VMRUNUDQogIE5VTUVST19fX0lORyA9IENPQUxFU0NFKE1BWChOVU1FUk9fX19JTkcpLCAwKSArIDEN" +
                    "Cg0KRlJPTQ0KICBNRExfQ05UX0NFU1A=";
            }
        }
    }
}
