/*
 * Defines a query model on SqlQueryBase whose only member is a fixed, encoded query text; it
 * declares no SqlParameter fields, so it binds no inputs of its own.
 */
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using System.Data.SqlClient;
using System.ServiceModel;

namespace Beltevan.SDK.Core.Modules.SEG.Queries
{
    [ModelNumber("TELNEREX-PRJ-ERP-SEG-QRY-GETLASTPROTOCOLNUMBER")]
    [QueryBinding(QueryBinding.QueryTypes.Query, "Seleziona l'ultimo numero di protocollo per l'anno in corso assegnabile al protocollo")]
    public class GETLASTPROTOCOLNUMBER : SqlQueryBase
    {
        /// <summary>
        /// Expression-bodied, so every read returns the same constant string.
        /// </summary>
        public override string QueryText =>
            "U0VMRUNUDQogIFBST1ROVU1FX0lORyA9IENPQUxFU0NFKE1BWChQUk9UTlVNRV9JTkcpLCAwKSArIDENCkZST00NCiAgTURMX1NFR19QUk9UDQpXSEVSRQ0KICBZRUFSKGdldGRhdGUoKSkgPSBZRUFSKFBST1REQVRBX0RUUik=";
    }
}
