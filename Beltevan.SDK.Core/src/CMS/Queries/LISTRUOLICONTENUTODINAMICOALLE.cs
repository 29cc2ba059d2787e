/*
 * A CMS query class: QueryText returns a fixed query string, and one input SqlParameter holds a
 * dynamic-content id. That parameter is DBNull.Value until a caller sets it.
 */
using System;

using System.Data;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.CMS.Queries
{
    /// <summary>
    /// The QueryBinding description calls this query a list of the roles not linked to a specific
    /// dynamic content.
    /// </summary>
    [ModelNumber("TELNEREX-PRJ-ERP-CMS-QRY-LISTRUOLICONTENUTODINAMICOALLE")]
    [QueryBinding(QueryBinding.QueryTypes.Query, "Lista di Ruoli non collegati ad uno specifico contenuto dinamico")]
    public class LISTRUOLICONTENUTODINAMICOALLE : SqlQueryBase
    {
        /// <summary>
        /// The getter returns a constant literal with no per-call logic.
        /// </summary>
        public override string QueryText { get {
            return
"U0VMRUNUDQogIE1ETF9DTVNfUlVPTC4qDQoNCkZST00NCiAgTURMX0NNU19SVU9MDQpXSEVSRQ0KICBNRExfQ01TX1JVT0wuSURfX19fX19fUkdEIE5PVCBJTiAoDQogICAgICBTRUxFQ1QNCiAgICAgICAgTURMX0NNU19SQ0RBLklEUlVPTE9fX1VJRA0KICAgICAgRlJPTQ0KICAgICAgICBNRExfQ01TX1JDREENCiAgICAgIFdIRVJFDQogICAgICAgIE1ETF9DTVNfUkNEQS5JRENPTkRNU19VSUQgPSBASURfQ09OVEVOVVRPRElOQU1JQ08NCiAgICApDQpPUkRFUiBCWQ0KICBNRExfQ01TX1JVT0wuTk9NRV9fX19fVFhH";
                }
            }

[PartNumber("EN0396LD")]
[ParameterBinding("Id Contenuto dinamico")]
public SqlParameter INPUT_ID_CONTENUTODINAMICO = new SqlParameter("@ID_CONTENUTODINAMICO", DBNull.Value) { Direction = ParameterDirection.Input };
    }
}
