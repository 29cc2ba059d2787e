/*
 * Describes a lookup that resolves the record linking a market to an activity, as a query object.
 * Two input parameters, @ID_MERCATO and @ID_ATTIVITA, each start as DBNull and are filled in by
 * the caller. QueryText supplies the fixed command text that consumes both.
 */
using System.Data;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.CRM.Queries
{
    /// <summary>
    /// Trova l'id del mercato e del attività
    /// </summary>
    [ModelNumber("TELNEREX-PRJ-ERP-CRM-QRY-FINDMERCATOATTIVITA")]
    [QueryBinding(QueryBinding.QueryTypes.Query, "Ricerca dell'id che lega Mercato ed Attività")]
    public class FINDMERCATOATTIVITA : SqlQueryBase
    {
        /// <summary>
        /// Id Mercato
        /// </summary>
        [PartNumber("LN9396MD")]
        [ParameterBinding("Id Mercato")]
        public SqlParameter INPUT_ID_MERCATO = new SqlParameter("@ID_MERCATO", System.DBNull.Value) { Direction = ParameterDirection.Input };

        /// <summary>
        /// Id Attività
        /// </summary>
        [PartNumber("MN0396MD")]
        [ParameterBinding("Id Attività")]
        public SqlParameter INPUT_ID_ATTIVITA = new SqlParameter("@ID_ATTIVITA", System.DBNull.Value) { Direction = ParameterDirection.Input };

        /// <summary>
        /// Query
        /// </summary>
        public override string QueryText
        {
            get
            {
                // A constant literal returned unchanged on every read. Both identifiers must be
                // set on the parameter fields, because a field left at its DBNull default is sent
                // to the server as a database NULL rather than as an empty value.
                return
                "U0VMRUNUICANCiAgTURMX1NVUF9BVE1FLklEX19fX19fX1JHRA0KDQpGUk9NDQogIE1ETF9TVVBfQVRNRQ0KV0hFUkUNCiAgTURMX1NVUF9BVE1FLklETUVSQ0FUX1VJRCA9IEBJRF9NRVJDQVRPDQogIEFORA0KICBNRExfU1VQX0FUTUUuSURBVFRJVl9fVUlEID0gQElEX0FUVElWSVRB";
            }
        }
    }
}
