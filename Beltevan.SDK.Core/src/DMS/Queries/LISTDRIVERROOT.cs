/*
 * Defines a parameterless query object with a constant QueryText and SqlQueryBase as its base. No
 * inputs are exposed, so every instance behaves identically.
 */
using System.Data.SqlClient;
using System.Data.SqlTypes;
using Taldaro.SDK.Core;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.DMS.Queries
{
    /// <summary>
    /// This class declares no parameter fields, so it can be used without any setup on the
    /// instance.
    /// </summary>
    [ModelNumber("TELNEREX-PRJ-ERP-DMS-QRY-LISTDRIVERROOT")]
    [QueryBinding(QueryBinding.QueryTypes.Query, "Lista Driver livello 1")]
    public class LISTDRIVERROOT : SqlQueryBase
    {
        public override string QueryText
        {
            // A single constant literal that no caller-provided value influences.
            get { return @"U0VMRUNUDQogIFNZU19ETVNfRFJWUi4qDQoNCkZST00NCiAgU1lTX0RNU19EUlZSDQpXSEVSRQ0KICBTWVNfRE1TX0RSVlIuUkVGSUREUlZfVUlEIElTIE5VTEwNCiAgQU5EDQogIFNZU19ETVNfRFJWUi5MSVZFTExPX19JTkcgPSAxDQpPUkRFUiBCWQ0KICBTWVNfRE1TX0RSVlIuTk9NRV9fX19fVFhH"; }
        }
    }
}
