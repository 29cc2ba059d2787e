/*
 * A CMS query class with two inputs, a path and a site id, beside a constant QueryText. Both
 * parameters begin as DBNull.Value, and a caller has to set each one separately.
 */
using System;

using System.Data;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.CMS.Queries
{
    /// <summary>
    /// The QueryBinding description calls this query a list of resources found by path.
    /// </summary>
    [ModelNumber("TELNEREX-PRJ-ERP-CMS-QRY-LISTRISORSEBYPERCORSO")]
    [QueryBinding(QueryBinding.QueryTypes.Query, "Lista di risorse tramite percorso")]
    public class LISTRISORSEBYPERCORSO : SqlQueryBase
    {
        /// <summary>
        /// A single literal is returned on every get.
        /// </summary>
        public override string QueryText { get {
            return
"U0VMRUNUDQogIE1ETF9DTVNfUklTUi5JRF9fX19fX19SR0QsDQogIE1ETF9DTVNfUklTUi5QRVJDT1JTT19UWFgNCg0KRlJPTQ0KICBNRExfQ01TX1JJU1INCklOTkVSIEpPSU4NCiAgTURMX0NNU19TSVRXIE9OIE1ETF9DTVNfU0lUVy5JRF9fX19fX19SR0QgPSBNRExfQ01TX1JJU1IuSURTSVRXRUJfVUlEDQpXSEVSRQ0KICBNRExfQ01TX1NJVFcuSURfX19fX19fUkdEID0gQElEX1NJVE8NCiAgQU5EDQogIE1ETF9DTVNfUklTUi5QRVJDT1JTT19UWFggTElLRSBAUEVSQ09SU08=";
                }    
            }

[PartNumber("DN2396LD")]
[ParameterBinding("Percorso")]
public SqlParameter INPUT_PERCORSO = new SqlParameter("@PERCORSO", DBNull.Value) { Direction = ParameterDirection.Input };

[PartNumber("PN3396OD")]
[ParameterBinding("Id Sito")]
public SqlParameter INPUT_ID_SITO = new SqlParameter("@ID_SITO", DBNull.Value) { Direction = ParameterDirection.Input };
    }
}
