/*
 * Models a record bound to table MDL_COM_SEFO that links a supplier (FORN) and a service (SERV)
 * with a date and a price. It declares only fields and overrides no BoundEntity methods.
 */
using System;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.COM.Classes
{
	// Implementation of the representative class for "/SdkTest/COM/SEFO".

	[TableBinding("MDL_COM_SEFO", false, true, false)]
	[ModelNumber("MSTMDL-PRJ-ERP-COM-SEFO")]
	public class SEFO : BoundEntity
	{
		[FieldBinding("IDFORN___UID", null, false, true, "Id Fornitore")]
		[FieldRuleString("UID", true, null)]
		[ParentBinding(typeof(Modules.CNT.Classes.FORN))]
		[PartNumber("FN5376MD")]
		public string IDFORN_UID;

		[FieldBinding("IDSERV___UID", null, false, true, "Id Servizio")]
		[FieldRuleString("UID", true, null)]
		[ParentBinding(typeof(SERV))]
		[PartNumber("FN6376MD")]
		public string IDSERV_UID;

		[FieldBinding("DATA_____DTC", null, true, true, "Data")]
		[FieldRuleDate(0, 3155378112000000000, false, true)]
		[PartNumber("FN3376MD")]
		public DateTime? DATA_DTC;

		/// <summary>
		/// A decimal cannot be null, so an unset price is held as 0.
		/// </summary>
		[FieldBinding("PREZZO___IMP", null, true, true, "Prezzo")]
		[FieldRuleNumeric("IMP", 0)]
		[PartNumber("FN4376MD")]
		public decimal PREZZO_IMP = 0.000000M;

	}
}
