/*
 * Follows the same shape as the other single-parameter queries. @ID_TITOLO is its only input and
 * QueryText its only override, and no state is kept beyond the parameter object.
 */
using System;
using System.Data;
using System.Data.SqlClient;

using Beltevan.SDK.Core;

using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.DMS.Queries
{
    [QueryBinding(QueryBinding.QueryTypes.Query, "Ultimo numero dei fascicoli di un Titolo")]
    [ModelNumber("TELNEREX-PRJ-ERP-DMS-QRY-GETLASTFASCICOLONUMBER")]
    public class GETLASTFASCICOLONUMBER : SqlQueryBase
    {
        /// <summary>
        /// Unless DbType or SqlDbType is set, SqlParameter infers the SQL type from the assigned
        /// Value. The CLR type the caller passes therefore decides the type sent to the server.
        /// </summary>
        [ParameterBinding("Id Titolo")]
        [PartNumber("JN4396ND")]
        public SqlParameter INPUT_ID_TITOLO = new SqlParameter("@ID_TITOLO", DBNull.Value) { Direction = ParameterDirection.Input };

        public override String QueryText
        {
            get
            {
                return @"U0VMRUNUDQogIE5VTUVST19fX0lORyA9IENPQUxFU0NFKE1BWChOVU1FUk9fX19JTkcpLCAwKSArIDENCiAgDQpGUk9NDQogIFNZU19ETVNfRkFTQw0KV0hFUkUNCiAgU1lTX0RNU19GQVNDLklEVElUT0xPX1VJRCA9IEBJRF9USVRPTE8=";
            }
        }
    }
}
