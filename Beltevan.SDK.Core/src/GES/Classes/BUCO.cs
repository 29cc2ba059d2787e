/*
 * Keeps cost-center budgets consistent, where each budget links one cost center to one fiscal
 * period and holds an amount and two charge totals. Creation is refused when a budget of the same
 * center already has an overlapping period. After a create or an update, the area budgets of the
 * center are recalculated, then this budget's charges are reloaded from a cost query and passed
 * down to each sub-budget. A delete removes the sub-budgets first and afterwards refreshes only
 * the area budgets.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Xml.Serialization;
using Beltevan.SDK.Core.Modules.SEC.Classes;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Core.Modules.GES.Queries;
namespace Beltevan.SDK.Core.Modules.GES.Classes
{
	/// <summary>
	/// Classe di gestione dell'entita' Budget Centri di Costo.
	/// </summary>
	[TableBinding("MDL_GES_BUCO", false, true, false), ModelNumber("MSTMDL-PRJ-ERP-GES-BUCO"), UniqueConstraint("BN1376LD", "Univocità Centro di Costo-Periodo")]
	public class BUCO : BoundEntity
	{
		#region Properties

		/// <summary>
		/// Periodo dell'Esercizio associato.
		/// </summary>
		[FieldBinding("IDEPER___UID", null,false,true,"Id Periodo dell'Esercizio"),FieldRuleString("UID",true,null),ParentBinding(typeof(EPER)),FieldUniqueConstraint("BN1376LD"),PartNumber("AN7376LD")] 
		public string IDEPER_UID=null;

		/// <summary>
		/// Centro di Costo associato.
		/// </summary>
		[FieldBinding("IDCNCO___UID", null,false,true,"Id Centro di Costo"),FieldRuleString("UID",true,null),ParentBinding(typeof(CNCO)),FieldUniqueConstraint("BN1376LD"),PartNumber("AN8376LD")] 
		public string IDCNCO_UID=null;

		/// <summary>
		/// Importo del Budget.
		/// </summary>
		[FieldBinding("IMPORTO__IMP", null,true,true,"Importo"),FieldRuleNumeric("IMP",0),PartNumber("AN9376LD")] 
		public decimal IMPORTO_IMP = 0.000000M;
		/// <summary>
		/// Data di Approvazione.
		/// </summary>
		[FieldBinding("DATAAPPR_DTC", null,true,true,"Data di Approvazione"),FieldRuleDate(),PartNumber("BN0376LD")] 
		public System.DateTime? DATAAPPR_DTC = null;
		/// <summary>
		/// Importo degli Oneri calcolati direttamente sul centro di costo.
		/// </summary>
		[FieldBinding("ONERI____IMP", null,true,false,"Oneri maturati"),FieldRuleNumeric("IMP",0),PartNumber("KN3376LD")] 
		public decimal ONERI_IMP = 0.000000M;
		/// <summary>
		/// Gli Oneri Impegnati associati che sono calcolati in base alle quantità pianificate nelle configurazioni delle risorse associate.
		/// </summary>
		[FieldBinding("ONERIIMP_IMP", null,true,false,"Oneri Impegnati"),FieldRuleNumeric("IMP",0),PartNumber("SN9386WD")] 
		public decimal ONERIIMP_IMP = 0.000000M;
		#endregion
		#region Methods
		/// <summary>
		/// Reads the linked period to get its start and end dates, then asks the overlap query for
		/// budgets of the same center in that range before letting the base create hook run.
		/// </summary>
		protected override bool OnBeforeCreate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
		{
			try
			{
				EPER vEPER = new EPER();
				vEPER.ID_RGD = IDEPER_UID;
				if (vEPER.Read(theSqlTransaction, out theErrorMessage) == false) { throw new ErrorMessageException(theErrorMessage); }
				DataTable vBUDGETOverlapping = null;
				if (SqlServerDriver.ReadCustomTable(new GETBUDGETCOSTOOVERLAPPING() { INPUT_ID_CNCO = { Value = IDCNCO_UID }, INPUT_EPER_DATAINIZIO = { Value = vEPER.DATAINIZ_DTC }, INPUT_EPER_DATAFINE = { Value = vEPER.DATAFINE_DTC } }, theSqlTransaction, out vBUDGETOverlapping, out theErrorMessage) == false) 
				{ throw new ErrorMessageException(theErrorMessage); }
				// Any returned row, even one, blocks creation; the refusal returns false directly
				// with this warning instead of throwing, and the base hook is not reached.
				if (vBUDGETOverlapping.Rows.Count > 0) { theErrorMessage = new ErrorMessage("Attenzione! Esiste già un Budget con lo stesso Centro di Costo ed un Periodo che si sovrappone al Periodo selezionato."); return false; }
				return base.OnBeforeCreate(theSqlTransaction, out theErrorMessage); 
			}
			catch (Exception Ex) { theErrorMessage = new ErrorMessage(Ex); return false; }
		}
		/// <summary>
		/// Runs in the create transaction: the area budgets of the center are recalculated first,
		/// then this budget's charges and its sub-budgets; the first failure becomes a false return
		/// and base OnAfterCreate is skipped.
		/// </summary>
		protected override bool OnAfterCreate(SqlTransaction theSqlTransaction, ref bool theNeedReload, out ErrorMessage theErrorMessage)
		{
			try
			{
				if (AggiornaImportoBudgetCentriCostoArea(theSqlTransaction, out theErrorMessage) == false) { throw new ErrorMessageException(theErrorMessage); }
				if (AggiornaImportoOneri(theSqlTransaction, out theErrorMessage) == false) { throw new ErrorMessageException(theErrorMessage); }
				return base.OnAfterCreate(theSqlTransaction, ref theNeedReload, out theErrorMessage);
			}
			catch (Exception Ex) { theErrorMessage = new ErrorMessage(Ex); return false; }
		}
		/// <summary>
		/// Same two recalculations as after create, so a changed amount, center or period is
		/// reflected in the area budgets and sub-budgets in the same transaction.
		/// </summary>
		protected override bool OnAfterUpdate(SqlTransaction theSqlTransaction, ref bool theNeedReload, out ErrorMessage theErrorMessage)
		{
			try
			{
				if (AggiornaImportoBudgetCentriCostoArea(theSqlTransaction, out theErrorMessage) == false) { throw new ErrorMessageException(theErrorMessage); }
				if (AggiornaImportoOneri(theSqlTransaction, out theErrorMessage) == false) { throw new ErrorMessageException(theErrorMessage); }
				return base.OnAfterUpdate(theSqlTransaction, ref theNeedReload, out theErrorMessage);
			}
			catch (Exception Ex) { theErrorMessage = new ErrorMessage(Ex); return false; }
		}
		/// <summary>
		/// Sub-budgets that point to this budget through IDBUCO___UID are deleted first, in the
		/// same transaction; if that delete fails, the base delete hook is not reached.
		/// </summary>
		protected override bool OnBeforeDelete(SqlTransaction theSqlTransaction, string theCausal, out ErrorMessage theErrorMessage)
		{
			try
			{
				SBGC vSBGC = new SBGC();
				if (vSBGC.Delete(theSqlTransaction, new BoundEntity.ParentReference(this, "IDBUCO___UID"), out theErrorMessage) == false)
				{ throw new ErrorMessageException(theErrorMessage); }
				return base.OnBeforeDelete(theSqlTransaction, theCausal, out theErrorMessage);
			}
			catch (Exception Ex) { theErrorMessage = new ErrorMessage(Ex); return false; }
		}
		/// <summary>
		/// With the row gone, only the area budgets of the center are recalculated; no charge or
		/// sub-budget refresh runs here.
		/// </summary>
		protected override bool OnAfterDelete(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
		{
			try
			{
				if (AggiornaImportoBudgetCentriCostoArea(theSqlTransaction, out theErrorMessage) == false) { throw new ErrorMessageException(theErrorMessage); }
				return base.OnAfterDelete(theSqlTransaction, out theErrorMessage);
			}
			catch (Exception Ex) { theErrorMessage = new ErrorMessage(Ex); return false; }
		}
		/// <summary>
		/// Aggiorna l'importo degli oneri sul Budget centro di Costo e sui relativi Sub-Budget.
		/// </summary>
		public bool AggiornaImportoOneri(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
		{
			try
			{
				ErrorMessage vErrorMessage = null;
				SqlTransaction vSqlTransaction = theSqlTransaction;
				// With a null transaction the method opens its own, commits it only after the
				// budget and every sub-budget succeed, and rolls it back on any exception; a
				// caller's transaction is neither committed nor rolled back here.
				if (theSqlTransaction == null) { vSqlTransaction = SqlServerDriver.GetTransaction(); }
				try
				{
					DataTable vTable = null;
					// The cost query is filtered by this budget's center and period and read as a
					// single row; with no rows Rows[0] throws, and a DBNull value makes
					// Convert.ToDecimal throw, both ending in a false return.
					if (SqlServerDriver.ReadCustomTable(new GETSITUAZIONECOSTI { INPUT_IDCNCO = { Value = IDCNCO_UID }, INPUT_IDEPER = { Value = IDEPER_UID } }, vSqlTransaction, out vTable, out vErrorMessage) == false) { throw new ErrorMessageException(vErrorMessage); }
					Decimal vOneriImp = Convert.ToDecimal(vTable.Rows[0]["IMPORTO_IMPEGNATO"]);
					Decimal vOneriEff = Convert.ToDecimal(vTable.Rows[0]["IMPORTO_EFFETTIVO"]);
					// ONERIIMP_IMP holds committed plus actual, ONERI_IMP only actual. Example:
					// IMPORTO_IMPEGNATO 300 and IMPORTO_EFFETTIVO 200 give 500 and 200; if the row
					// already holds 500 and 200, no write is made.
					if (ONERIIMP_IMP != (vOneriImp + vOneriEff) || ONERI_IMP != vOneriEff)
					{
						ONERIIMP_IMP = vOneriImp + vOneriEff;
						ONERI_IMP = vOneriEff;
						if (UpdateRaw(vSqlTransaction, out vErrorMessage) != BoundEntity.UpdateResult.Success) { throw new ErrorMessageException(vErrorMessage); }
					}

					// LIMITE AL SINGOLO PERIODO
					SBGC vSBGC = new SBGC();
					DataTable vSBGCTable = new DataTable();
					// Every sub-budget of this budget is loaded and refreshed with the parent's
					// center and period, all in the same transaction.
					if (vSBGC.Read(new ParentReference(this, "IDBUCO___UID"), vSBGCTable, vSqlTransaction, out vErrorMessage) == false) { throw new ErrorMessageException(vErrorMessage); }
					// Progress is sized to the sub-budget count, so each loop pass advances it by
					// one.
					if (ProgressManager != null) { ProgressManager.StartProgress("Aggiornamento sub budget", vSBGCTable.Rows.Count); }

					try
					{
						foreach (DataRow vRow in vSBGCTable.Rows)
						{
							SBGC aSBGC = new SBGC();
							aSBGC.LoadFromDataRow(vRow);
							
							if (aSBGC.AggiornaImportoOneri(vSqlTransaction, IDCNCO_UID, IDEPER_UID, out vErrorMessage) == false) { throw new ErrorMessageException(vErrorMessage); }
							// A false from ProgressAndContinue means the user stopped the run; it
							// is raised as a LogicalViolation so the outer catch rolls back an own
							// transaction.
							if (ProgressManager != null) { if (ProgressManager.ProgressAndContinue() == false) {throw new ErrorMessageException(new ErrorMessage("Aggiornamento interrotto dall'utente", ErrorMessage.ErrorMessageTypes.LogicalViolation)); } }
						}
					}
					catch(Exception reThrowEx)
					{
						throw reThrowEx;
					}
					finally
					{
						// EndProgress runs whether the loop finished or threw, closing the
						// progress started above.
						if (ProgressManager != null) { ProgressManager.EndProgress(); }
					}
					if (theSqlTransaction == null) { SqlServerDriver.CommitTransaction(vSqlTransaction); }
				}
				catch (Exception)
				{
					// The original exception is rethrown after the rollback, whatever step
					// raised it.
					if (theSqlTransaction == null) { SqlServerDriver.RollbackTransaction(vSqlTransaction); }
					throw;
				}
				theErrorMessage = null;
				return true;
			}
			catch (Exception Ex) { theErrorMessage = new ErrorMessage(Ex); return false; }
		}

		/// <summary>
		/// Ricalcola i valori aggregati che dipendono dalla suddivisione d'area dei budget centri di costo.
		/// </summary>
		public bool AggiornaImportoBudgetCentriCostoArea(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
		{
			// Walks from the budget's center to the ARCO rows that reference it, from each to the
			// AREA named by IDAREA_UID, and from each AREA to all of its BUAR rows. The BUAR rows
			// are not filtered by this budget's period, and the caller's transaction is used as
			// given.
			try
			{
				// Reperisce il centro di costo associato al budget.
				CNCO vCNCO = new CNCO();
				vCNCO.ID_RGD = IDCNCO_UID;
				if (vCNCO.Read(theSqlTransaction, out theErrorMessage) == false) { throw new ErrorMessageException(theErrorMessage); }
				// Reperisce le aree del centro di costo associate.
				ARCO vARCO = new ARCO();
				DataTable vARCOTable = new DataTable();
				if (vARCO.Read(new ParentReference(vCNCO, "IDCNCO___UID"), vARCOTable, theSqlTransaction, out theErrorMessage) == false) { throw new ErrorMessageException(theErrorMessage); }
				foreach (DataRow vARCORow in vARCOTable.Rows)
				{
					// Reperisce le singole aree del centro di costo.
					vARCO = new ARCO();
					vARCO.LoadFromDataRow(vARCORow);
					AREA vAREA = new AREA();
					vAREA.ID_RGD = vARCO.IDAREA_UID;
					if (vAREA.Read(theSqlTransaction, out theErrorMessage) == false) { throw new ErrorMessageException(theErrorMessage); }
					// Reperisce i budget di area collegati al centro di costo.
					BUAR vBUAR = new BUAR();
					DataTable vBUARTable = new DataTable();
					if (vBUAR.Read(new ParentReference(vAREA, "IDAREA___UID"), vBUARTable, theSqlTransaction, out theErrorMessage) == false) { throw new ErrorMessageException(theErrorMessage); }
					foreach (DataRow vBUARRow in vBUARTable.Rows)
					{
						BUAR aBUAR = new BUAR();
						aBUAR.LoadFromDataRow(vBUARRow);
						// Ricalcola l'importo di Oneri del centro di costo (parziale relativo solo a questo budget area).
						Decimal vOneriCncoVal = 0;
						Decimal vOneriCncoImp = 0;
						Decimal vOneriImDrTot = 0;
						Decimal vImportoBudget = 0;
						// The four values come back through out parameters and replace the stored
						// ONERCNCO_IMP, ONERCCIM_IMP, ONERIMDR_IMP and IMPBDGCC_IMP, so earlier
						// totals are overwritten rather than adjusted.
						if (aBUAR.GetImportoOneriCentriDiCostoArea(theSqlTransaction, out vOneriCncoVal, out vOneriCncoImp, out vOneriImDrTot, out vImportoBudget, out theErrorMessage) == false) { throw new ErrorMessageException(theErrorMessage); }
						aBUAR.ONERCNCO_IMP = vOneriCncoVal;
						aBUAR.ONERCCIM_IMP = vOneriCncoImp;
						aBUAR.ONERIMDR_IMP = vOneriImDrTot;
						aBUAR.IMPBDGCC_IMP = vImportoBudget;
						// Each area budget is written on its own; a failure stops the walk, and
						// rows already written stay changed in the caller's transaction.
						if (aBUAR.UpdateRaw(theSqlTransaction, out theErrorMessage) != BoundEntity.UpdateResult.Success) { throw new ErrorMessageException(theErrorMessage); }
					}
				}
				// A center with no ARCO rows, or areas with no budgets, fall straight through to
				// success.
				return true;
			}
			catch (Exception Ex) { theErrorMessage = new ErrorMessage(Ex); return false; }
		}
		#endregion
	}
}
