/*
 * Holds one record with an amount, an optional period and a parent DPON, bound to table
 * MDL_CNT_ONER through the attributes on each field. Before create and update, IMPORMAG_IMP is
 * derived from the parent DPON. Before delete, the RONE children are removed. GeneraRipartizioni
 * rebuilds the RONE rows from the DPON's RDPO rows. GeneraImputazioni rebuilds the ONIM and ONIC
 * rows from its DPVC and DPCO rows, and it adds matching RONE amounts, so it should run after
 * GeneraRipartizioni. TELNEREX_Annota checks the ONIM totals and the period before it writes SCGI
 * rows; the other public methods either use the caller's transaction or open their own.
 */
using System;
using System.Data;
using System.Data.SqlClient;

using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

using Beltevan.SDK.Core.Modules.CNT.Classes;
using Beltevan.SDK.Core.Modules.GES.Classes;
using Beltevan.SDK.Core.Modules.RAG.Classes;
using Beltevan.SDK.Core.Modules.RAG.Queries;

namespace Beltevan.SDK.Core.Modules.CNT.Classes
{
	/// <summary>
	/// The table and model attributes bind this class to its storage. Each public field below is
	/// one column, whose name is given by the first FieldBinding argument.
	/// </summary>
	[TableBinding("MDL_CNT_ONER")]
	[ModelNumber("MSTMDL-PRJ-ERP-CNT-ONER")]
	public class ONER : BoundEntity
	{
		/// <summary>
		/// Key of the parent DPON. Every hook and generator loads the DPON by this value, and a
		/// failed read becomes a returned error.
		/// </summary>
		[FieldBinding("IDDOCPRE_UID", null, true, true, "Id Documento Prescrittivo Altro Onere")]
		[FieldRuleString("UID", true)]
		[ParentBinding(typeof(DPON))]
		[PartNumber("GN7356XD")]
		public string IDDOCPRE_UID;

		[FieldBinding("IDDOCUM__UID", null, true, true, "Id Puntatore al File del Documento")]
		[FieldRuleString("UID")]
		[ParentBinding(typeof(Beltevan.SDK.Core.Modules.DMS.Classes.FPTR))]
		[PartNumber("FN6376LD")]
		public string IDDOCUM_UID;

		/// <summary>
		/// Optional. When it is null, GetSummary falls back to the RIFPER dates, GeneraRipartizioni
		/// leaves DATARIF_DTC null on each RONE, and TELNEREX_Annota refuses to proceed.
		/// </summary>
		[FieldBinding("IDEPER___UID", null, true, true, "Id Periodo dell'Esercizio")]
		[FieldRuleString("UID")]
		[ParentBinding(typeof(EPER))]
		[PartNumber("HN9376LD")]
		public string IDEPER_UID;

		[FieldBinding("NOME_____TXG", null, true, true, "Nome")]
		[FieldRuleString("TXG", true)]
		[PartNumber("IN3356XD")]
		public string NOME_TXG;

		/// <summary>
		/// Optional end of the reference span. When set, TELNEREX_Annota requires it to lie inside
		/// the EPER start and end dates, inclusive.
		/// </summary>
		[FieldBinding("RIFPERFI_DTC", null, true, true, "Fine periodo di riferimento")]
		[FieldRuleDate(0L, 3155378112000000000L, true)]
		[PartNumber("GN5356XD")]
		public DateTime? RIFPERFI_DTC;

		/// <summary>
		/// Optional start of the reference span. When set, it is also the date written on each SCGI
		/// row in TELNEREX_Annota.
		/// </summary>
		[FieldBinding("RIFPERIN_DTC", null, true, true, "Inizio periodo di riferimento")]
		[FieldRuleDate(0L, 3155378112000000000L, true)]
		[PartNumber("GN4356XD")]
		public DateTime? RIFPERIN_DTC;

		/// <summary>
		/// Base amount. Every derived amount in this class (IMPORMAG_IMP, RONE amounts, ONIM
		/// amounts) is computed from it.
		/// </summary>
		[FieldBinding("IMPORTO__IMP", null, true, true, "Importo")]
		[FieldRuleNumeric("IMP", 0)]
		[PartNumber("GN6356XD")]
		public decimal IMPORTO_IMP = 0.000000m;

		/// <summary>
		/// Filled by OnBeforeCreate and OnBeforeUpdate from the DPON when those hooks' conditions
		/// hold. Otherwise it keeps whatever value the caller set.
		/// </summary>
		[FieldBinding("IMPORMAG_IMP", null, true, true, "Importo di Maggiorazione")]
		[FieldRuleNumeric("IMP", 0)]
		[PartNumber("PN3376LD")]
		public decimal IMPORMAG_IMP = 0.000000m;

		/// <summary>
		/// Builds NOME_TXG plus either the EPER period or the reference dates, each followed by
		/// IMPORTO_IMP. When neither is present, the text is the name alone. Any exception yields
		/// false with a null text.
		/// </summary>
		public override bool GetSummary(SqlTransaction theSqlTransaction, out string theSummaryText, out ErrorMessage theErrorMessage)
			{
			try
				{
				theSummaryText = NOME_TXG;

				if (IDEPER_UID != null)
					{
					// The EPER branch calls .Value on both period dates. If either is null, the
					// exception lands in the catch and the method returns false.
					EPER myEPER = new EPER { ID_RGD= IDEPER_UID };

					if (!myEPER.Read(theSqlTransaction, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

					DateTime? theDataInizio = myEPER.DATAINIZ_DTC;
					DateTime? theDataFine = myEPER.DATAFINE_DTC;

					theSummaryText += " - Periodo: dal " + theDataInizio.Value.ToShortDateString() + " al " + theDataFine.Value.ToShortDateString() + " - Importo: " + IMPORTO_IMP.ToString();
					}
				else if (RIFPERIN_DTC.HasValue && RIFPERFI_DTC.HasValue)
					{
					// Reached only when IDEPER_UID is null and both reference dates are set. If
					// only one date is set, no period part is appended.
					theSummaryText += " - Periodo Riferimento: dal " + RIFPERIN_DTC.Value.ToShortDateString() + " al " + RIFPERFI_DTC.Value.ToShortDateString() + " - Importo: " + IMPORTO_IMP.ToString();
					}
				theErrorMessage = null;
				return true;
				}

			catch (Exception theException)
				{
				theErrorMessage = new ErrorMessage(theException);
				theSummaryText = null;
				return false;
				}
			}

		/// <summary>
		/// Derives IMPORMAG_IMP before the base create runs, so the stored row already carries it.
		/// </summary>
		protected override bool OnBeforeCreate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
			{
			try
				{
				DPON myDPON = new DPON();
				myDPON.ID_RGD = IDDOCPRE_UID;

				if (!myDPON.Read(theSqlTransaction, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

				// The amount is derived only for a nonzero amount on a DPON that has a percentage
				// or a fixed add-on. Example: IMPORTO 1000, PERCEMAG 5 and IMPORMAG 20 give
				// 1000*5/100+20 = 70. With PERCEMAG 0, the result is just 20.
				if (IMPORTO_IMP != 0)
					{
					if(myDPON.PERCEMAG_ALI != 0 || myDPON.IMPORMAG_IMP != 0)
						{
						decimal theImporMag = 0.000000m;

						if (myDPON.PERCEMAG_ALI != 0)
							{
							theImporMag = IMPORTO_IMP * myDPON.PERCEMAG_ALI / 100 + myDPON.IMPORMAG_IMP;
							}
						else
							{
							theImporMag = myDPON.IMPORMAG_IMP;
							}

						IMPORMAG_IMP = theImporMag;
						}
					}
				
					// The base hook runs only after IMPORMAG_IMP is settled. Its result becomes
					// this hook's result.
					return base.OnBeforeCreate(theSqlTransaction, out theErrorMessage);
				}

			catch (Exception theException)
				{
				theErrorMessage = new ErrorMessage(theException);
				return false;
				}
			}

		/// <summary>
		/// Same derivation as on create, but applied only on the first change from a zero amount to
		/// a nonzero one.
		/// </summary>
		protected override bool OnBeforeUpdate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
			{
			try
				{
				DPON myDPON = new DPON();
				myDPON.ID_RGD = IDDOCPRE_UID;

				if (!myDPON.Read(theSqlTransaction, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

				// Loads the stored copy of this row by the same ID_RGD, so the old IMPORTO_IMP can
				// be compared with the new one.
				ONER myONER = new ONER { ID_RGD = ID_RGD };
				if (!myONER.Read(theSqlTransaction, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

				// All three conditions must hold. Once the stored amount is nonzero, or
				// IMPORMAG_IMP is already nonzero, the current IMPORMAG_IMP is kept unchanged.
				if (myONER.IMPORTO_IMP == 0 && IMPORTO_IMP != 0 && IMPORMAG_IMP == 0)
					{
					if (myDPON.PERCEMAG_ALI != 0 || myDPON.IMPORMAG_IMP != 0)
						{
						decimal theImporMag = 0.000000m;

						if (myDPON.PERCEMAG_ALI != 0)
							{
							theImporMag = IMPORTO_IMP * myDPON.PERCEMAG_ALI / 100 + myDPON.IMPORMAG_IMP;
							}
						else
							{
							theImporMag = myDPON.IMPORMAG_IMP;
							}

						IMPORMAG_IMP = theImporMag;
						}
					}
			
				return base.OnBeforeUpdate(theSqlTransaction, out theErrorMessage);
				}

			catch (Exception theException)
				{
				theErrorMessage = new ErrorMessage(theException);
				return false;
				}
			}

		/// <summary>
		/// Deletes every RONE row that points at this record through IDONER___UID, and only then
		/// calls the base delete. Any failed child delete aborts the whole delete with false.
		/// </summary>
		protected override bool OnBeforeDelete(SqlTransaction theSqlTransaction, string theCausal, out ErrorMessage theErrorMessage)
			{
			try
				{
				RONE myRONE = new RONE();

				DataTable dataTable = new DataTable();
			
				// The children are found through their IDONER___UID column referencing this
				// instance, within the caller's transaction.
				if (!myRONE.Read(new ParentReference(this, "IDONER___UID"), dataTable, theSqlTransaction, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);
				
				foreach(DataRow r in  dataTable.Rows) 
					{
					RONE myRONE2 = new RONE();

					myRONE2.LoadFromDataRow(r);

					if (!myRONE2.Delete(theSqlTransaction, null, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);
					}
			
				return base.OnBeforeDelete(theSqlTransaction, theCausal, out theErrorMessage);
				}
			catch (Exception theException)
				{
				theErrorMessage = new ErrorMessage(theException);
				return false;
				}
			}

		/// <summary>
		/// Replaces this record's RONE rows with one row per RDPO of the parent DPON. Each new row
		/// carries an amount and a reference date derived from this record.
		/// </summary>
		public bool GeneraRipartizioni(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
			{
			try
				{
				// The out parameter is set up front. The transaction below is the caller's when
				// one is passed; otherwise a new one is opened, and only then does this method
				// commit or roll back.
				theErrorMessage = null;
				//Crea o usa la sessione di Lavoro -----------------------------------------------------------------------

				SqlTransaction mySqlTransaction = theSqlTransaction ?? SqlServerDriver.GetTransaction();

				//--------------------------------------------------------------------------------------------------------
				try
					{
					//Lavoro

					DPON myDPON = new DPON();
					myDPON.ID_RGD = IDDOCPRE_UID;

					if (!myDPON.Read(mySqlTransaction, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

					EPER myEPER = null;

					// EPER is loaded only when a period is set. Without it, every created RONE
					// gets a null DATARIF_DTC.
					if (IDEPER_UID != null)
						{
						myEPER = new EPER();

						myEPER.ID_RGD = IDEPER_UID;
						if (!myEPER.Read(mySqlTransaction, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);
						}

					RONE myRONE = new RONE();

					DataTable theTable = new DataTable();

					// Existing RONE rows are deleted first, so a second run replaces the rows
					// rather than doubling them.
					if (!myRONE.Read(new ParentReference(this, "IDONER___UID"), theTable, mySqlTransaction, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

					foreach (DataRow r in theTable.Rows)
						{
						RONE myRONE2 = new RONE();
						myRONE2.LoadFromDataRow(r);

						if (!myRONE2.Delete(mySqlTransaction, null, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);
						}

					RDPO myRDPO = new RDPO();
					DataTable theTable2 = new DataTable();
					if (!myRDPO.Read(new ParentReference(myDPON, "IDDPON___UID"), theTable2, mySqlTransaction, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

					foreach (DataRow r in theTable2.Rows)
						{
						myRDPO = new RDPO();
						myRDPO.LoadFromDataRow(r);

						// Percentage share plus fixed part. Example: IMPORTO 1000, PERCENT 30 and
						// IMPORTO 50 give 1000*30/100+50 = 350.
						decimal theImporto = IMPORTO_IMP * myRDPO.PERCENT_ALI / 100 + myRDPO.IMPORTO_IMP;

						//data riferimento
						DateTime? theDataRif = null;

						if (myEPER != null)
							{
							DateTime? theDataInizio = myEPER.DATAINIZ_DTC;
							DateTime? theDataFine = myEPER.DATAFINE_DTC;

							// POSTICIP_SNG picks the period end; otherwise the period start is
							// used. GGANTPOS_ING is then added as days, and it may be negative;
							// for example, -10 with POSTICIP gives ten days before the period end.
							if (myRDPO.GGANTPOS_ING == 0)
								{
								if (myRDPO.POSTICIP_SNG)
									{
									theDataRif = theDataFine; 
									}
								else
									{
									theDataRif = theDataInizio;
									}
								}
							else
								{
								if(myRDPO.POSTICIP_SNG)
									{
									// Calling .Value throws when the EPER date is null. The whole
									// run then fails, and any owned transaction is rolled back.
									theDataRif = theDataFine.Value.AddDays(myRDPO.GGANTPOS_ING);
									}
								else
									{
									theDataRif = theDataInizio.Value.AddDays(myRDPO.GGANTPOS_ING);
									}
								}
							}
						// -----------------------------------------------------------
						BoundEntity.CreateResult exit = new RONE
							{
							ID_RGD=null,
							IMPORTO_IMP= theImporto,
							DATARIF_DTC= theDataRif,
							NOME_TXG= myRDPO.NOME_TXG,
							CODICE_TXC = myRDPO.CODICE_TXC,
							DERIVATA_SNG= myRDPO.DERIVATA_SNG,
							IDNCNTDE_UID= myRDPO.IDNCNTDE_UID,
							IDNCNTCR_UID= myRDPO.IDNCNTCR_UID,
							IDTIPODE_UID= myRDPO.IDTIPODE_UID,
							IDTIPOCR_UID= myRDPO.IDTIPOCR_UID,
							IDCONTDE_UID= myRDPO.IDCONTDE_UID,
							IDCONTCR_UID= myRDPO.IDCONTCR_UID,
							IDONER_UID= ID_RGD
							}.Create(mySqlTransaction, out theErrorMessage);

						// A non-Success create aborts the loop. With an owned transaction, the
						// rollback also restores the RONE rows deleted above.
						if (exit != BoundEntity.CreateResult.Success) throw new ErrorMessageException(theErrorMessage);
						}

					//------------------------------------------------------------------------------------------------------------
					// Conclusioni

					if (theSqlTransaction == null) SqlServerDriver.CommitTransaction(mySqlTransaction);
					}

				catch (Exception)
					{
					// A transaction supplied by the caller is left open for the caller to decide
					// on.
					if (theSqlTransaction == null) SqlServerDriver.RollbackTransaction(mySqlTransaction);

					// Rethrows the failure as it came; the outer catch turns it into the returned error.
					throw;
					}
				// Reached only when no step threw.
				return true;
				}

			catch (Exception theException)
				{
				theErrorMessage = new ErrorMessage(theException);
				return false;
				}
			}


		/// <summary>
		/// Replaces this record's ONIM rows with one row per DPVC of the parent DPON, and creates
		/// one ONIC row per DPCO under each new ONIM.
		/// </summary>
		public bool GeneraImputazioni(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
			{
			try
				{
				theErrorMessage = null;
				//Crea o usa la sessione di Lavoro -----------------------------------------------------------------------

				SqlTransaction mySqlTransaction = theSqlTransaction ?? SqlServerDriver.GetTransaction();

				//--------------------------------------------------------------------------------------------------------
				try
					{
					//Lavoro
					DPON myDPON = new DPON();
					myDPON.ID_RGD = IDDOCPRE_UID;
					if (!myDPON.Read(mySqlTransaction, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

					ONIM myONIM = new ONIM();

					DataTable theTable = new DataTable();

					// Existing ONIM rows are deleted first, so that repeated runs replace them.
					if (!myONIM.Read(new ParentReference(this, "IDONER___UID"), theTable, mySqlTransaction, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

					foreach (DataRow r in theTable.Rows)
						{
						ONIM myONIM2 = new ONIM();
						myONIM2.LoadFromDataRow(r);

						if (!myONIM2.Delete(mySqlTransaction, null, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);
						}

					RONE myRONE = new RONE();
					DataTable theTableRone = new DataTable();
					// RONE rows are read once and reused for every DPVC when matching codes below.
					if (!myRONE.Read(new ParentReference(this, "IDONER___UID"), theTableRone, mySqlTransaction, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

					DPVC myDPVC = new DPVC();
					DataTable theTable2 = new DataTable();
					if (!myDPVC.Read(new ParentReference(myDPON, "IDDPON___UID"), theTable2, mySqlTransaction, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

					// The sum of the fixed DPVC amounts is taken first, because each row's share
					// below is computed from what remains after that sum.
					decimal theImporTotale = 0.000000m;
					foreach (DataRow r in theTable2.Rows)
						{
						myDPVC = new DPVC();
						myDPVC.LoadFromDataRow(r);

						theImporTotale += myDPVC.IMPORTO_IMP;
						}
					

					foreach (DataRow r in theTable2.Rows)
						{
						myDPVC = new DPVC();
						myDPVC.LoadFromDataRow(r);

						DPCO myDPCO = new DPCO();
						DataTable theTable3 = new DataTable();
						if (!myDPCO.Read(new ParentReference(myDPVC, "IDDPVC___UID"), theTable3, mySqlTransaction, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

						decimal theImporStartUp = myDPVC.IMPORTO_IMP;

						// Fixed amount plus a percentage of the remainder. Example: IMPORTO 1000,
						// IMPORMAG 70, DPVC total 300, and this row with IMPORTO 100 and PERCENT
						// 40 give 100 + (1070-300)/100*40 = 408.
						theImporStartUp = theImporStartUp + ((IMPORTO_IMP + IMPORMAG_IMP - theImporTotale) / 100 * myDPVC.PERCENT_ALI);

						// The CVOC, CMVC and CGRU chain is read only when RONE rows exist. Each of
						// the three reads must succeed, or the run fails.
						if(theTableRone.Rows.Count >0)
							{
							string theGruppoVoceCosto = "";

							CVOC myCVOC = new CVOC();
							myCVOC.ID_RGD= myDPVC.IDCVOC_UID;

							if(!myCVOC.Read(mySqlTransaction, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

							CMVC myCMVC = new CMVC();
							myCMVC.ID_RGD = myCVOC.IDCMVC_UID;

							if (!myCMVC.Read(mySqlTransaction, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

							CGRU myCGRU = new CGRU();
							myCGRU.ID_RGD= myCMVC.IDCGRU_UID;
							if (!myCGRU.Read(mySqlTransaction, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

							// The key is the CGRU, CMVC and CVOC codes joined in that order, with
							// empty or null parts skipped. For example, "A", "" and "7" give "A7".
							if(myCGRU.CODICE_TXC != null && myCGRU.CODICE_TXC !="")
								{
								theGruppoVoceCosto += myCGRU.CODICE_TXC;
								}

							if (myCMVC.CODICE_TXC != null && myCMVC.CODICE_TXC != "")
								{
								theGruppoVoceCosto += myCMVC.CODICE_TXC; 
								}

							if (myCVOC.CODICE_TXC != null && myCVOC.CODICE_TXC != "")
								{
								theGruppoVoceCosto += myCVOC.CODICE_TXC;
								}

							if (theGruppoVoceCosto != "")
								{
								foreach (DataRow r2 in theTableRone.Rows)
									{
									myRONE= new RONE();
									myRONE.LoadFromDataRow(r2);
									
									// The match ignores case. Each RONE whose code matches adds
									// its full amount, so two matching rows add both amounts.
									if(myRONE.CODICE_TXC!=null && myRONE.CODICE_TXC!= "" && myRONE.CODICE_TXC.ToLower()== theGruppoVoceCosto.ToLower())
										{
										//Devo ripartire l'importo già ripartito
										theImporStartUp+= myRONE.IMPORTO_IMP; 
										}
									}
								}
							}
						
						//Creo il'imputazione

						ONIM newONIM = new ONIM();
						newONIM.ID_RGD = null;
						newONIM.IMPORTO_IMP = theImporStartUp;
						newONIM.IDCVOC_UID = myDPVC.IDCVOC_UID;
						newONIM.IDONER_UID = ID_RGD;

						// The ONIC rows below point at newONIM.ID_RGD as read after this Create.
						if (newONIM.Create(mySqlTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success) throw new ErrorMessageException(theErrorMessage);

						foreach (DataRow r2 in theTable3.Rows)
							{
							myDPCO = new DPCO();
							myDPCO.LoadFromDataRow(r2);

							decimal theImporStartUp2 = 0.000000m;

							// A zero percentage still creates an ONIC row, with amount 0. Example:
							// an ONIM of 408 and PERCENT 25 give 102.
							if (myDPCO.PERCENT_ALI != 0)
								{
								theImporStartUp2 = newONIM.IMPORTO_IMP * myDPCO.PERCENT_ALI / 100;
								}

							ONIC newONIC = new ONIC();
							newONIC.ID_RGD = null;
							newONIC.IMPORTO_IMP = theImporStartUp2;
							newONIC.IDCNCO_UID = myDPCO.IDCNCO_UID;
							newONIC.IDONIM_UID= newONIM.ID_RGD;

							if (newONIC.Create(mySqlTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success) throw new ErrorMessageException(theErrorMessage);

							}

						}

					

					//------------------------------------------------------------------------------------------------------------
					// Conclusioni

					if (theSqlTransaction == null) SqlServerDriver.CommitTransaction(mySqlTransaction);
					}

				catch (Exception)
					{
					if (theSqlTransaction == null) SqlServerDriver.RollbackTransaction(mySqlTransaction);

					throw;
					}
				return true;
				}

			catch (Exception theException)
				{
				theErrorMessage = new ErrorMessage(theException);
				return false;
				}
			}

		/// <summary>
		/// Sums the ONIM amounts under this record into theImportoClassificato, and the amounts of
		/// their ONIC children into theImportoDestinato. On failure, both are 0 and the result is
		/// false.
		/// </summary>
		public bool TELNEREX_CalcolaTotaliImputazioni(SqlTransaction theSqlTransaction, out decimal theImportoClassificato, out decimal theImportoDestinato, out ErrorMessage theErrorMessage)
			{
			try
				{
				theErrorMessage = null;
				//Crea o usa la sessione di Lavoro -----------------------------------------------------------------------

				SqlTransaction mySqlTransaction = theSqlTransaction ?? SqlServerDriver.GetTransaction();

				//--------------------------------------------------------------------------------------------------------
				try
					{
					//Lavoro

					ONIM myONIM = new ONIM();
					DataTable theTable = new DataTable();
					// These reads run in the transaction, so they see rows written but not yet
					// committed by the caller's transaction.
					if (!myONIM.Read(new ParentReference(this, "IDONER___UID"), theTable, mySqlTransaction, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

					// The totals start at zero, so a record with no ONIM rows returns 0 and 0 with
					// true.
					theImportoClassificato = 0.000000m;
					theImportoDestinato = 0.000000m;

					foreach (DataRow r in theTable.Rows)
						{
						myONIM = new ONIM();
						myONIM.LoadFromDataRow(r);
						theImportoClassificato += myONIM.IMPORTO_IMP;

						ONIC myONIC = new ONIC();
						DataTable theTable2 = new DataTable();
						// Each ONIM is queried separately for its ONIC rows, so one query runs per
						// ONIM row.
						if (!myONIC.Read(new ParentReference(myONIM, "IDONIM___UID"), theTable2, mySqlTransaction, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);
						foreach (DataRow r2 in theTable2.Rows)
							{
							myONIC = new ONIC();
							myONIC.LoadFromDataRow(r2);

							theImportoDestinato += myONIC.IMPORTO_IMP;

							}
						}

					//------------------------------------------------------------------------------------------------------------
					// Conclusioni

					if (theSqlTransaction == null) SqlServerDriver.CommitTransaction(mySqlTransaction);
					}

				catch (Exception)
					{
					if (theSqlTransaction == null) SqlServerDriver.RollbackTransaction(mySqlTransaction);

					throw;
					}
				return true;
				}

			catch (Exception theException)
				{
				theErrorMessage = new ErrorMessage(theException);
				theImportoClassificato = 0.000000m;
				theImportoDestinato = 0.000000m;
				return false;
				}
			}

		/// <summary>
		/// Sums the RONE amounts under this record, split by DERIVATA_SNG. False rows add to
		/// theImportoRipartito and true rows to theImportoMaggiorato.
		/// </summary>
		public bool TELNEREX_CalcolaTotaliRipartizioni(SqlTransaction theSqlTransaction, out decimal theImportoRipartito, out decimal theImportoMaggiorato, out ErrorMessage theErrorMessage)
			{
			try
				{
				theErrorMessage = null;
				//Crea o usa la sessione di Lavoro -----------------------------------------------------------------------

				SqlTransaction mySqlTransaction = theSqlTransaction ?? SqlServerDriver.GetTransaction();

				//--------------------------------------------------------------------------------------------------------
				try
					{
					//Lavoro

					RONE myRONE = new RONE();
					DataTable theTable = new DataTable();
					// This read is the overload without a transaction argument.
					if (!myRONE.Read(new ParentReference(this, "IDONER___UID"), theTable, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

					theImportoRipartito = 0.000000m;
					theImportoMaggiorato = 0.000000m;

					foreach (DataRow r in theTable.Rows)
						{
						myRONE = new RONE();
						myRONE.LoadFromDataRow(r);
						if(!myRONE.DERIVATA_SNG)
							{
							theImportoRipartito += myRONE.IMPORTO_IMP;
							}
						else
							{
							theImportoMaggiorato  += myRONE.IMPORTO_IMP;
							}
						}

					//------------------------------------------------------------------------------------------------------------
					// Conclusioni

					if (theSqlTransaction == null) SqlServerDriver.CommitTransaction(mySqlTransaction);
					}

				catch (Exception)
					{
					if (theSqlTransaction == null) SqlServerDriver.RollbackTransaction(mySqlTransaction);

					throw;
					}
				return true;
				}

			catch (Exception theException)
				{
				theErrorMessage = new ErrorMessage(theException);
				theImportoRipartito = 0.000000m;
				theImportoMaggiorato = 0.000000m;
				return false;
				}
			}

		/// <summary>
		/// Always opens and owns its transaction. It runs its checks in order and writes SCGI rows
		/// only after every check passes; the first failed check returns false and rolls everything
		/// back.
		/// </summary>
		public bool TELNEREX_Annota(out ErrorMessage theErrorMessage)
			{
			try
				{
				ErrorMessage errorMessage = null;
				SqlTransaction mySqlTransaction = SqlServerDriver.GetTransaction();
				try
					{
					DataTable theTable = null;
					if (!SqlServerDriver.ReadCustomTable(new ONEREANNOTATO() { INPUT_IDONER = { Value = ID_RGD } }, mySqlTransaction, out theTable, out errorMessage)) throw new ErrorMessageException(errorMessage);
					// The first cell of the first row is read as a boolean. True means the record
					// is already annotated, and the run stops.
					if ((bool)theTable.Rows[0][0]) throw new ErrorMessageException(new ErrorMessage("L'onere risulta già annotato", ErrorMessage.ErrorMessageTypes.LogicalViolation));

					decimal theImportoClassificato = 0.000000m;
					decimal theImportoDestinato = 0.000000m;
					// The totals are computed inside this same transaction.
					if (!TELNEREX_CalcolaTotaliImputazioni(mySqlTransaction, out theImportoClassificato, out theImportoDestinato, out errorMessage)) throw new ErrorMessageException(errorMessage);
					// IMPORTO_IMP plus IMPORMAG_IMP must not exceed the classified total. Example:
					// 1000+70 against 1000 leaves 70 > 0 and fails, while a classified total of
					// 1100 passes.
					if (IMPORTO_IMP + IMPORMAG_IMP - theImportoClassificato > 0.000000m) throw new ErrorMessageException(new ErrorMessage("Prima di annotare l'onere imputare l'intero importo sulle voci di costo", ErrorMessage.ErrorMessageTypes.LogicalViolation));

					// The period is required here, although elsewhere it is optional.
					if (IDEPER_UID == null) throw new ErrorMessageException(new ErrorMessage("L'onere non può essere annotato perchè non è indicato il periodo di competenza", ErrorMessage.ErrorMessageTypes.LogicalViolation));
					EPER myEPER = new EPER();
					myEPER.ID_RGD = IDEPER_UID;
					if (!myEPER.Read(mySqlTransaction, out errorMessage)) throw new ErrorMessageException(errorMessage);

					// Each reference date that is present must fall between DATAINIZ_DTC and
					// DATAFINE_DTC, inclusive. Absent dates are not checked.
					if (RIFPERIN_DTC.HasValue && (RIFPERIN_DTC.Value < myEPER.DATAINIZ_DTC || RIFPERIN_DTC.Value > myEPER.DATAFINE_DTC) ||
						RIFPERFI_DTC.HasValue && (RIFPERFI_DTC.Value < myEPER.DATAINIZ_DTC || RIFPERFI_DTC.Value > myEPER.DATAFINE_DTC)
					) throw new ErrorMessageException(new ErrorMessage("Le date di inizio e fine riferimento indicate non sono comprese nel periodo di competenza", ErrorMessage.ErrorMessageTypes.LogicalViolation));

					//Read configurazione
					CFGI myCFGI = new CFGI();
					// The configuration is chosen by the period start date. A null result skips
					// the SCGI writes, but the annotation still commits.
					if (!myCFGI.TELNEREX_GetConfigurazioneAttiva(mySqlTransaction, myEPER.DATAINIZ_DTC, out myCFGI, out errorMessage)) throw new ErrorMessageException(errorMessage);

					if (myCFGI != null)
						{
						theTable = null;
						if (!SqlServerDriver.ReadCustomTable(new GETIMPUTAZONERCONTI() { INPUT_IDONER = { Value = ID_RGD } }, mySqlTransaction, out theTable, out errorMessage)) throw new ErrorMessageException(errorMessage);

						foreach (DataRow theRow in theTable.Rows)
							{
							// Each result row supplies one account code and its amount. A missing
							// or non-decimal IMPORTO throws on the cast.
							String theCONTO = theRow["CONTO"].ToString();
							decimal theIMPORTO = (decimal)theRow["IMPORTO"];

							COGI myCOGI = new COGI();
							if (!myCOGI.TELNEREX_GetContoGestionale(mySqlTransaction, myCFGI, theCONTO, out myCOGI, out errorMessage)) throw new ErrorMessageException(errorMessage);
							// A code with no matching COGI aborts the run, and the error message
							// names the code.
							if (myCOGI == null) throw new ErrorMessageException(new ErrorMessage("Il conto gestionale \"" + theCONTO + "\" non è disponibile", ErrorMessage.ErrorMessageTypes.LogicalViolation));

							SCGI myScrittura = new SCGI();
							// Uses the reference start when it is set, else the period start.
							myScrittura.DATA_DTG = RIFPERIN_DTC.HasValue ? RIFPERIN_DTC.Value : myEPER.DATAINIZ_DTC.Value;
							// Each account row gets its own IMPORTO on the credit side.
							myScrittura.AVERE_IMP = theIMPORTO;
							// A null NOME_TXG throws here and rolls back every SCGI row already
							// created.
							myScrittura.DESCRIZ_TXG = NOME_TXG.ToUpper();
							myScrittura.IDCOGI_UID = myCOGI.ID_RGD;
							myScrittura.IDONER_UID = ID_RGD;
							if (myScrittura.Create(mySqlTransaction, out errorMessage) != BoundEntity.CreateResult.Success) throw new ErrorMessageException(errorMessage);
							}
						}

					// Commits without a condition, because this method opened the transaction
					// itself.
					SqlServerDriver.CommitTransaction(mySqlTransaction);
					}
				catch (Exception ex)
					{
					SqlServerDriver.RollbackTransaction(mySqlTransaction);
					// After the rollback, the exception goes on to the outer catch, which turns it
					// into the returned ErrorMessage.
					throw ex;
					}
				theErrorMessage = null;
				return true;
				}

			catch (Exception theException)
				{
				theErrorMessage = new ErrorMessage(theException);
				return false;
				}
			}


		}
	}
