/*
 * A CMS query class: QueryText returns a fixed string, and a single input parameter takes an area
 * id. That parameter starts as DBNull.Value.
 */
using System;

using System.Data;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.CMS.Queries
{
    /// <summary>
    /// The QueryBinding description calls this query a list of the roles linked to an area.
    /// </summary>
    [ModelNumber("TELNEREX-PRJ-ERP-CMS-QRY-LISTRUOLIAREE")]
    [QueryBinding(QueryBinding.QueryTypes.Query, "Lista dei Ruoli collegati ad un'Area")]
    public class LISTRUOLIAREE : SqlQueryBase
    {
        /// <summary>
        /// The getter returns one unchanging literal.
        /// </summary>
        public override string QueryText { get {
            return
"U0VMRUNUDQogIE1ETF9DTVNfUlVPTC4qDQoNCkZST00NCiAgTURMX0NNU19SVU9MDQpXSEVSRQ0KICBNRExfQ01TX1JVT0wuSURfX19fX19fUkdEIE5PVCBJTiAoDQoJICBTRUxFQ1QNCgkJTURMX0NNU19SVUFSLklEUlVPTE9fX1VJRA0KCSAgRlJPTQ0KCQlNRExfQ01TX1JVQVINCgkgIFdIRVJFDQoJCU1ETF9DTVNfUlVBUi5JREFSRUFfX19VSUQgPSBASURfQVJFQQ0KICAgICkNCk9SREVSIEJZDQogIE1ETF9DTVNfUlVPTC5OT01FX19fX19UWEc=";
                }
            }

[PartNumber("DN6396LD")]
[ParameterBinding("Id Area")]
public SqlParameter INPUT_ID_AREA = new SqlParameter("@ID_AREA", DBNull.Value) { Direction = ParameterDirection.Input };
    }
}
