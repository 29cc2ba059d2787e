/*
 * Binds MDL_PRI_RINT rows, each linking a CTPR record to a TCIN record with a free text, and adds
 * no logic beyond what BoundEntity and the field attributes provide.
 */
using System.Data.SqlClient;

using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

// Descrizione:
// Questa classe incapsula l'accesso alla tabella [MDL_PRI_RINT]

namespace Beltevan.SDK.Core.Modules.PRI.Classes
{
	[TableBinding("MDL_PRI_RINT", false, true, false)]
	[ModelNumber("MSTMDL-PRJ-ERP-PRI-RINT")]
	public class RINT : BoundEntity
	{
		// Campi
		[FieldBinding("IDCTPR___UID", null, false, false, "Id Categoria di Trattamento del Profilo Trattamenti Responsabile")]
		[FieldRuleString("UID", true, null)]
		[ParentBinding(typeof(CTPR))]
		[PartNumber("HN9376OD")]
		public string IDCTPR_UID;

		/// <summary>
		/// Same shape as RFIN, with TCIN in place of SCTR as the second parent.
		/// </summary>
		[FieldBinding("IDTCIN___UID", null, true, true, "Id Tipo di Categoria Interessato")]
		[FieldRuleString("UID", true, null)]
		[ParentBinding(typeof(TCIN))]
		[PartNumber("IN0376OD")]
		public string IDTCIN_UID;

		[FieldBinding("TESTO____TXX", null, true, true, "Testo")]
		[FieldRuleString("TXX", false, null)]
		[PartNumber("IN8376OD")]
		public string TESTO_TXX;
	}
}
