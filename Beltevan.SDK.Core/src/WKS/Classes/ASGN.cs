/*
 * Models one assignment of a TASK to a USER as a bound entity whose status is tracked by date
 * fields, each tied to a status code through attributes. Framework hooks check creation and status
 * changes. After each change they move the parent TASK to a matching status, suspend the user's
 * other assignments, create availability (DISP) records and create NOTI notifications for the
 * assignee or the team's coordinators. The notification interface turns those NOTI type strings
 * (NEW, REASSIGN, REFUSE, CANCEL) into display text and reaction buttons. It then applies the
 * user's reaction inside its own transaction, which for NEW moves this assignment back through the
 * same status hooks.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Runtime;
using System.Collections.Generic;
using System.Linq;

using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Core.Modules.SEC.Classes;
using Beltevan.SDK.Core.Modules.APP.Classes;
using static Beltevan.SDK.Core.Modules.APP.Classes.NOTI;

namespace Beltevan.SDK.Core.Modules.WKS.Classes
{
    /// <summary>
    /// Each public field below carries a FieldBinding to a column name and a PartNumber. The date
    /// fields also carry FieldStatusBinding, so a status code such as ATTES or INLAV is tied to the
    /// date field that records it; the status hooks receive these same codes as strings and compare
    /// them upper-cased.
    /// </summary>
    [TableBinding("ERP_WKS_ASGN", false, true, false)]
    [ModelNumber("TELNEREX-PRJ-ERP-WKS-ASGN")]
    public class ASGN : BoundEntity, TELNEREX_INotificationManager
    {
        /// <summary>
        /// Parent TASK, marked required by FieldRuleString. The hooks read the TASK through this
        /// id, because this assignment's status changes are mirrored on the task (ASSEG, INLAV,
        /// ATTES, COMPL) and the task's team decides who may create it or be notified.
        /// </summary>
        [FieldBinding("IDTASK___UID", null, false, false, "Id Task")]
        [FieldRuleString("UID", true)]
        [ParentBinding(typeof(TASK))]
        [PartNumber("JN2396CD")]
        public String IDTASK_UID;

        /// <summary>
        /// Assignee. This user receives the NEW and CANCEL notifications and is the one whose other
        /// assignments get suspended when this one reaches INLAV. The id is compared
        /// case-insensitively with the session user before a DISP is created.
        /// </summary>
        [FieldBinding("IDUSER___UID", null, false, true, "Id User Assegnatario")]
        [FieldRuleString("UID", true)]
        [ParentBinding(typeof(USER))]
        [PartNumber("JN3396CD")]
        public String IDUSER_UID;

        /// <summary>
        /// Must be non-blank after Trim before the status can move to RIASS;
        /// OnBeforeSetNativeStatus rejects the change otherwise.
        /// </summary>
        [FieldBinding("NTRIASSG_TXX", null, true, true, "Nota Riassegnazione")]
        [FieldRuleString()]
        [PartNumber("JN4396CD")]
        public String NTRIASSG_TXX;

        /// <summary>
        /// Must be non-blank before the status can move to RIFIU.
        /// TELNEREX_PerformNotificationReaction fills it from the refusing note just before
        /// requesting RIFIU, and the REFUSE notification quotes it to the coordinators.
        /// </summary>
        [FieldBinding("NTRIFIUT_TXX", null, true, true, "Nota Rifiuto")]
        [FieldRuleString()]
        [PartNumber("JN5396CD")]
        public String NTRIFIUT_TXX;

        /// <summary>
        /// Creation date, defaulted by the database expression GETDATE() and bound to ATTES.
        /// OnAfterSetNativeStatus handles an arrival at ATTES only when the previous code is empty,
        /// giving the key -ATTES.
        /// </summary>
        [FieldStatusTransition(null, 10, "Metti in Attesa")]
        [FieldRuleDate("DTR", true)]
        [FieldStatusBinding("In Attesa", "ATTES")]
        [PartNumber("YN3396CD")]
        [FieldBinding("DTCREAZ__DTR", "GETDATE()", false, false, "Data Creazione")]
        public Nullable<DateTime> DTCREAZ_DTR;

        /// <summary>
        /// Bound to INLAV, with transitions listed for ATTES and SOSPE. Both arrivals suspend the
        /// assignee's other assignments; only the one from ATTES also moves the task and may create
        /// a DISP.
        /// </summary>
        [FieldStatusTransition("ATTES", 10, "Accetta")]
        [FieldStatusTransition("SOSPE", 20, "Rimetti in Lavorazione")]
        [FieldRuleDate()]
        [FieldStatusBinding("Preso in carico", "INLAV")]
        [PartNumber("JN6396CD")]
        [FieldBinding("DTPRECAR_DTC", null, true, true, "Data di Presa in carico")]
        public Nullable<DateTime> DTPRECAR_DTC;

        /// <summary>
        /// Bound to RIFIU, listed only for ATTES. Reaching it sends the task back to ATTES and
        /// notifies the coordinators with REFUSE.
        /// </summary>
        [FieldStatusTransition("ATTES", 10, "Rifiuta")]
        [FieldRuleDate()]
        [FieldStatusBinding("Rifiutato", "RIFIU")]
        [PartNumber("JN7396CD")]
        [FieldBinding("DTRIFIUT_DTC", null, true, true, "Data Rifiuto")]
        public Nullable<DateTime> DTRIFIUT_DTC;

        /// <summary>
        /// Bound to RIASS, listed only for INLAV. The hooks require a note and a task that is not
        /// ANNUL, then flag the task with RICASSMN_SNG and send it back to ATTES.
        /// </summary>
        [FieldStatusTransition("INLAV", 10, "Richiedi riassegnazione")]
        [FieldRuleDate()]
        [FieldStatusBinding("Da riassegnare", "RIASS")]
        [PartNumber("JN8396CD")]
        [FieldBinding("DTRIASSG_DTC", null, true, true, "Data Riassegnazione")]
        public Nullable<DateTime> DTRIASSG_DTC;

        /// <summary>
        /// Bound to COMPL, listed for INLAV. Reaching it completes the task as well, unless the
        /// task is already ANNUL.
        /// </summary>
        [FieldStatusTransition("INLAV", 10, "Completa")]
        [FieldRuleDate()]
        [FieldStatusBinding("Completato", "COMPL")]
        [PartNumber("JN9396CD")]
        [FieldBinding("DTTERMIN_DTC", null, true, true, "Data Termine")]
        public Nullable<DateTime> DTTERMIN_DTC;

        /// <summary>
        /// Bound to SOSPE, listed for INLAV. SospendiAltreAssegnazioniUtente moves other
        /// assignments here when one of the same assignee's assignments is taken up.
        /// </summary>
        [FieldStatusTransition("INLAV", 10, "Sospendi")]
        [FieldRuleDate()]
        [FieldStatusBinding("Sospeso", "SOSPE")]
        [PartNumber("KN0396CD")]
        [FieldBinding("DTSOSPEN_DTC", null, true, true, "Data Sospensione")]
        public Nullable<DateTime> DTSOSPEN_DTC;

        /// <summary>
        /// Bound to ANNUL, listed for SOSPE, INLAV and ATTES with different second arguments.
        /// Arriving from INLAV or SOSPE sends the assignee a CANCEL notification; arriving from
        /// ATTES matches no case in OnAfterSetNativeStatus.
        /// </summary>
        [FieldStatusTransition("SOSPE", 20, "Annulla")]
        [FieldStatusTransition("INLAV", 40, "Annulla")]
        [FieldStatusTransition("ATTES", 30, "Annulla")]
        [FieldRuleDate()]
        [FieldStatusBinding("Annullata", "ANNUL")]
        [PartNumber("CN5396DD")]
        [FieldBinding("DTANNUL__DTC", null, true, false, "Data annullamento")]
        public Nullable<DateTime> DTANNUL_DTC;

        /// <summary>
        /// Runs inside the caller's transaction before insertion. It reads the parent TASK (for its
        /// team) and the session's USER; a failed read becomes an exception, which the catch turns
        /// back into theErrorMessage with a false result.
        /// </summary>
        protected override bool OnBeforeCreate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                TASK tsk = new TASK();
                tsk.ID_RGD = this.IDTASK_UID;

                if (!tsk.Read(theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                USER user = new USER();
                user.ID_RGD = SESS.ActiveSession.IDUSER_UID;

                if (!user.Read(theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                // Only users whose TIPO_TXC is exactly U are checked against the team; any other
                // type goes straight to the base validation.
                if (user.TIPO_TXC == "U")
                {

                    DataTable dt = null;
                    List<SqlParameter> parameters = new List<SqlParameter>();

                    parameters.Add(new SqlParameter("@ID_USER", user.ID_RGD));
                    parameters.Add(new SqlParameter("@ID_TEAM", tsk.IDTEAM_UID));

                    // The stored procedure WKS_GETCOMPONENTETEAMBYUSERLOGIN receives the session
                    // user and the task's team. Any returned row counts as permission; the row
                    // contents are not read.
                    if (!SqlServerDriver.ReadCustomTable("WKS_GETCOMPONENTETEAMBYUSERLOGIN", parameters, theSqlTransaction, out dt, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);

                    // Zero rows refuses creation as a LogicalViolation, and base.OnBeforeCreate is
                    // then never reached.
                    if (dt.Rows.Count == 0)
                    {
                        theErrorMessage = new ErrorMessage("Non sei autorizzato a creare un'assegnazione per questo Task perché non sei un componente del Team oppure non ne sei Supervisore o Coordinatore", ErrorMessage.ErrorMessageTypes.LogicalViolation);
                        return false;
                    }
                }

                return base.OnBeforeCreate(theSqlTransaction, out theErrorMessage);
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }
        }

        /// <summary>
        /// Checks a requested status change before it happens. Only the RIFIU and RIASS targets are
        /// checked; every other target returns true with a null error. A null target code throws on
        /// ToUpper and comes back as false through the catch.
        /// </summary>
        protected override bool OnBeforeSetNativeStatus(SqlTransaction theSqlTransaction, string theCurrentNativeStatusCode, string theTargetNativeStatusCode, string theWorkflowTransitionNote, object theCustomData, out ErrorMessage theErrorMessage)
        {
            try
            {
                switch(theTargetNativeStatusCode.ToUpper())
                {
                    case "RIFIU":
                        // A note made only of spaces counts as missing: for example "  " trims to
                        // empty and the refusal is rejected.
                        if (this.NTRIFIUT_TXX == null || this.NTRIFIUT_TXX.Trim() == "")
                        {
                            theErrorMessage = new ErrorMessage("Per rifiutare un task è necessario inserire una nota", ErrorMessage.ErrorMessageTypes.LogicalViolation);
                            return false;
                        }

                        break;

                    case "RIASS":
                        if (this.NTRIASSG_TXX == null || this.NTRIASSG_TXX.Trim() == "")
                        {
                            theErrorMessage = new ErrorMessage("Per chiedere di riassegnare un task è necessario inserire una nota", ErrorMessage.ErrorMessageTypes.LogicalViolation);
                            return false;
                        }

                        // RIASS also needs the parent task's current status, read within the same
                        // transaction.
                        TASK tsk = new TASK();
                        tsk.ID_RGD = this.IDTASK_UID;
                        
                        if (!tsk.Read(theSqlTransaction, out theErrorMessage))
                            throw new ErrorMessageException(theErrorMessage);

                        // Both sides are upper-cased, so a stored code in any letter case matches
                        // ANNUL and blocks the request.
                        if(tsk.GetNativeStatusCode().ToUpper() == "ANNUL")
                        {
                            theErrorMessage = new ErrorMessage("Il task è annullato pertanto non è possibile chiederne la riassegnazione.", ErrorMessage.ErrorMessageTypes.LogicalViolation);
                            return false;
                        }

                        break;
                }

                theErrorMessage = null;
                return true;
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }
        }

        /// <summary>
        /// Runs after this assignment's status has changed, inside the same transaction. The parent
        /// TASK is read first because most branches change its status or flags. The branch is
        /// chosen by joining the previous and current codes with a hyphen.
        /// </summary>
        protected override bool OnAfterSetNativeStatus(SqlTransaction theSqlTransaction, string theCurrentNativeStatusCode, string thePreviousNativeStatusCode, object theCustomData, out ErrorMessage theErrorMessage)
        {
            try
            {
                TASK tsk = new TASK();
                tsk.ID_RGD = this.IDTASK_UID;
                
                if (!tsk.Read(theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                // Example: moving from ATTES to INLAV gives the key ATTES-INLAV; an empty previous
                // code with current ATTES gives -ATTES. A pair with no case, such as ATTES-ANNUL,
                // does nothing and still returns true. A null code throws and returns false
                // through the catch.
                switch(thePreviousNativeStatusCode.ToUpper() + "-" + theCurrentNativeStatusCode.ToUpper())
                {
                    // First arrival at ATTES: the task goes to ASSEG and the assignee gets a NEW
                    // notification, which offers them accept or refuse.
                    case "-ATTES":
                        if (tsk.SetNativeStatus("ASSEG", theSqlTransaction, null, null, out theErrorMessage) != BoundEntity.SetNativeStatusResult.Success)
                            throw new ErrorMessageException(theErrorMessage);

                        if (!this.NotificaAIncaricato(theSqlTransaction, "NEW", out theErrorMessage))
                            throw new ErrorMessageException(theErrorMessage);
                        break;

                    // Returning from SOSPE to INLAV suspends the assignee's other assignments but
                    // leaves the task and the availability records untouched.
                    case "SOSPE-INLAV":
                        if (!this.SospendiAltreAssegnazioniUtente(theSqlTransaction, out theErrorMessage))
                            throw new ErrorMessageException(theErrorMessage);
                        break;

                    // Acceptance: other assignments are suspended first, then the task follows
                    // into INLAV.
                    case "ATTES-INLAV":
                        if (!this.SospendiAltreAssegnazioniUtente(theSqlTransaction, out theErrorMessage))
                            throw new ErrorMessageException(theErrorMessage);

                        if (tsk.SetNativeStatus("INLAV", theSqlTransaction, null, null, out theErrorMessage) != BoundEntity.SetNativeStatusResult.Success)
                            throw new ErrorMessageException(theErrorMessage);

                        // Availability is handled only when the session user is the assignee, with
                        // both ids compared lower-cased. Accepting on someone else's behalf
                        // changes the statuses but creates no DISP.
                        if(SESS.ActiveSession.IDUSER_UID.ToLower() == this.IDUSER_UID.ToLower())
                        {
                            String gfdi_stype = null;
                            String gfdi_snome = null;
                            String gfdi_staskid = null;

                            // GetDisponibilitaUtente fills the type, name and task id outputs for
                            // the session user; only the type is used here.
                            if (!SESS.ActiveSession.GetDisponibilitaUtente(theSqlTransaction, out gfdi_stype, out gfdi_snome, out gfdi_staskid, out theErrorMessage))
                                throw new ErrorMessageException(theErrorMessage);

                            // A DISP is created when there is no current type or the type is DISPO
                            // in any letter case. Any other type leaves availability as it is.
                            if (gfdi_stype == null || (gfdi_stype != null && gfdi_stype.ToUpper() == "DISPO"))
                            {
                                // The new DISP records this task with CAUSALE_TXC TASKS and
                                // TIPOSINO_SNG false. The CANCEL notification later looks for
                                // exactly this combination before offering the assignee to become
                                // available again.
                                DISP newDisp = new DISP();
                                newDisp.IDTASK_UID = this.IDTASK_UID;
                                newDisp.CAUSALE_TXC = "TASKS";
                                newDisp.IDSESS_UID = SESS.ActiveSession.ID_RGD;
                                newDisp.TIPOSINO_SNG = false;

                                if (newDisp.Create(theSqlTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success)
                                    throw new ErrorMessageException(theErrorMessage);
                            }
                        }

                        break;

                    // A refusal puts the task back to ATTES and notifies every coordinator of the
                    // task's team with REFUSE.
                    case "ATTES-RIFIU":
                        if (tsk.SetNativeStatus("ATTES", theSqlTransaction, null, null, out theErrorMessage) != BoundEntity.SetNativeStatusResult.Success)
                            throw new ErrorMessageException(theErrorMessage);

                        if (!this.NotificaAiCoordinatori(theSqlTransaction, tsk, "REFUSE", out theErrorMessage))
                            throw new ErrorMessageException(theErrorMessage);

                        break;

                    // RICASSMN_SNG is set on the task object before its status change to ATTES,
                    // and then the coordinators get a REASSIGN notification. The REFUSE
                    // notification later reads this flag, and it is cleared when a coordinator
                    // accepts a REASSIGN or REFUSE notification.
                    case "INLAV-RIASS":
                        tsk.RICASSMN_SNG = true;

                        if (tsk.SetNativeStatus("ATTES", theSqlTransaction, null, null, out theErrorMessage) != BoundEntity.SetNativeStatusResult.Success)
                            throw new ErrorMessageException(theErrorMessage);

                        if (!this.NotificaAiCoordinatori(theSqlTransaction, tsk, "REASSIGN", out theErrorMessage))
                            throw new ErrorMessageException(theErrorMessage);
                        break;

                    case "INLAV-COMPL":
                        // The task is completed together with this assignment unless the task is
                        // already in ANNUL.
                        if (tsk.GetNativeStatusCode() != "ANNUL")
                        {
                            if (tsk.SetNativeStatus("COMPL", theSqlTransaction, null, null, out theErrorMessage) != BoundEntity.SetNativeStatusResult.Success)
                                throw new ErrorMessageException(theErrorMessage);
                        }
                        break;

                    // Cancellation from INLAV or SOSPE informs the assignee with CANCEL; the
                    // task's status is not changed here.
                    case "INLAV-ANNUL":
                    case "SOSPE-ANNUL":
                        if (!this.NotificaAIncaricato(theSqlTransaction, "CANCEL", out theErrorMessage))
                            throw new ErrorMessageException(theErrorMessage);
                        break;
                }

                return true;
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }
        }

        #region Utility_Functions

        /// <summary>
        /// Creates one NOTI of type theTipo for each member of theTask's team whose RUOLO____TXC
        /// equals COOR. Members are read as child TEUS rows of the TEAM through the IDTEAM___UID
        /// reference and filtered in memory with DataTable.Select. A team with no COOR rows creates
        /// nothing and still returns true. The first failed NOTI creation stops the loop and
        /// returns false.
        /// </summary>
        private bool NotificaAiCoordinatori(SqlTransaction theSqlTransaction, TASK theTask, string theTipo, out ErrorMessage theErrorMessage)
        {
            try
            {
                TEAM tea = new TEAM();
                tea.ID_RGD = theTask.IDTEAM_UID;

                if (!tea.Read(theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                TEUS teus = new TEUS();
                DataTable dt = new DataTable();

                if (!teus.Read(new BoundEntity.ParentReference(tea, "IDTEAM___UID"), dt, theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                foreach(DataRow dr in dt.Select("RUOLO____TXC = 'COOR'"))
                {
                    // A fresh TEUS for each row, loaded from the DataRow, supplies that member's
                    // IDUSER_UID as the recipient.
                    teus = new TEUS();
                    teus.LoadFromDataRow(dr);

                    NOTI noti = new NOTI();
                    noti.USERID_UID = teus.IDUSER_UID;
                    // Each notification points back at this assignment through RECOID_UID. Its
                    // type is one of the strings that TELNEREX_GetUserNotificationInfo and
                    // TELNEREX_PerformNotificationReaction switch on.
                    noti.RECOID_UID = this.ID_RGD;
                    noti.TIPO_TXG = theTipo;

                    if (noti.Create(theSqlTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success)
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

        /// <summary>
        /// Creates a single NOTI for the assignee, pointing at this assignment, with theTipo as its
        /// type; in this class that is NEW or CANCEL.
        /// </summary>
        private bool NotificaAIncaricato(SqlTransaction theSqlTransaction, String theTipo, out ErrorMessage theErrorMessage)
        {
            try
            {
                NOTI noti = new NOTI();
                noti.USERID_UID = this.IDUSER_UID;
                noti.RECOID_UID = this.ID_RGD;
                noti.TIPO_TXG = theTipo;

                if (noti.Create(theSqlTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success)
                    throw new ErrorMessageException(theErrorMessage);

                return true;
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }
        }

        /// <summary>
        /// Moves to SOSPE every assignment that WKS_GETALTREASSEGNAZIONIUTENTE returns for this
        /// assignee, with this assignment's id also passed to the procedure. The procedure decides
        /// which rows come back. Each row is loaded into its own ASGN and changed within the
        /// caller's transaction. The first failure stops the loop, and rows already handled stay
        /// changed inside the transaction.
        /// </summary>
        private bool SospendiAltreAssegnazioniUtente(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                DataTable dt = new DataTable();
                List<SqlParameter> pars = new List<SqlParameter>();
                pars.Add(SqlServerDriver.GetTypedParameter("@ID_USER", this.IDUSER_UID));
                pars.Add(SqlServerDriver.GetTypedParameter("@ID_ASGN", this.ID_RGD));

                if (!SqlServerDriver.ReadCustomTable("WKS_GETALTREASSEGNAZIONIUTENTE", pars, theSqlTransaction, out dt, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                foreach (DataRow dr in dt.Rows)
                {
                    ASGN asgn = new ASGN();
                    asgn.LoadFromDataRow(dr);

                    if (asgn.SetNativeStatus("SOSPE", theSqlTransaction, null, null, out theErrorMessage) != BoundEntity.SetNativeStatusResult.Success)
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

        #endregion

        #region TELNEREX_INotificationManager_implementation

        /// <summary>
        /// Builds the display data for a notification of type theType about this assignment. It
        /// reads the task, the user in the task's own IDUSER_UID (whose FULLNAME_TXG starts the
        /// subject) and the assignee (named in the descriptions). These reads use no transaction.
        /// An unrecognised type returns true with theNotificationInfo left null.
        /// </summary>
        public bool TELNEREX_GetUserNotificationInfo(string theType, string theData, out TELNEREX_NotificationInfo theNotificationInfo, out ErrorMessage theErrorMessage)
        {
            try
            {
                theNotificationInfo = null;
                TASK tsk = new TASK();
                tsk.ID_RGD = this.IDTASK_UID;
                
                if (!tsk.Read(out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                USER user = new USER();
                user.ID_RGD = tsk.IDUSER_UID;

                if (!user.Read(out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                USER usec = new USER();
                usec.ID_RGD = this.IDUSER_UID;

                if (!usec.Read(out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                switch (theType.ToUpper())
                {
                    case "NEW":
                        theNotificationInfo = new TELNEREX_NotificationInfo();
                        theNotificationInfo.TELNEREX_Title = "Ti è stato assegnato un nuovo task";
                        theNotificationInfo.TELNEREX_Icon = "document_gear";
                        // Only URGENTE_SNG equal to true gives High; any other value gives Normal.
                        theNotificationInfo.TELNEREX_NotificationLevel = (tsk.URGENTE_SNG == true ? TELNEREX_NotificationLevels.High : TELNEREX_NotificationLevels.Normal);
                        theNotificationInfo.TELNEREX_Subject = user.FULLNAME_TXG + ": " + tsk.OGGETTO_TXG;
                        // The task text is passed to Utility.TroncaTestoLungo with 500 as its
                        // limit before it becomes the description.
                        theNotificationInfo.TELNEREX_Description = Utility.TroncaTestoLungo(tsk.TESTO_TXX, 500);
                        // NEW offers accept and refuse. Refusing requires a note and accepting
                        // forbids one, which matches OnBeforeSetNativeStatus rejecting RIFIU
                        // without NTRIFIUT_TXX.
                        theNotificationInfo.TELNEREX_ReactionType = TELNEREX_ReactionTypes.AcceptRefuse;
                        theNotificationInfo.TELNEREX_RefusingNoteRequirement = TELNEREX_NoteRequirements.Required;
                        theNotificationInfo.TELNEREX_AcceptanceNoteRequirement = TELNEREX_NoteRequirements.NotAllowed;
                        theNotificationInfo.TELNEREX_AcceptVerb = "Ok, ci penso io";
                        theNotificationInfo.TELNEREX_RefuseVerb = "Non posso";
                        theNotificationInfo.TELNEREX_NoteCaption = "Se non puoi indica la motivazione";
                        break;

                    case "REASSIGN":
                        theNotificationInfo = new TELNEREX_NotificationInfo();
                        theNotificationInfo.TELNEREX_Title = "E' stata richiesta la riassegnazione di un task";
                        theNotificationInfo.TELNEREX_Icon = "documents_exchange";
                        theNotificationInfo.TELNEREX_NotificationLevel = (tsk.URGENTE_SNG == true ? TELNEREX_NotificationLevels.High : TELNEREX_NotificationLevels.Normal);
                        theNotificationInfo.TELNEREX_Subject = user.FULLNAME_TXG + ": " + tsk.OGGETTO_TXG;
                        theNotificationInfo.TELNEREX_Description = "L'operatore " + usec.FULLNAME_TXG + " ha chiesto di riassegnare il task in oggetto. Vuoi incaricare il primo operatore disponibile?";
                        theNotificationInfo.TELNEREX_ReactionType = TELNEREX_ReactionTypes.AcceptRefuse;
                        theNotificationInfo.TELNEREX_RefusingNoteRequirement = TELNEREX_NoteRequirements.NotAllowed;
                        theNotificationInfo.TELNEREX_AcceptanceNoteRequirement = TELNEREX_NoteRequirements.NotAllowed;
                        theNotificationInfo.TELNEREX_AcceptVerb = "Si";
                        theNotificationInfo.TELNEREX_RefuseVerb = "No, decido io";
                        break;

                    case "REFUSE":
                        theNotificationInfo = new TELNEREX_NotificationInfo();
                        theNotificationInfo.TELNEREX_Title = "L'assegnazione di un task è stata rifiutata";
                        theNotificationInfo.TELNEREX_Icon = "document_stop";
                        theNotificationInfo.TELNEREX_NotificationLevel = (tsk.URGENTE_SNG == true ? TELNEREX_NotificationLevels.High : TELNEREX_NotificationLevels.Normal);
                        theNotificationInfo.TELNEREX_Subject = user.FULLNAME_TXG + ": " + tsk.OGGETTO_TXG;
                        theNotificationInfo.TELNEREX_Description = "L'operatore " + usec.FULLNAME_TXG + " ha rifiutatao il task in oggetto con la seguente motivazione: \"" + this.NTRIFIUT_TXX + "\".";

                        // RICASSMN_SNG, set by the INLAV-RIASS branch, decides the reaction. True
                        // asks the coordinator a yes/no question whose Accept clears the flag;
                        // false only informs them with an Ok button.
                        if (tsk.RICASSMN_SNG)
                        {
                            theNotificationInfo.TELNEREX_Description += " Vuoi incaricare il primo operatore disponibile?";
                            theNotificationInfo.TELNEREX_ReactionType = TELNEREX_ReactionTypes.AcceptRefuse;
                            theNotificationInfo.TELNEREX_RefusingNoteRequirement = TELNEREX_NoteRequirements.NotAllowed;
                            theNotificationInfo.TELNEREX_AcceptanceNoteRequirement = TELNEREX_NoteRequirements.NotAllowed;
                            theNotificationInfo.TELNEREX_AcceptVerb = "Si";
                            theNotificationInfo.TELNEREX_RefuseVerb = "No, decido io";
                        }
                        else
                        {
                            theNotificationInfo.TELNEREX_Description += " Verrà incaricato il primo operatore disponibile.";
                            theNotificationInfo.TELNEREX_ReactionType = TELNEREX_ReactionTypes.Ok;
                            theNotificationInfo.TELNEREX_OkNoteRequirement = TELNEREX_NoteRequirements.NotAllowed;
                            theNotificationInfo.TELNEREX_OkVerb = "Ok, ho capito";
                        }
                        break;

                    case "CANCEL":

                        // The active session's DISP is read without a transaction.
                        DISP disp = null;
                        if (!SESS.ActiveSession.GetDisponibilitaUtente(null, out disp, out theErrorMessage))
                            throw new ErrorMessageException(theErrorMessage);

                        theNotificationInfo = new TELNEREX_NotificationInfo();
                        theNotificationInfo.TELNEREX_Title = "E' stata revocata l'assegnazione di un task";
                        theNotificationInfo.TELNEREX_Icon = "document_stop";
                        theNotificationInfo.TELNEREX_NotificationLevel = TELNEREX_NotificationLevels.High;
                        theNotificationInfo.TELNEREX_Subject = tsk.OGGETTO_TXG;
                        theNotificationInfo.TELNEREX_Description = "L'assegnazione del task in oggetto è stata revocata.";

                        // The offer to become available again is shown only when that DISP matches
                        // what the ATTES-INLAV branch creates for this task: TIPOSINO_SNG false,
                        // CAUSALE_TXC TASKS and the same IDTASK_UID compared upper-cased. Example:
                        // a DISP with CAUSALE_TXC TASKS but another task id falls to the plain Ok
                        // branch.
                        if (disp != null && disp.TIPOSINO_SNG == false && disp.CAUSALE_TXC == "TASKS" && disp.IDTASK_UID.ToUpper() == this.IDTASK_UID.ToUpper())
                        {
                            theNotificationInfo.TELNEREX_Description += " Voui renderti disponibile fin da subito per ricevere un altro task?";
                            theNotificationInfo.TELNEREX_ReactionType = TELNEREX_ReactionTypes.AcceptRefuse;
                            theNotificationInfo.TELNEREX_RefusingNoteRequirement = TELNEREX_NoteRequirements.NotAllowed;
                            theNotificationInfo.TELNEREX_AcceptanceNoteRequirement = TELNEREX_NoteRequirements.NotAllowed;
                            theNotificationInfo.TELNEREX_AcceptVerb = "Si";
                            theNotificationInfo.TELNEREX_RefuseVerb = "No, non ora";
                        }
                        else
                        {
                            theNotificationInfo.TELNEREX_ReactionType = TELNEREX_ReactionTypes.Ok;
                            theNotificationInfo.TELNEREX_OkNoteRequirement = TELNEREX_NoteRequirements.NotAllowed;
                            theNotificationInfo.TELNEREX_OkVerb = "Ok, ho capito";
                        }

                        break;
                }

                theErrorMessage = null;
                return true;
            }
            catch (Exception ex)
            {
                theNotificationInfo = null;
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }
        }

        /// <summary>
        /// Applies the user's reaction to a notification of type theType. It opens its own
        /// transaction from SqlServerDriver and commits after the switch. On any exception it rolls
        /// back and rethrows to the outer catch, which turns the exception into theErrorMessage and
        /// false. Reactions with no case, such as Refuse on REASSIGN, change nothing but still
        /// commit and return true.
        /// </summary>
        public bool TELNEREX_PerformNotificationReaction(string theType, string theData, TELNEREX_Reactions theReaction, string theNote, out ErrorMessage theErrorMessage)
        {
            try
            {
                SqlTransaction strSqlTransaction = SqlServerDriver.GetTransaction();

                try
                {
                    switch (theType.ToUpper())
                    {
                        case "NEW":
                            switch (theReaction)
                            {
                                case TELNEREX_Reactions.Accept:
                                    // Accepting moves this assignment to INLAV. Coming from ATTES,
                                    // this runs the ATTES-INLAV branch of OnAfterSetNativeStatus:
                                    // other assignments are suspended, the task goes to INLAV and
                                    // a DISP may be created.
                                    if (this.SetNativeStatus("INLAV", strSqlTransaction, null, null, out theErrorMessage) != BoundEntity.SetNativeStatusResult.Success)
                                        throw new ErrorMessageException(theErrorMessage);
                                    break;

                                case TELNEREX_Reactions.Refuse:
                                    // The note is stored before the status request because
                                    // OnBeforeSetNativeStatus rejects RIFIU when NTRIFIUT_TXX is
                                    // blank. A blank refusing note therefore fails and rolls back.
                                    this.NTRIFIUT_TXX = theNote;
                                    if (this.SetNativeStatus("RIFIU", strSqlTransaction, null, null, out theErrorMessage) != BoundEntity.SetNativeStatusResult.Success)
                                        throw new ErrorMessageException(theErrorMessage);
                                    break;
                            }
                            break;

                        case "REASSIGN":
                            switch (theReaction)
                            {
                                case TELNEREX_Reactions.Accept:
                                    TASK ta = new TASK();
                                    ta.ID_RGD = this.IDTASK_UID;

                                    if (!ta.Read(strSqlTransaction, out theErrorMessage))
                                        throw new ErrorMessageException(theErrorMessage);

                                    // Accepting a REASSIGN clears RICASSMN_SNG on a freshly read
                                    // task and saves it with Update; the task's status is not
                                    // touched.
                                    ta.RICASSMN_SNG = false;

                                    if (ta.Update(strSqlTransaction, out theErrorMessage) != BoundEntity.UpdateResult.Success)
                                        throw new ErrorMessageException(theErrorMessage);
                                    break;
                            }
                            break;

                        case "REFUSE":
                            switch (theReaction)
                            {
                                case TELNEREX_Reactions.Accept:
                                    TASK ta2 = new TASK();
                                    ta2.ID_RGD = this.IDTASK_UID;

                                    if (!ta2.Read(strSqlTransaction, out theErrorMessage))
                                        throw new ErrorMessageException(theErrorMessage);

                                    // Same handling as the REASSIGN acceptance: only the flag is
                                    // cleared and saved, so a later REFUSE notification falls to
                                    // the plain Ok branch.
                                    ta2.RICASSMN_SNG = false;

                                    if (ta2.Update(strSqlTransaction, out theErrorMessage) != BoundEntity.UpdateResult.Success)
                                        throw new ErrorMessageException(theErrorMessage);
                                    break;
                            }
                            break;

                        case "CANCEL":
                            switch (theReaction)
                            {
                                case TELNEREX_Reactions.Accept:
                                    // Accepting a CANCEL creates a DISP for the active session
                                    // with TIPOSINO_SNG true and neither a task nor CAUSALE_TXC
                                    // set. Its own ErrorMessage variable carries any failure into
                                    // the exception.
                                    DISP disp = new DISP();
                                    disp.TIPOSINO_SNG = true;
                                    disp.IDSESS_UID = SESS.ActiveSession.ID_RGD;
                                    ErrorMessage emdisp = null;

                                    if (disp.Create(strSqlTransaction, out emdisp) != BoundEntity.CreateResult.Success)
                                        throw new ErrorMessageException(emdisp);
                                    break;
                            }
                            break;
                    }
                    SqlServerDriver.CommitTransaction(strSqlTransaction);

                    theErrorMessage = null;
                    return true;
                }
                catch (Exception ex2)
                {
                    // Rolls back everything done in this call, including the status hooks and
                    // notifications run through strSqlTransaction, before the exception reaches
                    // the outer catch.
                    SqlServerDriver.RollbackTransaction(strSqlTransaction);
                    throw ex2;
                }
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }
        }

        #endregion

    }
}
