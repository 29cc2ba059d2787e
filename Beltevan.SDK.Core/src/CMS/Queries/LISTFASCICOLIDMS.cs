/*
 * A CMS query class: QueryText returns a fixed string, and an input parameter supplies the id of a
 * Titolo. That parameter stays DBNull.Value unless a caller sets it.
 */
using System;

using System.Data;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.CMS.Queries
{
    /// <summary>
    /// The QueryBinding description calls this query a list of the Fascicoli in one specific
    /// Titolo.
    /// </summary>
    [ModelNumber("TELNEREX-PRJ-ERP-CMS-QRY-LISTFASCICOLIDMS")]
    [QueryBinding(QueryBinding.QueryTypes.Query, "Lista dei Fascicoli presenti in uno specifico Titolo")]
    public class LISTFASCICOLIDMS : SqlQueryBase
    {
        /// <summary>
        /// The getter always returns the same literal.
        /// </summary>
        public override string QueryText { get {
            return
"U0VMRUNUDQogIFNZU19ETVNfRkFTQy4qDQogIA0KRlJPTQ0KICBTWVNfRE1TX0ZBU0MNCldIRVJFDQogIFNZU19ETVNfRkFTQy5JRFRJVE9MT19VSUQgPSBASURfVElUT0xPDQpPUkRFUiBCWQ0KICBTWVNfRE1TX0ZBU0MuREVTQ1JJWl9fVFhH";
                }
            }
        [PartNumber("BN9396LD")]
        [ParameterBinding("Id Titolo")]
        public SqlParameter INPUT_ID_TITOLO = new SqlParameter("@ID_TITOLO", DBNull.Value) { Direction = ParameterDirection.Input };
    }
}
