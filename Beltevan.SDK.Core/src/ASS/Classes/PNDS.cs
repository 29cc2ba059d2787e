/*
 * Links one device to one test plan: each row holds a DISP key and a PNTS key, each marked with
 * ParentBinding to its parent type. The class has no behaviour of its own and does not override
 * GetSummary, so summaries come from BoundEntity.
 */
#region		using directives

using System.Data.SqlClient;

using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Core.Platform;

#endregion
namespace Beltevan.SDK.Core.Modules.ASS.Classes
{
	[TableBinding("MDL_ASS_PNDS")]
	[ModelNumber("MSTMDL-PRJ-ERP-ASS-PNDS")]

	public class PNDS : BoundEntity
	{
        //-----------------------------------------------------------------
        //--- TABELLA DI GESTIONE DEI PIANI DI SICUREZZA DEI DISPOSITIVI ---
        //-----------------------------------------------------------------

        
        [FieldBinding("IDDISPOS_UID", null, false, false, "Id del Dispositivo")]
        [FieldRuleString("UID", true)]
        [ParentBinding(typeof(DISP))]
        [PartNumber("NN5366WD")]
        public string IDDISPOS_UID;

        [FieldBinding("IDPNTEST_UID", null, false, true, "Id del Piano di Test")]
        [FieldRuleString("UID", true)]
        [ParentBinding(typeof(PNTS))]
        [PartNumber("NN6366WD")]
        public string IDPNTEST_UID;
    }
}
