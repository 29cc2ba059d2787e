/*
 * A CMS query class: QueryText returns a fixed string, and a single input parameter carries a path
 * (Percorso). That parameter holds DBNull.Value until assigned.
 */
using System;

using System.Data;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.CMS.Queries
{
    /// <summary>
    /// The QueryBinding description calls this query a list of pages found by path.
    /// </summary>
    [ModelNumber("TELNEREX-PRJ-ERP-CMS-QRY-LISTPAGINEBYPERCORSO")]
    [QueryBinding(QueryBinding.QueryTypes.Query, "Lista delle Pagine tramite percorso")]
    public class LISTPAGINEBYPERCORSO : SqlQueryBase
    {
        /// <summary>
        /// The same literal is returned on every get.
        /// </summary>
        public override string QueryText { get {
            return
"U0VMRUNUDQogIE1ETF9DTVNfUEFHTi5JRF9fX19fX19SR0QsDQogIE1ETF9DTVNfUEFHTi5QRVJDT1JTT19UWFgNCg0KRlJPTQ0KICBNRExfQ01TX1BBR04NCldIRVJFDQogIE1ETF9DTVNfUEFHTi5QRVJDT1JTT19UWFggTElLRSBAUEVSQ09SU08=";
                }    
            }
        [PartNumber("CN3396LD")]
        [ParameterBinding("Percorso")]
        public SqlParameter INPUT_PERCORSO = new SqlParameter("@PERCORSO", DBNull.Value) { Direction = ParameterDirection.Input };
    }
}
