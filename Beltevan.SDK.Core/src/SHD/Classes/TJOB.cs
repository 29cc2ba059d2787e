/*
 * Maps one job row that belongs to a TASK through IDTASK_UID. Each row holds a retry count, a
 * processing date, a success flag and an error text.
 */
using System;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.SHD.Classes
{
	#region TJOB

	[TableBinding("ERP_SHD_TJOB", false, true, false)]
	[ModelNumber("TELNEREX-PRJ-ERP-SHD-TJOB")]
	public class TJOB : BoundEntity
	{
		#region Model data definition

		/// <summary>
		/// TASK.OnBeforeDelete and TASK.GetJobs both reach these rows through the IDTASK___UID
		/// column, so renaming it breaks both.
		/// </summary>
		[FieldBinding("IDTASK___UID", null, false, false, "Id Task")]
		[FieldRuleString("UID", true, null)]
		[PartNumber("AN9396BD")]
		[ParentBinding(typeof(TASK))]
		public string IDTASK_UID;
		[FieldBinding("RETRY____ING", null, false, false, "Retry")]
		[FieldRuleNumeric("ING", 0d)]
		[PartNumber("BN0396BD")]
		public long RETRY_ING;
		[FieldBinding("DTLAVOR__DTC", null, false, false, "Data di Lavorazione")]
		[FieldRuleDate(0L, 3155378112000000000L, true, true, 0L)]
		[PartNumber("BN1396BD")]
		public DateTime? DTLAVOR_DTC;
		/// <summary>
		/// FieldRuleBoolean gives false as its second argument, the same value as the bool field's
		/// own default.
		/// </summary>
		[FieldBinding("SUCCESS__SNG", null, false, false, "Successo")]
		[FieldRuleBoolean("SNG", false)]
		[PartNumber("BN2396BD")]
		public bool SUCCESS_SNG;
		[FieldBinding("ERRORE___TXX", null, false, false, "Errore")]
		[FieldRuleString("TXX", false, null)]
		[PartNumber("BN3396BD")]
		public string ERRORE_TXX;
#endregion
	}

	#endregion
}
