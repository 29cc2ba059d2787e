/*
 * Binds a period record (parent ESER, start and end dates, name) to table MDL_GES_EPER, with a
 * unique constraint over the parent and both dates. An update snapshots the stored row in
 * OnBeforeUpdate, then OnAfterUpdate compares dates and, on any change, recalculates every BUAR
 * row pointing at this period. CopiaBudget clones the BUCO, SBGC and SBVC tree of another period
 * under this one, with amounts zeroed, inside the caller's or its own transaction. Static queries
 * find the period of the current year or of a given year.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Beltevan.SDK.Core.Modules.GES.Queries;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.GES.Classes
{
	[TableBinding("MDL_GES_EPER", false, true, false)]
	[ModelNumber("MSTMDL-PRJ-ERP-GES-EPER")]
	[UniqueConstraint("BN2376LD", "Univocità Esercizio-Data Inizio-Data Fine")]
	public class EPER : BoundEntity
	{
		
		[FieldBinding("IDESER___UID", null, false, false, "Id Esercizio")]
		[FieldRuleString("UID", true, null)]
		[ParentBinding(typeof(ESER))]
		[FieldUniqueConstraint("BN2376LD")]
		[PartNumber("ZN2376KD")]
		public string IDESER_UID;
		
		[FieldBinding("DATAFINE_DTC", null, true, true, "Data di Fine")]
		[FieldRuleDate(0L, 3155378112000000000L, false, true, 0L)]
		[FieldUniqueConstraint("BN2376LD")]
		[PartNumber("ZN3376KD")]
		public DateTime? DATAFINE_DTC;
		
		[FieldBinding("DATAINIZ_DTC", null, true, true, "Data di Inizio")]
		[FieldRuleDate(0L, 3155378112000000000L, false, true, 0L)]
		[FieldUniqueConstraint("BN2376LD")]
		[PartNumber("ZN4376KD")]
		public DateTime? DATAINIZ_DTC;
		
	
		
		[FieldBinding("NOME_____TXG", null, true, true, "Nome")]
		[FieldRuleString("TXG", true, null)]
		[PartNumber("ZN5376KD")]
		public string NOME_TXG;
		
		
		/// <summary>
		/// Holds the row as stored before the update. It is set in OnBeforeUpdate and read and
		/// cleared in OnAfterUpdate, so both hooks must run in that order on the same instance.
		/// </summary>
		private EPER ourEPER_DB;
		
		/// <summary>
		/// The summary is just the name; a null name gives a null summary with a true return.
		/// </summary>
		public override bool GetSummary(SqlTransaction theSqlTransaction, out string theSummaryText, out ErrorMessage theErrorMessage)
		{
			try
			{
				//COSTRUZIONE _SUMMARY
				theSummaryText = NOME_TXG;
				theErrorMessage = null;
				return true;
			}
			catch (Exception ex)
			{
				theErrorMessage = new ErrorMessage(ex);
				theSummaryText = null;
				return false;
			}
		}
		
		
		protected override bool OnBeforeUpdate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
		{
			try
			{
				
				// A fresh instance is read by ID_RGD inside the same transaction, so it reflects
				// the values before this update is written.
				EPER theEPER=new EPER();
				theEPER.ID_RGD = ID_RGD;
				if (!theEPER.Read(theSqlTransaction, out theErrorMessage)) 
					throw new ErrorMessageException(theErrorMessage);
				
				ourEPER_DB=new EPER();
				ourEPER_DB=theEPER;
				
				return base.OnBeforeUpdate(theSqlTransaction, out theErrorMessage);
			}
			catch(Exception ex)
			{
				theErrorMessage =new ErrorMessage(ex);
				return false;
			}
		}
		
		protected override bool OnAfterUpdate(SqlTransaction theSqlTransaction, ref bool theNeedReload, out ErrorMessage theErrorMessage)
		{
			try
			{
				// Comparison of nullable dates treats null against a value as a change and two
				// nulls as equal.
				if (DATAINIZ_DTC != ourEPER_DB.DATAINIZ_DTC || DATAFINE_DTC != ourEPER_DB.DATAFINE_DTC)
				{		
					DataTable theDataTable = new DataTable();
					BUAR theBUAR = new BUAR();
				
					// Loads every BUAR row whose IDEPER___UID refers to this period.
					if (!theBUAR.Read(new BoundEntity.ParentReference(this,"IDEPER___UID"),theDataTable, theSqlTransaction,  out theErrorMessage))
						throw new ErrorMessageException(theErrorMessage);
					
					foreach (DataRow theDataRow in theDataTable.Rows)
					{
						BUAR theBUAR_Operatore=new BUAR();
						theBUAR_Operatore.LoadFromDataRow(theDataRow);
						
						// Each row is recalculated in turn; the first failure aborts the hook with
						// a false return.
						if (!theBUAR_Operatore.AggiornaImportoOneriCentriDiCostoArea(theSqlTransaction, out theErrorMessage)) 
							throw new ErrorMessageException(theErrorMessage);
					}
				}

				// Clearing the snapshot keeps a later update from comparing against stale values.
				if(ourEPER_DB != null)
					ourEPER_DB = null;
				
				return base.OnAfterUpdate(theSqlTransaction,ref theNeedReload, out theErrorMessage);
			}
			catch(Exception ex)
			{
				theErrorMessage = new ErrorMessage(ex);
				return false;
			}
		}
		
		#region COPIAPERIODO
		
		/// <summary>
		/// thePeriodoCopia is the source and this instance is the target, so this ID_RGD must
		/// already be set because it becomes IDEPER_UID of each copied BUCO. For example, a source
		/// with 2 BUCO rows, each with 3 SBGC rows, each with 1 SBVC row, creates 2 + 6 + 6 = 14
		/// rows.
		/// </summary>
		public bool CopiaBudget(SqlTransaction theSqlTransaction, EPER thePeriodoCopia, out ErrorMessage theErrorMessage)
		{		
			try
			{
				theErrorMessage = null;

				SqlTransaction theSqlTransactionToUse = theSqlTransaction;
				
				// A transaction is opened only when none is given; only that owned transaction is
				// committed or rolled back here, leaving a caller's transaction to the caller.
				if (theSqlTransaction == null)
					theSqlTransactionToUse = SqlServerDriver.GetTransaction();
				
				try
				{
					BUCO theBUCO = new BUCO();
					DataTable theBuCoDataTable = new DataTable();
					
					if (!theBUCO.Read(new BoundEntity.ParentReference(thePeriodoCopia,"IDEPER___UID"),theBuCoDataTable, theSqlTransactionToUse, out theErrorMessage))
						throw new ErrorMessageException(theErrorMessage);
					
					foreach (DataRow theBuCoDataRow in theBuCoDataTable.Rows)
					{
						theBUCO = new BUCO();
						theBUCO.LoadFromDataRow(theBuCoDataRow);
						
						BUCO theBuCoNew = new BUCO();
						// The new row starts with no ID and with amounts and approval date
						// cleared; only the CNCO link is carried over from the source.
						theBuCoNew.ID_RGD = null;
						theBuCoNew.IMPORTO_IMP = 0;
						theBuCoNew.DATAAPPR_DTC = null;
						theBuCoNew.ONERI_IMP = 0;
						theBuCoNew.ONERIIMP_IMP = 0;
						
						theBuCoNew.IDCNCO_UID = theBUCO.IDCNCO_UID;
						theBuCoNew.IDEPER_UID = this.ID_RGD;
						// A create that does not succeed aborts the whole copy.
						if(theBuCoNew.Create(theSqlTransactionToUse, out theErrorMessage) != BoundEntity.CreateResult.Success)
							throw new ErrorMessageException(theErrorMessage);

						
						SBGC theSBGC = new SBGC();
						DataTable theSbgcDataTable = new DataTable();
						// Children are read from the source BUCO, not from the newly created one.
						if (!theSBGC.Read(new BoundEntity.ParentReference(theBUCO,"IDBUCO___UID"),theSbgcDataTable, theSqlTransactionToUse,  out theErrorMessage))
							throw new ErrorMessageException(theErrorMessage);
						
						foreach (DataRow theSbgcDataRow in theSbgcDataTable.Rows)
						{
							theSBGC = new SBGC();
							theSBGC.LoadFromDataRow(theSbgcDataRow);
							
							SBGC theSbgcNew = new SBGC();
							theSbgcNew.ID_RGD = null;
							theSbgcNew.IMPORTO_IMP = 0;
							theSbgcNew.ONERI_IMP = 0;
							theSbgcNew.ONERIIMP_IMP = 0;
							
							theSbgcNew.IDCGRU_UID = theSBGC.IDCGRU_UID;
							// The new BUCO's ID_RGD, as it stands after Create, becomes the parent
							// key of each copied SBGC.
							theSbgcNew.IDBUCO_UID = theBuCoNew.ID_RGD;
							if(theSbgcNew.Create(theSqlTransactionToUse, out theErrorMessage) != BoundEntity.CreateResult.Success)
								throw new ErrorMessageException(theErrorMessage);
							
							SBVC theSBVC = new SBVC();
							DataTable theSbvcDataTable = new DataTable();
							if (!theSBVC.Read(new BoundEntity.ParentReference(theSBGC,"IDSBGC___UID"),theSbvcDataTable, theSqlTransactionToUse,  out theErrorMessage))
								throw new ErrorMessageException(theErrorMessage);
							
							foreach (DataRow theSbvcDataRow in theSbvcDataTable.Rows)
							{
								theSBVC = new SBVC();
								theSBVC.LoadFromDataRow(theSbvcDataRow);
								
								SBVC theSbvcNew = new SBVC();
								theSbvcNew.ID_RGD = null;
								theSbvcNew.IMPORTO_IMP = 0;
								theSbvcNew.ONERI_IMP = 0;
								theSbvcNew.ONERIIMP_IMP = 0;
								
								theSbvcNew.IDCVOC_UID = theSBVC.IDCVOC_UID;
								// The SBVC level follows the same pattern, linking each copy to
								// the SBGC just created.
								theSbvcNew.IDSBGC_UID = theSbgcNew.ID_RGD;
								if(theSbvcNew.Create(theSqlTransactionToUse, out theErrorMessage) != BoundEntity.CreateResult.Success)
									throw new ErrorMessageException(theErrorMessage);
							}
						}
					}
					
					if (theSqlTransaction == null)
						SqlServerDriver.CommitTransaction(theSqlTransactionToUse);
				}
				catch (Exception)
				{
					// The owned transaction is rolled back before rethrowing, so a partial copy is
					// not committed.
					if (theSqlTransaction == null)
						SqlServerDriver.RollbackTransaction(theSqlTransactionToUse);
					
					// Rethrows the failure as it came; the outer catch turns it into the returned error.
					throw;
				}
				
				return true;
			}
			catch (Exception ex)
			{
				theErrorMessage = new ErrorMessage(ex);
				return false;
			}
		}
		
		/// <summary>
		/// Delegates to the static version and does not use this instance.
		/// </summary>
		public bool GetPeriodoAnnoCorrente	(out EPER theEPER,out ErrorMessage theErrorMessage)
		{
			return StaticGetPeriodoAnnoCorrente(out theEPER, out theErrorMessage);
		}
		
		public static bool StaticGetPeriodoAnnoCorrente(out EPER theEPER, out ErrorMessage theErrorMessage)
		{
			try
			{
				theEPER=null;
				
				DataTable theEPERDataTable = null;
				
				// Runs without a transaction.
				if (!SqlServerDriver.ReadCustomTable(new GETPERIODOANNOCORRENTE(), out theEPERDataTable, out theErrorMessage)) 
					throw new ErrorMessageException(theErrorMessage);
				
				// Zero rows or more than one leave theEPER null yet still return true, so callers
				// must check for null.
				if (theEPERDataTable.Rows.Count == 1)
				{
					theEPER = new EPER();
					theEPER.LoadFromDataRow(theEPERDataTable.Rows[0]);
				}
				
				return true;
			}
			catch (Exception ex)
			{
				theErrorMessage = new ErrorMessage(ex);
				theEPER = null;
				return false;
			}
		}
		
		/// <summary>
		/// theAnno goes into the query's INPUT_ANNO parameter, and the read runs inside the given
		/// transaction. The result follows the same single-row rule: a row count other than 1 gives
		/// a null period with a true return.
		/// </summary>
		public bool TELNEREX_GetByAnno(SqlTransaction theSqlTransaction, int theAnno,out EPER theEPER, out ErrorMessage theErrorMessage)
		{
			try
			{		
				GETEPERBYANNO getEPERByAnno = new GETEPERBYANNO();
				getEPERByAnno.INPUT_ANNO.Value = theAnno;
				
				DataTable myDataTable = null;
				
				if (!SqlServerDriver.ReadCustomTable(getEPERByAnno,theSqlTransaction, out myDataTable, out theErrorMessage)) 
					throw new ErrorMessageException(theErrorMessage);
				
				if (myDataTable.Rows.Count == 1) {
					theEPER = new EPER();
					theEPER.LoadFromDataRow(myDataTable.Rows[0]);
				}
				else
					theEPER = null;
				
				theErrorMessage = null;
				
				return true;
			}
			catch (Exception ex)
			{
				theErrorMessage = new ErrorMessage(ex);
				theEPER = null;
				return false;
			}
		}
		
		#endregion
	}
	#pragma warning restore 1591
}
