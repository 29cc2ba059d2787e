/*
 * Defines a query with no inputs; it declares no SqlParameter fields, so an instance can be passed
 * to the driver without any setup.
 */
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using System.Data.SqlClient;

namespace Beltevan.SDK.Core.Modules.APP.Queries
{
    [QueryBinding(QueryBinding.QueryTypes.Query, "Restituisce l'ultimo numero disponibile da assegnare")]
    [ModelNumber("TELNEREX-PRJ-ERP-APP-QRY-GETLASTLIVELLOGARBAGE")]
    public class GETLASTLIVELLOGARBAGE : SqlQueryBase
    {
        public override string QueryText { get { return "U0VMRUNUDQogIExJVkVMTE9fX0lORyA9IENPQUxFU0NFKE1BWChMSVZFTExPX19JTkcpLCAwKSArIDENCg0KRlJPTQ0KICBTWVNfQVBQX0dSVUw=";  } }
    }
}
