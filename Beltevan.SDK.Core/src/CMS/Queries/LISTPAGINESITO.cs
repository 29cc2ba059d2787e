/*
 * A CMS query class: QueryText returns a constant query string, and one input SqlParameter carries
 * the site id. That parameter defaults to DBNull.Value.
 */
using System;

using System.Data;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.CMS.Queries
{
    /// <summary>
    /// The QueryBinding description calls this query a list of a site's pages ordered by path and
    /// then name, registered as QueryTypes.Query.
    /// </summary>
    [ModelNumber("TELNEREX-PRJ-ERP-CMS-QRY-LISTPAGINESITO")]
    [QueryBinding(QueryBinding.QueryTypes.Query, "Lista delle Pagine di un sito ordinate per percorso e nome")]
    public class LISTPAGINESITO : SqlQueryBase
    {
        /// <summary>
        /// Each call yields the same literal, so the ordering is fixed in the text.
        /// </summary>
        public override string QueryText { get {
            return
"U0VMRUNUICANCiAgTURMX0NNU19QQUdOLioNCiAgDQpGUk9NICAgICAgICAgDQogIE1ETF9DTVNfUEFHTg0KSU5ORVIgSk9JTg0KICBNRExfQ01TX1RFTVAgVEVNUF9QQUdJTkEgT04gVEVNUF9QQUdJTkEuSURfX19fX19fUkdEID0gTURMX0NNU19QQUdOLklEVEVNUExfX1VJRA0KSU5ORVIgSk9JTg0KICBNRExfQ01TX1NJVFcgT04gTURMX0NNU19TSVRXLklEX19fX19fX1JHRCA9IFRFTVBfUEFHSU5BLklEU0lUV0VCX1VJRA0KV0hFUkUNCiAgTURMX0NNU19TSVRXLklEX19fX19fX1JHRCA9IEBJRF9TSVRPDQpPUkRFUiBCWQ0KICBNRExfQ01TX1BBR04uUEVSQ09SU09fVFhYLA0KICBNRExfQ01TX1BBR04uTk9NRV9fX19fVFhH";
                }
            }
        [PartNumber("CN8396LD")]
        [ParameterBinding("Id Sito web")]
        public SqlParameter INPUT_ID_SITO = new SqlParameter("@ID_SITO", DBNull.Value) { Direction = ParameterDirection.Input };
    }
}
