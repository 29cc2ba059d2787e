/*
 * Declares a bound entity with no logic of its own. Each field maps to a column of MDL_PRI_RDPE
 * through attributes, and two of the fields are parent links, one to CTPR and one to TDAT.
 */
using System.Xml.Serialization;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

using Beltevan.SDK.Core.Modules.DMS.Classes;

namespace Beltevan.SDK.Core.Modules.PRI.Classes
{
	/// <summary>
	/// Data-type text of a processing category. The parent cannot change after insert, and the text
	/// may be empty.
	/// </summary>
	[TableBinding("MDL_PRI_RDPE", false, true, false)]
	[ModelNumber("MSTMDL-PRJ-ERP-PRI-RDPE")]
	public class RDPE : BoundEntity
	{
		/// <summary>
		/// The ParentBinding makes this UID the key that ties each row to its CTPR parent.
		/// </summary>
		[FieldBinding("IDCTPR___UID", null, false, false, "Id Categoria di Trattamento del Profilo Trattamenti Responsabile")]
		[FieldRuleString("UID", true, null)]
		[ParentBinding(typeof(CTPR))]
		[PartNumber("IN2376OD")]
		public string IDCTPR_UID;

		/// <summary>
		/// This is a second parent link, to TDAT. Its binding flags are both true, where IDCTPR_UID
		/// has both false.
		/// </summary>
		[FieldBinding("IDTDAT___UID", null, true, true, "Id Tipologia di Dato")]
		[FieldRuleString("UID", true, null)]
		[ParentBinding(typeof(TDAT))]
		[PartNumber("IN3376OD")]
		public string IDTDAT_UID;

		/// <summary>
		/// The string rule passes false here, where the two UID rules pass true.
		/// </summary>
		[FieldBinding("TESTO____TXX", null, true, true, "Testo")]
		[FieldRuleString("TXX", false, null)]
		[PartNumber("IN9376OD")]
		public string TESTO_TXX;
	}
}
