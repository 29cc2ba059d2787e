using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.APP.Queries
{
    /// <summary>
    /// Classe che trova tutte le regole di garbage attive ordinate per livello
    /// </summary>
    [QueryBinding(QueryBinding.QueryTypes.Query, "Seleziona regole di garbage attive ordinate per livello"),
    ModelNumber("TELNEREX-PRJ-ERP-APP-QRY-GETREGOLEGARBAGEATTIVE")]
    public class GETREGOLEGARBAGEATTIVE : SqlQueryBase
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
                return "U0VMRUNUDQogIFNZU19BUFBfR1JVTC4qDQogIA0KRlJPTQ0KICBTWVNfQVBQX0dSVUwNCldIRVJFDQogIFNZU19BUFBfR1JVTC5BVFRJVkFfX19TTkcgPSAxDQpPUkRFUiBCWQ0KICBMSVZFTExPX19JTkc=";
            }
        }

        /// <summary>
        /// Costruttore
        /// </summary>
        public GETREGOLEGARBAGEATTIVE()
        {
        }
    }
}
