/*
 * Models a link between a user and a cost center over a date range. Before a create or update, the
 * record is rejected if its dates overlap another record for the same user and cost center pair.
 * Every hook turns any exception into an ErrorMessage and returns false. There are no after-hooks,
 * so saving or deleting a link triggers no recalculation.
 */
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Windows.Forms;

namespace Beltevan.SDK.Core.Modules.GES.Classes
{
	[TableBinding("MDL_GES_USCC", false, true, false)]
	[ModelNumber("MSTMDL-PRJ-ERP-GES-USCC")]
	public class USCC : BoundEntity
	{
		[FieldBinding("USERID___UID", null, false, true, "Id Utente")]
		[FieldRuleString("UID", true, null), PartNumber("KN8396PD"), ParentBinding(typeof(SEC.Classes.USER))]
		public string USERID_UID;

		[FieldBinding("CNCOID___UID", null, false, false, "Id Centro di Costo")]
		[FieldRuleString("UID", true, null), PartNumber("KN9396PD"), ParentBinding(typeof(CNCO))]
		public string CNCOID_UID;

		[FieldBinding("DATAFINE_DTC", null, true, true, "Data di Fine")]
		[FieldRuleDate(0, 3155378112000000000, false, true), PartNumber("LN0396PD")]
		public Nullable<DateTime> DATAFINE_DTC;

		[FieldBinding("DATAINIZ_DTC", null, true, true, "Data di Inizio")]
		[FieldRuleDate(0, 3155378112000000000, false, true), PartNumber("LN1396PD")]
		public Nullable<DateTime> DATAINIZ_DTC;

		/// <summary>
		/// The user and cost center columns together define which existing rows are compared
		/// against this record's start and end dates.
		/// </summary>
		protected override bool OnBeforeCreate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
		{
			try
			{
				List<string> aParentFields = new List<string>();
				aParentFields.Add("USERID___UID");
				aParentFields.Add("CNCOID___UID");
				#region Controllo di sovrapposizione date
				// A failed check is rethrown and caught below, so the base OnBeforeCreate runs
				// only when there is no overlap.
				if (!this.CheckOverlapping("DATAINIZ_DTC", "DATAFINE_DTC", aParentFields, out theErrorMessage))
					throw new ErrorMessageException(theErrorMessage);
				#endregion Controllo di sovrapposizione date

				return base.OnBeforeCreate(theSqlTransaction, out theErrorMessage);
			}
			catch (Exception ex)
			{
				theErrorMessage = new ErrorMessage(ex);
				return false;
			}
		}

		/// <summary>
		/// Same rule as on create, so changing the dates of an existing link cannot make it overlap
		/// another link for the same user and cost center.
		/// </summary>
		protected override bool OnBeforeUpdate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
		{
			try
			{
				List<string> aParentFields = new List<string>();
				aParentFields.Add("USERID___UID");
				aParentFields.Add("CNCOID___UID");
				#region Controllo di sovrapposizione date
				if (!this.CheckOverlapping("DATAINIZ_DTC", "DATAFINE_DTC", aParentFields, out theErrorMessage))
					throw new ErrorMessageException(theErrorMessage);
				#endregion Controllo di sovrapposizione date

				return base.OnBeforeUpdate(theSqlTransaction, out theErrorMessage);
			}
			catch (Exception ex)
			{
				theErrorMessage = new ErrorMessage(ex);
				return false;
			}
		}
	}
}
