/*
 * Binds a dated link between a CNPR record and a CNCO record to table MDL_GES_CPCO. Before both
 * create and update, it asks CheckOverlapping to test its start and end date columns against the
 * two parent key columns. Only when that check passes does it call the base hook. A failed check
 * or any exception comes back as false with an ErrorMessage.
 */
using System;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using System.Collections.Generic;

namespace Beltevan.SDK.Core.Modules.GES.Classes
{
	[TableBinding("MDL_GES_CPCO", false, true, false)]
	[ModelNumber("MSTMDL-PRJ-ERP-GES-CPCO")]
	public class CPCO : BoundEntity
	{
		
		[FieldBinding("IDCNPR___UID", null, false, false, "Id Centro di Profitto")]
		[FieldRuleString("UID", true, null)]
		[ParentBinding(typeof(CNPR))]
		[PartNumber("ZN9376KD")]
		public string IDCNPR_UID;
		
				
		[FieldBinding("IDCNCO___UID", null, false, true, "Id Centro di Costo")]
		[FieldRuleString("UID", true, null)]
		[ParentBinding(typeof(CNCO))]
		[PartNumber("AN0376LD")]
		public string IDCNCO_UID;
		
		[FieldBinding("DATAFINE_DTC", null, true, true, "Data di Fine")]
		[FieldRuleDate(0L, 3155378112000000000L, false, true, 0L)]
		[PartNumber("ZN7376KD")]
		public DateTime? DATAFINE_DTC;
		
		[FieldBinding("DATAINIZ_DTC", null, true, true, "Data di Inizio")]
		[FieldRuleDate(0L, 3155378112000000000L, false, true, 0L)]
		[PartNumber("ZN8376KD")]
		public DateTime? DATAINIZ_DTC;
		

		protected override bool OnBeforeCreate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
		{
			try
			{
				// The list holds the bound column names, with their padded underscores, not the C#
				// field names; a name that does not match the FieldBinding column would not refer
				// to the parent field.
				List<string> theParentKeys = new List<string>();
				theParentKeys.Add("IDCNCO___UID");
				theParentKeys.Add("IDCNPR___UID");
				// When the check fails, its error is thrown so that the base create hook is never
				// reached.
				if (!this.CheckOverlapping("DATAINIZ_DTC", "DATAFINE_DTC", theParentKeys, out theErrorMessage)) 
					throw new ErrorMessageException(theErrorMessage);
				return base.OnBeforeCreate(theSqlTransaction, out theErrorMessage);
			}
			catch(Exception ex)
			{
				// The error from CheckOverlapping arrives here as an ErrorMessageException and is
				// rewrapped, so the caller gets an ErrorMessage built from that exception rather
				// than the out value the check produced.
				theErrorMessage =new ErrorMessage(ex);
				return false;
			}
		}

		protected override bool OnBeforeUpdate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
		{
			try
			{
				List<string> theParentKeys = new List<string>();
				theParentKeys.Add("IDCNCO___UID");
				theParentKeys.Add("IDCNPR___UID");
				// Update runs the same check with the same key list and column names, so the two
				// hooks must be kept in step.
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
