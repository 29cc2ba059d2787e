/*
 * A CMS query class: QueryText returns a fixed string, and one input SqlParameter holds an
 * external-content id. That parameter remains DBNull.Value until assigned.
 */
using System;

using System.Data;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.CMS.Queries
{
    /// <summary>
    /// The QueryBinding description calls this query a list of the roles not associated with a
    /// specific external content.
    /// </summary>
    [ModelNumber("TELNEREX-PRJ-ERP-CMS-QRY-LISTRUOLICONTENUTOESTERNO")]
    [QueryBinding(QueryBinding.QueryTypes.Query, "Lista di Ruoli non associati ad uno specifico contenuto esterno")]
    public class LISTRUOLICONTENUTOESTERNO : SqlQueryBase
    {
        /// <summary>
        /// The getter returns the same literal on every call.
        /// </summary>
        public override string QueryText { get {
            return
"U0VMRUNUDQogIE1ETF9DTVNfUlVPTC4qDQoNCkZST00NCiAgTURMX0NNU19SVU9MDQpXSEVSRQ0KICBNRExfQ01TX1JVT0wuSURfX19fX19fUkdEIE5PVCBJTiAoDQoJICBTRUxFQ1QNCgkJTURMX0NNU19SVUNFLklEUlVPTE9fX1VJRA0KCSAgRlJPTQ0KCQlNRExfQ01TX1JVQ0UNCgkgIFdIRVJFDQoJCU1ETF9DTVNfUlVDRS5JRENPTkVYVF9VSUQgPSBASURfQ09OVEVOVVRPRVNURVJOTw0KICAgICkNCk9SREVSIEJZDQogIE1ETF9DTVNfUlVPTC5OT01FX19fX19UWEc=";
                }
            }

            [PartNumber("EN4396LD")]
            [ParameterBinding("Id Contenuto esterno")]
            public SqlParameter INPUT_ID_CONTENUTOESTERNO = new SqlParameter("@ID_CONTENUTOESTERNO", DBNull.Value) { Direction = ParameterDirection.Input };
    }
}
