/*
 * Binds a query that takes no parameters: the class adds no SqlParameter fields and only overrides
 * QueryText, which returns a fixed Base64-encoded string that this class never decodes.
 */
using Beltevan.SDK.Core.Platform.Data;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using Beltevan.SDK.Core.Platform;

namespace Beltevan.SDK.Core.Modules.SEG.Queries {
    /// <summary>
    /// Classe di binding delle query
    /// </summary>
    [ModelNumber("TELNEREX-PRJ-ERP-SEG-QRY-LISTUTENTIORDERBYFULLNAME")]
    [QueryBinding(QueryBinding.QueryTypes.Query, "Seleziona gli utenti di tipo User e non bloccati")]
    public class LISTUTENTIORDERBYFULLNAME : SqlQueryBase
    {

        public override string QueryText
        {
            get
            {
                // The same constant comes back on every read, so the query text cannot vary from
                // one call to the next.
                return "U0VMRUNUICANCiAgU1lTX1NFQ19VU0VSLioNCg0KRlJPTQ0KICBTWVNfU0VDX1VTRVINCldIRVJFDQogIFNZU19TRUNfVVNFUi5JU0xPQ0tFRF9TTkcgPSAwDQogIEFORA0KICBTWVNfU0VDX1VTRVIuVElQT19fX19fVFhDID0gJ1UnDQpPUkRFUiBCWQ0KICBTWVNfU0VDX1VTRVIuRlVMTE5BTUVfVFhH";
            }
        }
    }
}
