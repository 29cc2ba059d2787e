/*
 * Models a project task stored in MDL_PSW_TASK and keeps derived values consistent across a tree
 * of tasks linked through IDTASKRF_UID. Creation stamps a number taken from a database query and
 * seeds the real estimate. After create, update and delete, the parent task's real estimate is
 * recomputed from its children, and CalcolaDurataAttuale sums assignment and child durations, then
 * repeats on every ancestor. Status dates are tied to workflow transitions declared on the date
 * fields, and the completed-to-review step requires review text and fills the reviewer name from
 * the active session. Every operation runs inside the caller's SqlTransaction, and failures come
 * back as an ErrorMessage with a false return.
 */
namespace Beltevan.SDK.Core.Modules.PSW.Classes
{
    using System;
    using System.Data.SqlClient;
    using Beltevan.SDK.Core.Modules.SEC.Classes;

    /// <summary>
    /// Derives from BoundEntity and overrides its summary, status and CRUD hooks; each hook reports
    /// failure by returning false with theErrorMessage set, because every exception inside it is
    /// caught and converted.
    /// </summary>
    [Beltevan.SDK.Core.Platform.Data.TableBinding("MDL_PSW_TASK", false, true, false)]
    [Beltevan.SDK.Core.Platform.Data.ModelNumber("MSTMDL-PRJ-ERP-PSW-TASK")]
    public class TASK : Beltevan.SDK.Core.Platform.Data.BoundEntity
    {
        #region PARENT_UID
        
		/// <summary>
        /// Id Tipo di Task
		/// </summary>
		[Beltevan.SDK.Core.Platform.Data.FieldBinding("IDTATP___UID", null, true, true, "Id Tipo di Task")]
		[Beltevan.SDK.Core.Platform.Data.FieldRuleString("UID", true, null)]
		[Beltevan.SDK.Core.Platform.Data.ParentBinding(typeof(Beltevan.SDK.Core.Modules.PSW.Classes.TATP))]
        [Beltevan.SDK.Core.Platform.Data.PartNumber("BN4376DD")]
		public string IDTATP_UID;

        /// <summary>
        /// Id Progetto
		/// </summary>
		[Beltevan.SDK.Core.Platform.Data.FieldBinding("IDPROGET_UID", null, false, true, "Id Progetto")]
		[Beltevan.SDK.Core.Platform.Data.FieldRuleString("UID", true, null)]
		[Beltevan.SDK.Core.Platform.Data.ParentBinding(typeof(Beltevan.SDK.Core.Modules.PSW.Classes.PROJ))]
        [Beltevan.SDK.Core.Platform.Data.PartNumber("ZN8376CD")]
		public string IDPROGET_UID;

        /// <summary>
        /// Id Incidente/Evento
		/// </summary>
		[Beltevan.SDK.Core.Platform.Data.FieldBinding("IDINCI___UID", null, true, true, "Id Incidente/Evento")]
		[Beltevan.SDK.Core.Platform.Data.FieldRuleString("UID", false, null)]
		[Beltevan.SDK.Core.Platform.Data.ParentBinding(typeof(Beltevan.SDK.Core.Modules.PSW.Classes.INCI))]
        [Beltevan.SDK.Core.Platform.Data.PartNumber("VN0376DD")]
		public string IDINCI_UID;

        /// <summary>
        /// Id User Ultimo Incaricato
		/// </summary>
		[Beltevan.SDK.Core.Platform.Data.FieldBinding("IDULTINC_UID", null, true, false, "Id User Ultimo Incaricato")]
		[Beltevan.SDK.Core.Platform.Data.FieldRuleString("UID", false, null)]
		[Beltevan.SDK.Core.Platform.Data.ParentBinding(typeof(Beltevan.SDK.Core.Modules.SEC.Classes.USER))]
        [Beltevan.SDK.Core.Platform.Data.PartNumber("DN5376DD")]
		public string IDULTINC_UID;

        /// <summary>
        /// Id Task padre di riferimento
		/// </summary>
		[Beltevan.SDK.Core.Platform.Data.FieldBinding("IDTASKRF_UID", null, false, true, "Id Task padre di riferimento")]
		[Beltevan.SDK.Core.Platform.Data.FieldRuleString("UID", false, null)]
		[Beltevan.SDK.Core.Platform.Data.ParentBinding(typeof(Beltevan.SDK.Core.Modules.PSW.Classes.TASK))]
        [Beltevan.SDK.Core.Platform.Data.PartNumber("ZN9376CD")]
		public string IDTASKRF_UID;

        /// <summary>
        /// Id Fase Ordine
		/// </summary>
		[Beltevan.SDK.Core.Platform.Data.FieldBinding("IDOFAS___UID", null, true, true, "Id Fase Ordine")]
		[Beltevan.SDK.Core.Platform.Data.FieldRuleString("UID", false, null)]
		[Beltevan.SDK.Core.Platform.Data.ParentBinding(typeof(Beltevan.SDK.Core.Modules.COM.Classes.OFAS))]
        [Beltevan.SDK.Core.Platform.Data.PartNumber("NN5396HD")]
        public string IDOFAS_UID;

        #endregion

        #region FIELDS
        
		/// <summary>
        /// Testo
		/// </summary>
		[Beltevan.SDK.Core.Platform.Data.FieldBinding("TESTO____TXX", null, true, true, "Testo")]
		[Beltevan.SDK.Core.Platform.Data.FieldRuleString("TXX", false, null)]
        [Beltevan.SDK.Core.Platform.Data.PartNumber("AN3376DD")]
		public string TESTO_TXX;

        /// <summary>
        /// Stima quantificata in minuti
		/// </summary>
		[Beltevan.SDK.Core.Platform.Data.FieldBinding("STIMAMIN_ING", null, true, true, "Stima quantificata in minuti")]
		[Beltevan.SDK.Core.Platform.Data.FieldRuleNumeric("ING", 0)]
        [Beltevan.SDK.Core.Platform.Data.PartNumber("AN0376DD")]
		public long STIMAMIN_ING;

        /// <summary>
        /// Nome
		/// </summary>
		[Beltevan.SDK.Core.Platform.Data.FieldBinding("NOME_____TXG", null, true, true, "Nome")]
		[Beltevan.SDK.Core.Platform.Data.FieldRuleString("TXG", true, null)]
        [Beltevan.SDK.Core.Platform.Data.PartNumber("AN1376DD")]
		public string NOME_TXG;

        /// <summary>
        /// Stima Reale
		/// </summary>
		[Beltevan.SDK.Core.Platform.Data.FieldBinding("STIMAREA_ING", null, true, false, "Stima Reale")]
		[Beltevan.SDK.Core.Platform.Data.FieldRuleNumeric("ING", 0)]
        [Beltevan.SDK.Core.Platform.Data.PartNumber("DN3376DD")]
		public long STIMAREA_ING;

        /// <summary>
        /// Numero
		/// </summary>
		[Beltevan.SDK.Core.Platform.Data.FieldBinding("NUMERO___ING", null, false, false, "Numero")]
		[Beltevan.SDK.Core.Platform.Data.FieldRuleNumeric("ING", 0)]
        [Beltevan.SDK.Core.Platform.Data.PartNumber("AN2376DD")]
		public long NUMERO_ING;

        /// <summary>
        /// Durata Attuale
		/// </summary>
		[Beltevan.SDK.Core.Platform.Data.FieldBinding("DURATAAT_ING", null, true, false, "Durata Attuale")]
		[Beltevan.SDK.Core.Platform.Data.FieldRuleNumeric("ING", 0)]
        [Beltevan.SDK.Core.Platform.Data.PartNumber("DN6376DD")]
		public long DURATAAT_ING;

        /// <summary>
        /// Percentuale di Completamento
		/// </summary>
		[Beltevan.SDK.Core.Platform.Data.FieldBinding("COMPLET__NMC", null, true, false, "Completamento")]
		[Beltevan.SDK.Core.Platform.Data.FieldRuleNumeric(-999999999999, 999999999999, 3, 0)]
        [Beltevan.SDK.Core.Platform.Data.PartNumber("DN2376DD")]
		public decimal COMPLET_NMC = 0.000000m;

        /// <summary>
        /// Data di creazione in bozza
		/// </summary>
		[Beltevan.SDK.Core.Platform.Data.FieldBinding("DTBOZZA__DTR", "GETDATE()", false, false, "Data di creazione in bozza")]
		[Beltevan.SDK.Core.Platform.Data.FieldRuleDate("DTR", true, 0)]
		[Beltevan.SDK.Core.Platform.Data.FieldStatusBinding("Bozza", "BOZZA")]
		[Beltevan.SDK.Core.Platform.Data.FieldStatusTransition(null, 10, "Creato in bozza")]
        [Beltevan.SDK.Core.Platform.Data.PartNumber("FN3396HD")]
		public Nullable<DateTime> DTBOZZA_DTR;

        /// <summary>
        /// Data di messa in attesa
		/// </summary>
		[Beltevan.SDK.Core.Platform.Data.FieldBinding("DTATTESA_DTC", null, true, true, "Data di messa in attesa")]
		[Beltevan.SDK.Core.Platform.Data.FieldRuleDate(0L, 3155378112000000000L, true, false, 0L)]
		[Beltevan.SDK.Core.Platform.Data.FieldStatusBinding("In attesa", "ATTES")]
		[Beltevan.SDK.Core.Platform.Data.FieldStatusTransition("BOZZA", 10, "Invia")]
        [Beltevan.SDK.Core.Platform.Data.PartNumber("FN4396HD")]
		public Nullable<DateTime> DTATTESA_DTC;

        /// <summary>
        /// Data di messa in lavorazione
		/// </summary>
		[Beltevan.SDK.Core.Platform.Data.FieldBinding("DTINLAV__DTC", null, true, true, "Data di messa in lavorazione")]
		[Beltevan.SDK.Core.Platform.Data.FieldRuleDate(0L, 3155378112000000000L, true, false, 0L)]
		[Beltevan.SDK.Core.Platform.Data.FieldStatusBinding("In lavorazione", "INLAV")]
		[Beltevan.SDK.Core.Platform.Data.FieldStatusTransition("ATTES", 10, "Metti in lavorazione")]
		[Beltevan.SDK.Core.Platform.Data.FieldStatusTransition("SOSPE", 20, "Metti in lavorazione")]
        [Beltevan.SDK.Core.Platform.Data.PartNumber("FN5396HD")]
		public Nullable<DateTime> DTINLAV_DTC;

        /// <summary>
        /// Data di sospensione
		/// </summary>
		[Beltevan.SDK.Core.Platform.Data.FieldBinding("DTSOSPES_DTC", null, true, true, "Data di sospensione")]
		[Beltevan.SDK.Core.Platform.Data.FieldRuleDate(0L, 3155378112000000000L, true, false, 0L)]
		[Beltevan.SDK.Core.Platform.Data.FieldStatusBinding("Sospeso", "SOSPE")]
		[Beltevan.SDK.Core.Platform.Data.FieldStatusTransition("ATTES", 10, "Sospendi")]
		[Beltevan.SDK.Core.Platform.Data.FieldStatusTransition("INLAV", 20, "Sospendi")]
        [Beltevan.SDK.Core.Platform.Data.PartNumber("FN6396HD")]
		public Nullable<DateTime> DTSOSPES_DTC;

        /// <summary>
        /// Data di Completamento
		/// </summary>
		[Beltevan.SDK.Core.Platform.Data.FieldBinding("DTCOMPL__DTC", null, true, true, "Data di Completamento")]
		[Beltevan.SDK.Core.Platform.Data.FieldRuleDate(0L, 3155378112000000000L, true, false, 0L)]
		[Beltevan.SDK.Core.Platform.Data.FieldStatusBinding("Completato", "COMPL")]
		[Beltevan.SDK.Core.Platform.Data.FieldStatusTransition("INLAV", 10, "Completa")]
        [Beltevan.SDK.Core.Platform.Data.PartNumber("FN7396HD")]
		public Nullable<DateTime> DTCOMPL_DTC;

        /// <summary>
        /// Data di annullamento
		/// </summary>
		[Beltevan.SDK.Core.Platform.Data.FieldBinding("DTANNULL_DTC", null, true, true, "Data di annullamento")]
		[Beltevan.SDK.Core.Platform.Data.FieldRuleDate(0L, 3155378112000000000L, true, false, 0L)]
		[Beltevan.SDK.Core.Platform.Data.FieldStatusBinding("Annullato", "ANNUL")]
		[Beltevan.SDK.Core.Platform.Data.FieldStatusTransition("ATTES", 10, "Annulla")]
		[Beltevan.SDK.Core.Platform.Data.FieldStatusTransition("INLAV", 20, "Annulla")]
		[Beltevan.SDK.Core.Platform.Data.FieldStatusTransition("SOSPE", 30, "Annulla")]
        [Beltevan.SDK.Core.Platform.Data.PartNumber("FN8396HD")]
		public Nullable<DateTime> DTANNULL_DTC;

        /// <summary>
        /// Responsabile del Riesame
		/// </summary>
		[Beltevan.SDK.Core.Platform.Data.FieldBinding("RIESRESP_TXG", null, true, true, "Responsabile del Riesame")]
		[Beltevan.SDK.Core.Platform.Data.FieldRuleString("TXG", false, null)]
        [Beltevan.SDK.Core.Platform.Data.PartNumber("KN9396HD")]
		public string RIESRESP_TXG;

        /// <summary>
        /// Testo del Riesame
		/// </summary>
		[Beltevan.SDK.Core.Platform.Data.FieldBinding("RIESTEST_TXX", null, true, true, "Testo del Riesame")]
		[Beltevan.SDK.Core.Platform.Data.FieldRuleString("TXX", false, null)]
        [Beltevan.SDK.Core.Platform.Data.PartNumber("LN0396HD")]
		public string RIESTEST_TXX;

        /// <summary>
        /// Data di riesame
		/// </summary>
		[Beltevan.SDK.Core.Platform.Data.FieldBinding("DTRIESAM_DTC", null, true, true, "Data di riesame")]
		[Beltevan.SDK.Core.Platform.Data.FieldRuleDate(0L, 3155378112000000000L, true, false, 0L)]
		[Beltevan.SDK.Core.Platform.Data.FieldStatusBinding("Riesaminato", "RIESA")]
		[Beltevan.SDK.Core.Platform.Data.FieldStatusTransition("COMPL", 10, "Riesamina")]
        [Beltevan.SDK.Core.Platform.Data.PartNumber("LN1396HD")]
		public Nullable<DateTime> DTRIESAM_DTC;

        #endregion

        #region SUMMARY
        /// <summary>
        /// Joins name and number, e.g. NOME_TXG "Setup" with NUMERO_ING 42 gives "Setup (Numero:
        /// 42)"; a null name concatenates as empty, leaving " (Numero: 42)". The transaction is not
        /// used.
        /// </summary>
        public override bool GetSummary(System.Data.SqlClient.SqlTransaction theSqlTransaction, out string theSummaryText, out Platform.ErrorMessage theErrorMessage)
        {
            try
            {
                theSummaryText = this.NOME_TXG + " (Numero: " + this.NUMERO_ING +")";

                theErrorMessage = null;
                return true;
            }
            catch (Exception e)
            {
                // On an exception the summary is null and the error carries the exception.
                theErrorMessage = new Platform.ErrorMessage(e);
                theSummaryText = null;
                return false;
            }
        }
        #endregion

        #region OnBeforeSetNativeStatus

        /// <summary>
        /// Runs before a status change and can veto it by returning false; only the COMPL to RIESA
        /// transition is checked, and any other pair passes with a null error.
        /// </summary>
        protected override bool OnBeforeSetNativeStatus(System.Data.SqlClient.SqlTransaction theSqlTransaction, string theCurrentNativeStatusCode, string theTargetNativeStatusCode, string theWorkflowTransitionNote, object theCustomData, out Platform.ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                // Both codes are upper-cased before joining, so "compl" to "riesa" also matches; a
                // null status code throws here and ends as a false return through the catch.
                if (theCurrentNativeStatusCode.ToUpper()+"-"+theTargetNativeStatusCode.ToUpper() =="COMPL-RIESA")
				{
					// Only a null text is rejected, and the rejection is returned as a
					// LogicalViolation error rather than thrown.
					if (this.RIESTEST_TXX == null)
					{
						theErrorMessage = new Platform.ErrorMessage("Non è possibile registrare il riesame senza compilare il relativo campo di testo", Platform.ErrorMessage.ErrorMessageTypes.LogicalViolation);
						return false;
					}
					// The reviewer name is filled only when it is blank, so a name already entered
					// is kept.
					if (this.RIESRESP_TXG == null || this.RIESRESP_TXG == "")
					{
						Modules.SEC.Classes.USER theUser = new Modules.SEC.Classes.USER();
						// The user is identified by the active session's IDUSER_UID, so the
						// recorded name is that of the session user.
						theUser.ID_RGD = Modules.SEC.Classes.SESS.ActiveSession.IDUSER_UID;
						if (!theUser.Read(theSqlTransaction, out theErrorMessage))
						{
							// A failed user read is thrown, then rewrapped in the catch, which
							// blocks the transition.
							throw new Platform.ErrorMessageException(theErrorMessage);
						}
						// The name is set on this instance before the status change goes on; no
						// Update is issued here.
						this.RIESRESP_TXG = theUser.FULLNAME_TXG;
					}
				}
                return true;
            }
            catch (Exception e)
            {
                theErrorMessage = new Platform.ErrorMessage(e);
                return false;
            }
        }

        #endregion

        #region OnAfter/Before CRUD

        /// <summary>
        /// Fills the derived fields before the row is inserted, then returns the base hook's
        /// result.
        /// </summary>
        protected override bool OnBeforeCreate(System.Data.SqlClient.SqlTransaction theSqlTransaction, out Platform.ErrorMessage theErrorMessage)
        {
            try
            {
                long theLastTaskNumber;
                
                if (!GetLastTaskNumber(theSqlTransaction, out theLastTaskNumber, out theErrorMessage))
                {
                    throw new Platform.ErrorMessageException(theErrorMessage);
                }
                // The query result is stored as it is, with no increment applied in this method.
                this.NUMERO_ING = theLastTaskNumber;
                // A new task has no children yet, so its real estimate starts equal to its own
                // estimate.
                this.STIMAREA_ING = this.STIMAMIN_ING;
                return base.OnBeforeCreate(theSqlTransaction, out theErrorMessage);
            }
            catch (Exception e)
            {
                theErrorMessage = new Platform.ErrorMessage(e);
                return false;
            }
        }

        /// <summary>
        /// After insert, refreshes the parent task's real estimate and creates a TAIN row for one
        /// user: the parent task's IDULTINC_UID user for a child task, or the project's
        /// IDULTRES_UID user for a top-level task.
        /// </summary>
        protected override bool OnAfterCreate(SqlTransaction theSqlTransaction, ref bool theNeedReload, out Platform.ErrorMessage theErrorMessage)
        {
            try
            {
                if(this.IDTASKRF_UID != null)
                {
                    TASK theFatherTask = new TASK();
                    theFatherTask.ID_RGD = this.IDTASKRF_UID;
                    if (!theFatherTask.Read(theSqlTransaction, out theErrorMessage))
                    {
                        throw new Platform.ErrorMessageException(theErrorMessage);
                    }
                    // Recomputes and saves the parent's STIMAREA_ING now that this task is among
                    // its children.
                    if (!theFatherTask.CalcolaStimaRealePadre(theSqlTransaction, out theErrorMessage))
                    {
                        throw new Platform.ErrorMessageException(theErrorMessage);
                    }
                    if (theFatherTask.IDULTINC_UID != null)
                    {
                        USER theFatherUser = new USER();
                        theFatherUser.ID_RGD = theFatherTask.IDULTINC_UID;
                        // The user is read first, so a missing user fails the create before the
                        // TAIN row is written.
                        if (!theFatherUser.Read(theSqlTransaction, out theErrorMessage))
                        {
                            throw new Platform.ErrorMessageException(theErrorMessage);
                        }
                        TAIN theNotification = new TAIN();
                        theNotification.IDTASK_UID = this.ID_RGD;
                        theNotification.IDUSER_UID = theFatherUser.ID_RGD;
                        // Any result other than Success is treated as failure, and the create is
                        // rolled back through the error path.
                        if (theNotification.Create(theSqlTransaction, out theErrorMessage) != CreateResult.Success)
                        {
                            throw new Platform.ErrorMessageException(theErrorMessage);
                        }
                    }
                }
                else
                {
                    // A top-level task takes its notification recipient from the project instead
                    // of from a parent task.
                    PROJ theFatherProj = new PROJ();
                    theFatherProj.ID_RGD = this.IDPROGET_UID;
                    if (!theFatherProj.Read(theSqlTransaction, out theErrorMessage))
                    {
                        throw new Platform.ErrorMessageException(theErrorMessage);
                    }
                    if (theFatherProj.IDULTRES_UID != null)
                    {
                        USER theFatherUser = new USER();
                        theFatherUser.ID_RGD = theFatherProj.IDULTRES_UID;
                        if (!theFatherUser.Read(theSqlTransaction, out theErrorMessage))
                        {
                            throw new Platform.ErrorMessageException(theErrorMessage);
                        }
                        TAIN theNotification = new TAIN();
                        theNotification.IDTASK_UID = this.ID_RGD;
                        theNotification.IDUSER_UID = theFatherUser.ID_RGD;
                        if (theNotification.Create(theSqlTransaction, out theErrorMessage) != CreateResult.Success)
                        {
                            throw new Platform.ErrorMessageException(theErrorMessage);
                        }
                    }
                }
                // Asks the caller to reload this entity after the hook.
                theNeedReload = true;
                return true;
            }
            catch (Exception e)
            {
                theErrorMessage = new Platform.ErrorMessage(e);
                return false;
            }
        }

        /// <summary>
        /// Keeps a leaf task's real estimate in step with its own estimate before saving; a task
        /// with children keeps the STIMAREA_ING it already holds.
        /// </summary>
        protected override bool OnBeforeUpdate(System.Data.SqlClient.SqlTransaction theSqlTransaction, out Platform.ErrorMessage theErrorMessage)
        {
            try
            {
                TASK theFatherTask = new TASK();
                System.Data.DataTable theFigliTable = new System.Data.DataTable();
                // Reads the tasks whose IDTASKRF_UID points at this one, its children, into
                // theFigliTable; only the row count is used.
                if (!theFatherTask.Read(new Platform.Data.BoundEntity.ParentReference(this, "IDTASKRF_UID"), theFigliTable, theSqlTransaction, out theErrorMessage))
                {
                    throw new Platform.ErrorMessageException(theErrorMessage);
                }                
                if(theFigliTable.Rows.Count == 0)
                {
                    this.STIMAREA_ING = this.STIMAMIN_ING;
                    
                }
                return base.OnBeforeUpdate(theSqlTransaction, out theErrorMessage);
            }
            catch (Exception e)
            {
                theErrorMessage = new Platform.ErrorMessage(e);
                return false;
            }
        }

        /// <summary>
        /// After a save, recomputes the parent's real estimate so a changed STIMAREA_ING reaches
        /// the level above; a top-level task does nothing here.
        /// </summary>
        protected override bool OnAfterUpdate(System.Data.SqlClient.SqlTransaction theSqlTransaction, ref bool theNeedReload, out Platform.ErrorMessage theErrorMessage)
        {
            try
            {
                if (this.IDTASKRF_UID != null)
                {
                    TASK theFatherTask = new TASK();
                    theFatherTask.ID_RGD = this.IDTASKRF_UID;
                    if (!theFatherTask.Read(theSqlTransaction, out theErrorMessage))
                    {
                        throw new Platform.ErrorMessageException(theErrorMessage);
                    }
                    if (!theFatherTask.CalcolaStimaRealePadre(theSqlTransaction, out theErrorMessage))
                    {
                        throw new Platform.ErrorMessageException(theErrorMessage);
                    }
                }
                theErrorMessage = null;
                return true;
            }
            catch (Exception e)
            {
                theErrorMessage = new Platform.ErrorMessage(e);
                return false;
            }
        }

        /// <summary>
        /// Removes or detaches everything that references this task before the base delete runs,
        /// all in the caller's transaction, so the first failing step returns false and undoing the
        /// earlier steps is left to that transaction's owner.
        /// </summary>
        protected override bool OnBeforeDelete(System.Data.SqlClient.SqlTransaction theSqlTransaction, string theCausal, out Platform.ErrorMessage theErrorMessage)
        {
            try
            {
                TASK theFigliTask = new TASK();
                // Deletes the direct child tasks through their IDTASKRF_UID reference.
                if (!theFigliTask.Delete(theSqlTransaction,new Platform.Data.BoundEntity.ParentReference(this, "IDTASKRF_UID"), out theErrorMessage))
                {
                    throw new Platform.ErrorMessageException(theErrorMessage);
                }
                // TAAG, TAIN and NRTA rows linked through IDTASK___UID are deleted outright,
                // unlike the CRM events handled below.
                TAAG theDeleteTAAG = new TAAG();
                if (!theDeleteTAAG.Delete(theSqlTransaction, new Platform.Data.BoundEntity.ParentReference(this, "IDTASK___UID"), out theErrorMessage))
                {
                    throw new Platform.ErrorMessageException(theErrorMessage);
                }
                TAIN theDeleteTAIN = new TAIN();
                if (!theDeleteTAIN.Delete(theSqlTransaction, new Platform.Data.BoundEntity.ParentReference(this, "IDTASK___UID"), out theErrorMessage))
                {
                    throw new Platform.ErrorMessageException(theErrorMessage);
                }
                NRTA theDeleteNRTA = new NRTA();
                if (!theDeleteNRTA.Delete(theSqlTransaction, new Platform.Data.BoundEntity.ParentReference(this, "IDTASK___UID"), out theErrorMessage))
                {
                    throw new Platform.ErrorMessageException(theErrorMessage);
                }
                // CRM events are kept and only detached: each event linked to this task has its
                // IDTASK_UID cleared.
                CRM.Classes.EVEN theEvento = new Modules.CRM.Classes.EVEN();
                System.Data.DataTable theEventi = new System.Data.DataTable();
                if (!theEvento.Read(new Platform.Data.BoundEntity.ParentReference(this, "IDTASK___UID"),theEventi, theSqlTransaction, out theErrorMessage))
                {
                    throw new Platform.ErrorMessageException(theErrorMessage);
                }
                foreach(System.Data.DataRow theDR in theEventi.Rows)
                {
                    Modules.CRM.Classes.EVEN theEventoToUpdate = new Modules.CRM.Classes.EVEN();
                    // The row seeds the entity, then Read reloads it from the database, so the
                    // update starts from the stored record.
                    theEventoToUpdate.LoadFromDataRow(theDR);
                    if(!theEventoToUpdate.Read(theSqlTransaction, out theErrorMessage))
                    {
                        throw new Platform.ErrorMessageException(theErrorMessage);
                    }
                    theEventoToUpdate.IDTASK_UID = null;
                    // Any result other than Success aborts the delete.
                    if(theEventoToUpdate.Update(theSqlTransaction, out theErrorMessage) != UpdateResult.Success)
                    {
                        throw new Platform.ErrorMessageException(theErrorMessage);
                    }
                }
                // The base delete runs only after every dependent step has succeeded.
                return base.OnBeforeDelete(theSqlTransaction, theCausal, out theErrorMessage);
            }
            catch (Exception e)
            {
                theErrorMessage = new Platform.ErrorMessage(e);
                return false;
            }
        }

        /// <summary>
        /// Recomputes the former parent's real estimate without this task: with children at 30 and
        /// 45, deleting the 45 leaves the parent at 30, and deleting both returns it to its own
        /// STIMAMIN_ING.
        /// </summary>
        protected override bool OnAfterDelete(System.Data.SqlClient.SqlTransaction theSqlTransaction,out Platform.ErrorMessage theErrorMessage)
        {
            try
            {
                if (this.IDTASKRF_UID != null)
                {
                    TASK theFatherTask = new TASK();
                    theFatherTask.ID_RGD = this.IDTASKRF_UID;
                    if (!theFatherTask.Read(theSqlTransaction, out theErrorMessage))
                    {
                        throw new Platform.ErrorMessageException(theErrorMessage);
                    }
                    if (!theFatherTask.CalcolaStimaRealePadre(theSqlTransaction, out theErrorMessage))
                    {
                        throw new Platform.ErrorMessageException(theErrorMessage);
                    }
                }
                return base.OnAfterDelete(theSqlTransaction, out theErrorMessage);
            }
            catch ( Exception e)
            {
                theErrorMessage = new Platform.ErrorMessage(e);
                return false;
            }
            
        }

        #endregion

        #region PRIVATE

        /// <summary>
        /// Runs the GETLASTTASKNUMBER custom query and returns the first column of its first row.
        /// </summary>
        private bool GetLastTaskNumber(System.Data.SqlClient.SqlTransaction theSqlTransaction, out long theLastTaskNumber, out Platform.ErrorMessage theErrorMessage)
        {
            try
            {
                System.Data.DataTable theResultTable = null;
                
                if (!Platform.Data.SqlServerDriver.ReadCustomTable(new Modules.CRM.Queries.GETLASTTASKNUMBER(), theSqlTransaction, out theResultTable, out theErrorMessage))
                {
                    throw new Platform.ErrorMessageException(theErrorMessage);
                }
                // The cast unboxes, so it succeeds only for a boxed long; a DBNull, another
                // numeric type or an empty result throws and becomes a false return with
                // theLastTaskNumber set to 0.
                theLastTaskNumber = (long)theResultTable.Rows[0][0];

                return true;

            }
            catch (Exception e)
            {
                theErrorMessage = new Platform.ErrorMessage(e);
                theLastTaskNumber = 0;
                return false;
            }
        }

        /// <summary>
        /// Called on a freshly read parent: sets its STIMAREA_ING to the sum of its direct
        /// children's STIMAREA_ING, or to its own STIMAMIN_ING when it has none, then saves it.
        /// </summary>
        private bool CalcolaStimaRealePadre(System.Data.SqlClient.SqlTransaction theSqlTransaction, out Platform.ErrorMessage theErrorMessage)
        {
            try
            {
                TASK theTask = new TASK();
                System.Data.DataTable theTaskTable = new System.Data.DataTable();

                if (!theTask.Read(new Platform.Data.BoundEntity.ParentReference(this, "IDTASKRF_UID"), theTaskTable, theSqlTransaction, out theErrorMessage))
                {
                    throw new Platform.ErrorMessageException(theErrorMessage);
                }
                if (theTaskTable.Rows.Count > 0)
                {
                    // Reset before summing so the old total does not carry over; the parent's own
                    // estimate is not part of the sum, e.g. STIMAMIN_ING 60 with children at 30
                    // and 45 gives 75.
                    this.STIMAREA_ING = 0;
                    foreach (System.Data.DataRow theDR in theTaskTable.Rows)
                    {
                        theTask = new TASK();
                        // Values come from the stored child rows, so a child's unsaved changes are
                        // not counted.
                        theTask.LoadFromDataRow(theDR);
                        this.STIMAREA_ING = this.STIMAREA_ING + theTask.STIMAREA_ING;
                    }
                }
                else //se non ci sono task inferiori la stima reale rimane la stima fatta nel FATHER
                {
                    this.STIMAREA_ING = this.STIMAMIN_ING;
                }
                // Saves the parent in the same transaction; a result other than Success fails the
                // calling hook.
                if (this.Update(theSqlTransaction,out theErrorMessage) != UpdateResult.Success)
                {
                    throw new Platform.ErrorMessageException(theErrorMessage);
                }

                return true;
            }
            catch (Exception e)
            {
                theErrorMessage = new Platform.ErrorMessage(e);
                return false;
            }
        }

        /// <summary>
        /// Recomputes actual duration from this task's assignments and its children's stored
        /// totals, saves it, then repeats on each ancestor up to the top-level task.
        /// </summary>
        public bool CalcolaDurataAttuale(System.Data.SqlClient.SqlTransaction theSqlTransaction, out Platform.ErrorMessage theErrorMessage)
        {
            try
            {
                TAAG theAssegnazione = new TAAG();
                System.Data.DataTable theAssegnazioni = new System.Data.DataTable();
                if (!theAssegnazione.Read(new Platform.Data.BoundEntity.ParentReference(this, "IDTASK___UID"),theAssegnazioni, theSqlTransaction, out theErrorMessage))
                {
                    throw new Platform.ErrorMessageException(theErrorMessage);
                }
                // Reset, then each TAAG row's DURATA_ING is added, e.g. assignments of 20 and 40
                // give 60.
                this.DURATAAT_ING = 0;
                foreach (System.Data.DataRow theDR in theAssegnazioni.Rows)
                {
                    theAssegnazione = new TAAG();
                    theAssegnazione.LoadFromDataRow(theDR);
                    this.DURATAAT_ING = this.DURATAAT_ING + theAssegnazione.DURATA_ING;
                }
                TASK theFigli = new TASK();
                System.Data.DataTable theFigliTable = new System.Data.DataTable();
                if (!theFigli.Read(new Platform.Data.BoundEntity.ParentReference(this, "IDTASKRF_UID"), theFigliTable, theSqlTransaction, out theErrorMessage))
                {
                    throw new Platform.ErrorMessageException(theErrorMessage);
                }
                // Children add their stored DURATAAT_ING without being recomputed, so with
                // children at 15 and 0 the example total becomes 75.
                foreach (System.Data.DataRow theDR in theFigliTable.Rows)
                {
                    theFigli = new TASK();
                    theFigli.LoadFromDataRow(theDR);
                    this.DURATAAT_ING = this.DURATAAT_ING + theFigli.DURATAAT_ING;
                }
                // Saved before moving up, so the parent's recalculation reads this task's new
                // total from the database.
                if (this.Update(theSqlTransaction, out theErrorMessage) != UpdateResult.Success)
                {
                    throw new Platform.ErrorMessageException(theErrorMessage);
                }
                if(this.IDTASKRF_UID != null)
                {
                    TASK theFatherTask = new TASK();
                    theFatherTask.ID_RGD = this.IDTASKRF_UID;
                    if (!theFatherTask.Read(theSqlTransaction, out theErrorMessage))
                    {
                        throw new Platform.ErrorMessageException(theErrorMessage);
                    }
                    // Recursive call on the re-read parent; the chain ends at the first task whose
                    // IDTASKRF_UID is null.
                    if (!theFatherTask.CalcolaDurataAttuale(theSqlTransaction, out theErrorMessage))
                    {
                        throw new Platform.ErrorMessageException(theErrorMessage);
                    }
                }
                return true;
            }
            catch (Exception e)
            {
                theErrorMessage = new Platform.ErrorMessage(e);
                return false;
            }
        }
        

        #endregion
    }
}
