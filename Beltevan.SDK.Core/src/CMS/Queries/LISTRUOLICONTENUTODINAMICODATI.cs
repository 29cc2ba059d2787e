/*
 * A CMS query class: QueryText returns a constant string, and a single input parameter carries a
 * dynamic-content id. Its value starts at DBNull.Value.
 */
using System;

using System.Data;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.CMS.Queries
{
    /// <summary>
    /// The QueryBinding description calls this query a list of the roles not included in a specific
    /// dynamic content, registered as QueryTypes.Query.
    /// </summary>
    [ModelNumber("TELNEREX-PRJ-ERP-CMS-QRY-LISTRUOLICONTENUTODINAMICODATI")]
    [QueryBinding(QueryBinding.QueryTypes.Query, "Lista di Ruoli non inclusi in uno specifico contenuto dinamico")]
    public class LISTRUOLICONTENUTODINAMICODATI : SqlQueryBase
    {
        /// <summary>
        /// Every call returns the same literal.
        /// </summary>
        public override string QueryText { get {
            return
"U0VMRUNUDQogIE1ETF9DTVNfUlVPTC4qDQoNCkZST00NCiAgTURMX0NNU19SVU9MDQpXSEVSRQ0KICBNRExfQ01TX1JVT0wuSURfX19fX19fUkdEIE5PVCBJTiAoDQoJICBTRUxFQ1QNCgkJTURMX0NNU19SQ0RELklEUlVPTE9fX1VJRA0KCSAgRlJPTQ0KCQlNRExfQ01TX1JDREQNCgkgIFdIRVJFDQoJCU1ETF9DTVNfUkNERC5JRENPTkRNU19VSUQgPSBASURfQ09OVEVOVVRPRElOQU1JQ08NCgkpDQpPUkRFUiBCWQ0KICBNRExfQ01TX1JVT0wuTk9NRV9fX19fVFhH";
                }
            }
            [PartNumber("EN2396LD")]
            [ParameterBinding("Id Contenuto dinamico")]
            public SqlParameter INPUT_ID_CONTENUTODINAMICO = new SqlParameter("@ID_CONTENUTODINAMICO", DBNull.Value) { Direction = ParameterDirection.Input };
    }
}
