/*
 * A query object built on SqlQueryBase. It has a constant QueryText and a single public input
 * parameter, INPUT_ID_PROFILO, bound as @ID_PROFILO. Its initializer runs for each new instance,
 * so every query object has its own parameter starting at DBNull.Value.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web.UI.WebControls;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.DMS.Queries 
{
    /// <summary>
    /// Documenti rilevanti appartenenti ad un profilo validi alla data odierna
    /// </summary>
    [ModelNumber("TELNEREX-PRJ-ERP-DMS-QRY-GETDOCRILEVANTIPROFILOVALIDI")]
    [QueryBinding(QueryBinding.QueryTypes.Query, "selezione documenti rilevanti del profilo")]
    public class GETDOCRILEVANTIPROFILOVALIDI : SqlQueryBase
    {
        public override string QueryText
        {
            get
            {
                // The getter has no branches and returns the same literal every time, so running
                // the query with different inputs means changing INPUT_ID_PROFILO.Value, not this
                // text.
                return 
@"U0VMRUNUDQogIFNZU19ETVNfUERPQy5JRF9fX19fX19SR0QgQVMgSURfUERPQywNCiAgU1lTX0RNU19QRE9DLk5PTUVfX19fX1RYRyBBUyBOT01FLA0KICBGSUxFX0RPQy5OT01FX19fX19UWEcgICAgIEFTIE5PTUVfRklMRSwNCiAgRklMRV9ET0MuSEFTSF9fX19fVFhHCQlBUyBIQVNIX0ZJTEUsDQogIEZJTEVfRE9DLklEX19fX19fX1JHRCAgICAgQVMgSURfRklMRQ0KRlJPTQ0KICBTWVNfRE1TX1BET0MNCklOTkVSIEpPSU4NCiAgU1lTX0RNU19GUFRSIEZQVFJfRE9DIE9OIEZQVFJfRE9DLklEX19fX19fX1JHRCA9IFNZU19ETVNfUERPQy5JRERPQ1VNX19VSUQNCklOTkVSIEpPSU4NCiAgU1lTX0RNU19GSUxFIEZJTEVfRE9DIE9OIEZQVFJfRE9DLklERklMRV9fX1VJRCA9IEZJTEVfRE9DLklEX19fX19fX1JHRA0KV0hFUkUJICANCiAgU1lTX0RNU19QRE9DLklEQ1BST19fX1VJRCA9IEBJRF9QUk9GSUxPDQogIEFORA0KICBHRVREQVRFKCkgQkVUV0VFTiBTWVNfRE1TX1BET0MuREFUQUlOSVpfRFRDIEFORCBTWVNfRE1TX1BET0MuREFUQUZJTkVfRFRD"; }
        }

        [PartNumber("GN2396ND")]
        [ParameterBinding("Id Profilo")]
        public SqlParameter INPUT_ID_PROFILO  = new SqlParameter("@ID_PROFILO", DBNull.Value) { Direction = ParameterDirection.Input } ;

        public GETDOCRILEVANTIPROFILOVALIDI() : base()
        {
        }
    }
}
