/*
 * A CMS query class with two inputs, a site id and a page id, next to a constant QueryText. Both
 * parameters start at DBNull.Value and are set independently of each other.
 */
using System;

using System.Data;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.CMS.Queries
{
    /// <summary>
    /// The QueryBinding description calls this query a list of a site's pages other than a
    /// specified one. That means both parameters take part in selecting the rows.
    /// </summary>
    [ModelNumber("TELNEREX-PRJ-ERP-CMS-QRY-LISTPAGINEMOBILESITO")]
    [QueryBinding(QueryBinding.QueryTypes.Query, "Lista di pagine di un sito diverse da una specificata")]
    public class LISTPAGINEMOBILESITO : SqlQueryBase
    {
        /// <summary>
        /// The getter returns a fixed literal and does not use either parameter itself.
        /// </summary>
        public override string QueryText { get {
            return
"U0VMRUNUICANCiAgTURMX0NNU19QQUdOLioNCg0KRlJPTQ0KICBNRExfQ01TX1BBR04NCklOTkVSIEpPSU4NCiAgTURMX0NNU19URU1QIE9OIE1ETF9DTVNfVEVNUC5JRF9fX19fX19SR0QgPSBNRExfQ01TX1BBR04uSURURU1QTF9fVUlEDQpXSEVSRQ0KICBNRExfQ01TX1RFTVAuSURTSVRXRUJfVUlEID0gQElEX1NJVE8NCiAgQU5EDQogIE1ETF9DTVNfUEFHTi5JRF9fX19fX19SR0QgPD4gQElEX1BBR0lOQQ0KT1JERVIgQlkNCiAgTURMX0NNU19URU1QLkxJVkVMTE9fX0lORyBBU0MsDQogIE1ETF9DTVNfVEVNUC5QT1NNRURJQV9JTkcgQVNDLA0KICBNRExfQ01TX1BBR04uUEVSQ09SU09fVFhY";
                }
            }

[PartNumber("CN5396LD")]
[ParameterBinding("Id Sito web")]
public SqlParameter INPUT_ID_SITO = new SqlParameter("@ID_SITO", DBNull.Value) { Direction = ParameterDirection.Input };

[PartNumber("CN6396LD")]
[ParameterBinding("Id Pagina")]
public SqlParameter INPUT_ID_PAGINA = new SqlParameter("@ID_PAGINA", DBNull.Value) { Direction = ParameterDirection.Input };
    }
}
