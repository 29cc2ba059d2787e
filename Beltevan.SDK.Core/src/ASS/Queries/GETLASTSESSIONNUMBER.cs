/*
 * Supplies a query that takes no input: the class only overrides QueryText from SqlQueryBase, so
 * every run sends the same text and any change in the result comes from what is in the database.
 */
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.ASS.Queries
{
    /// <summary>
    /// Ricerca l'ultimo numero disponibile da assegnare alla sessione di test
    /// </summary>
    [ModelNumber("TELNEREX-PRJ-ERP-ASS-QRY-GETLASTSESSIONNUMBER")]
    [QueryBinding(QueryBinding.QueryTypes.Query, "Ricerca l'ultimo numero disponibile da assegnare alla sessione di test")]
    public class GETLASTSESSIONNUMBER : SqlQueryBase
    {
        /// <summary>
        /// The getter returns a single constant and builds nothing, so every read yields this exact
        /// encoded string.
        /// </summary>
        public override string QueryText { get { return "U0VMRUNUDQogIE5VTUVST19fX0lORyA9IENPQUxFU0NFKE1BWChOVU1FUk9fX19JTkcpLCAwKSArIDENCkZST00NCiAgTURMX0FTU19TU1RTDQpXSEVSRQ0KICBZRUFSKGdldGRhdGUoKSkgPSBZRUFSKFJFR0RBVEFfX0RUUik="; } }
    }
}
