/*
 * Maps table ERP_LET_LPRI to a BoundEntity with two UID string fields, each bound to a column and
 * tied by ParentBinding to a parent type, LETT and RUOL.
 */
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Modules.CMS.Classes;

namespace Beltevan.SDK.Core.Modules.LET.Classes
{
	/// <summary>
	/// Priorità di un modello di lettera.
	/// </summary>
	[TableBinding("ERP_LET_LPRI")]
	[ModelNumber("TELNEREX-PRJ-ERP-LET-LPRI")]
	public class LPRI : BoundEntity
	{
		[FieldBinding("IDLETT___UID", null, false, false, "Id Lettera")]
		[FieldRuleString("UID", true)]
		[ParentBinding(typeof(LETT))]
		[PartNumber("RN9396FD")]
		public string IDLETT_UID;

		/// <summary>
		/// Apart from its column and label, this FieldBinding differs from IDLETT_UID's only in the
		/// fourth argument, which is true here.
		/// </summary>
		[FieldBinding("IDRUOL___UID", null, false, true, "Id Ruolo CMS")]
		[FieldRuleString("UID", true)]
		[ParentBinding(typeof(RUOL))]
		[PartNumber("SN0396FD")]
		public string IDRUOL_UID;
	}
}
