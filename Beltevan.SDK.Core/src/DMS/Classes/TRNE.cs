/*
 * Binds SYS_DMS_TRNE, a row under one STTR transition through IDSTTR_UID that holds an email
 * address and an attach-document flag; it has the same two columns as STIN but no methods of its
 * own.
 */
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Core.Modules.DMS.Classes;

namespace Beltevan.SDK.Core.Modules.DMS.Classes
{
	[TableBinding("SYS_DMS_TRNE", false, true, false)]
	[ModelNumber("MSTSYS-PRJ-ERP-DMS-TRNE")]
	public class TRNE : BoundEntity
	{
		[FieldBinding("IDSTTR___UID", null, false, false, "Id Transizione permessa dello Stato della Classe Documentale")]
		[PartNumber("TN2366XD")]
		[FieldRuleString("UID", true)]
		[ParentBinding(typeof(STTR))]
		public string IDSTTR_UID;
		[FieldBinding("ALLDOCUM_SNG", null, true, true, "Allega File Documento")]
		[PartNumber("TN4366XD")]
		[FieldRuleBoolean("SNG", false)]
		public bool ALLDOCUM_SNG;
		[FieldBinding("EMAIL____EML", null, true, true, "Indirizzo Email")]
		[PartNumber("TN3366XD")]
		[FieldRuleString("EML", true)]
		public string EMAIL_EML;
	}
}
