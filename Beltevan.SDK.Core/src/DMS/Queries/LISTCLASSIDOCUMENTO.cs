/*
 * Defines a second parameterless query object built like the previous one. It inherits from
 * SqlQueryBase, overrides only QueryText with a constant, and is tagged by its own model number
 * and binding label.
 */
using System.Data.SqlClient;
using System.Data.SqlTypes;
using Taldaro.SDK.Core;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.DMS.Queries
{
    /// <summary>
    /// Its model number differs from the other parameterless class, so the two stay distinguishable
    /// even though their shapes match.
    /// </summary>
    [ModelNumber("TELNEREX-PRJ-ERP-DMS-QRY-LISTCLASSIDOCUMENTO")]
    [QueryBinding(QueryBinding.QueryTypes.Query, "Lista classi documentali non di sistema ordinate per nome")]
    public class LISTCLASSIDOCUMENTO : SqlQueryBase
    {
        public override string QueryText
        {
            // A fixed literal with no parameter fields alongside it, so no caller state affects
            // what this property returns.
            get { return @"U0VMRUNUDQogIFNZU19ETVNfQ0xEQy4qDQogIA0KRlJPTQ0KICBTWVNfRE1TX0NMREMNCldIRVJFDQogIFNZU19ETVNfQ0xEQy5DTERJU0lTVF9TTkcgPSAwDQpPUkRFUiBCWQ0KICBTWVNfRE1TX0NMREMuTk9NRV9fX19fVFhH"; }
        }
    }
}
