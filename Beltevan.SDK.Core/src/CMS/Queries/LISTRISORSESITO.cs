/*
 * A CMS query class: QueryText returns a constant query string, and one input SqlParameter carries
 * the site id. That parameter is DBNull.Value until assigned.
 */
using System;

using System.Data;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.CMS.Queries
{
    /// <summary>
    /// The QueryBinding description calls this query a list of the website's resources ordered by
    /// path and then name.
    /// </summary>
    [ModelNumber("TELNEREX-PRJ-ERP-CMS-QRY-LISTRISORSESITO")]
    [QueryBinding(QueryBinding.QueryTypes.Query, "Lista delle risorse del sito web ordinate per percorso e nome")]
    public class LISTRISORSESITO : SqlQueryBase
    {
        /// <summary>
        /// The getter always returns the same literal.
        /// </summary>
        public override string QueryText { get {
            return
"U0VMRUNUICANCiAgTURMX0NNU19SSVNSLioNCiAgDQpGUk9NICAgICAgICAgDQogIE1ETF9DTVNfUklTUg0KSU5ORVIgSk9JTg0KICBNRExfQ01TX1NJVFcgT04gTURMX0NNU19TSVRXLklEX19fX19fX1JHRCA9IE1ETF9DTVNfUklTUi5JRFNJVFdFQl9VSUQNCldIRVJFDQogIE1ETF9DTVNfU0lUVy5JRF9fX19fX19SR0QgPSBASURfU0lUTw0KT1JERVIgQlkNCiAgTURMX0NNU19SSVNSLlBFUkNPUlNPX1RYWCwNCiAgTURMX0NNU19SSVNSLk5PTUVfX19fX1RYRw==";
                }
            }
        [PartNumber("DN4396LD")]
        [ParameterBinding("Id Sito web")]
        public SqlParameter INPUT_ID_SITO = new SqlParameter("@ID_SITO", DBNull.Value) { Direction = ParameterDirection.Input };
    }
}
