/*
 * Keeps the cost-centre budget in step with one share of an allocatable amount that is split
 * across a period, a cost centre and, optionally, a cost item. Each share points to a RECO record,
 * which resolves to the owning entity; that entity is cast to IAllocante to supply the total to
 * allocate, the out-of-budget flag and the remaining quota. The create, update and delete hooks
 * first check the owner's UPDATE right, recompute the amount when a percentage quota is set, then
 * refresh the committed amounts of every BUCO and BUAR row for the share's period and cost centre.
 * Between the before and after hooks, state is passed through instance fields: the previous keys
 * on update, and pre-read budget tables on delete.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections; 
using System.Collections.Generic;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Core.Modules.CNT.Classes;
using Beltevan.SDK.Core.Modules.DMS.Classes;
using Beltevan.SDK.Core.Modules.GES.Classes;
using Beltevan.SDK.Core.Modules.SEC.Classes;
using Beltevan.SDK.Core.Modules.ACQ.Queries;
using Beltevan.SDK.Core.Modules.GES.Queries;
using Beltevan.SDK.Core.Modules.APP.Classes;

namespace Beltevan.SDK.Core.Modules.ACQ.Classes

{
/// <summary>
/// Persisted share of an allocation. Each lifecycle override turns any failure into a false return
/// with an ErrorMessage rather than letting the exception escape.
/// </summary>
[TableBinding("MDL_ACQ_RDCC", false, true, false)]
[ModelNumber("MSTMDL-PRJ-ERP-ACQ-RDCC")]
public class RDCC : BoundEntity
	{	 
		[FieldBinding("IDCNCO___UID", null, true, true, "Id Centro di Costo")]
		[FieldRuleString("UID", true, null)]
		[ParentBinding(typeof(CNCO))]
		[PartNumber("YN7376MD")]
		public string IDCNCO_UID;

		[FieldBinding("IDEPER___UID", null, true, true, "Id Periodo")]
		[FieldRuleString("UID", true, null)]
		[ParentBinding(typeof(EPER))]
		[PartNumber("IN6386XD")]
		public string IDEPER_UID;

		[FieldBinding("IDCVOC___UID", null, true, true, "Id Voce di Costo")]
		[FieldRuleString("UID", false, null)]
		[ParentBinding(typeof(CVOC))]
		[PartNumber("LN0386XD")]
		public string IDCVOC_UID;

		[FieldBinding("IDDOCAPP_UID", null, true, true, "Id FPTR Documento di approvazione per impegno Budget CdC negativo")]
		[FieldRuleString("UID", false, null)]
		[ParentBinding(typeof(FPTR))]
		[PartNumber("GN9386ZD")]
		public string IDDOCAPP_UID;

		[FieldBinding("IDRECO___UID", null, false, false, "Id Record Entità")]
		[FieldRuleString("UID", true, null)]
		[ParentBinding(typeof(RECO))]
		[PartNumber("SN4396BD")]
		public string IDRECO_UID;

		/// <summary>
		/// Absolute amount of the share. When QUOTA_ALI is non-zero and the share is not manual,
		/// CalcolaImportoByPercentuale overwrites it on create and update.
		/// </summary>
		[FieldBinding("IMPORTO__IMP", null, true, true, "Importo")]
		[FieldRuleNumeric(-999999999999, 999999999999, 2, 0.000000)]
		[PartNumber("BN4386XD")]
		public decimal IMPORTO_IMP = 0.000000M;
		
		[FieldBinding("AUTCCNEG_SNG", null, true, true, "Autorizzazione impegno Budget CdC negativo")]
		[FieldRuleBoolean("SNG", false)]
		[PartNumber("GN8386ZD")]
		public bool AUTCCNEG_SNG = false;

		/// <summary>
		/// Percentage quota: CalcolaImportoByPercentuale divides it by 100. Zero means the share is
		/// an absolute amount, and it is then summed as such for its sibling shares.
		/// </summary>
		[FieldBinding("QUOTA____ALI", null, true, true, "Quota")]
		[FieldRuleNumeric("ALI", 0)]
		[PartNumber("IN7386ZD")]
		public decimal QUOTA_ALI = 0.000000M; 
		
		/// <summary>
		/// Numerator of the fraction applied after the quota. Validate requires 1 &lt;= FRAZNUM_ING
		/// &lt;= FRAZDEN_ING, so the fraction is never above 1.
		/// </summary>
		[FieldBinding("FRAZNUM__ING", null, true, true, "Numeratore per la frazionalità della ripartizione")]
		[FieldRuleNumeric("ING", 1)]
		[PartNumber("BN5396AD")]
		public long FRAZNUM_ING = 1;	

		[FieldBinding("FRAZDEN__ING", null, true, true, "Denominatore per la frazionalità della ripartizione")]
		[FieldRuleNumeric("ING", 1)]
		[PartNumber("BN6396AD")]
		public long FRAZDEN_ING = 1; 
		
		/// <summary>
		/// Added after rounding to the computed amount, but not when the total allocatable is zero.
		/// </summary>
		[FieldBinding("ARROTOND_IMP", null, true, true, "Arrotondamento")]
		[FieldRuleNumeric(-999999999999, 999999999999, 2, 0.000000)]
		[PartNumber("MN9396AD")]
		public decimal ARROTOND_IMP = 0.000000M;

		/// <summary>
		/// Lowercased period, cost centre and cost item as they were stored before an update. It is
		/// set only when one of them changed, and OnAfterUpdate clears it after refreshing the old
		/// budgets.
		/// </summary>
		private string[] ourPreviuosValuesUpdate;

		/// <summary>
		/// BUCO rows read in OnBeforeDelete. While non-null, AggiornaImportoImpegnatoBudgetCosto
		/// uses these rows instead of querying, whatever keys it is given.
		/// </summary>
		private DataTable ourDataTable_BUCO;

		private DataTable ourDataTable_BUAR;

		/// <summary>
		/// When true, CalcolaImportoByPercentuale leaves IMPORTO_IMP as it is.
		/// </summary>
		public bool ourRipartizioneManuale;

		/// <summary>
		/// Resolves the owning entity through RECO and returns its ID, its summary and the instance
		/// itself. On failure all outputs are null and the method returns false.
		/// </summary>
		public bool TELNEREXGetProprietaAllocante(SqlTransaction theSqlTransaction, out string theId, out string theSummary, out BoundEntity theBoundEntity, out ErrorMessage theErrorMessage)
		{
			try
			{
				theErrorMessage = null;
				theId = null;
				theSummary = null;
				theBoundEntity = null;
				SqlTransaction locSqlTransaction = theSqlTransaction;
				// With no caller transaction the method opens its own. It commits that transaction
				// on success and rolls it back on any exception. A transaction passed in by the
				// caller is never committed or rolled back here.
				if (theSqlTransaction == null)
				{
					locSqlTransaction = SqlServerDriver.GetTransaction();
				}
				
				try
				{
					string locIdReco = null;
					// A share not yet created takes the owner's ID when an owner is attached;
					// otherwise it uses the stored IDRECO_UID.
					if (this.RequireCreate() && this.OwnerEntity != null)
					{
						locIdReco = this.OwnerEntity.ID_RGD;
					}
					else
					{
						locIdReco = this.IDRECO_UID;
					}
					RECO locReco = new RECO();
					locReco.ID_RGD = locIdReco;
					if (! locReco.Read(locSqlTransaction, out theErrorMessage))
					{
						throw new ErrorMessageException(theErrorMessage);
					}
					 
					if (! locReco.GetBoundEntityInstance(locSqlTransaction, out theBoundEntity, out theErrorMessage))
					{
						throw new ErrorMessageException(theErrorMessage);
					}
					if (! theBoundEntity.GetSummary(locSqlTransaction, out theSummary, out theErrorMessage))
					{
						throw new ErrorMessageException(theErrorMessage);
					}
					// The returned ID is the resolved entity's ID_RGD, not the RECO ID that was
					// read.
					theId = theBoundEntity.ID_RGD;
					if (theSqlTransaction == null)
					{
						SqlServerDriver.CommitTransaction(locSqlTransaction);
					}
				}
				catch (Exception)
				{
					if (theSqlTransaction == null)
					{
						SqlServerDriver.RollbackTransaction(locSqlTransaction);
					}
					// Rethrows the failure as it came; the outer catch turns it into the returned error.
					throw;
				}
				 
				return true;
			}
			catch (Exception locEx)
			{
				// Outputs assigned inside the try are reset here, so callers never see partial
				// results after a false return.
				theErrorMessage = new ErrorMessage(locEx);
				theId = null;
				theSummary = null;
				theBoundEntity = null;
				return false;
			}
		}

		/// <summary>
		/// Reports whether the owning entity is out of budget. It resolves the owner the same way
		/// as TELNEREXGetProprietaAllocante, then asks it through IAllocante.
		/// </summary>
		public bool TELNEREXGetFuoriBudget(SqlTransaction theSqlTransaction, out bool theFuoriBudget, out ErrorMessage theErrorMessage)
		{
			try
			{
				theErrorMessage = null;
				theFuoriBudget = false;
				SqlTransaction locSqlTransaction = theSqlTransaction;
				if (theSqlTransaction == null)
				{
					locSqlTransaction = SqlServerDriver.GetTransaction();
				}
				
				try
				{
					string locIdReco = null;
					// Unlike TELNEREXGetProprietaAllocante, OwnerEntity is not checked for null here.
					if (this.RequireCreate())
					{
						locIdReco = this.OwnerEntity.ID_RGD;
					}
					else
					{
						locIdReco = this.IDRECO_UID;
					}
		
					RECO locReco = new RECO();
					locReco.ID_RGD = locIdReco;
					if (! locReco.Read(locSqlTransaction, out theErrorMessage))
					{
						throw new ErrorMessageException(theErrorMessage); 
					}
				 
					BoundEntity locBoundEntity = null;
					if (! locReco.GetBoundEntityInstance(locSqlTransaction, out locBoundEntity, out theErrorMessage))
					{
						throw new ErrorMessageException(theErrorMessage);
					}

					// If the resolved entity does not implement IAllocante, the cast throws. The
					// exception reaches the outer catch and becomes a false return.
					if (! ((IAllocante)locBoundEntity).TELNEREXGetFuoriBudget(out theFuoriBudget, out theErrorMessage))
					{
						throw new ErrorMessageException(theErrorMessage);
					}

					if (theSqlTransaction == null)
					{
						SqlServerDriver.CommitTransaction(locSqlTransaction);
					}
				}
				catch (Exception)
				{
					if (theSqlTransaction == null)
					{
						SqlServerDriver.RollbackTransaction(locSqlTransaction);
					}
					throw;
				}
				 
				return true;
			}
			catch (Exception locEx)
			{
				theErrorMessage = new ErrorMessage(locEx);
				theFuoriBudget = false;
				return false;
			}
		}

		/// <summary>
		/// Fetches from the owning entity the total amount the shares divide.
		/// CalcolaImportoByPercentuale calls it to price percentage shares.
		/// </summary>
		public bool TELNEREXGetImportoTotaleAllocabile(SqlTransaction theSqlTransaction, out decimal theImportoTotaleAllocabile, out ErrorMessage theErrorMessage)
		{
			try
			{
				theErrorMessage = null;
				theImportoTotaleAllocabile = 0;
				SqlTransaction locSqlTransaction = theSqlTransaction;
				if (theSqlTransaction == null)
				{
					locSqlTransaction = SqlServerDriver.GetTransaction();
				}
				
				try
				{
					string locIdReco = null;
					if (this.RequireCreate() && this.OwnerEntity != null)
					{
						locIdReco = this.OwnerEntity.ID_RGD;
					}
					else
					{
						locIdReco = this.IDRECO_UID;
					}

					RECO locReco = new RECO();
					locReco.ID_RGD = locIdReco;
					if (! locReco.Read(locSqlTransaction, out theErrorMessage))
					{
						throw new ErrorMessageException(theErrorMessage);
					}
				 
					BoundEntity locBoundEntity = null;
					if (! locReco.GetBoundEntityInstance(locSqlTransaction, out locBoundEntity, out theErrorMessage))
					{
						throw new ErrorMessageException(theErrorMessage);
					}

					if (! ((IAllocante)locBoundEntity).TELNEREXGetImportoTotaleAllocabile(out theImportoTotaleAllocabile, out theErrorMessage))
					{
						throw new ErrorMessageException(theErrorMessage);
					}

					if (theSqlTransaction == null)
					{
						SqlServerDriver.CommitTransaction(locSqlTransaction);
					}
				}
				catch (Exception)
				{
					if (theSqlTransaction == null)
					{
						SqlServerDriver.RollbackTransaction(locSqlTransaction);
					}
					throw;
				}
				 
				return true;
			}
			catch (Exception locEx)
			{
				theErrorMessage = new ErrorMessage(locEx);
				theImportoTotaleAllocabile = 0;
				return false;
			}
		}

		/// <summary>
		/// Of the IAllocante calls, only this one receives the transaction, so the owner can query
		/// within it.
		/// </summary>
		public bool TELNEREXGetQuotaRimanenteRipartizioni(SqlTransaction theSqlTransaction, out decimal theQuotaRimanente, out ErrorMessage theErrorMessage)
		{
			try
			{
				theErrorMessage = null;
				theQuotaRimanente = 0;
				SqlTransaction locSqlTransaction = theSqlTransaction;
				if (theSqlTransaction == null)
				{
					locSqlTransaction = SqlServerDriver.GetTransaction();
				}
				
				try
				{
					string locIdReco = null;
					if (this.RequireCreate())
					{
						locIdReco = this.OwnerEntity.ID_RGD;
					}
					else
					{
						locIdReco = this.IDRECO_UID;
					}
		
					RECO locReco = new RECO();
					locReco.ID_RGD = locIdReco;
					if (! locReco.Read(locSqlTransaction, out theErrorMessage))
					{
						throw new ErrorMessageException(theErrorMessage); 
					}
				 
					BoundEntity locBoundEntity = null;
					if (! locReco.GetBoundEntityInstance(locSqlTransaction, out locBoundEntity, out theErrorMessage))
					{
						throw new ErrorMessageException(theErrorMessage);
					}

					if (! ((IAllocante)locBoundEntity).TELNEREXGetQuotaRimanenteRipartizioni(locSqlTransaction, out theQuotaRimanente, out theErrorMessage))
					{
						throw new ErrorMessageException(theErrorMessage);
					}

					if (theSqlTransaction == null)
					{
						SqlServerDriver.CommitTransaction(locSqlTransaction);
					}
				}
				catch (Exception)
				{
					if (theSqlTransaction == null)
					{
						SqlServerDriver.RollbackTransaction(locSqlTransaction);
					}
					throw;
				}
				 
				return true;
			}
			catch (Exception locEx)
			{
				theErrorMessage = new ErrorMessage(locEx);
				theQuotaRimanente = 0;
				return false;
			}
		}

		/// <summary>
		/// Checks run in order and the first failure is returned: an amount or quota must be given,
		/// then the cost item when the owner is an RDAC and the parameter requires it, then the
		/// fraction bounds, then the base rules.
		/// </summary>
		public override bool Validate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
		{
			try
			{
				// Both zero means the share allocates nothing. Setting either one satisfies this
				// check.
				if (this.QUOTA_ALI == 0 && this.IMPORTO_IMP == 0)
				{
					theErrorMessage = new ErrorMessage("Indicare un importo assoluto oppure una quota percentuale.", ErrorMessage.ErrorMessageTypes.LogicalViolation);
					return false;
				}

				RECO locReco = new RECO();
				locReco.ID_RGD = this.IDRECO_UID;
				if (! locReco.Read(theSqlTransaction, out theErrorMessage))
				{
					throw new ErrorMessageException(theErrorMessage);
				}

				// This reads the RECO stored in IDRECO_UID, so the cost-item rule applies only
				// when that record's model is RDAC.
				if (locReco.SCHDMODN_TXG == "MSTMDL-PRJ-ERP-ACQ-RDAC")
				{
					string strValore = null;
					if (! PARM.StaticGetValore("ACQ_RDA_IMPUTAZIONE_CONTO_OBBLIGATORIA", out strValore, out theErrorMessage))
					{
						throw new ErrorMessageException(theErrorMessage);
					}

					// The parameter is compared case-insensitively with "TRUE". A missing value or
					// any other text leaves the cost item optional.
					if (strValore != null && strValore.ToUpper() == "TRUE" && this.IDCVOC_UID == null)
					{
						theErrorMessage = new ErrorMessage("Selezionare un conto.", ErrorMessage.ErrorMessageTypes.LogicalViolation);	
						return false;
					}
				}

				if (this.FRAZNUM_ING < 1 || this.FRAZDEN_ING < 1)
				{
					theErrorMessage = new ErrorMessage("Attenzione! Numeratore e Denominatore non possono essere inferiori ad 1", ErrorMessage.ErrorMessageTypes.LogicalViolation);	
					return false;
				}

				// Example: 3/12 passes, 0/12 fails the check above, and 13/12 fails here.
				if (this.FRAZNUM_ING > this.FRAZDEN_ING)
				{
					theErrorMessage = new ErrorMessage("Attenzione! Il Numeratore non può essere maggiore del Denominatore.", ErrorMessage.ErrorMessageTypes.LogicalViolation);	
					return false;
				}

				return base.Validate(theSqlTransaction, out theErrorMessage);
			}
			catch (Exception locEx)
			{
				theErrorMessage = new ErrorMessage(locEx);
				return false;
			}
		}

		/// <summary>
		/// Before insert, sets IDRECO_UID from the resolved owner, requires the UPDATE right on
		/// that owner, then prices a percentage share.
		/// </summary>
		protected override bool OnBeforeCreate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
		{
			try
			{
				string locId;
				string locSummary;
				BoundEntity locBoundEntity;
				if (! this.TELNEREXGetProprietaAllocante(theSqlTransaction, out locId, out locSummary, out locBoundEntity, out theErrorMessage))
				{
					throw new ErrorMessageException(theErrorMessage);
				}
				// This must happen before CalcolaImportoByPercentuale, which reads RECO and the
				// sibling shares by IDRECO_UID.
				this.IDRECO_UID = locId;

				// Its return value is not checked, so a refusal can only stop the create by
				// throwing.
				locBoundEntity.ValidateRight(theSqlTransaction, "UPDATE");

				if (! this.CalcolaImportoByPercentuale(theSqlTransaction, out theErrorMessage))
				{
					throw new ErrorMessageException(theErrorMessage);
				}

				return base.OnBeforeCreate(theSqlTransaction, out theErrorMessage);
			}
			catch (Exception locEx)
			{
				theErrorMessage = new ErrorMessage(locEx);
				return false;
			}
		}


		protected override bool OnAfterCreate(SqlTransaction theSqlTransaction, ref bool theNeedReload, out ErrorMessage theErrorMessage)
		{
			try
			{
				// Index 0 is the period and index 1 the cost centre; those are the only entries
				// the two update methods read. The cost item is kept as null when absent so that
				// ToLower is not called on null.
				string[] locValuesUpdate = new string[3] { this.IDEPER_UID.ToLower(), this.IDCNCO_UID.ToLower(), this.IDCVOC_UID == null ? null : this.IDCVOC_UID.ToLower() };

				// Runs after the insert, inside the same transaction, so that the BUCO and BUAR
				// recomputation happens once the share is stored.
				if (! this.AggiornaImportoImpegnatoBudgetCosto(theSqlTransaction, locValuesUpdate, out theErrorMessage))
				{
					throw new ErrorMessageException(theErrorMessage);
				}

				if (! this.AggiornaImportoImpegnatoCentriCostoBudgetArea(theSqlTransaction, locValuesUpdate, out theErrorMessage))
				{
					throw new ErrorMessageException(theErrorMessage);
				}

				return base.OnAfterCreate(theSqlTransaction, ref theNeedReload, out theErrorMessage);
			}
			catch (Exception locEx)
			{
				theErrorMessage = new ErrorMessage(locEx);
				return false;
			}
		}

		/// <summary>
		/// Loads the stored copy of this share to detect whether it is being moved to another
		/// period, cost centre or cost item.
		/// </summary>
		protected override bool OnBeforeUpdate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
		{
			try
			{
				RDCC locRDCC = new RDCC();
				locRDCC.ID_RGD = this.ID_RGD;
				if (! locRDCC.Read(theSqlTransaction, out theErrorMessage))
				{
					throw new ErrorMessageException(theErrorMessage);
				}

				// The cost item may be null on either side. string.Compare with ignoreCase handles
				// null, whereas ToLower would throw on it.
				if (this.IDEPER_UID.ToLower() != locRDCC.IDEPER_UID.ToLower() || this.IDCNCO_UID.ToLower() != locRDCC.IDCNCO_UID.ToLower() || string.Compare(this.IDCVOC_UID, locRDCC.IDCVOC_UID, true) != 0)
				{
					this.ourPreviuosValuesUpdate = new string[3] { locRDCC.IDEPER_UID.ToLower(), locRDCC.IDCNCO_UID.ToLower(), locRDCC.IDCVOC_UID == null ? null : locRDCC.IDCVOC_UID.ToLower() };
				}
				
				RECO locReco = new RECO();
				locReco.ID_RGD = this.IDRECO_UID;
				if (! locReco.Read(theSqlTransaction, out theErrorMessage))
				{
					throw new ErrorMessageException(theErrorMessage);
				}

				BoundEntity locBoundEntity = null;
				if (! locReco.GetBoundEntityInstance(theSqlTransaction, out locBoundEntity, out theErrorMessage))
				{
					throw new ErrorMessageException(theErrorMessage);
				}

				// Unlike create, the owner here comes from the stored IDRECO_UID; nothing is
				// re-derived from OwnerEntity.
				locBoundEntity.ValidateRight(theSqlTransaction, "UPDATE");

				if (! this.CalcolaImportoByPercentuale(theSqlTransaction, out theErrorMessage))
				{
					throw new ErrorMessageException(theErrorMessage);
				}

				return base.OnBeforeUpdate(theSqlTransaction, out theErrorMessage);
			}
			catch (Exception locEx)
			{
				theErrorMessage = new ErrorMessage(locEx);
				return false;
			}
		}

		/// <summary>
		/// When the share was moved, it refreshes the budgets for the old keys first so they no
		/// longer count it, then refreshes the budgets for the current keys.
		/// </summary>
		protected override bool OnAfterUpdate(SqlTransaction theSqlTransaction, ref bool theNeedReload, out ErrorMessage theErrorMessage)
		{
			try
			{
				if (this.ourPreviuosValuesUpdate != null)
				{
					if (! this.AggiornaImportoImpegnatoBudgetCosto(theSqlTransaction, this.ourPreviuosValuesUpdate, out theErrorMessage))
					{
						throw new ErrorMessageException(theErrorMessage);
					}

					if (! this.AggiornaImportoImpegnatoCentriCostoBudgetArea(theSqlTransaction, this.ourPreviuosValuesUpdate, out theErrorMessage))
					{
						throw new ErrorMessageException(theErrorMessage);
					}

					// Cleared so that a later update of the same instance does not refresh stale
					// keys again.
					this.ourPreviuosValuesUpdate = null;
				}

				string[] locValuesUpdate = new string[3] { this.IDEPER_UID.ToLower(), this.IDCNCO_UID.ToLower(), this.IDCVOC_UID == null ? null : this.IDCVOC_UID.ToLower() };

				if (! this.AggiornaImportoImpegnatoBudgetCosto(theSqlTransaction, locValuesUpdate, out theErrorMessage))
				{
					throw new ErrorMessageException(theErrorMessage);
				}

				if (! this.AggiornaImportoImpegnatoCentriCostoBudgetArea(theSqlTransaction, locValuesUpdate, out theErrorMessage))
				{
					throw new ErrorMessageException(theErrorMessage);
				}

				return base.OnAfterUpdate(theSqlTransaction, ref theNeedReload, out theErrorMessage);
			}
			catch (Exception locEx)
			{
				theErrorMessage = new ErrorMessage(locEx);
				return false;
			}
		}

		/// <summary>
		/// Checks the UPDATE right on the owner, then reads the BUCO and BUAR rows for this share's
		/// period and cost centre while the share still exists.
		/// </summary>
		protected override bool OnBeforeDelete(SqlTransaction theSqlTransaction, string theCausal, out ErrorMessage theErrorMessage)
		{
			try
			{
				RECO locReco = new RECO();
				locReco.ID_RGD = this.IDRECO_UID;
				if (! locReco.Read(theSqlTransaction, out theErrorMessage))
				{
					throw new ErrorMessageException(theErrorMessage);
				}

				BoundEntity locBoundEntity = null;
				if (! locReco.GetBoundEntityInstance(theSqlTransaction, out locBoundEntity, out theErrorMessage))
				{
					throw new ErrorMessageException(theErrorMessage);
				}

				locBoundEntity.ValidateRight(theSqlTransaction, "UPDATE");

				// The budget rows are read while the share still exists, and the tables are kept
				// for OnAfterDelete. There, AggiornaImporto* uses these cached tables instead of
				// querying again after the delete. Both queries are given the share's period and cost centre.
				this.ourDataTable_BUCO = new DataTable();
				GETBUDGETCOSTOBYRDCC locGETBUDGETCOSTOBYRDCC = new GETBUDGETCOSTOBYRDCC();
				locGETBUDGETCOSTOBYRDCC.INPUT_ID_CENTROCOSTO.Value = this.IDCNCO_UID;
				locGETBUDGETCOSTOBYRDCC.INPUT_ID_PERIODO.Value = this.IDEPER_UID;
				if (! SqlServerDriver.ReadCustomTable(locGETBUDGETCOSTOBYRDCC, theSqlTransaction, out this.ourDataTable_BUCO, out theErrorMessage))
				{
					throw new ErrorMessageException(theErrorMessage);
				}

				this.ourDataTable_BUAR = new DataTable();
				GETBUDGETAREABYRDCC locGETBUDGETAREABYRDCC = new GETBUDGETAREABYRDCC();
				locGETBUDGETAREABYRDCC.INPUT_ID_PERIODO.Value = this.IDEPER_UID;
				locGETBUDGETAREABYRDCC.INPUT_ID_CENTROCOSTO.Value = this.IDCNCO_UID;
				if (! SqlServerDriver.ReadCustomTable(locGETBUDGETAREABYRDCC, theSqlTransaction, out this.ourDataTable_BUAR, out theErrorMessage))
				{
					throw new ErrorMessageException(theErrorMessage);
				}

				return base.OnBeforeDelete(theSqlTransaction, theCausal, out theErrorMessage);
			}
			catch (Exception locEx)
			{
				theErrorMessage = new ErrorMessage(locEx);
				return false;
			}
		}

		/// <summary>
		/// Refreshes the budgets found in OnBeforeDelete, then drops the cached tables. Later calls
		/// then query again instead of reusing rows from this delete.
		/// </summary>
		protected override bool OnAfterDelete(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
		{
			try
			{
				string[] locValuesUpdate = new string[3] { this.IDEPER_UID.ToLower(), this.IDCNCO_UID.ToLower(), this.IDCVOC_UID == null ? null : this.IDCVOC_UID.ToLower() };

				if (! this.AggiornaImportoImpegnatoBudgetCosto(theSqlTransaction, locValuesUpdate, out theErrorMessage))
				{
					throw new ErrorMessageException(theErrorMessage);
				}

				if (! this.AggiornaImportoImpegnatoCentriCostoBudgetArea(theSqlTransaction, locValuesUpdate, out theErrorMessage))
				{
					throw new ErrorMessageException(theErrorMessage);
				}

				if (this.ourDataTable_BUCO != null)
				{
					this.ourDataTable_BUCO = null;
				}
				if (this.ourDataTable_BUAR != null)
				{
					this.ourDataTable_BUAR = null;
				}

				return base.OnAfterDelete(theSqlTransaction, out theErrorMessage);
			}
			catch (Exception locEx)
			{
				theErrorMessage = new ErrorMessage(locEx);
				return false;
			}
		}

		/// <summary>
		/// Sets IMPORTO_IMP for a percentage share from the owner's total, less the absolute
		/// amounts of the sibling shares. Absolute and manual shares are left untouched.
		/// </summary>
		private bool CalcolaImportoByPercentuale(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
		{
			try
			{
				theErrorMessage = null;
				if (this.QUOTA_ALI == 0)
				{
					return true;
				}
				
				if (this.ourRipartizioneManuale)
				{
					// Oggetto creato in fase di ripartizione manuale, i dati sono già stati calcolati in fase di ripartizione
					return true;
				}
				
				RECO locReco = new RECO();
				locReco.ID_RGD = this.IDRECO_UID;
				if (! locReco.Read(theSqlTransaction, out theErrorMessage))
				{
					throw new ErrorMessageException(theErrorMessage);
				}

				RDCC locRDCC = new RDCC();
				DataTable locDataTable = new DataTable();
				// Reads every share pointing at the same RECO through the IDRECO___UID parent
				// link.
				if (! locRDCC.Read(new BoundEntity.ParentReference(locReco, "IDRECO___UID"), locDataTable, theSqlTransaction, out theErrorMessage))
				{
					throw new ErrorMessageException(theErrorMessage);
				}

				decimal locImportoConQuotaAbsoluta = 0;
				// Only rows with a zero quota count as absolute amounts. This share's own stored
				// row is never part of the sum.
				foreach (DataRow locDataRow in locDataTable.Rows)
				{
					locRDCC = new RDCC();
					locRDCC.LoadFromDataRow(locDataRow);
					if (locRDCC.QUOTA_ALI == 0 && string.Compare(locRDCC.ID_RGD, this.ID_RGD, true) != 0)
					{
						locImportoConQuotaAbsoluta += locRDCC.IMPORTO_IMP;
					}
				}

				decimal locImportoTotaleAllocabile = 0;
				if (! this.TELNEREXGetImportoTotaleAllocabile(theSqlTransaction, out locImportoTotaleAllocabile, out theErrorMessage))
				{
					throw new ErrorMessageException(theErrorMessage);
				}

				// A zero total gives a zero amount, with no rounding adjustment.
				if (locImportoTotaleAllocabile == 0)
				{
					this.IMPORTO_IMP = 0;
				}
				else
				{
					// The decimal operations run left to right. Example: total 1000, absolute
					// siblings 200, quota 25, fraction 3/12 and adjustment 0.01 give
					// 800*25/100=200, then *3=600, then /12=50, which rounds to 50.00; adding 0.01
					// makes 50.01.
					this.IMPORTO_IMP = Math.Round((locImportoTotaleAllocabile - locImportoConQuotaAbsoluta) * this.QUOTA_ALI / 100 * this.FRAZNUM_ING / this.FRAZDEN_ING, 2) + this.ARROTOND_IMP;
				}
				
				return true;
			}
			catch (Exception locEx)
			{
				theErrorMessage = new ErrorMessage(locEx);
				return false;
			}
		}

		/// <summary>
		/// Asks each BUCO row for the given period and cost centre to recompute its committed
		/// amount. It goes through the rows one by one and stops at the first failure.
		/// </summary>
		private bool AggiornaImportoImpegnatoBudgetCosto(SqlTransaction theSqlTransaction, string[] theValuesUpdate, out ErrorMessage theErrorMessage)
		{
			try
			{
				theErrorMessage = null;
				// theValuesUpdate must hold at least two entries: the period at index 0 and the
				// cost centre at index 1.
				string locIdPeriodo = theValuesUpdate[0];
				string locIdCentroDiCosto = theValuesUpdate[1];

				DataTable locDataTable = null;
				// The cached table exists only between OnBeforeDelete and OnAfterDelete; in every
				// other case a fresh query runs.
				if (this.ourDataTable_BUCO == null)
				{
					GETBUDGETCOSTOBYRDCC locGETBUDGETCOSTOBYRDCC = new GETBUDGETCOSTOBYRDCC();
					locGETBUDGETCOSTOBYRDCC.INPUT_ID_CENTROCOSTO.Value = locIdCentroDiCosto;
					locGETBUDGETCOSTOBYRDCC.INPUT_ID_PERIODO.Value = locIdPeriodo;
					if (! SqlServerDriver.ReadCustomTable(locGETBUDGETCOSTOBYRDCC, theSqlTransaction, out locDataTable, out theErrorMessage))
					{
						throw new ErrorMessageException(theErrorMessage);
					}
				}
				else
				{
					locDataTable = this.ourDataTable_BUCO;
				}

				// Each row is read again as a full BUCO by its ID before AggiornaImportoOneri runs
				// on it.
				foreach (DataRow locDataRow in locDataTable.Rows)
				{
					string locIdBUCO = locDataRow["ID_______RGD"].ToString();
					BUCO locBUCO = new BUCO();
					locBUCO.ID_RGD = locIdBUCO;
					if (! locBUCO.Read(theSqlTransaction, out theErrorMessage))
					{
						throw new ErrorMessageException(theErrorMessage);
					}

					if (! locBUCO.AggiornaImportoOneri(theSqlTransaction, out theErrorMessage))
					{
						throw new ErrorMessageException(theErrorMessage);
					}
				}

				return true;
			}
			catch(Exception locEx)
			{
				theErrorMessage = new ErrorMessage(locEx);
				return false;
			}
		}

		/// <summary>
		/// Does for BUAR rows what AggiornaImportoImpegnatoBudgetCosto does for BUCO rows, with the
		/// same key layout and the same use of the delete cache, calling
		/// AggiornaImportoOneriCentriDiCostoArea on each row.
		/// </summary>
		private bool AggiornaImportoImpegnatoCentriCostoBudgetArea(SqlTransaction theSqlTransaction, string[] theValuesUpdate, out ErrorMessage theErrorMessage)
		{
			try
			{
				theErrorMessage = null;
				string locIdPeriodo = theValuesUpdate[0];
				string locIdCentroDiCosto = theValuesUpdate[1];

				DataTable locDataTable = null;
				if (this.ourDataTable_BUAR == null)
				{
					GETBUDGETAREABYRDCC locGETBUDGETAREABYRDCC = new GETBUDGETAREABYRDCC();
					locGETBUDGETAREABYRDCC.INPUT_ID_PERIODO.Value = locIdPeriodo;
					locGETBUDGETAREABYRDCC.INPUT_ID_CENTROCOSTO.Value = locIdCentroDiCosto;
					if (! SqlServerDriver.ReadCustomTable(locGETBUDGETAREABYRDCC, theSqlTransaction, out locDataTable, out theErrorMessage))
					{
						throw new ErrorMessageException(theErrorMessage);
					}
				}
				else
				{
					locDataTable = this.ourDataTable_BUAR;
				}

				foreach (DataRow locDataRow in locDataTable.Rows)
				{
					string locIdBUAR = locDataRow["ID_______RGD"].ToString();
					BUAR locBUAR = new BUAR();
					locBUAR.ID_RGD = locIdBUAR;
					if (! locBUAR.Read(theSqlTransaction, out theErrorMessage))
					{
						throw new ErrorMessageException(theErrorMessage);
					}

					if (! locBUAR.AggiornaImportoOneriCentriDiCostoArea(theSqlTransaction, out theErrorMessage))
					{
						throw new ErrorMessageException(theErrorMessage);
					}
				}

				return true;
			}
			catch (Exception locEx)
			{
				theErrorMessage = new ErrorMessage(locEx);
				return false;
			}
		}

		/// <summary>
		/// Returns the remaining budget linked to this share by its ID. The query runs without a
		/// transaction.
		/// </summary>
		public bool GetImportoResiduoBudget(out decimal theImortoResiduoBudget, out ErrorMessage theErrorMessage)
		{
			try
			{
				theImortoResiduoBudget= 0;
				DataTable locDataTable = null;
				GETRESIDUOBUDGETBYRDCC locGETRESIDUOBUDGETBYRDCC = new GETRESIDUOBUDGETBYRDCC();
				locGETRESIDUOBUDGETBYRDCC.INPUT_ID_RDCC.Value = this.ID_RGD;
				if (! SqlServerDriver.ReadCustomTable(locGETRESIDUOBUDGETBYRDCC, out locDataTable, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                // A result with no rows or several rows is not an error: the method returns true
                // with a residual of 0.
                if (locDataTable.Rows.Count == 1)
				{
					theImortoResiduoBudget = Convert.ToDecimal(locDataTable.Rows[0]["RESIDUO_BUCO"]);
				}
				
				return true;
			}
			catch (Exception locEx)
			{
				theErrorMessage = new ErrorMessage(locEx);
				theImortoResiduoBudget = 0;
				return false;
			}
		}

		/// <summary>
		/// Same as GetImportoResiduoBudget, but reads the remaining sub-budget for the cost item
		/// from the RESIDUO_SBVC column.
		/// </summary>
		public bool GetImportoResiduoSubBudgetVoce(out decimal theImortoResiduoSubBudgetVoce, out ErrorMessage theErrorMessage)
		{
			try
			{
				theImortoResiduoSubBudgetVoce = 0;
				DataTable locDataTable = null;

				GETRESIDUOSUBBUDGETVOCEBYRDCC locGETRESIDUOSUBBUDGETVOCEBYRDCC = new GETRESIDUOSUBBUDGETVOCEBYRDCC();
				locGETRESIDUOSUBBUDGETVOCEBYRDCC.INPUT_ID_RDCC.Value = this.ID_RGD;
				if (! SqlServerDriver.ReadCustomTable(locGETRESIDUOSUBBUDGETVOCEBYRDCC, out locDataTable, out theErrorMessage))
				{
				  throw new ErrorMessageException(theErrorMessage);
				}

				if (locDataTable.Rows.Count == 1)
				{
					theImortoResiduoSubBudgetVoce = Convert.ToDecimal(locDataTable.Rows[0]["RESIDUO_SBVC"]);
				}
				
				return true;
			}
			catch (Exception locEx)
			{
				theErrorMessage = new ErrorMessage(locEx);
				theImortoResiduoSubBudgetVoce = 0;
				return false;
			}
		}

		/// <summary>
		/// Instance entry point that forwards to GetStaticPeriodiFrazionamento unchanged.
		/// </summary>
		public bool GetPeriodiFrazionamento(SqlTransaction theSqlTransaction, int theMeseInizio, int theAnnoInizio, int theMeseFine, int theAnnoFine, out SortedList theListaIdPeriodoNumDen, out ErrorMessage theErrorMessage)
		{
			try
			{
				theErrorMessage = null;
				theListaIdPeriodoNumDen = null;

				if (! RDCC.GetStaticPeriodiFrazionamento(theSqlTransaction, theMeseInizio, theAnnoInizio, theMeseFine, theAnnoFine, out theListaIdPeriodoNumDen, out theErrorMessage))
				{
					throw new ErrorMessageException(theErrorMessage);
				}
				
				return true;
			}
			catch (Exception locEx)
			{
				theErrorMessage = new ErrorMessage(locEx);
				theListaIdPeriodoNumDen = null;
				return false;
			}
		}

		/// <summary>
		/// Splits a month range spanning several years into one entry per yearly period. The key is
		/// the period ID in lowercase and the value is the string "months in that year|total
		/// months".
		/// </summary>
		public static bool GetStaticPeriodiFrazionamento(SqlTransaction theSqlTransaction, int theMeseInizio, int theAnnoInizio, int theMeseFine, int theAnnoFine, out SortedList theListaIdPeriodoNumDen, out ErrorMessage theErrorMessage)
		{
			try
			{
				theErrorMessage = null;
				theListaIdPeriodoNumDen = null;
				
				SqlTransaction locSqlTransaction = theSqlTransaction;
				if (theSqlTransaction == null)
				{
					locSqlTransaction = SqlServerDriver.GetTransaction();
				}
				
				try
				{
					// A range within a single year is rejected. Before returning false, the method
					// rolls back its own transaction.
					if (theAnnoInizio == theAnnoFine)
					{
						theErrorMessage = new ErrorMessage("Attenzione! Non è possibile creare un frazionamento pluriennale in base alle date fornite.", ErrorMessage.ErrorMessageTypes.LogicalViolation);	
						if (theSqlTransaction == null)
						{
							SqlServerDriver.RollbackTransaction(locSqlTransaction);
						}
						return false;
					}

					// If the start year is after the end year, no year is added, the loop below
					// does nothing, and the method returns true with a null list.
					List<int> locListaAnni = new List<int>();
					for (int locAnno = theAnnoInizio; locAnno <= theAnnoFine; locAnno++)
					{
						locListaAnni.Add(locAnno);
					}

					DataTable locDataTable;
					foreach (int locAnno in locListaAnni)
					{
						locDataTable = null;
						GETPERIODOBYANNO locGETPERIODOBYANNO = new GETPERIODOBYANNO();
						locGETPERIODOBYANNO.INPUT_ANNO.Value = locAnno;
						if (! SqlServerDriver.ReadCustomTable(locGETPERIODOBYANNO, locSqlTransaction, out locDataTable, out theErrorMessage))
						{
							throw new ErrorMessageException(theErrorMessage);
						}
						// Each year must map to exactly one period. A missing or ambiguous year
						// stops the split, and the list built so far is still returned in the
						// output.
						if (locDataTable.Rows.Count != 1)
						{
							theErrorMessage = new ErrorMessage("Attenzione! Non è possibile creare un frazionamento pluriennale. Non è stato trovato il periodo: " + locAnno.ToString(), ErrorMessage.ErrorMessageTypes.LogicalViolation);
							if (theSqlTransaction == null)
							{
								SqlServerDriver.RollbackTransaction(locSqlTransaction);
							}
							return false;	
						}

						string locIdPeriodo = locDataTable.Rows[0]["ID_______RGD"].ToString();

						if (theListaIdPeriodoNumDen == null)
						{
							theListaIdPeriodoNumDen = new SortedList();								
						}
						// Months in the whole range, counting both ends. Example: month 3 of year
						// N to month 5 of year N+2 gives |3-5-24|+1 = 27.
						int locDen = Math.Abs(theMeseInizio - theMeseFine + (12 * (theAnnoInizio - theAnnoFine))) + 1;
						int locNum = 0;
						if (locAnno == theAnnoInizio)
						{
							DateTime? locDataFineAnnoInizio = new DateTime(locAnno, 12, 31);
							// Months from the start month through December. In the example,
							// |3-12|+1 = 10.
							locNum = Math.Abs(theMeseInizio - locDataFineAnnoInizio.Value.Month + (12 * (theAnnoInizio - locDataFineAnnoInizio.Value.Year))) + 1;
							
							// If two years resolve to the same period, the first entry is kept and
							// later ones are skipped.
							if (! theListaIdPeriodoNumDen.ContainsKey(locIdPeriodo.ToLower()))
							{
								theListaIdPeriodoNumDen.Add(locIdPeriodo.ToLower(), locNum.ToString() + "|" + locDen.ToString());
							}	
						}
						else if (locAnno == theAnnoFine)
						{	
							DateTime? locDataInizioAnnoFine = new DateTime(locAnno, 1, 1);
							// Months from January through the end month. In the example, |1-5|+1 =
							// 5, so the entries are 10, 12 and 5, which add up to 27.
							locNum = Math.Abs(locDataInizioAnnoFine.Value.Month - theMeseFine + (12 * (locDataInizioAnnoFine.Value.Year - theAnnoFine))) + 1;

							if (! theListaIdPeriodoNumDen.ContainsKey(locIdPeriodo.ToLower()))
							{
								theListaIdPeriodoNumDen.Add(locIdPeriodo.ToLower(), locNum.ToString() + "|" + locDen.ToString());
							}
						}
						else
						{
							// A year strictly between the first and the last counts as all twelve
							// months.
							locNum = 12;
							if (! theListaIdPeriodoNumDen.ContainsKey(locIdPeriodo.ToLower()))
							{
								theListaIdPeriodoNumDen.Add(locIdPeriodo.ToLower(), locNum.ToString() + "|" + locDen.ToString());
							}
						}
					}
					
					if (theSqlTransaction == null)
					{
						SqlServerDriver.CommitTransaction(locSqlTransaction);
					}
				}
				catch (Exception)
				{
					if (theSqlTransaction == null)
					{
						SqlServerDriver.RollbackTransaction(locSqlTransaction);
					}
					throw;
				}
				
				return true;
			}
			catch (Exception locEx)
			{
				theErrorMessage = new ErrorMessage(locEx);
				theListaIdPeriodoNumDen = null;
				return false;
			}
		}

    	/// <summary>
    	/// Contract for entities that can be allocated through RDCC. The RDCC methods cast the
    	/// entity resolved from RECO to this interface.
    	/// </summary>
    	public interface IAllocante
    	{
    		bool TELNEREXGetFuoriBudget(out bool theFuoriBudget, out ErrorMessage theErrorMessage);
    		
    		bool TELNEREXGetImportoTotaleAllocabile(out decimal theImportoTotaleAllocabile, out ErrorMessage theErrorMessage);

    		bool TELNEREXGetQuotaRimanenteRipartizioni(SqlTransaction theSqlTransaction, out decimal theQuotaRimanente, out ErrorMessage theErrorMessage);
    	}
	}
}
