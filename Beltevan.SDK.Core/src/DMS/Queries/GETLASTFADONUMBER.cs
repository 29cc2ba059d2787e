/*
 * Query class keyed by a single @ID_FASCICOLO parameter, sharing the SqlQueryBase base with the
 * other query classes in this namespace. The caller assigns INPUT_ID_FASCICOLO.Value, and
 * QueryText is the only member overridden.
 */
using System;
using System.Data;
using System.Data.SqlClient;

using Beltevan.SDK.Core;

using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.DMS.Queries
{
    [QueryBinding(QueryBinding.QueryTypes.Query, "Ultima posizione all'interno di un fascicolo")]
    [ModelNumber("TELNEREX-PRJ-ERP-DMS-QRY-GETLASTFADONUMBER")]
    public class GETLASTFADONUMBER : SqlQueryBase
    {
        /// <summary>
        /// With DBNull.Value as the default there is no separate "not set" state. An unset
        /// parameter and an explicit NULL reach the server the same way.
        /// </summary>
        [ParameterBinding("Id Fascicolo")]
        [PartNumber("JN2396ND")]
        public SqlParameter INPUT_ID_FASCICOLO = new SqlParameter("@ID_FASCICOLO", DBNull.Value) { Direction = ParameterDirection.Input };

        public override String QueryText
        {
            get
            {
                return @"U0VMRUNUDQogIFBPU0laSU9OX0lORyA9IENPQUxFU0NFKE1BWChQT1NJWklPTl9JTkcpLCAwKSArIDENCiAgDQpGUk9NDQogIFNZU19ETVNfRkFETw0KV0hFUkUNCiAgU1lTX0RNU19GQURPLklERkFTQ0lDX1VJRCA9IEBJRF9GQVNDSUNPTE8=";
            }
        }
    }
}
