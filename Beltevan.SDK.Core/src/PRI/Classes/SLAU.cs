/*
 * Binds MDL_PRI_SLAU rows, each tying a CONT contact to an LAUT record, with a file pointer,
 * subscription and end dates, a reference text and a link to another SLAU row. The class declares
 * fields only; reading and writing come from BoundEntity, driven by the attributes.
 */
using System;
using System.Data.SqlClient;
using System.IO;

using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

// Descrizione:
// Questa classe incapsula l'accesso alla tabella [MDL_PRI_SLAU]

namespace Beltevan.SDK.Core.Modules.PRI.Classes
{
	[TableBinding("MDL_PRI_SLAU", false, true, false)]
	[ModelNumber("MSTMDL-PRJ-ERP-PRI-SLAU")]
	public class SLAU : BoundEntity
	{
		// Campi
		[FieldBinding("IDCONT___UID", null, false, true, "Id Contatto")]
		[FieldRuleString("UID", true, null)]
		[ParentBinding(typeof(Beltevan.SDK.Core.Modules.SEG.Classes.CONT))]
		[PartNumber("NN5376OD")]
		public string IDCONT_UID;

		[FieldBinding("IDLAUT___UID", null, false, true, "Id Lettera di Autorizzazione")]
		[FieldRuleString("UID", true, null)]
		[ParentBinding(typeof(LAUT))]
		[PartNumber("NN6376OD")]
		public string IDLAUT_UID;

		/// <summary>
		/// Points to an FPTR entry in the DMS module, as REGT's file pointer does.
		/// </summary>
		[FieldBinding("IDFPTR___UID", null, true, true, "Id Puntatore al File del Documento")]
		[FieldRuleString("UID", false, null)]
		[ParentBinding(typeof(Beltevan.SDK.Core.Modules.DMS.Classes.FPTR))]
		[PartNumber("NN7376OD")]
		public string IDFPTR_UID;

		/// <summary>
		/// Self-reference: points to another row of this same table.
		/// </summary>
		[FieldBinding("IDSLAUTR_UID", null, true, false, "Id Sottoscrizione dell'Autorizzazione Terminante")]
		[FieldRuleString("UID", false, null)]
		[ParentBinding(typeof(SLAU))]
		[PartNumber("NN8376OD")]
		public string IDSLAUTR_UID;

		/// <summary>
		/// Both dates are nullable, so an unset date stays null instead of DateTime.MinValue.
		/// </summary>
		[FieldBinding("DATASOTT_DTC", null, true, true, "Data Sottoscrizione")]
		[FieldRuleDate(0L, 3155378112000000000L, true, false, 0L)]
		[PartNumber("NN9376OD")]
		public DateTime? DATASOTT_DTC;

		[FieldBinding("DATATERM_DTC", null, true, true, "Data di Termine")]
		[FieldRuleDate(0L, 3155378112000000000L, true, false, 0L)]
		[PartNumber("ON0376OD")]
		public DateTime? DATATERM_DTC;

		[FieldBinding("RIFERIM__TXG", null, true, true, "Riferimento")]
		[FieldRuleString("TXG", false, null)]
		[PartNumber("ON1376OD")]
		public string RIFERIM_TXG;
	}
}
