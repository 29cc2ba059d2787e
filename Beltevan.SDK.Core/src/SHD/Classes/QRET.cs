/*
 * Maps one row of ERP_SHD_QRET to a child of QUEU through IDQUEU_UID. Its labels describe a start
 * and an end of an applicability range and a retry interval in minutes, all stored as long.
 */
using System.Data.SqlClient;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.SHD.Classes
{
	#region QRET

	[TableBinding("ERP_SHD_QRET", false, true, false)]
	[ModelNumber("TELNEREX-PRJ-ERP-SHD-QRET")]
	public class QRET : BoundEntity
	{
		#region Model data definition

		/// <summary>
		/// ParentBinding to QUEU ties each rule to exactly one queue through this key.
		/// </summary>
		[FieldBinding("IDQUEU___UID", null, false, false, "Id Coda")]
		[FieldRuleString("UID", true, null)]
		[PartNumber("XN6396AD")]
		[ParentBinding(typeof(QUEU))]
		public string IDQUEU_UID;
		[FieldBinding("START____ING", null, true, true, "Inizio fascia di applicabilità del Retry")]
		[FieldRuleNumeric("ING", 0d)]
		[PartNumber("XN7396AD")]
		public long START_ING;
		[FieldBinding("END______ING", null, true, true, "Termine fascia di applicabilità del Retry")]
		[FieldRuleNumeric("ING", 0d)]
		[PartNumber("XN8396AD")]
		public long END_ING;
		[FieldBinding("MINUTES__ING", null, true, true, "Intervallo del Retry in minuti")]
		[FieldRuleNumeric("ING", 0d)]
		[PartNumber("XN9396AD")]
		public long MINUTES_ING;

		#endregion
	}

	#endregion
}
