/*
 * Pairs an RCAP, through IDRCAP_UID, with an RCON, through IDRCON_UID, in table MDL_RIL_RCCP; both
 * fields are UIDs bound as parents, and the class adds no logic of its own.
 */
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.RIL.Classes
{
    [TableBinding("MDL_RIL_RCCP")]
    [ModelNumber("MSTMDL-PRJ-ERP-RIL-RCCP")]
    public class RCCP : BoundEntity
	{
		[FieldBinding("IDRCAP___UID", null, false, false, "Id Capitolo della Sezione del Report")]
		[FieldRuleString("UID", true, null)]
		[ParentBinding(typeof(RCAP))]
        [PartNumber("XN1376JD")]
		public string IDRCAP_UID;

		[FieldBinding("IDRCON___UID", null, false, true, "Id Condizione del Report")]
		[FieldRuleString("UID", true, null)]
		[ParentBinding(typeof(RCON))]
        [PartNumber("XN2376JD")]
		public string IDRCON_UID;
	}
}
