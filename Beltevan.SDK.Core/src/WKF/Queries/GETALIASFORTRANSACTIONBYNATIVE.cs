using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.WKF.Queries
{
    /// <summary>
    /// Query 'GETALIASFORTRANSACTIONBYNATIVE':
    /// Restituisce gli alias di stato che prevedono la creazione della transizione per uno set di stati entità e per uno specifico stato nativo
    /// </summary>
    [ModelNumber("TELNEREX-PRJ-ERP-WKF-QRY-GETALIASFORTRANSACTIONBYNATIVE")]
    [QueryBinding(QueryBinding.QueryTypes.Query, "Restituisce gli alias di stato che prevedono la creazione della transizione per uno set di stati entità e per uno specifico stato nativo")]
    public class GETALIASFORTRANSACTIONBYNATIVE : SqlQueryBase
    {
        /// <summary>
        /// Sql Query text
        /// </summary>
        public override string QueryText
        {
            // The text is kept encoded and must bind exactly the three parameter names declared
            // below (@STATONATIVO, @IDSENT, @IDSALI). Renaming a field's SQL name without changing
            // the text leaves that parameter unbound.
            get
            {
                // All three inputs start as DBNull, so callers must set each Value before running
                // the query. Otherwise the comparisons in the query receive NULL rather than a
                // real value.
                return ("U0VMRUNUDQpTWVNfV0tGX1NBTEkuSURfX19fX19fUkdEIA0KRlJPTQ0KU1lTX1dLRl9TQUxJDQpXSEVSRQ0KU1lTX1dLRl9TQUxJLlRSQUNITkFUX1NORyA9IDENCkFORA0KU1lTX1dLRl9TQUxJLlNUTkFUSVZPX1RYQyA9IEBTVEFUT05BVElWTw0KQU5EDQpTWVNfV0tGX1NBTEkuSURTRU5UX19fVUlEID0gQElEU0VOVA0KQU5EDQpTWVNfV0tGX1NBTEkuSURfX19fX19fUkdEIDw+IEBJRFNBTEk=");
            }
        }

        /// <summary> Codice dello stato nativo</summary>
        [ParameterBinding("Codice dello stato nativo"), PartNumber("LN0396RD")]
        public SqlParameter INPUT_STATONATIVO = new SqlParameter("@STATONATIVO", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };

        /// <summary> Id Stato Entità</summary>
        [ParameterBinding("Id Stato Entità"), PartNumber("LN1396RD")]
        public SqlParameter INPUT_IDSENT = new SqlParameter("@IDSENT", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };

        /// <summary> Id Alias Stato</summary>
        [ParameterBinding("Id Alias Stato"), PartNumber("LN2396RD")]
        public SqlParameter INPUT_IDSALI = new SqlParameter("@IDSALI", System.DBNull.Value) { Direction = System.Data.ParameterDirection.Input };
    }
}
