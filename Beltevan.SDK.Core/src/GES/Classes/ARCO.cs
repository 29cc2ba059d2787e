/*
 * Models a row that ties an area to a cost center over a date range with a percentage. Before a
 * create or update, the record is rejected if its start and end dates overlap another record for
 * the same area and cost center pair. After a create, update or delete, the budget figures for the
 * area are recalculated through AggiornaImportoBudgetCentriDiCostoArea, which runs inside the
 * caller's transaction. Every hook turns any exception into an ErrorMessage and returns false, so
 * callers only ever see a boolean and a message.
 */
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Windows.Forms;

namespace Beltevan.SDK.Core.Modules.GES.Classes
{
	[TableBinding("MDL_GES_ARCO", false, true, false)]
	[ModelNumber("MSTMDL-PRJ-ERP-GES-ARCO")]
	public class ARCO : BoundEntity
	{
		[FieldBinding("IDAREA___UID", null, false, true, "Id Area")]
		[FieldRuleString("UID", true, null), PartNumber("RN5386WD"), ParentBinding(typeof(AREA))]
		public string IDAREA_UID;

		[FieldBinding("IDCNCO___UID", null, false, true, "Id Centro di Costo")]
		[FieldRuleString("UID", true, null), PartNumber("RN6386WD"), ParentBinding(typeof(CNCO))]
		public string IDCNCO_UID;

		[FieldBinding("DATAFINE_DTC", null, true, true, "Data di Fine")]
		[FieldRuleDate(0, 3155378112000000000, false, true), PartNumber("RN2386WD")]
		public Nullable<DateTime> DATAFINE_DTC;

		[FieldBinding("DATAINIZ_DTC", null, true, true, "Data di Inizio")]
		[FieldRuleDate(0, 3155378112000000000, false, true), PartNumber("RN3386WD")]
		public Nullable<DateTime> DATAINIZ_DTC;

		[FieldBinding("PERCENT__ALI", null, true, true, "Percentuale")]
		[FieldRuleNumeric("ALI", 0), PartNumber("RN4386WD")]
		public decimal PERCENT_ALI = 0.000000m;

		/// <summary>
		/// The overlap check runs before the base hook, so a conflicting date range stops the
		/// create before any base-class work runs. CheckOverlapping gets the start and end date
		/// columns and the two parent columns that define which rows are compared.
		/// </summary>
		protected override bool OnBeforeCreate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
		{
			try
			{
				List<string> aParentFields = new List<string>();
				aParentFields.Add("IDAREA___UID");
				aParentFields.Add("IDCNCO___UID");
				#region Controllo di sovrapposizione date
				// A failed check is rethrown and then caught below, so the method returns false
				// with an ErrorMessage built from the exception.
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
		/// The budget is recalculated after the row is written, inside the same transaction, and
		/// before the base hook runs. If the recalculation fails, the base OnAfterCreate is never
		/// called.
		/// </summary>
		protected override bool OnAfterCreate(SqlTransaction theSqlTransaction, ref bool theNeedReload, out ErrorMessage theErrorMessage)
		{
			try
			{
				#region Aggiorno gli importi del budget
				if (!this.AggiornaImportoBudgetCentriDiCostoArea(theSqlTransaction, out theErrorMessage))
					throw new ErrorMessageException(theErrorMessage);
				#endregion Aggiorno gli importi del budget

				return base.OnAfterCreate(theSqlTransaction, ref theNeedReload, out theErrorMessage);
			}
			catch (Exception ex)
			{
				theErrorMessage = new ErrorMessage(ex);
				return false;
			}
		}

		/// <summary>
		/// Same overlap rule as on create, so an update cannot move a record's dates onto another
		/// record for the same area and cost center.
		/// </summary>
		protected override bool OnBeforeUpdate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
		{
			try
			{
				List<string> aParentFields = new List<string>();
				aParentFields.Add("IDAREA___UID");
				aParentFields.Add("IDCNCO___UID");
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

		protected override bool OnAfterUpdate(SqlTransaction theSqlTransaction, ref bool theNeedReload, out ErrorMessage theErrorMessage)
		{
			try
			{
				#region Aggiorno gli importi del budget
				if (!this.AggiornaImportoBudgetCentriDiCostoArea(theSqlTransaction, out theErrorMessage))
					throw new ErrorMessageException(theErrorMessage);
				#endregion Aggiorno gli importi del budget

				return base.OnAfterUpdate(theSqlTransaction, ref theNeedReload, out theErrorMessage);
			}
			catch (Exception ex)
			{
				theErrorMessage = new ErrorMessage(ex);
				return false;
			}
		}

		/// <summary>
		/// Deleting a row changes the area's budget figures too, so the same recalculation runs
		/// here before the base hook.
		/// </summary>
		protected override bool OnAfterDelete(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
		{
			try
			{
				#region Aggiorno gli importi del budget
				if (!this.AggiornaImportoBudgetCentriDiCostoArea(theSqlTransaction, out theErrorMessage))
					throw new ErrorMessageException(theErrorMessage);
				#endregion Aggiorno gli importi del budget

				return base.OnAfterDelete(theSqlTransaction, out theErrorMessage);
			}
			catch (Exception ex)
			{
				theErrorMessage = new ErrorMessage(ex);
				return false;
			}
		}

		/// <summary>
		/// Loads the area named by IDAREA_UID, reads every BUAR row that points to that area, and
		/// asks each one to recalculate its amounts. Called from the create, update and delete
		/// hooks, always with the hook's transaction.
		/// </summary>
		public bool AggiornaImportoBudgetCentriDiCostoArea(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
		{
			try
			{
				AREA anArea = new AREA();
				anArea.ID_RGD = this.IDAREA_UID;

				// If the area cannot be read, for example because IDAREA_UID is empty or unknown,
				// the method stops here and returns false.
				bool result = anArea.Read(theSqlTransaction, out theErrorMessage);
				if (!result)
					throw new ErrorMessageException(theErrorMessage);

				BUAR anElement = new BUAR();
				DataTable aDataTableResult = new DataTable();
				// The parent reference filters BUAR rows on the IDAREA___UID column against the
				// area just read; the results go into aDataTableResult.
				result = anElement.Read(new BoundEntity.ParentReference(anArea, "IDAREA___UID"), aDataTableResult, theSqlTransaction, out theErrorMessage);
				if (!result)
					throw new ErrorMessageException(theErrorMessage);

				// Each row is loaded into its own BUAR instance before the call. With no rows the
				// loop does nothing and the method returns true. The first failing row stops the
				// loop, and rows handled before it have already run their updates in the
				// transaction.
				foreach (DataRow dr in aDataTableResult.Rows)
				{
					BUAR aRow = new BUAR();
					aRow.LoadFromDataRow(dr);
					result = aRow.AggiornaImportoOneriCentriDiCostoArea(theSqlTransaction, out theErrorMessage);
					if (!result)
						throw new ErrorMessageException(theErrorMessage);
				}
				return true;
			}
			catch (Exception ex)
			{
				theErrorMessage = new ErrorMessage(ex);
				return false;
			}
		}
	}
}
