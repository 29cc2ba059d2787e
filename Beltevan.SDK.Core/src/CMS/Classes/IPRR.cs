/*
 * Links an invitation profile to one role. Each row names a role that registering an invite for
 * that profile grants to the account, and INVI reads these rows through IDINPR___UID.
 */
using System;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.CMS.Classes
{
    [TableBinding("MDL_CMS_IPRR", false, true, false)]
    [ModelNumber("MSTMDL-PRJ-ERP-CMS-IPRR")]
    public class IPRR : BoundEntity
    {
        [FieldBinding("IDINPR___UID", null, false, false, "Id Profilo per Invito")]
        [FieldRuleString("UID", true, null)]
        [PartNumber("EN1396DD")]
        [ParentBinding(typeof(INPR))]
        public String IDINPR_UID;

        [FieldBinding("IDRUOL___UID", null, false, true, "Id Ruolo")]
        [FieldRuleString("UID", true, null)]
        [PartNumber("EN2396DD")]
        [ParentBinding(typeof(RUOL))]
        public String IDRUOL_UID;
    }
}
