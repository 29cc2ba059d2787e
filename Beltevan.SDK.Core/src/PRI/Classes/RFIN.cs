/*
 * Binds MDL_PRI_RFIN rows, each linking a CTPR record to an SCTR record with a free text; it has
 * no logic of its own, as persistence comes from BoundEntity and the field attributes.
 */
using System.Data.SqlClient;

using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

// Descrizione:
// Questa classe incapsula l'accesso alla tabella [MDL_PRI_RFIN]

namespace Beltevan.SDK.Core.Modules.PRI.Classes
{
	[TableBinding("MDL_PRI_RFIN", false, true, false)]
	[ModelNumber("MSTMDL-PRJ-ERP-PRI-RFIN")]
	public class RFIN : BoundEntity
	{
		// Campi
		[FieldBinding("IDCTPR___UID", null, false, false, "Id Categoria di Trattamento del Profilo Trattamenti Responsabile")]
		[FieldRuleString("UID", true, null)]
		[ParentBinding(typeof(CTPR))]
		[PartNumber("HN6376OD")]
		public string IDCTPR_UID;

		/// <summary>
		/// Points to an SCTR row, whose summary combines its code and text.
		/// </summary>
		[FieldBinding("IDSCTR___UID", null, true, true, "Id Finalità del Trattamento")]
		[FieldRuleString("UID", true, null)]
		[ParentBinding(typeof(SCTR))]
		[PartNumber("HN7376OD")]
		public string IDSCTR_UID;

		[FieldBinding("TESTO____TXX", null, true, true, "Testo")]
		[FieldRuleString("TXX", false, null)]
		[PartNumber("IN7376OD")]
		public string TESTO_TXX;
	}
}
