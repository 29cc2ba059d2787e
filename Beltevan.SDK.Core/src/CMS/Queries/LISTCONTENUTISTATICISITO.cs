/*
 * A CMS query class: QueryText yields a constant query string, and a single input SqlParameter
 * holds the site id. That parameter is DBNull.Value until it is set.
 */
using System;

using System.Data;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.CMS.Queries
{
    /// <summary>
    /// QueryBinding registers the class as QueryTypes.Query, and its description calls the query a
    /// list of a site's static contents.
    /// </summary>
    [ModelNumber("TELNEREX-PRJ-ERP-CMS-QRY-LISTCONTENUTISTATICISITO")]
    [QueryBinding(QueryBinding.QueryTypes.Query, "Lista dei contenuti statici di un sito")]
    public class LISTCONTENUTISTATICISITO : SqlQueryBase
    {
        /// <summary>
        /// The same literal comes back on every call, so the text cannot vary with the parameter
        /// values.
        /// </summary>
        public override string QueryText { get {
            return
"U0VMRUNUICANCiAgTURMX0NNU19DU1RBLioNCg0KRlJPTSAgICAgICAgIA0KICBNRExfQ01TX0NTVEENCklOTkVSIEpPSU4NCiAgTURMX0NNU19TRVpOIE9OIE1ETF9DTVNfU0VaTi5JRF9fX19fX19SR0QgPSBNRExfQ01TX0NTVEEuSURTRVpJT05fVUlEDQpJTk5FUiBKT0lODQogIE1ETF9DTVNfVEVNUCBURU1QX1NFWklPTkUgT04gVEVNUF9TRVpJT05FLklEX19fX19fX1JHRCA9IE1ETF9DTVNfU0VaTi5JRFRFTVBMX19VSUQNCklOTkVSIEpPSU4NCiAgTURMX0NNU19TSVRXIE9OIE1ETF9DTVNfU0lUVy5JRF9fX19fX19SR0QgPSBURU1QX1NFWklPTkUuSURTSVRXRUJfVUlEDQpXSEVSRQ0KICBOT1QgTURMX0NNU19DU1RBLklEU0VaSU9OX1VJRCBJUyBOVUxMDQogIEFORA0KICBNRExfQ01TX1NJVFcuSURfX19fX19fUkdEID0gQElEX1NJVE8NCk9SREVSIEJZDQogIE1ETF9DTVNfQ1NUQS5QT1NJWklPTl9JTkcgQVND";
                }
            }

/// <summary>
/// The ParameterBinding label here is "Id sito web" with a lower-case s, unlike the "Id Sito web"
/// label in its sibling classes.
/// </summary>
[PartNumber("BN7396LD")]
[ParameterBinding("Id sito web")]
public SqlParameter INPUT_ID_SITO = new SqlParameter("@ID_SITO", DBNull.Value) { Direction = ParameterDirection.Input };
    }
}
