/*
 * Maps rows of table MDL_DDB_RUTC, each linking one TCON to one CMS RUOL, with no behaviour beyond
 * the base entity.
 */
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.DDB.Classes
{
	[Platform.Data.ModelNumber("MSTMDL-PRJ-ERP-DDB-RUTC")]
	[Platform.Data.TableBinding("MDL_DDB_RUTC", false, true, false)]
	[Platform.Data.UniqueConstraint("GN1396CD", "Vincolo univoco tra Tipo di Contatto e Ruolo CMS")]
	public class RUTC : BoundEntity
	{
		/// <summary>
		/// Both keys share constraint GN1396CD, so the same pair of TCON and RUOL may appear only
		/// once.
		/// </summary>
		[Platform.Data.FieldRuleString("UID", true, null)]
		[Platform.Data.ParentBinding(typeof(TCON))]
		[Platform.Data.PartNumber("FN9396CD")]
		[Platform.Data.FieldUniqueConstraint("GN1396CD")]
		[Platform.Data.FieldBinding("IDTCON___UID", null, false, false, "Id Tipo Contatto")]
		public string IDTCON_UID;

		[Platform.Data.FieldRuleString("UID", true, null)]
		[Platform.Data.ParentBinding(typeof(Beltevan.SDK.Core.Modules.CMS.Classes.RUOL))]
		[Platform.Data.PartNumber("GN0396CD")]
		[Platform.Data.FieldUniqueConstraint("GN1396CD")]
		[Platform.Data.FieldBinding("IDRUOL___UID", null, false, true, "Id Ruolo CMS")]
		public string IDRUOL_UID;
	}
}
