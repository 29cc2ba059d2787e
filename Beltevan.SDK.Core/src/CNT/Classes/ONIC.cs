/*
 * Holds one amount allotted to a cost centre under a parent ONIM record, and keeps the ONERI_IMP
 * totals of related SBVC, SBGC and BUCO records in step with it. Each save hook calls the same
 * three helpers in the same order, all inside the caller's SqlTransaction. Before an update or
 * delete they take the stored amount off, and after a create or update they add the current amount
 * on. Each helper runs a query keyed on this record's ID_RGD, and for every returned row adds or
 * subtracts either the whole amount or a share weighted by the row's day counts. A failing step
 * stops the chain, and the hook returns false with the error message.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Windows.Forms;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Core.Modules.GES.Classes;
using Beltevan.SDK.Core.Modules.GES.Queries;
using Beltevan.SDK.Core.Modules.CNT.Queries;

namespace Beltevan.SDK.Core.Modules.CNT.Classes
{
    //====================================================================================================
    [TableBinding("MDL_CNT_ONIC", false, true, false)]
    [ModelNumber("MSTMDL-PRJ-ERP-CNT-ONIC")]
    public class ONIC : BoundEntity
    {
        /// <summary>
        /// Id of the parent ONIM record this allocation belongs to.
        /// </summary>
        [FieldBinding("IDONIM___UID", null, false, false, "Id Imputazione Onere")]
        [FieldRuleString("UID", true, null)]
		[ParentBinding(typeof(ONIM))]
        [PartNumber("MN2376LD")]
        public string IDONIM_UID;

        /// <summary>
        /// Reference to the CNCO cost centre that receives this amount.
        /// </summary>
        [FieldBinding("IDCNCO___UID", null, true, true, "Id Centro di Costo")]
        [FieldRuleString("UID", true, null)]
        [ParentBinding(typeof(CNCO))]
		[PartNumber("MN3376LD")]
        public string IDCNCO_UID;

		/// <summary>
		/// Amount spread across the targets; it starts at zero, so a record created without setting
		/// it adds nothing to any ONERI_IMP total.
		/// </summary>
		[FieldBinding("IMPORTO__IMP", null, true, true, "Importo")]
		[FieldRuleNumeric("IMP", 0.000000)]
		[PartNumber("MN1376LD")]
		public decimal IMPORTO_IMP = 0.000000M;

		/// <summary>
		/// Adds this record's amount to every target returned by the three queries, then defers to
		/// the base hook; a false from any helper is rethrown and caught, so the base hook is
		/// skipped.
		/// </summary>
		protected override bool OnAfterCreate(SqlTransaction theSqlTransaction, ref bool theNeedReload, out ErrorMessage theErrorMessage)
		{
			try
			{
				if (!AggiornaImportoOneriSubBudgetVociCosto(true, theSqlTransaction, out theErrorMessage)) { throw new ErrorMessageException(theErrorMessage); }

				if (!AggiornaImportoOneriSubBudgetGruppiCosto(true, theSqlTransaction, out theErrorMessage)) { throw new ErrorMessageException(theErrorMessage); }

				if (!AggiornaImportoOneriBudget(true, theSqlTransaction, out theErrorMessage)) { throw new ErrorMessageException(theErrorMessage); }

				return (base.OnAfterCreate(theSqlTransaction, ref theNeedReload, out theErrorMessage));
			}
			catch (Exception theException)
			{
				// Every failure, whether a helper's false result or an exception from the base
				// hook, is reported as a false result rather than an exception.
				theErrorMessage = new ErrorMessage(theException);
				return (false);
			}
		}

		/// <summary>
		/// Paired with OnAfterUpdate: this hook removes the amount as stored before the change, and
		/// the later hook adds the new one, so the net change equals the difference. Example:
		/// stored 300, new 450, full overlap gives -300 then +450, a net +150.
		/// </summary>
		protected override bool OnBeforeUpdate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
		{
			try
			{
				if (!AggiornaImportoOneriSubBudgetVociCosto(false, theSqlTransaction, out theErrorMessage)) { throw new ErrorMessageException(theErrorMessage); }

				if (!AggiornaImportoOneriSubBudgetGruppiCosto(false, theSqlTransaction, out theErrorMessage)) { throw new ErrorMessageException(theErrorMessage); }

				if (!AggiornaImportoOneriBudget(false, theSqlTransaction, out theErrorMessage)) { throw new ErrorMessageException(theErrorMessage); }
				
				return (base.OnBeforeUpdate(theSqlTransaction, out theErrorMessage));
			}
			catch (Exception theException)
			{
				theErrorMessage = new ErrorMessage(theException);
				return (false);
			}
		}

		protected override bool OnAfterUpdate(SqlTransaction theSqlTransaction, ref bool theNeedReload, out ErrorMessage theErrorMessage)
		{
			try
			{
				if (!AggiornaImportoOneriSubBudgetVociCosto(true, theSqlTransaction, out theErrorMessage)) { throw new ErrorMessageException(theErrorMessage); }

				if (!AggiornaImportoOneriSubBudgetGruppiCosto(true, theSqlTransaction, out theErrorMessage)) { throw new ErrorMessageException(theErrorMessage); }

				if (!AggiornaImportoOneriBudget(true, theSqlTransaction, out theErrorMessage)) { throw new ErrorMessageException(theErrorMessage); }

				return (base.OnAfterUpdate(theSqlTransaction, ref theNeedReload, out theErrorMessage));
			}
			catch (Exception theException)
			{
				theErrorMessage = new ErrorMessage(theException);
				return (false);
			}
		}

		/// <summary>
		/// Takes this record's stored amount back off every target before the row is removed,
		/// undoing what OnAfterCreate or OnAfterUpdate added.
		/// </summary>
		protected override bool OnBeforeDelete(SqlTransaction theSqlTransaction, string theCausal, out ErrorMessage theErrorMessage)
		{
			try
			{
				if (!AggiornaImportoOneriSubBudgetVociCosto(false, theSqlTransaction, out theErrorMessage)) { throw new ErrorMessageException(theErrorMessage); }

				if (!AggiornaImportoOneriSubBudgetGruppiCosto(false, theSqlTransaction, out theErrorMessage)) { throw new ErrorMessageException(theErrorMessage); }

				if (!AggiornaImportoOneriBudget(false, theSqlTransaction, out theErrorMessage)) { throw new ErrorMessageException(theErrorMessage); }

				return (base.OnBeforeDelete(theSqlTransaction, theCausal, out theErrorMessage));
			}
			catch (Exception theException)
			{
				theErrorMessage = new ErrorMessage(theException);
				return (false);
			}
		}

		/// <summary>
		/// Adds or removes this record's share on each SBVC returned for it. When theAllocaImporto
		/// is true it adds the in-memory IMPORTO_IMP; when false it subtracts the amount read back
		/// from storage. An empty result table changes nothing and returns true.
		/// </summary>
		private bool AggiornaImportoOneriSubBudgetVociCosto(bool theAllocaImporto, SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
		{
			try
			{
				DataTable theDataTable = null;

				if (!SqlServerDriver.ReadCustomTable(new GETSUBBUDGETVOCICOSTOBYONIC
					{
						INPUT_ID_ONIC = { Value = ID_RGD },
					}, theSqlTransaction, out theDataTable, out theErrorMessage)) { throw new ErrorMessageException(theErrorMessage); }

				foreach (DataRow theDataRow in theDataTable.Rows)
				{
					string theIdSubBudgetVoceCosto = theDataRow["ID_SUB_BUDGET_VOCE_COSTO"].ToString();
					// Convert.ToInt32 throws on a DBNull day count, which ends in a false result
					// from the catch below.
					int theGiorniOnere = Convert.ToInt32(theDataRow["GIORNI_ONERE"]);
					int theGiorniIntersezione = Convert.ToInt32(theDataRow["GIORNI_INTERSEZIONE"]);

					SBVC theSBVC = new SBVC();
					theSBVC.ID_RGD = theIdSubBudgetVoceCosto;
					if (!theSBVC.Read(theSqlTransaction, out theErrorMessage)) { throw new ErrorMessageException(theErrorMessage); }

					if (theAllocaImporto)
					{
						// Equal day counts mean the whole amount applies, with no division.
						if (theGiorniOnere == theGiorniIntersezione)
						{
							theSBVC.ONERI_IMP += IMPORTO_IMP;
						}
						else
						{
							// Otherwise the amount is prorated by days: 300 over 30 days with 10
							// overlapping adds 300 / 30 * 10 = 100. A zero GIORNI_ONERE here
							// throws DivideByZeroException, which the catch turns into a failure.
							theSBVC.ONERI_IMP += (IMPORTO_IMP / theGiorniOnere) * theGiorniIntersezione;
						}
					}
					else
					{
						// Reads the row back by ID_RGD so the subtraction uses the stored amount;
						// during OnBeforeUpdate the in-memory IMPORTO_IMP may already hold the new
						// value.
						ONIC theONIC = new ONIC();
						theONIC.ID_RGD = ID_RGD;
						if (!theONIC.Read(theSqlTransaction, out theErrorMessage)) { throw new ErrorMessageException(theErrorMessage); }

						if (theGiorniOnere == theGiorniIntersezione)
						{
							theSBVC.ONERI_IMP -= theONIC.IMPORTO_IMP;
						}
						else
						{
							theSBVC.ONERI_IMP -= (theONIC.IMPORTO_IMP / theGiorniOnere) * theGiorniIntersezione;
						}
					}

					// Any result other than Success ends the loop, leaving earlier targets already
					// changed within the transaction.
					if (theSBVC.UpdateRaw(theSqlTransaction, out theErrorMessage) != BoundEntity.UpdateResult.Success) { throw new ErrorMessageException(theErrorMessage); }
				}
				
				return (true);
			}
			catch (Exception theException)
			{
				theErrorMessage = new ErrorMessage(theException);
				return (false);
			}
		}

		/// <summary>
		/// Same add or subtract logic as the SBVC helper, applied to each SBGC row returned by the
		/// query for this record.
		/// </summary>
		private bool AggiornaImportoOneriSubBudgetGruppiCosto(bool theAllocaImporto, SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
		{
			try
			{
				DataTable theDataTable = null;

				if (!SqlServerDriver.ReadCustomTable(new GETSUBBUDGETGRUPPICOSTOBYONIC
					{
						INPUT_ID_ONIC = { Value = ID_RGD },
					}, theSqlTransaction, out theDataTable, out theErrorMessage)) { throw new ErrorMessageException(theErrorMessage); }

				foreach (DataRow theDataRow in theDataTable.Rows)
				{
					string theIdSubBudgetGruppoCosto = theDataRow["ID_SUB_BUDGET_GRUPPO_COSTO"].ToString();
					int theGiorniOnere = Convert.ToInt32(theDataRow["GIORNI_ONERE"]);
					int theGiorniIntersezione = Convert.ToInt32(theDataRow["GIORNI_INTERSEZIONE"]);

					SBGC theSBGC = new SBGC();
					theSBGC.ID_RGD = theIdSubBudgetGruppoCosto;
					if (!theSBGC.Read(theSqlTransaction, out theErrorMessage)) { throw new ErrorMessageException(theErrorMessage); }

					if (theAllocaImporto)
					{
						if (theGiorniOnere == theGiorniIntersezione)
						{
							theSBGC.ONERI_IMP += IMPORTO_IMP;
						}
						else
						{
							theSBGC.ONERI_IMP += (IMPORTO_IMP / theGiorniOnere) * theGiorniIntersezione;
						}
					}
					else
					{
						ONIC theONIC = new ONIC();
						theONIC.ID_RGD = ID_RGD;
						if (!theONIC.Read(theSqlTransaction, out theErrorMessage)) { throw new ErrorMessageException(theErrorMessage); }

						if (theGiorniOnere == theGiorniIntersezione)
						{
							theSBGC.ONERI_IMP -= theONIC.IMPORTO_IMP;
						}
						else
						{
							theSBGC.ONERI_IMP -= (theONIC.IMPORTO_IMP / theGiorniOnere) * theGiorniIntersezione;
						}
					}

					if (theSBGC.UpdateRaw(theSqlTransaction, out theErrorMessage) != BoundEntity.UpdateResult.Success) { throw new ErrorMessageException(theErrorMessage); }
				}
				
				return (true);
			}
			catch (Exception theException)
			{
				theErrorMessage = new ErrorMessage(theException);
				return (false);
			}
		}

		/// <summary>
		/// Same logic again for each BUCO row; it runs last in every hook, so a failure here comes
		/// after the SBVC and SBGC changes have been made in the transaction.
		/// </summary>
		private bool AggiornaImportoOneriBudget(bool theAllocaImporto, SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
		{
			try
			{
				DataTable theDataTable = null;

				if (!SqlServerDriver.ReadCustomTable(new GETBUDGETCOSTOBYONIC
					{
						INPUT_ID_ONIC = { Value = ID_RGD },
					}, theSqlTransaction, out theDataTable, out theErrorMessage)) { throw new ErrorMessageException(theErrorMessage); }

				foreach (DataRow theDataRow in theDataTable.Rows)
				{
					string theIdBudgetCosto = theDataRow["ID_BUDGET_COSTO"].ToString();
					int theGiorniOnere = Convert.ToInt32(theDataRow["GIORNI_ONERE"]);
					int theGiorniIntersezione = Convert.ToInt32(theDataRow["GIORNI_INTERSEZIONE"]);

					BUCO theBUCO = new BUCO();
					theBUCO.ID_RGD = theIdBudgetCosto;
					if (!theBUCO.Read(theSqlTransaction, out theErrorMessage)) { throw new ErrorMessageException(theErrorMessage); }

					if (theAllocaImporto)
					{
						if (theGiorniOnere == theGiorniIntersezione)
						{
							theBUCO.ONERI_IMP += IMPORTO_IMP;
						}
						else
						{
							theBUCO.ONERI_IMP += (IMPORTO_IMP / theGiorniOnere) * theGiorniIntersezione;
						}
					}
					else
					{
						ONIC theONIC = new ONIC();
						theONIC.ID_RGD = ID_RGD;
						if (!theONIC.Read(theSqlTransaction, out theErrorMessage)) { throw new ErrorMessageException(theErrorMessage); }

						if (theGiorniOnere == theGiorniIntersezione)
						{
							theBUCO.ONERI_IMP -= theONIC.IMPORTO_IMP;
						}
						else
						{
							theBUCO.ONERI_IMP -= (theONIC.IMPORTO_IMP / theGiorniOnere) * theGiorniIntersezione;
						}
					}

					if (theBUCO.UpdateRaw(theSqlTransaction, out theErrorMessage) != BoundEntity.UpdateResult.Success) { throw new ErrorMessageException(theErrorMessage); }
				}
				
				return (true);
			}
			catch (Exception theException)
			{
				theErrorMessage = new ErrorMessage(theException);
				return (false);
			}
		}
    }

    // ----------------------------------------------------------------------------------------------------
}
