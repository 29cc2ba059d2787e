/*
 * Maps rows of MDL_PRI_RCAN to a BoundEntity with three fields: IDCTPR_UID, IDTTER_UID and the
 * text TESTO_TXX. It overrides no hooks, so its saves follow BoundEntity's own behaviour.
 */
using System.Xml.Serialization;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

using Beltevan.SDK.Core.Modules.DMS.Classes;

namespace Beltevan.SDK.Core.Modules.PRI.Classes
{
	[TableBinding("MDL_PRI_RCAN", false, true, false)]
	[ModelNumber("MSTMDL-PRJ-ERP-PRI-RCAN")]
	public class RCAN : BoundEntity
	{
		[FieldBinding("IDCTPR___UID", null, false, false, "Id Categoria di Trattamento del Profilo Trattamenti Responsabile")]
		[FieldRuleString("UID", true, null)]
		[ParentBinding(typeof(CTPR))]
		[PartNumber("IN5376OD")]
		public string IDCTPR_UID;

		/// <summary>
		/// Holds the ID_RGD of a TTER row, as named by its ParentBinding.
		/// </summary>
		[FieldBinding("IDTTER___UID", null, true, true, "Id Tipo di Termine")]
		[FieldRuleString("UID", true, null)]
		[ParentBinding(typeof(TTER))]
		[PartNumber("IN6376OD")]
		public string IDTTER_UID;

		[FieldBinding("TESTO____TXX", null, true, true, "Testo")]
		[FieldRuleString("TXX", false, null)]
		[PartNumber("JN0376OD")]
		public string TESTO_TXX;
	}
}
