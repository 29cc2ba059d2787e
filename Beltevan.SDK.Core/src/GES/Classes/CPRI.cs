/*
 * Binds a dated link between a CNPR record and a CNRI record to table MDL_GES_CPRI. Its create and
 * update hooks both call CheckOverlapping on the start and end date columns together with the two
 * parent key columns. Only a passing check lets control reach the base hook. Failures, whether
 * reported by the check or thrown, end as a false return carrying an ErrorMessage.
 */
using System;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using System.Collections.Generic;

namespace Beltevan.SDK.Core.Modules.GES.Classes
{
	[TableBinding("MDL_GES_CPRI", false, true, false)]
	[ModelNumber("MSTMDL-PRJ-ERP-GES-CPRI")]
	public class CPRI : BoundEntity
	{
		
		[FieldBinding("IDCNPR___UID", null, false, false, "Id Centro di Profitto")]
		[FieldRuleString("UID", true, null)]
		[ParentBinding(typeof(CNPR))]
		[PartNumber("AN4376LD")]
		public string IDCNPR_UID;
		
				
		/// <summary>
		/// This parent key comes first in the overlap key list below, ahead of IDCNPR___UID.
		/// </summary>
		[FieldBinding("IDCNRI___UID", null, false, true, "Id Centro di Ricavo")]
		[FieldRuleString("UID", true, null)]
		[ParentBinding(typeof(CNRI))]
		[PartNumber("AN5376LD")]
		public string IDCNRI_UID;
		
		[FieldBinding("DATAFINE_DTC", null, true, true, "Data di Fine")]
		[FieldRuleDate(0L, 3155378112000000000L, false, true, 0L)]
		[PartNumber("AN2376LD")]
		public DateTime? DATAFINE_DTC;
		
		[FieldBinding("DATAINIZ_DTC", null, true, true, "Data di Inizio")]
		[FieldRuleDate(0L, 3155378112000000000L, false, true, 0L)]
		[PartNumber("AN3376LD")]
		public DateTime? DATAINIZ_DTC;
		

		
		protected override bool OnBeforeCreate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
		{
			try
			{
				// The strings are table column names matching the FieldBinding declarations above;
				// renaming a column means updating this list in both hooks.
				List<string> theParentKeys = new List<string>();
				theParentKeys.Add("IDCNRI___UID");
				theParentKeys.Add("IDCNPR___UID");
				// When the check returns false, its message is thrown so the base create logic
				// does not run.
				if (!this.CheckOverlapping("DATAINIZ_DTC", "DATAFINE_DTC", theParentKeys, out theErrorMessage)) 
					throw new ErrorMessageException(theErrorMessage);
				return base.OnBeforeCreate(theSqlTransaction, out theErrorMessage);
			}
			catch(Exception ex)
			{
				// The exception is turned into a new ErrorMessage, which replaces whatever
				// CheckOverlapping put in the out parameter.
				theErrorMessage =new ErrorMessage(ex);
				return false;
			}
		}

		protected override bool OnBeforeUpdate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
		{
			try
			{
				List<string> theParentKeys = new List<string>();
				theParentKeys.Add("IDCNRI___UID");
				theParentKeys.Add("IDCNPR___UID");
				// Update applies the identical check, so changing dates on an existing link goes
				// through the same test as creating one.
				if (!this.CheckOverlapping("DATAINIZ_DTC", "DATAFINE_DTC", theParentKeys, out theErrorMessage)) 
					throw new ErrorMessageException(theErrorMessage);
				return base.OnBeforeUpdate(theSqlTransaction, out theErrorMessage);
			}
			catch(Exception ex)
			{
				theErrorMessage =new ErrorMessage(ex);
				return false;
			}
		}
	}
	#pragma warning restore 1591
}
