/*
 * Holds a single constant query that takes no parameters, so running it needs no setup beyond the
 * instance itself.
 */
using System.Data.SqlClient;

using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.SMT.Queries
{
    [ModelNumber("TELNEREX-PRJ-ERP-SMT-QRY-LISTACCOUNTPOP3ATTIVI")]
    [QueryBinding(QueryBinding.QueryTypes.Query, "Seleziona gli account POP3 attivi")]
    public class LISTACCOUNTPOP3ATTIVI : SqlQueryBase
    {
        /// <summary>
        /// Returned unchanged on every read.
        /// </summary>
        public override string QueryText { get { return @"U0VMRUNUDQogIFNZU19TTVRfQVBPUC4qDQoNCkZST00NCiAgU1lTX1NNVF9BUE9QDQpXSEVSRQ0KICBTWVNfU01UX0FQT1AuQVRUSVZPX19fU05HID0gMQ==";} }
    }
}
