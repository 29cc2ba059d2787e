/*
 * Models which contact types apply to a distribution list, stored in MDL_EML_LITC with IDLIST_UID
 * bound to a LIST parent and IDTCON_UID to a TCON parent. The class has no logic of its own.
 */
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Core.Modules.EML.Queries;

namespace Beltevan.SDK.Core.Modules.EML.Classes
{
	[TableBinding("MDL_EML_LITC", false, true, false)]
    [ModelNumber("MSTMDL-PRJ-ERP-EML-LITC")]
    [UniqueConstraint("ZN0396GD", "Univocità dell'applicabilità di un tipo di contatto sulla medesima lista di distribuzione")]
	public class LITC : BoundEntity
    {
        [FieldBinding("IDLIST___UID", null, false, false, "Id Lista")]
        [FieldRuleString("UID", true, null)]
        [ParentBinding(typeof(LIST))]
        [FieldUniqueConstraint("ZN0396GD")]
        [PartNumber("YN8396GD")]
        public string IDLIST_UID;
        [FieldBinding("IDTCON___UID", null, false, true, "Id Tipo Contatto")]
        [FieldRuleString("UID", true, null)]
        [ParentBinding(typeof(Modules.DDB.Classes.TCON))]
        [FieldUniqueConstraint("ZN0396GD")]
        [PartNumber("YN9396GD")]
        public string IDTCON_UID;
        [FieldBinding("APPLICAB_TXC", null, false, false, "Applicabilità")]
        [FieldRuleString(2, 2, null, true, null)]
        [FieldUniqueConstraint("ZN0396GD")]
        [PartNumber("YN7396GD")]
        public string APPLICAB_TXC;
	}
}
