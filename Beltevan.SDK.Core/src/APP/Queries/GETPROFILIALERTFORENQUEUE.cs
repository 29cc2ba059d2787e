using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.APP.Queries
{
    /// <summary>
    /// Classe che trova tutti i profili di alert attivi
    /// </summary>
    [QueryBinding(QueryBinding.QueryTypes.Query, "Restituisce l'elenco dei profili di alert attivi"),
    ModelNumber("TELNEREX-PRJ-ERP-APP-QRY-GETPROFILIALERTFORENQUEUE")]
    public class GETPROFILIALERTFORENQUEUE : SqlQueryBase
    {
        /// <summary>
        /// Query Text definito in base 64
        /// </summary>
        public override string QueryText
        {
            // The value is base64-encoded SQL text, so any change to the query means re-encoding
            // the whole statement, not editing it in place.
            get
            {
                // Keep this a single valid base64 literal; a broken character makes the whole
                // query unreadable.
                return "U0VMRUNUDQogIFNZU19BUFBfUFJBTC4qDQpGUk9NDQogIFNZU19BUFBfUFJBTA0KV0hFUkUNCiAgU1lTX0FQUF9QUkFMLkFUVElWT19fX1NORyA9IDENCk9SREVSIEJZDQogIFNZU19BUFBfUFJBTC5QUklPUklUQV9JTkcgREVTQw==";
            }
        }

        /// <summary>
        /// Costruttore
        /// </summary>
        public GETPROFILIALERTFORENQUEUE()
        {
        }
    }
}
