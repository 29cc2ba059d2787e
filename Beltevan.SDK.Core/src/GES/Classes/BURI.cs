/*
 * Manages revenue-center budgets, each linking one revenue center to one fiscal period. Creation
 * is refused when a budget of the same center already has an overlapping period, and deletion
 * removes the sub-budgets first. AggiornaImportoRicavi reloads the revenue total with a query
 * keyed by the budget id, stores it, then has each sub-budget recompute its own revenue. It
 * commits or rolls back by itself only when no transaction is passed in.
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
	/// Classe di gestione dell'entita' Budget Centri di Ricavo.
	/// </summary>
	[TableBinding("MDL_GES_BURI", false, true, false), ModelNumber("MSTMDL-PRJ-ERP-GES-BURI"), UniqueConstraint("BN9376LD", "Univocità Centro di Ricavo-Periodo")]
	public class BURI : BoundEntity
	{
		#region Properties

		/// <summary>
		/// Periodo dell'Esercizio associato.
		/// </summary>
		[FieldBinding("IDEPER___UID", null,false,true,"Id Periodo dell'Esercizio"),FieldRuleString("UID",true,null),ParentBinding(typeof(EPER)),FieldUniqueConstraint("BN9376LD"),PartNumber("BN7376LD")] 
		public string IDEPER_UID=null;

		/// <summary>
		/// Centro di Ricavo associato.
		/// </summary>
		[FieldBinding("IDCNRI___UID", null,false,true,"Id Centro di Ricavo"),FieldRuleString("UID",true,null),ParentBinding(typeof(CNRI)),FieldUniqueConstraint("BN9376LD"),PartNumber("BN8376LD")] 
		public string IDCNRI_UID=null;

		/// <summary>
		/// Importo del Budget.
		/// </summary>
		[FieldBinding("IMPORTO__IMP", null,true,true,"Importo"),FieldRuleNumeric("IMP",0),PartNumber("BN6376LD")] 
		public decimal IMPORTO_IMP = 0.000000M;
		/// <summary>
		/// Data di Approvazione.
		/// </summary>
		[FieldBinding("DATAAPPR_DTC", null,true,true,"Data di Approvazione"),FieldRuleDate(),PartNumber("BN5376LD")] 
		public System.DateTime? DATAAPPR_DTC = null;
		/// <summary>
		/// Importo dei Ricavi calcolati sulla base delle imputazioni reali.
		/// </summary>
		[FieldBinding("RICAVI___IMP", null,true,false,"Ricavi"),FieldRuleNumeric("IMP",0),PartNumber("KN8376LD")] 
		public decimal RICAVI_IMP = 0.000000M;
		#endregion
		#region Methods
		/// <summary>
		/// Same overlap rule as cost budgets: the period's start and end dates feed the overlap
		/// query for this revenue center, and any row refuses the create with a warning instead of
		/// throwing.
		/// </summary>
		protected override bool OnBeforeCreate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
		{
			try
			{
				EPER vEPER = new EPER();
				vEPER.ID_RGD = IDEPER_UID;
				if (vEPER.Read(theSqlTransaction, out theErrorMessage) == false) { throw new ErrorMessageException(theErrorMessage); }
				DataTable vBUDGETOverlapping = null;
				if (SqlServerDriver.ReadCustomTable(new GETBUDGETRICAVOOVERLAPPING() { INPUT_ID_CNRI = { Value = IDCNRI_UID }, INPUT_EPER_DATAINIZIO = { Value = vEPER.DATAINIZ_DTC }, INPUT_EPER_DATAFINE = { Value = vEPER.DATAFINE_DTC } }, theSqlTransaction, out vBUDGETOverlapping, out theErrorMessage) == false) 
				{ throw new ErrorMessageException(theErrorMessage); }
				if (vBUDGETOverlapping.Rows.Count > 0) { theErrorMessage = new ErrorMessage("Attenzione! Esiste già un Budget con lo stesso Centro di Ricavo ed un Periodo che si sovrappone al Periodo selezionato."); return false; }
				return base.OnBeforeCreate(theSqlTransaction, out theErrorMessage); 
			}
			catch (Exception Ex) { theErrorMessage = new ErrorMessage(Ex); return false; }
		}

		protected override bool OnBeforeDelete(SqlTransaction theSqlTransaction, string theCausal, out ErrorMessage theErrorMessage)
		{
			try
			{
				SBGR vSBGR = new SBGR();
				// Sub-budgets bound through IDBURI___UID are deleted first; a failed delete
				// returns false at once with the delete's own message, and the base hook is not
				// called.
				if (vSBGR.Delete(theSqlTransaction, new BoundEntity.ParentReference(this, "IDBURI___UID"), out theErrorMessage) == false) { return false; }
				return base.OnBeforeDelete(theSqlTransaction, theCausal, out theErrorMessage); 
			}
			catch (Exception Ex) { theErrorMessage = new ErrorMessage(Ex); return false; }
		}

		/// <summary>
		/// Aggiorna l'importo dei ricavi sui relativi Sub-Budget.
		/// </summary>
		public bool AggiornaImportoRicavi(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
		{
			try
			{
				// Assigned up front because the inner catch reads it to build the exception it
				// throws.
				theErrorMessage = null;

				SqlTransaction vSqlTransaction = theSqlTransaction;
				// For a null transaction an own one is opened, committed after every sub-budget
				// succeeds and rolled back on failure; a caller's transaction is left to the
				// caller.
				if (theSqlTransaction == null) { vSqlTransaction = SqlServerDriver.GetTransaction(); }
				try
				{
					DataTable vTable = null;
					// The query is keyed by this budget's ID_RGD and read as one row; RICAVI_IMP
					// is overwritten and written on every call, even when unchanged.
					if (SqlServerDriver.ReadCustomTable(new GETIMPUTAZIONICDRBYBURI() { INPUT_ID_BUDGET_RICAVO = { Value = ID_RGD } }, vSqlTransaction, out vTable, out theErrorMessage) == false) { throw new ErrorMessageException(theErrorMessage); }
					Decimal vRicavi = Convert.ToDecimal(vTable.Rows[0]["TOTALE_RICAVI"]);
					RICAVI_IMP = vRicavi;
					if (UpdateRaw(vSqlTransaction, out theErrorMessage) != BoundEntity.UpdateResult.Success) { throw new ErrorMessageException(theErrorMessage); }

					// LIMITE AL SINGOLO PERIODO
					SBGR vSBGR = new SBGR();
					DataTable vSBGRTable = new DataTable();
					// Each sub-budget is loaded from its row and recomputes its own revenue in the
					// same transaction; the first failure stops the loop and leads to the rollback
					// path.
					if (vSBGR.Read(new ParentReference(this, "IDBURI___UID"), vSBGRTable, vSqlTransaction, out theErrorMessage) == false) { throw new ErrorMessageException(theErrorMessage); }
					foreach (DataRow vRow in vSBGRTable.Rows)
					{
						SBGR aSBGR = new SBGR();
						aSBGR.LoadFromDataRow(vRow);
						if (aSBGR.AggiornaImportoRicavi(vSqlTransaction, out theErrorMessage) == false) { throw new ErrorMessageException(theErrorMessage); }
					}
					if (theSqlTransaction == null) { SqlServerDriver.CommitTransaction(vSqlTransaction); }
				}
				catch 
				{
					if (theSqlTransaction == null) { SqlServerDriver.RollbackTransaction(vSqlTransaction); }
					throw new ErrorMessageException(theErrorMessage);
				}
				return true;
			}
			catch (Exception Ex) { theErrorMessage = new ErrorMessage(Ex); return false; }
		}
		#endregion
	}
}
