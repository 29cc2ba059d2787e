/*
 * A CMS query class: the QueryText override supplies the query string, and one input SqlParameter
 * carries the site id. A caller that never sets that parameter's Value leaves it at DBNull.Value.
 */
using System;

using System.Data;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.CMS.Queries
{
    /// <summary>
    /// QueryBinding marks the class as QueryTypes.Query, and its description calls the query a list
    /// of a site's document contents.
    /// </summary>
    [ModelNumber("TELNEREX-PRJ-ERP-CMS-QRY-LISTCONTENUTIDOCUMENTALISITO")]
    [QueryBinding(QueryBinding.QueryTypes.Query, "Lista dei contenuti documentali di un sito")]
    public class LISTCONTENUTIDOCUMENTALISITO : SqlQueryBase
    {
        /// <summary>
        /// Every get returns the same literal. Nothing is built per call, so changing the query
        /// means replacing that whole string.
        /// </summary>
        public override string QueryText { get {
            return
"U0VMRUNUICANCiAgTURMX0NNU19DRE1TLioNCg0KRlJPTSAgICAgICAgIA0KICBNRExfQ01TX0NETVMNCklOTkVSIEpPSU4NCiAgTURMX0NNU19TRVpOIE9OIE1ETF9DTVNfU0VaTi5JRF9fX19fX19SR0QgPSBNRExfQ01TX0NETVMuSURTRVpJT05fVUlEDQpJTk5FUiBKT0lODQogIE1ETF9DTVNfVEVNUCBURU1QX1NFWklPTkUgT04gVEVNUF9TRVpJT05FLklEX19fX19fX1JHRCA9IE1ETF9DTVNfU0VaTi5JRFRFTVBMX19VSUQNCklOTkVSIEpPSU4NCiAgTURMX0NNU19TSVRXIE9OIE1ETF9DTVNfU0lUVy5JRF9fX19fX19SR0QgPSBURU1QX1NFWklPTkUuSURTSVRXRUJfVUlEDQpXSEVSRQ0KICBOT1QgTURMX0NNU19DRE1TLklEU0VaSU9OX1VJRCBJUyBOVUxMDQogIEFORA0KICBNRExfQ01TX1NJVFcuSURfX19fX19fUkdEID0gQElEX1NJVE8NCk9SREVSIEJZDQogIE1ETF9DTVNfQ0RNUy5QT1NJWklPTl9JTkcgQVND";
                }
            }

[PartNumber("BN3396LD")]
[ParameterBinding("Id Sito web")]
public SqlParameter INPUT_ID_SITO = new SqlParameter("@ID_SITO", DBNull.Value) { Direction = ParameterDirection.Input };
    }
}
