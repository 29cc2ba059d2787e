/*
 * Maps the single code column of table MDL_PSW_KTIP. KTXT.OnBeforeCreate reads a row by
 * KBAS.IDKTIP_UID and uses it as the parent when loading default TTXT texts.
 */
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using System.Management;
using System.ServiceModel;
using System.Security.Cryptography;

namespace Beltevan.SDK.Core.Modules.PSW.Classes
{
    [TableBinding("MDL_PSW_KTIP")]
    [ModelNumber("MSTMDL-PRJ-ERP-PSW-KTIP")]
    public class KTIP : BoundEntity
    {
        #region FIELDS BINDINGS

        [FieldBinding("CODICE___TXC", null, false, true, "Codice")]
        [FieldRuleString(0, 50, null, true, null)]
        [PartNumber("QN8376BD")]
        public string CODICE_TXC;

        #endregion
    }

}
