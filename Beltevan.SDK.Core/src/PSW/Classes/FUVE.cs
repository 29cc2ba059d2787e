/*
 * Binds rows of the MDL_PSW_FUVE table, each linking one FUNZ to one VERS through two required id
 * fields; the before-delete hook of FUNZ removes these rows through IDFUNZ___UID.
 */
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Modules.PSW;
using Beltevan.SDK.Core.Modules.PSW.Classes;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.PSW.Classes
{
	[TableBinding("MDL_PSW_FUVE")]
	[ModelNumber("MSTMDL-PRJ-ERP-PSW-FUVE")]
	public class FUVE : BoundEntity
	{

		#region "Campi database"

		/// <summary>
		/// The column that deletion of a FUNZ matches on.
		/// </summary>
		[FieldBinding("IDFUNZ___UID", null, false, false, "Id Funzione del Progetto")]
		[FieldRuleString("UID", true)]
		[ParentBinding(typeof(Modules.PSW.Classes.FUNZ))]
		[PartNumber("UN2376BD")]
		public string IDFUNZ_UID;
		
		[FieldBinding("IDVERS___UID", null, false, true, "Id Versione")]
		[FieldRuleString("UID", true)]
		[ParentBinding(typeof(Modules.PSW.Classes.VERS))]
		[PartNumber("UN1376BD")]
		public string IDVERS_UID;
		
		#endregion
	}
}
