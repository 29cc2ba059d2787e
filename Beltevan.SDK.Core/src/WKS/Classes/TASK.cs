/*
 * Stores a work task in table ERP_WKS_TASK through binding attributes and moves it through a
 * status workflow in which each status code (BOZZA, ATTES, ASSEG, INLAV, COMPL, ANNUL) is tied to
 * a date field. The create hook numbers the task, fills in the requester, checks that the
 * requester belongs to the chosen team and gives urgent tasks a deadline. The status hooks require
 * a note before ANNUL, cancel the latest ASGN record when the task goes back to ATTES, and write
 * NOTI rows that GetUserNotificationInfo and PerformNotificationReaction later turn into messages
 * and actions. Most data comes from named queries run through SqlServerDriver.ReadCustomTable,
 * usually inside the caller's transaction. Every method catches exceptions and reports failure as
 * a false result plus an ErrorMessage instead of throwing.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections.Generic;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Modules.SEC.Classes;
using Beltevan.SDK.Core.Modules.SEG.Classes;
using Beltevan.SDK.Core.Modules.SMT.Classes;
using Beltevan.SDK.Core.Modules.DMS.Classes;
using System.Text.RegularExpressions;
using Beltevan.SDK.Core.Modules.APP.Classes;
using static Beltevan.SDK.Core.Modules.APP.Classes.NOTI;

namespace Beltevan.SDK.Core.Modules.WKS.Classes
{
    [TableBinding("ERP_WKS_TASK")]
    [ModelNumber("TELNEREX-PRJ-ERP-WKS-TASK")]
    public class TASK : BoundEntity, TELNEREX_INotificationManager
    {
        /// <summary>
        /// Requester of the task. OnBeforeCreate fills it from the active session when it is null,
        /// and then rejects the task unless a TECL row of the team carries the same user id,
        /// compared without regard to case.
        /// </summary>
        [FieldBinding("IDUSER___UID", null, false, true, "Id User")]
        [FieldRuleString("UID", true)]
        [ParentBinding(typeof(USER))]
        [PartNumber("HN8396CD")]
        public string IDUSER_UID;

        /// <summary>
        /// Team that owns the task. Validate pairs it with the requester through
        /// WKS_GETCLIENTETEAMBYUSER, and the same id drives the coordinator notifications, the
        /// automatic assignment query and UIGetListaTeam.
        /// </summary>
        [FieldBinding("IDTEAM___UID", null, false, true, "Id Team")]
        [FieldRuleString("UID", true)]
        [ParentBinding(typeof(TEAM))]
        [PartNumber("HN9396CD")]
        public string IDTEAM_UID;

        /// <summary>
        /// Optional link to a MESE record. It is read only by TELNEREX_VerificaAggiornamentoTesto,
        /// which does nothing when the link is null.
        /// </summary>
        [FieldBinding("IDMESE___UID", null, true, false, "Id Messaggio in Entrata")]
        [FieldRuleString("UID", false)]
        [ParentBinding(typeof(MESE))]
        [PartNumber("YN1396CD")]
        public string IDMESE_UID;

        /// <summary>
        /// Subject text. It is the start of the GetSummary text and the second half of every
        /// notification subject.
        /// </summary>
        [FieldBinding("OGGETTO__TXG", null, true, true, "Oggetto")]
        [FieldRuleString("TXG", true)]
        [PartNumber("IN0396CD")]
        public string OGGETTO_TXG;

        /// <summary>
        /// Body text. TELNEREX_VerificaAggiornamentoTesto compares it with the linked message, and
        /// the MANUAL-ASSIGN notification shows it with 500 passed as the length limit.
        /// </summary>
        [FieldBinding("TESTO____TXX", null, true, true, "Testo")]
        [FieldRuleString("TXX", true)]
        [PartNumber("IN1396CD")]
        public string TESTO_TXX;

        /// <summary>
        /// When true at creation and no deadline is set, OnBeforeCreate sets DTSCADEN_DTC to the
        /// database server time plus 60 minutes. It also raises both notification types to the High
        /// level.
        /// </summary>
        [FieldBinding("URGENTE__SNG", null, true, true, "Urgente")]
        [FieldRuleBoolean("SNG", false)]
        [PartNumber("IN2396CD")]
        public bool URGENTE_SNG;

        /// <summary>
        /// Set only by OnBeforeCreate, which copies the value returned by the WKS_GETLASTTASKNUMBER
        /// query unchanged. Any increment is left to that query.
        /// </summary>
        [FieldBinding("NUMERO___ING", null, false, false, "Numero")]
        [FieldRuleNumeric("ING", 0)]
        [PartNumber("IN3396CD")]
        public long NUMERO_ING;

        /// <summary>
        /// Cancellation note. OnBeforeSetNativeStatus requires it to be non-blank before the task
        /// can enter ANNUL, and the CANCEL-ASSIGNER notification quotes it.
        /// </summary>
        [FieldBinding("NOTANNUL_TXX", null, true, true, "Nota Annullamento")]
        [FieldRuleString("TXX", false)]
        [PartNumber("IN4396CD")]
        public string NOTANNUL_TXX;

        /// <summary>
        /// Each FieldStatusBinding ties a status code to its date field. Each FieldStatusTransition
        /// names a source status, an order value and a label, so these attributes together define
        /// the allowed moves. BOZZA is the only status with a null source and with a GETDATE()
        /// default expression in its binding.
        /// </summary>
        [FieldBinding("DTBOZZA__DTC", "GETDATE()", true, false, "Data di messa in Bozza")]
        [FieldRuleDate()]
        [FieldStatusBinding("In Bozza", "BOZZA")]
        [FieldStatusTransition(null, 10, "Metti in Bozza")]//da nessuno a BOZZA non installo nessun operatore, perchè la gestisco altrove (3 possibilità)
        [PartNumber("IN5396CD")]
        public DateTime? DTBOZZA_DTC;

        /// <summary>
        /// INLAV can be entered only from ASSEG.
        /// </summary>
        [FieldBinding("DTPRECAR_DTC", null, true, false, "Data di Presa in carico")]
        [FieldRuleDate()]
        [FieldStatusBinding("In Lavorazione", "INLAV")]
        [FieldStatusTransition("ASSEG", 10, "Metti in Lavorazione")]
        [PartNumber("IN7396CD")]
        public DateTime? DTPRECAR_DTC;

        /// <summary>
        /// ANNUL can be entered from ATTES, ASSEG or INLAV. Only INLAV to ANNUL triggers the
        /// CANCEL-ASSIGNER notification in OnAfterSetNativeStatus.
        /// </summary>
        [FieldBinding("DTANNULL_DTC", null, true, true, "Data di Annullamento")]
        [FieldRuleDate()]
        [FieldStatusBinding("Annullato", "ANNUL")]
        [FieldStatusTransition("ATTES", 10, "Annulla")]
        [FieldStatusTransition("ASSEG", 20, "Annulla")]
        [FieldStatusTransition("INLAV", 30, "Annulla")]
        [PartNumber("IN8396CD")]
        public DateTime? DTANNULL_DTC;

        /// <summary>
        /// COMPL can be entered only from INLAV.
        /// </summary>
        [FieldBinding("DTTERM___DTC", null, true, false, "Data di Termine")]
        [FieldRuleDate()]
        [FieldStatusBinding("Completato", "COMPL")]
        [FieldStatusTransition("INLAV", 10, "Completa")]
        [PartNumber("IN9396CD")]
        public DateTime? DTTERM_DTC;

        /// <summary>
        /// When true, a move from BOZZA or INLAV back to ATTES sends a MANUAL-ASSIGN notification
        /// to every COOR member of the team.
        /// </summary>
        [FieldBinding("RICASSMN_SNG", null, true, true, "Richiesta assegnazione manuale")]
        [FieldRuleBoolean("SNG", false)]
        [PartNumber("YN4396CD")]
        public bool RICASSMN_SNG;

        /// <summary>
        /// ASSEG can be entered only from ATTES.
        /// </summary>
        [FieldBinding("DTASSEGN_DTC", null, true, false, "Data di Assegnazione")]
        [FieldRuleDate()]
        [FieldStatusBinding("Assegnato", "ASSEG")]
        [FieldStatusTransition("ATTES", 10, "Assegna")]
        [PartNumber("YN5396CD")]
        public DateTime? DTASSEGN_DTC;

        /// <summary>
        /// ATTES can be entered from BOZZA, ASSEG or INLAV. The moves from BOZZA and from INLAV
        /// also cancel the latest open assignment in OnAfterSetNativeStatus.
        /// </summary>
        [FieldBinding("DTACCODA_DTC", null, true, true, "Data di Accodamento")]
        [FieldRuleDate()]
        [FieldStatusBinding("In Coda", "ATTES")]
        [FieldStatusTransition("BOZZA", 10, "Invia")]
        [FieldStatusTransition("INLAV", 30, "Rimetti in Coda")]
        [FieldStatusTransition("ASSEG", 20, "Rimetti in Coda")]
        [PartNumber("YN6396CD")]
        public DateTime? DTACCODA_DTC;

        /// <summary>
        /// Deadline with no status binding. It is set either by the caller or by the urgent-task
        /// rule in OnBeforeCreate.
        /// </summary>
        [FieldBinding("DTSCADEN_DTC", null, true, true, "Data Scadenza")]
        [FieldRuleDate()]
        [PartNumber("FN5396DD")]
        public DateTime? DTSCADEN_DTC;

        #region SMARTY BUSINESS METHODS
        /// <summary>
        /// Builds the subject followed by the requester's full name, reading the requester as USER
        /// inside the given transaction. For example, subject "Stampante" and full name "X Y" give
        /// "Stampante (Rich.: X Y)".
        /// </summary>
        public override bool GetSummary(SqlTransaction theSqlTransaction, out string theSummaryText, out ErrorMessage theErrorMessage)
        {
            try
            {
                theSummaryText = OGGETTO_TXG;

                // aggiungo il nominativo del richiedente
                USER theUser = new USER();
                theUser.ID_RGD = IDUSER_UID;

                // A failed user read is turned into an exception, so the catch returns false and a
                // null summary instead of a subject without the name.
                if (!theUser.Read(theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                theSummaryText = theSummaryText + " (Rich.: " + theUser.FULLNAME_TXG + ")";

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
        /// Runs WKS_GETCLIENTETEAMBYUSER with the requester and team ids and accepts the pair
        /// whenever the query returns at least one row. Base validation runs only after this check
        /// passes.
        /// </summary>
        public override bool Validate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                //Controllo che il Team e il Richiedente siano dello stesso cliente altrimenti non posso creare nè modificare il task
                DataTable theUserClienteTeam = null;
                List<SqlParameter> theSqlParameters = new List<SqlParameter>();

                //Parametri
                theSqlParameters.Add(new SqlParameter("@ID_USER", IDUSER_UID));
                theSqlParameters.Add(new SqlParameter("@ID_TEAM", IDTEAM_UID));

                if (!SqlServerDriver.ReadCustomTable("WKS_GETCLIENTETEAMBYUSER", theSqlParameters, theSqlTransaction, out theUserClienteTeam, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                // With zero rows the method returns false with an authorisation message and
                // base.Validate is never called.
                if (theUserClienteTeam.Rows.Count == 0)
                {
                    theErrorMessage = new ErrorMessage("Attenzione! Non sei autorizzato a creare/modificare Task per questo Team");
                    return false;
                }

                return base.Validate(theSqlTransaction, out theErrorMessage);
            }
            catch (Exception theException)
            {
                theErrorMessage = new ErrorMessage(theException);
                return false;
            }
        }
        #endregion

        #region SMARTY STATE MACHINE METHODS
        /// <summary>
        /// Order matters: the task number is assigned first, then the requester default, then the
        /// team membership check, then the urgent deadline, and base.OnBeforeCreate runs only when
        /// all of these pass.
        /// </summary>
        protected override bool OnBeforeCreate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                //Recupero e assegno il nuovo numero di Task
                long theLastTaskNumber = 0;

                // The returned number is stored unchanged as NUMERO_ING, so uniqueness depends on
                // what WKS_GETLASTTASKNUMBER returns inside this transaction.
                if (!GetLastTaskNumber(theSqlTransaction, out theLastTaskNumber, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                NUMERO_ING = theLastTaskNumber;

                //LOG-493
                if (IDUSER_UID == null)
                    IDUSER_UID = SESS.ActiveSession == null ? null : SESS.ActiveSession.IDUSER_UID;

                //LOG-493
                //Verifico che il richiedente del task faccia parte del team
                TEAM theTEAM = new TEAM();
                // The team is loaded first so that the ParentReference below can select its TECL
                // rows by IDTEAM___UID.
                theTEAM.ID_RGD = IDTEAM_UID;

                if (!theTEAM.Read(theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                TECL theTECL = new TECL();
                DataTable theTable = new DataTable();

                // A failed TECL read returns false directly and keeps the ErrorMessage produced by
                // Read.
                if (!theTECL.Read(new BoundEntity.ParentReference(theTEAM, "IDTEAM___UID"), theTable, theSqlTransaction, out theErrorMessage))
                    return false;

                bool theTECLFounded = false;

                // Stops at the first TECL row whose user matches the requester, ignoring case. If
                // the team has no rows the task is rejected below.
                foreach (DataRow theRow in theTable.Rows)
                {
                    theTECL = new TECL();
                    theTECL.LoadFromDataRow(theRow);

                    if (theTECL.IDUSER_UID.ToLower() == IDUSER_UID.ToLower())
                    {
                        theTECLFounded = true;
                        break;
                    }
                }

                if (!theTECLFounded)
                {
                    theErrorMessage = new ErrorMessage("Il Richiedente del Task non fa parte del Team selezionato", ErrorMessage.ErrorMessageTypes.LogicalViolation);
                    return false;
                }

                //LOG-500
                //Se il task è URGENTE gli setto la scadenza a 60 minuti dalla data del server
                if (URGENTE_SNG && DTSCADEN_DTC == null)
                {
                    DateTime? theServerDate = null;

                    if (!SqlServerDriver.GetServerDate(out theServerDate, theSqlTransaction, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);

                    DTSCADEN_DTC = theServerDate.Value.AddMinutes(60);
                }

                return base.OnBeforeCreate(theSqlTransaction, out theErrorMessage);
            }
            catch (Exception theException)
            {
                theErrorMessage = new ErrorMessage(theException);
                return false;
            }
        }

        /// <summary>
        /// Deletes the ASGN and DISP rows that point to this task through IDTASK___UID, in the same
        /// transaction, before the base delete runs. Any failure stops the delete with false.
        /// </summary>
        protected override bool OnBeforeDelete(SqlTransaction theSqlTransaction, string theCausal, out ErrorMessage theErrorMessage)
        {
            try
            {
                ASGN theAssegnazione = new ASGN();
                if (!theAssegnazione.Delete(theSqlTransaction, new BoundEntity.ParentReference(this, "IDTASK___UID"), out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                DISP theDisponibilita = new DISP();
                if (!theDisponibilita.Delete(theSqlTransaction, new BoundEntity.ParentReference(this, "IDTASK___UID"), out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);


                return base.OnBeforeDelete(theSqlTransaction, theCausal, out theErrorMessage);
            }
            catch (Exception theException)
            {
                theErrorMessage = new ErrorMessage(theException);
                return false;
            }
        }

        /// <summary>
        /// Only the move to ANNUL is checked, with the target code compared without regard to case.
        /// Every other target passes.
        /// </summary>
        protected override bool OnBeforeSetNativeStatus(SqlTransaction theSqlTransaction, string theCurrentNativeStatusCode, string theTargetNativeStatusCode, string theWorkflowTransitionNote, object theCustomData, out ErrorMessage theErrorMessage)
        {
            try
            {
                //Su ANNUL obbligo l'inserimento di una nota
                if (theTargetNativeStatusCode.ToUpper() == "ANNUL")
                {
                    // A note that holds only spaces counts as missing. An existing note is kept,
                    // and the transition note replaces it only when the stored note is blank.
                    if (NOTANNUL_TXX == null || NOTANNUL_TXX.Trim() == "")
                    {
                        // The transition note is checked only against null and the empty string,
                        // so any other text is accepted as it is. Example: target "annul", stored
                        // note null, transition note "duplicato" stores "duplicato" and returns
                        // true.
                        if (theWorkflowTransitionNote != null && theWorkflowTransitionNote != "")
                            NOTANNUL_TXX = theWorkflowTransitionNote;
                        else
                        {
                            theErrorMessage = new ErrorMessage("Per annullare un task è necessario inserire una nota.", ErrorMessage.ErrorMessageTypes.LogicalViolation);
                            return false;
                        }
                    }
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

        /// <summary>
        /// Runs after the status has changed and builds an upper-case key of the form
        /// PREVIOUS-CURRENT, such as "INLAV-ANNUL", which selects the follow-up work.
        /// </summary>
        protected override bool OnAfterSetNativeStatus(SqlTransaction theSqlTransaction, string theCurrentNativeStatusCode, string thePreviousNativeStatusCode, object theCustomData, out ErrorMessage theErrorMessage)
        {
            try
            {
                string theTransition = thePreviousNativeStatusCode.ToUpper() + "-" + theCurrentNativeStatusCode.ToUpper();
                switch (theTransition)
                {
                    //L'unico posto dovo puoi mettere il task in bozza è nel wizard di modifica o inserimento task, e a quel punto, se era precedentemente assegnato, 
                    //hai il diritto di riassegnarlo o annullarlo nel wizard, in questo caso controlli se può annullarlo, se puoi annullarlo, annulli altrimenti lanci eccezione
                    case "BOZZA-ATTES":
                        if (!AnnullaUltimaAssegnazione(theSqlTransaction, out theErrorMessage))
                            throw new ErrorMessageException(theErrorMessage);

                        break;
                    // Returning from INLAV to the queue also cancels the latest assignment, so the
                    // task can be handed out again.
                    case "INLAV-ATTES":
                        if (!AnnullaUltimaAssegnazione(theSqlTransaction, out theErrorMessage))
                            throw new ErrorMessageException(theErrorMessage);

                        break;
                    // The assignee is told about the cancellation only while their assignment is
                    // still running or suspended. Their reaction is handled in
                    // TELNEREX_PerformNotificationReaction.
                    case "INLAV-ANNUL":
                        ASGN theAssegnazione = null;
                        if (!TELNEREX_GetLastAssignment(theSqlTransaction, out theAssegnazione, out theErrorMessage))
                            throw new ErrorMessageException(theErrorMessage);

                        //Se l'ultima assegnazione era in lavorazione invio una notifica all'assegnatario per informarlo dell'annullamento
                        if (theAssegnazione.GetNativeStatusCode() == "INLAV" || theAssegnazione.GetNativeStatusCode() == "SOSPE")
                        {
                            // The NOTI row stores the assignee as recipient, this task's id as
                            // record and the type CANCEL-ASSIGNER. These are the values
                            // GetUserNotificationInfo and PerformNotificationReaction switch on.
                            NOTI theNotification = new NOTI();
                            theNotification.USERID_UID = theAssegnazione.IDUSER_UID;
                            theNotification.RECOID_UID = ID_RGD;
                            theNotification.TIPO_TXG = "CANCEL-ASSIGNER";

                            if (theNotification.Create(theSqlTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success)
                                throw new ErrorMessageException(theErrorMessage);
                        }
                        break;
                    default:
                        break;
                }

                //Nel caso in cui il task è stato rimesso in coda dopo essere finito in INLAV
                //devo spedire una notifica ai coordinatori del team in questo modo, perchè nessuno li assegnato al task
                //e tocca a loro eseguire la riassegnazione manuale
                if (RICASSMN_SNG && (theTransition == "BOZZA-ATTES" || theTransition == "INLAV-ATTES"))
                {
                    TEAM theTEAM = new TEAM();
                    theTEAM.ID_RGD = IDTEAM_UID;
                    if (!theTEAM.Read(theSqlTransaction, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);

                    TEUS theTEUS = new TEUS();
                    DataTable theDataTable = new DataTable();

                    if (!theTEUS.Read(new BoundEntity.ParentReference(theTEAM, "IDTEAM___UID"), theDataTable, theSqlTransaction, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);

                    // DataTable.Select keeps only rows whose RUOLO____TXC is 'COOR', and one
                    // MANUAL-ASSIGN notification is created per matching row. A coordinator listed
                    // twice is notified twice.
                    foreach (DataRow theDataRow in theDataTable.Select("RUOLO____TXC = 'COOR'"))
                    {
                        theTEUS = new TEUS();
                        theTEUS.LoadFromDataRow(theDataRow);

                        NOTI theNotification = new NOTI();
                        theNotification.USERID_UID = theTEUS.IDUSER_UID;
                        theNotification.RECOID_UID = ID_RGD;
                        theNotification.TIPO_TXG = "MANUAL-ASSIGN";

                        if (theNotification.Create(theSqlTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success)
                            throw new ErrorMessageException(theErrorMessage);
                    }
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
        #endregion

        #region SMARTY BUSINESS METHODS CUSTOM
        /// <summary>
        /// Cancels the latest assignment of the task, if there is one. With no assignment it does
        /// nothing and still returns true.
        /// </summary>
        private bool AnnullaUltimaAssegnazione(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                // recupero l'ultima assegnazione
                ASGN theASGN = null;

                if (!TELNEREX_GetLastAssignment(theSqlTransaction, out theASGN, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                //Verifico ccosa posso modificare dell'assegnazione rispetto allo stato del task
                if (theASGN != null)
                {
                    string theStato = theASGN.GetNativeStatusCode();

                    // Only SOSPE, ATTES and INLAV are moved to ANNUL. Any other status is left as
                    // it is without error.
                    switch (theStato)
                    {
                        case "SOSPE":
                        case "ATTES":
                        case "INLAV":
                            // The change runs in the caller's transaction with no note and no
                            // custom data. A failure aborts the caller's status change through the
                            // false result.
                            if (theASGN.SetNativeStatus("ANNUL", theSqlTransaction, null, null, out theErrorMessage) != BoundEntity.SetNativeStatusResult.Success)
                                throw new ErrorMessageException(theErrorMessage);

                            break;
                    }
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

        /// <summary>
        /// Runs WKS_GETLASTTASKNUMBER with no parameters and reads the first cell of the first row.
        /// </summary>
        private bool GetLastTaskNumber(SqlTransaction theSqlTransaction, out long theLastTaskNumber, out ErrorMessage theErrorMessage)
        {
            try
            {
                DataTable theLastTaskNumberTable = null;

                //Parametri
                List<SqlParameter> theSqlParameters = new List<SqlParameter>();

                if (!SqlServerDriver.ReadCustomTable("WKS_GETLASTTASKNUMBER", theSqlParameters, theSqlTransaction, out theLastTaskNumberTable, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                // The cell must hold a boxed long. An empty table, DBNull or an Int32 value throws
                // here, and the method then returns false with the number set to 0.
                theLastTaskNumber = (long)(theLastTaskNumberTable.Rows[0][0]);

                return true;
            }
            catch (Exception theException)
            {
                theErrorMessage = new ErrorMessage(theException);
                theLastTaskNumber = 0;
                return false;
            }
        }

        /// <summary>
        /// Returns an ASGN only when WKS_GETLASTASSIGNMENT returns exactly one row. With zero rows
        /// or several rows it returns true and a null ASGN, so callers have to handle null.
        /// </summary>
        public bool TELNEREX_GetLastAssignment(SqlTransaction theSqlTransaction, out ASGN theASGN, out ErrorMessage theErrorMessage)
        {
            try
            {
                theASGN = null;

                DataTable theASGNTabel = new DataTable();
                List<SqlParameter> theSqlParameters = new List<SqlParameter>();

                // The task is identified by its own ID_RGD, so the task must already be stored or
                // loaded.
                theSqlParameters.Add(SqlServerDriver.GetTypedParameter("@TASKID", ID_RGD));

                if (!SqlServerDriver.ReadCustomTable("WKS_GETLASTASSIGNMENT", theSqlParameters, theSqlTransaction, out theASGNTabel, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                if (theASGNTabel.Rows.Count == 1)
                {
                    theASGN = new ASGN();
                    theASGN.LoadFromDataRow(theASGNTabel.Rows[0]);
                }

                return true;
            }
            catch (Exception theException)
            {
                theErrorMessage = new ErrorMessage(theException);
                theASGN = null;
                return false;
            }
        }

        /// <summary>
        /// Same contract as TELNEREX_GetLastAssignment, but reads WKS_GETLASTREASSIGNMENT.
        /// </summary>
        public bool TELNEREX_GetLastReassignment(SqlTransaction theSqlTransaction, out ASGN theASGN, out ErrorMessage theErrorMessage)
        {
            try
            {
                theASGN = null;

                DataTable theASGNTabel = new DataTable();
                List<SqlParameter> theSqlParameters = new List<SqlParameter>();

                theSqlParameters.Add(SqlServerDriver.GetTypedParameter("@TASKID", ID_RGD));

                // The only difference from the last-assignment lookup is the query name.
                if (!SqlServerDriver.ReadCustomTable("WKS_GETLASTREASSIGNMENT", theSqlParameters, theSqlTransaction, out theASGNTabel, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                if (theASGNTabel.Rows.Count == 1)
                {
                    theASGN = new ASGN();
                    theASGN.LoadFromDataRow(theASGNTabel.Rows[0]);
                }

                return true;
            }
            catch (Exception theException)
            {
                theErrorMessage = new ErrorMessage(theException);
                theASGN = null;
                return false;
            }
        }


        /// <summary>
        /// Asks WKS_GETUSERBYINDICEPRODUZIONELOW for one team member for this task and creates an
        /// ASGN for that user. When the query does not return exactly one row, nothing is created
        /// and the result is true with a null ASGN.
        /// </summary>
        public bool GetAssegnazioneAutomaticaByIndiceProduzione(SqlTransaction theSqlTransaction, out ASGN theAssegnazione, out ErrorMessage theErrorMessage)
        {
            try
            {
                theAssegnazione = null;
                theErrorMessage = null;

                // A null transaction means the method opens, commits or rolls back its own. A
                // transaction passed in is used as it is and left to the caller.
                SqlTransaction theCurrentTransaction = theSqlTransaction;

                if (theSqlTransaction == null)
                    theCurrentTransaction = SqlServerDriver.GetTransaction();

                try
                {
                    //Ricerca il Membro più Libero all'interno del Team del Task in base alla presenza nel singolo membro degli Skill Richiesti
                    DataTable theMinUserFoundedTable = null;

                    List<SqlParameter> theSqlParameters = new List<SqlParameter>();
                    //Parametri
                    theSqlParameters.Add(new SqlParameter("@ID_TASK", ID_RGD));
                    theSqlParameters.Add(new SqlParameter("@ID_TEAM", IDTEAM_UID));

                    if (!SqlServerDriver.ReadCustomTable("WKS_GETUSERBYINDICEPRODUZIONELOW", theSqlParameters, theCurrentTransaction, out theMinUserFoundedTable, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);

                    if (theMinUserFoundedTable.Rows.Count == 1)
                    {
                        string theUserId = theMinUserFoundedTable.Rows[0]["ID_USER"].ToString();

                        theAssegnazione = new ASGN();
                        // Identity and all date fields are cleared so that Create starts a new
                        // assignment from the user and task ids alone.
                        theAssegnazione.ID_RGD = null;
                        theAssegnazione.NTRIASSG_TXX = null;
                        theAssegnazione.NTRIASSG_TXX = null;
                        theAssegnazione.DTCREAZ_DTR = null;
                        theAssegnazione.DTPRECAR_DTC = null;
                        theAssegnazione.DTRIFIUT_DTC = null;
                        theAssegnazione.DTRIASSG_DTC = null;
                        theAssegnazione.DTTERMIN_DTC = null;
                        theAssegnazione.DTSOSPEN_DTC = null;

                        //Lo Assegna al Membro selezionato e al cliente del task
                        theAssegnazione.IDUSER_UID = theUserId;
                        theAssegnazione.IDTASK_UID = ID_RGD;

                        if (theAssegnazione.Create(theCurrentTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success)
                            throw new ErrorMessageException(theErrorMessage);
                    }

                    // Commits only a transaction this method opened itself.
                    if (theSqlTransaction == null)
                        SqlServerDriver.CommitTransaction(theCurrentTransaction);
                }
                catch (Exception)
                {
                    // Rolls back only its own transaction and then rethrows, so the outer catch
                    // turns the error into a false result with a null assignment.
                    if (theSqlTransaction == null)
                        SqlServerDriver.RollbackTransaction(theCurrentTransaction);

                    throw;
                }

                return true;
            }
            catch (Exception theException)
            {
                theErrorMessage = new ErrorMessage(theException);
                theAssegnazione = null;
                return false;
            }
        }

        /// <summary>
        /// Reads the first cell returned by WKS_GETDATATASK for this task. DBNull or any row count
        /// other than one gives a null date with a true result.
        /// </summary>
        public bool TELNEREX_GetDataTask(SqlTransaction theSqlTransaction, out DateTime? theData, out ErrorMessage theErrorMessage)
        {
            try
            {
                DataTable theTable = new DataTable();

                List<SqlParameter> theSqlParameters = new List<SqlParameter>();
                theSqlParameters.Add(SqlServerDriver.GetTypedParameter("@ID_TASK", ID_RGD));

                if (!SqlServerDriver.ReadCustomTable("WKS_GETDATATASK", theSqlParameters, theSqlTransaction, out theTable, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                if (theTable.Rows.Count == 1)
                {
                    theData = theTable.Rows[0][0] != System.DBNull.Value ? (DateTime)theTable.Rows[0][0] : (DateTime?)null;
                }
                else
                {
                    theData = null;
                }
                return true;
            }
            catch (Exception theException)
            {
                theErrorMessage = new ErrorMessage(theException);
                theData = null;
                return false;
            }
        }

        /// <summary>
        /// Uses the ReadCustomTable overload without a transaction. It takes file ids from the
        /// first column and reads each FILE one at a time. If any read fails, the whole list is
        /// discarded and null is returned.
        /// </summary>
        public bool TELNEREX_GetTaskFiles(out List<FILE> theFiles, out ErrorMessage theErrorMessage)
        {
            try
            {
                theFiles = null;

                DataTable theDataTable = new DataTable();
                List<SqlParameter> theSqlParameters = new List<SqlParameter>();
                theSqlParameters.Add(SqlServerDriver.GetTypedParameter("@ID_TASK", ID_RGD));

                if (!SqlServerDriver.ReadCustomTable("WKS_GETTASKFILES", theSqlParameters, out theDataTable, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                theFiles = new List<FILE>();

                foreach (DataRow theDataRow in theDataTable.Rows)
                {
                    FILE theFile = new FILE();
                    theFile.ID_RGD = theDataRow[0].ToString();

                    if (!theFile.Read(out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);

                    theFiles.Add(theFile);
                }

                return true;
            }
            catch (Exception theException)
            {
                theErrorMessage = new ErrorMessage(theException);
                theFiles = null;
                return false;
            }
        }

        /// <summary>
        /// Loads one PRAP per row that WKS_GETTASKAFFIDATARIPREDEFINITI returns for the task's
        /// team. When there are no rows the result is an empty list, not null.
        /// </summary>
        public bool TELNEREX_GetAffidatariPredefiniti(out List<PRAP> theAffidatari, out ErrorMessage theErrorMessage)
        {
            try
            {
                theAffidatari = null;

                DataTable theDataTable = new DataTable();
                List<SqlParameter> theSqlParameters = new List<SqlParameter>();
                theSqlParameters.Add(SqlServerDriver.GetTypedParameter("@IDTEAM___UID", IDTEAM_UID));

                if (!SqlServerDriver.ReadCustomTable("WKS_GETTASKAFFIDATARIPREDEFINITI", theSqlParameters, out theDataTable, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                theAffidatari = new List<PRAP>();

                foreach (DataRow theDataRow in theDataTable.Rows)
                {
                    PRAP thePRAP = new PRAP();
                    thePRAP.LoadFromDataRow(theDataRow);

                    theAffidatari.Add(thePRAP);
                }

                return true;
            }
            catch (Exception theException)
            {
                theErrorMessage = new ErrorMessage(theException);
                theAffidatari = null;
                return false;
            }
        }

        /// <summary>
        /// Reports whether the linked message text differs from TESTO_TXX. Without a linked message
        /// the result is false.
        /// </summary>
        public bool TELNEREX_VerificaAggiornamentoTesto(out bool theTestoAggiornato, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                theTestoAggiornato = false;

                if (IDMESE_UID != null)
                {
                    MESE theMESE = new MESE();
                    theMESE.ID_RGD = IDMESE_UID;

                    if (!theMESE.Read(out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);

                    // HTML messages are first turned into plain text with
                    // Utility.GetPlainTextFromHtml, so the comparison uses the text the task would
                    // hold.
                    string theMessaggioTesto = theMESE.HTML_SNG ? Utility.GetPlainTextFromHtml(theMESE.TESTO_TXX) : theMESE.TESTO_TXX;
                    //Se il testo contiene la parola STOP non considero quello che c'è dopo 
                    //questa implementazione è leggermente diversa da quella dei task ma serve per la nostra gestione della coda rapporti
                    if (theMessaggioTesto != null)
                    {
                        theMessaggioTesto = theMessaggioTesto.Trim();
                        // The search runs on a lower-case copy with word boundaries, so "STOP"
                        // matches but "stopped" does not. Example: "Fix printer STOP old" is cut
                        // at index 12 to "Fix printer ", and the trailing space is kept.
                        Match theMatch = Regex.Match(theMessaggioTesto.ToLower(), @"\bstop\b");
                        if (theMatch.Success)
                            theMessaggioTesto = theMessaggioTesto.Remove(theMatch.Index);
                    }

                    // The comparison is exact and case-sensitive. A null message compared with a
                    // null TESTO_TXX counts as unchanged.
                    if (theMessaggioTesto != TESTO_TXX)
                        theTestoAggiornato = true;
                }
                return true;
            }
            catch (Exception theException)
            {
                theErrorMessage = new ErrorMessage(theException);
                theTestoAggiornato = false;
                return false;
            }
        }

        /// <summary>
        /// Uses only the active session's user id as parameter and reads the MANAGER and
        /// COORDINATORE flags from the first row. An empty table or a DBNull flag throws, and then
        /// both flags are returned false.
        /// </summary>
        public bool GetUserRoleByTeam(out bool theManager, out bool theCoordinator, out ErrorMessage theErrorMessage)
        {
            try
            {
                theManager = false;
                theCoordinator = false;

                DataTable theTable = null;
                List<SqlParameter> theSqlParameters = new List<SqlParameter>();

                theSqlParameters.Add(SqlServerDriver.GetTypedParameter("@ID_USER", SESS.ActiveSession.IDUSER_UID));

                if (!SqlServerDriver.ReadCustomTable("WKS_GETUSERROLEBYTEAM", theSqlParameters, out theTable, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                theManager = (bool)theTable.Rows[0]["MANAGER"];
                theCoordinator = (bool)theTable.Rows[0]["COORDINATORE"];
                return true;
            }
            catch (Exception theException)
            {
                theErrorMessage = new ErrorMessage(theException);
                theManager= false;
                theCoordinator = false;
                return false;
            }
        }

        /// <summary>
        /// Convert.ToInt32 accepts any numeric column type for the two counts. An empty table or a
        /// DBNull cell throws, and then both counts are returned as 0.
        /// </summary>
        public bool RiepilogoRichiesteByUtente(out int theRichiesteInCorso, out int theRichiesteInAttesa, out ErrorMessage theErrorMessage)
        {
            try
            {
                theRichiesteInCorso = 0;
                theRichiesteInAttesa = 0;

                DataTable theTable = null;
                List<SqlParameter> theSqlParameters = new List<SqlParameter>();

                theSqlParameters.Add(SqlServerDriver.GetTypedParameter("@ID_USER", SESS.ActiveSession.IDUSER_UID));

                if (!SqlServerDriver.ReadCustomTable("WKS_TASKRIEPILOGORICHIESTEBYUSER", theSqlParameters, out theTable, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                theRichiesteInCorso = System.Convert.ToInt32(theTable.Rows[0]["TASK_INCORSO"]);
                theRichiesteInAttesa = System.Convert.ToInt32(theTable.Rows[0]["TASK_INATTESA"]);

                return true;
            }
            catch (Exception theException)
            {
                theErrorMessage = new ErrorMessage(theException);
                theRichiesteInCorso = 0;
                theRichiesteInAttesa = 0;
                return false;
            }
        }

        /// <summary>
        /// Lists id and name pairs of the teams that WKS_GETTEAMPERTASK returns for the session
        /// user. The default value is always null.
        /// </summary>
        public bool UIGetListaTeam(object theCustomData, System.Collections.SortedList theParentKeys, out System.Collections.Generic.List<KeyValuePair<object, string>> theListaTeam, out object theDefaultValue, out ErrorMessage theErrorMessage)
        {
            try
            {
                theDefaultValue = null;
                theListaTeam = new List<KeyValuePair<object, string>>();

                DataTable theTable = null;

                //ERP-35 - Lstare in base all'utente

                List<SqlParameter> theSqlParameters = new List<SqlParameter>();
                theSqlParameters.Add(SqlServerDriver.GetTypedParameter("@ID_USER", SESS.ActiveSession.IDUSER_UID));

                if (!SqlServerDriver.ReadCustomTable("WKS_GETTEAMPERTASK", theSqlParameters, out theTable, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                bool theTeamFounded = false;

                foreach (DataRow theDataRow in theTable.Rows)
                {
                    TEAM theTEAM = new TEAM();
                    theTEAM.LoadFromDataRow(theDataRow);
                    theListaTeam.Add(new KeyValuePair<object, string>(theTEAM.ID_RGD, theTEAM.NOME_TXG));

                    // Ids are compared without regard to case to find out whether the task's
                    // current team is already in the list.
                    if (IDTEAM_UID != null && IDTEAM_UID.ToLower() == theTEAM.ID_RGD.ToLower())
                        theTeamFounded = true;
                }

                // A current team that is missing from the user's list is read and added at the
                // end, so an existing task still shows its team.
                if (IDTEAM_UID != null && !theTeamFounded)
                {
                    TEAM theTEAM = new TEAM();
                    theTEAM.ID_RGD = IDTEAM_UID;

                    if (!theTEAM.Read(out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);

                    theListaTeam.Add(new KeyValuePair<object, string>(theTEAM.ID_RGD, theTEAM.NOME_TXG));
                }

                return true;
            }
            catch (Exception theException)
            {
                theErrorMessage = new ErrorMessage(theException);
                theListaTeam = null;
                theDefaultValue = null;
                return false;
            }
        }

        /// <summary>
        /// The subject always names the task requester, read here as USER, not the person receiving
        /// the notification. Types other than the two handled give a true result with null info.
        /// </summary>
        public bool TELNEREX_GetUserNotificationInfo(string theType, string theData, out TELNEREX_NotificationInfo theNotificationInfo, out ErrorMessage theErrorMessage)
        {
            try
            {
                theNotificationInfo = null;

                USER theUser = new USER();
                theUser.ID_RGD = IDUSER_UID;

                if (!theUser.Read(out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                switch (theType.ToUpper())
                {
                    case "MANUAL-ASSIGN":
                        theNotificationInfo = new TELNEREX_NotificationInfo();
                        theNotificationInfo.TELNEREX_Title = "Un nuovo task richiede l'assegnazione manuale";
                        // Urgent tasks raise the level from Normal to High.
                        theNotificationInfo.TELNEREX_NotificationLevel = URGENTE_SNG ? TELNEREX_NotificationLevels.High : TELNEREX_NotificationLevels.Normal;
                        theNotificationInfo.TELNEREX_Icon = "document_pulse";
                        theNotificationInfo.TELNEREX_Subject = theUser.FULLNAME_TXG + ": " + OGGETTO_TXG;
                        // Only the MANUAL-ASSIGN type uses the task body, cut through
                        // Utility.TroncaTestoLungo with a limit of 500.
                        theNotificationInfo.TELNEREX_Description = Utility.TroncaTestoLungo(TESTO_TXX, 500);
                        theNotificationInfo.TELNEREX_ReactionType = TELNEREX_ReactionTypes.Ok;
                        theNotificationInfo.TELNEREX_OkNoteRequirement = TELNEREX_NoteRequirements.NotAllowed;
                        theNotificationInfo.TELNEREX_OkVerb = "Ok, ho capito";
                        break;
                    case "CANCEL-ASSIGNER":
                        theNotificationInfo = new TELNEREX_NotificationInfo();
                        theNotificationInfo.TELNEREX_Title = "Un task sui cui stai lavorando è stato annullato";
                        theNotificationInfo.TELNEREX_NotificationLevel = URGENTE_SNG ? TELNEREX_NotificationLevels.High : TELNEREX_NotificationLevels.Normal;
                        theNotificationInfo.TELNEREX_Icon = "document_stop";
                        theNotificationInfo.TELNEREX_Subject = theUser.FULLNAME_TXG + ": " + OGGETTO_TXG;
                        // The cancellation note is quoted only when it is not null. Example: note
                        // "duplicato" adds the text with the following reason: "duplicato".
                        theNotificationInfo.TELNEREX_Description = "Il task in oggetto è stato annullato" + (NOTANNUL_TXX != null ? " con la seguente motivazione: \"" + NOTANNUL_TXX + "\"" : "") + ". Prima di chiuderlo ci sono delle attività che devi comunque terminare? In tal caso clicca su \"Lo completo dopo\", altrimenti clicca \"Completa ora\".";
                        // Accept leads to completion in TELNEREX_PerformNotificationReaction.
                        // Refuse has no handling there.
                        theNotificationInfo.TELNEREX_ReactionType = TELNEREX_ReactionTypes.AcceptRefuse;
                        theNotificationInfo.TELNEREX_AcceptVerb = "Ok, completa ora";
                        theNotificationInfo.TELNEREX_RefuseVerb = "Lo completo dopo";
                        theNotificationInfo.TELNEREX_AcceptanceNoteRequirement = TELNEREX_NoteRequirements.NotAllowed;
                        theNotificationInfo.TELNEREX_RefusingNoteRequirement = TELNEREX_NoteRequirements.NotAllowed;
                        break;
                    default:
                        break;
                }

                theErrorMessage = null;
                return true;
            }
            catch (Exception theException)
            {
                theNotificationInfo = null;
                theErrorMessage = new ErrorMessage(theException);
                return false;
            }
        }

        /// <summary>
        /// Always opens its own transaction. Only an Accept on CANCEL-ASSIGNER does any work. Every
        /// other type or reaction commits an empty transaction and returns true.
        /// </summary>
        public bool TELNEREX_PerformNotificationReaction(string theType, string theData, TELNEREX_Reactions theReaction, string theNote, out ErrorMessage theErrorMessage)
        {
            try
            {
                SqlTransaction theSqlTransaction = SqlServerDriver.GetTransaction();

                try
                {
                    if (theType.ToUpper() == "CANCEL-ASSIGNER" && theReaction == TELNEREX_Reactions.Accept)
                    {
                        ASGN theAssegnazione = null;
                        if (!TELNEREX_GetLastAssignment(theSqlTransaction, out theAssegnazione, out theErrorMessage))
                            throw new ErrorMessageException(theErrorMessage);

                        //Se l'assegnazione è in SOSPE _allora la metto in INLAV per poi andare in COMPL (perchè è questo che devo eseguire)
                        if (theAssegnazione.GetNativeStatusCode() == "SOSPE")
                        {
                            if (theAssegnazione.SetNativeStatus("INLAV", theSqlTransaction, null, null, out theErrorMessage) != BoundEntity.SetNativeStatusResult.Success)
                                throw new ErrorMessageException(theErrorMessage);
                        }

                        //Metto in completato l'assegnazione
                        if (theAssegnazione.GetNativeStatusCode() == "INLAV")
                        {
                            if (theAssegnazione.SetNativeStatus("COMPL", theSqlTransaction, null, null, out theErrorMessage) != BoundEntity.SetNativeStatusResult.Success)
                                throw new ErrorMessageException(theErrorMessage);
                        }

                        /* Metto in disponibilità l'utente associato all'attività */

                        //Ricerco la disponibilità attiva in questo istante e se è relativa al task che devo chiudere ne creo una di tipo manuale,
                        //questo sistema consente di bloccare l'assegnazione del task anche se l'operatore viene totalmente scollegato
                        DISP theDISP = null;
                        if (!SESS.ActiveSession.GetDisponibilitaUtente(null, out theDISP, out theErrorMessage))
                            throw new ErrorMessageException(theErrorMessage);
                        
                        // A new availability row is created only when the session's current one is
                        // of the non-manual kind, has causal TASKS and refers to this task,
                        // compared without regard to case.
                        if (theDISP != null && !theDISP.TIPOSINO_SNG && theDISP.CAUSALE_TXC == "TASKS" && theDISP.IDTASK_UID.ToUpper() == ID_RGD.ToUpper())
                        {
                            theDISP = new DISP();
                            theDISP.TIPOSINO_SNG = true;
                            theDISP.IDSESS_UID = SESS.ActiveSession.ID_RGD;

                            // A separate error variable keeps the outer theErrorMessage out of the
                            // DISP creation. This creation uses the Create overload without the
                            // transaction argument.
                            ErrorMessage theErrMsg = null;
                            if (theDISP.Create(out theErrMsg) != BoundEntity.CreateResult.Success)
                                throw new ErrorMessageException(theErrMsg);
                        }
                    }

                    SqlServerDriver.CommitTransaction(theSqlTransaction);
                    theErrorMessage = null;
                    return true;
                }
                catch (Exception theException)
                {
                    // Any failure rolls back the whole reaction, including the assignment status
                    // changes, before the outer catch returns false.
                    SqlServerDriver.RollbackTransaction(theSqlTransaction);
                    throw theException;
                }
            }
            catch (Exception theException)
            {
                theErrorMessage = new ErrorMessage(theException);
                return false;
            }
        }
        #endregion
    }
}
