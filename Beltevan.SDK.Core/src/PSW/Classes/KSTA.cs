/*
 * Binds the MDL_PSW_KSTA table to a BoundEntity that carries only a code and overrides no hooks,
 * so its reads and writes follow the base class behaviour.
 */
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using System.Windows.Forms;
using System.Management;
using System.ServiceModel;
using System.Security.Cryptography;

// PSW

namespace Beltevan.SDK.Core.Modules.PSW.Classes
{
    /// <summary>
    /// Knowledge base status code table, referenced by KBAS.IDKSTA_UID.
    /// </summary>
    [TableBinding("MDL_PSW_KSTA")]
    [ModelNumber("MSTMDL-PRJ-ERP-PSW-KSTA")]
    public class KSTA : BoundEntity
    {
        #region FIELDS BINDINGS

        /// <summary>
        /// Codes are limited to 50 characters, the same rule as the CODICE_TXC fields of KCOR and
        /// KTIP.
        /// </summary>
        [FieldBinding("CODICE___TXC", null, false, true, "Codice")]
        [FieldRuleString(0, 50, null, true, null)]
        [PartNumber("QN7376BD")]
        public string CODICE_TXC;

        #endregion
    }

}
