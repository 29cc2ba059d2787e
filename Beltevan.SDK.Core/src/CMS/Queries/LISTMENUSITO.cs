/*
 * A CMS query class: QueryText returns a constant query string, and one input SqlParameter takes
 * the site id. Its value begins as DBNull.Value.
 */
using System;

using System.Data;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.CMS.Queries
{
    /// <summary>
    /// According to its QueryBinding description, the query lists a site's menus ordered by level
    /// and then position. Any ordering must be part of the returned string, because the class adds
    /// none.
    /// </summary>
    [ModelNumber("TELNEREX-PRJ-ERP-CMS-QRY-LISTMENUSITO")]
    [QueryBinding(QueryBinding.QueryTypes.Query, "Lista dei Menù di un sito ordinati per livello e posizione")]
    public class LISTMENUSITO : SqlQueryBase
    {
        /// <summary>
        /// The getter returns a single unchanging literal.
        /// </summary>
        public override string QueryText { get {
            return
"U0VMRUNUICANCiAgTURMX0NNU19NRU5VLioNCg0KRlJPTSAgDQogIE1ETF9DTVNfTUVOVSAgICAgICANCklOTkVSIEpPSU4NCiAgTURMX0NNU19TRVpOIE9OIE1ETF9DTVNfU0VaTi5JRF9fX19fX19SR0QgPSBNRExfQ01TX01FTlUuSURTRVpJT05fVUlEDQpJTk5FUiBKT0lODQogIE1ETF9DTVNfVEVNUCBPTiBNRExfQ01TX1RFTVAuSURfX19fX19fUkdEID0gTURMX0NNU19TRVpOLklEVEVNUExfX1VJRA0KSU5ORVIgSk9JTg0KICBNRExfQ01TX1NJVFcgT04gTURMX0NNU19TSVRXLklEX19fX19fX1JHRCA9IE1ETF9DTVNfVEVNUC5JRFNJVFdFQl9VSUQNCldIRVJFDQogIE1ETF9DTVNfU0lUVy5JRF9fX19fX19SR0QgPSBASURfU0lUTw0KT1JERVIgQlkNCiAgTURMX0NNU19NRU5VLkxJVkVMTE9fX0lORyBBU0MsDQogIE1ETF9DTVNfTUVOVS5QT1NJWklPTl9JTkcgQVND";
                }
            }

[PartNumber("CN1396LD")]
[ParameterBinding("Id Sito")]
public SqlParameter INPUT_ID_SITO = new SqlParameter("@ID_SITO", DBNull.Value) { Direction = ParameterDirection.Input };
    }
}
