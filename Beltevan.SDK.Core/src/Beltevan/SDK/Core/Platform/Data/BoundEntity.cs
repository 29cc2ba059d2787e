/*
 * Supplies the abstract base for entities whose fields are described by BindingFigures and stored
 * through SqlServerDriver, plus serializable snapshot types for workflow status, transitions and
 * thread steps. Most operations come in pairs: an overload without a transaction opens one, calls
 * the transactional overload, then commits on success and rolls back on failure or exception.
 * Create, Update and Delete run fixed pipelines of right checks, virtual hooks, validation, the
 * SQL statement, companion RECO and RLOG rows and workflow SREC rows. The instance's ID_RGD keys
 * every RECO, log and query lookup, and cascade loops reload this same instance for each child
 * row.
 */
namespace Beltevan.SDK.Core.Platform.Data {
    using System;
    using System.Collections.Generic;
    using System.Reflection;
    using System.Data;
    using System.Data.SqlClient;
    using Modules.SEC.Classes;
    using Utility=Beltevan.SDK.Core.Platform.Utility;
    using Modules.APP.Classes;
    using Modules.WKF.Classes;
    using Modules.DMS.Classes;

    /// <summary>
    /// Extends MarshalByRefObject, so across an application-domain boundary callers hold a proxy to
    /// the instance rather than a copy; the nested info types are marked Serializable instead and
    /// travel by value. Subclasses supply the field layout through BindingFigures and customise
    /// behaviour by overriding the protected virtual bool hooks, which default to success with a
    /// null error.
    /// </summary>
    public abstract class BoundEntity : MarshalByRefObject {
        #region EMBEDDED TYPES

        /// <summary>
        /// Result of the Create family. The transactional Create returns ValidationError only when
        /// the unique-constraint check or Validate fails; an unsuitable isolation level, a failing
        /// hook, a failed statement or any workflow step yields UnexepectedError. The
        /// non-transactional wrappers roll back for every value other than Success.
        /// </summary>
        public enum CreateResult {
            Success=0,
            ValidationError=1,
            UnexepectedError=2
        }

        /// <summary>
        /// Result of the Update family. ValidationError comes from the system-record check,
        /// Validate or the unique-constraint check, all run before the UPDATE statement; every
        /// later failure, including a false OnEndUpdate, is reported as UnexepectedError.
        /// </summary>
        public enum UpdateResult {
            Success = 0,
            ValidationError = 1,
            UnexepectedError = 2
        }

        /// <summary>
        /// Result of SetNativeStatus. StatusChangedError means the native status stored on the RECO
        /// no longer matches the one derived from this instance's fields; TransitionNotAllowedError
        /// means no allowed transition starts from the current status; every other failure,
        /// including a thrown exception, becomes UnexepectedError.
        /// </summary>
        public enum SetNativeStatusResult {
            Success = 0,
            StatusChangedError = 1,
            TransitionNotAllowedError = 2,
            UnexepectedError = 3
        }

        #endregion

        #region EMBEDDED TYPES

        /// <summary>
        /// Names a parent entity and the field that links children to it. Read uses it to select
        /// the children; Delete, DeleteOnlyEntity, Garbage, SetAsDirty, SetAsCommitted and
        /// SetArbitraryState read the children and repeat their action once per row; DeleteBulk
        /// requires one with a non-null ParentEntity.
        /// </summary>
        public class ParentReference : MarshalByRefObject {

            private BoundEntity ourParentEntity;
            private string ourFieldName;

            /// <summary>
            /// Stores both values as given, without checking that the field belongs to the child
            /// type.
            /// </summary>
            public ParentReference(BoundEntity theParentEntity, string theFieldName) {
                ourParentEntity = theParentEntity;
                ourFieldName = theFieldName;
            }

            public BoundEntity ParentEntity {
                get {
                    return ourParentEntity;
                }
            }

            public string FieldName {
                get {
                    return ourFieldName;
                }
            }

        }

        /// <summary>
        /// Serializable snapshot of the current workflow status of one RECO together with the
        /// transitions the current user may take from it. Every field stays at its default until
        /// Read finds exactly one status row, which GetStatusInfo detects through a null StatusId.
        /// </summary>
        [Serializable]
        public class StatusInfo {

            private string ourStatusId;
            private string ourStatusName;
            private string ourStatusDescription;
            private string ourStatusIcon;
            /// <summary>
            /// Starts at -1 and keeps that value whenever Read finds no single status row.
            /// </summary>
            private long ourStatusColor = -1;
            private DateTime ourStatusDate;
            private string ourStatusNote;
            private string ourStatusCode;
            private bool ourStatusIsTerminal;
            private string ourStatusAlert;
            private string ourUserId;
            private string ourUserFullName;
            private string ourInChargeType;
            private string ourInChargeName;
            private string ourTransitionId;
            /// <summary>
            /// Read appends to this list and never clears it; the TransitionsInfo property hands
            /// out this same list instance, so changes made by a caller affect the snapshot.
            /// </summary>
            private List<TransitionInfo> ourTransitionsInfo = new List<TransitionInfo>();

            /// <summary>
            /// Loads the status for theRECO through SEC_GETSTATUSINFO keyed by its ID_RGD and, when
            /// exactly one row comes back, its transitions through SEC_GETSTATUSTRANSITIONSINFO
            /// with the same parameter. Each failure is thrown and caught at the end, so it reaches
            /// the caller as false plus an ErrorMessage; that message is rebuilt from the exception
            /// text and carries the Unknown type, losing the category of the original message.
            /// </summary>
            public bool Read(SqlTransaction theSqlTransaction, RECO theRECO, out ErrorMessage theErrorMessage) {
                try {
                    List<SqlParameter> parameters = new List<SqlParameter>();
                    parameters.Add(new SqlParameter("@ID", theRECO.ID_RGD));
                    DataTable table = new DataTable();
                    if (!SqlServerDriver.ReadCustomTable("SEC_GETSTATUSINFO", parameters, theSqlTransaction, out table, out theErrorMessage)) {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                    // Zero or several rows leave every field at its default and still return true;
                    // GetStatusInfo then finds StatusId null and reports no status.
                    if (table.Rows.Count == 1) {
                        DataRow statusRow = table.Rows[0];
                        ourStatusId = statusRow["StatusId"].ToString();
                        ourStatusName = statusRow["StatusName"].ToString();
                        ourStatusDescription = statusRow["StatusDescription"].ToString();
                        ourStatusIcon = statusRow["StatusIcon"].ToString();
                        // Convert.ToInt64, Convert.ToDateTime and Convert.ToBoolean throw
                        // InvalidCastException on DBNull, so a NULL in StatusColor, StatusDate or
                        // StatusIsTerminal makes the whole Read fail, whereas the ToString columns
                        // turn NULL into an empty string.
                        ourStatusColor = Convert.ToInt64(statusRow["StatusColor"]);
                        ourStatusDate = Convert.ToDateTime(statusRow["StatusDate"]);
                        ourStatusNote = statusRow["StatusNote"].ToString();
                        ourStatusCode = statusRow["StatusCode"].ToString();
                        ourStatusIsTerminal = Convert.ToBoolean(statusRow["StatusIsTerminal"]);
                        ourStatusAlert = statusRow["StatusAlert"].ToString();
                        ourUserId = statusRow["UserId"].ToString();
                        ourUserFullName = statusRow["UserFullName"].ToString();
                        ourInChargeName = statusRow["InChargeName"].ToString();
                        ourInChargeType = statusRow["InChargeType"].ToString();
                        ourTransitionId = statusRow["TransitionId"].ToString();

                        DataTable transitionsTable = new DataTable();
                        // Transitions are read only when the status row exists; the parameters
                        // list built for the status query is passed again, so both queries see the
                        // same @ID.
                        if (!SqlServerDriver.ReadCustomTable("SEC_GETSTATUSTRANSITIONSINFO", parameters, theSqlTransaction, out transitionsTable, out theErrorMessage)) {
                            throw new ErrorMessageException(theErrorMessage);
                        }
                        foreach (DataRow transitionRow in transitionsTable.Rows) {
                            TransitionInfo transitionInfo = new TransitionInfo();
                            // Each row is parsed before the right checks below, so a malformed row
                            // fails the whole Read even for a transition the user could not take.
                            if (!transitionInfo.Read(transitionRow, out theErrorMessage)) {
                                throw new ErrorMessageException(theErrorMessage);
                            }
                            // Builds the object code whose rights govern this transition. Example:
                            // EntityModelNumber "M1", current StatusCode "OPEN" and
                            // TargetStatusCode "DONE" give "M1_OPEN_DONE".
                            string transitionObjectCode = transitionRow["EntityModelNumber"].ToString() + "_" + ourStatusCode + "_" + transitionRow["TargetStatusCode"].ToString();
                            // A transition is kept when the user holds CREATE on its object code,
                            // or when the record owner is among the users holding CREATE on it, or
                            // when the user holds CREATE_INCHARGE and is currently in charge of
                            // the record; transitions failing all three are dropped without any
                            // error.
                            if (SESS.TryValidate(theSqlTransaction, transitionObjectCode, "CREATE")) {
                                ourTransitionsInfo.Add(transitionInfo);
                            } else if (SESS.GetRelatedUserByRightOnObject(theSqlTransaction, "CREATE", transitionObjectCode).Contains(theRECO.OWNER_OWN.ToUpper())) {
                                ourTransitionsInfo.Add(transitionInfo);
                            } else if (SESS.TryValidate(theSqlTransaction, transitionObjectCode, "CREATE_INCHARGE")) {
                                bool isInCharge = false;
                                // CurrentUserIsInCharge is asked only on this third branch, after
                                // the first two checks failed and CREATE_INCHARGE was granted.
                                if (!theRECO.CurrentUserIsInCharge(theSqlTransaction, out isInCharge, out theErrorMessage)) {
                                    throw new ErrorMessageException(theErrorMessage);
                                }
                                if (isInCharge) {
                                    ourTransitionsInfo.Add(transitionInfo);
                                }
                            }
                        }
                    }
                    // Success is reported even when no status row existed and the transition list
                    // stayed empty.
                    theErrorMessage = null;
                    return true;
                } catch (Exception ex) {
                    theErrorMessage = new ErrorMessage(ex);
                    return false;
                }
            }

            public string StatusId {
                get {
                    return ourStatusId;
                }
            }

            public string TransitionId {
                get {
                    return ourTransitionId;
                }
            }

            public string StatusName {
                get {
                    return ourStatusName;
                }
            }

            public string StatusDescription {
                get {
                    return ourStatusDescription;
                }
            }

            public string StatusIcon {
                get {
                    return ourStatusIcon;
                }
            }

            public long StatusColor {
                get {
                    return ourStatusColor;
                }
            }

            public DateTime StatusDate {
                get {
                    return ourStatusDate;
                }
            }

            public string StatusNote {
                get {
                    return ourStatusNote;
                }
            }

            public string StatusCode {
                get {
                    return ourStatusCode;
                }
            }

            public bool StatusIsTerminal {
                get {
                    return ourStatusIsTerminal;
                }
            }

            public string StatusAlert {
                get {
                    return ourStatusAlert;
                }
            }

            public string UserId {
                get {
                    return ourUserId;
                }
            }

            public string UserFullName {
                get {
                    return ourUserFullName;
                }
            }

            public string InChargeType {
                get {
                    return ourInChargeType;
                }
            }

            public string InChargeName {
                get {
                    return ourInChargeName;
                }
            }

            public List<TransitionInfo> TransitionsInfo {
                get {
                    return ourTransitionsInfo;
                }
            }

            /// <summary>
            /// Describes one transition from the current status to a target status. Read(DataRow)
            /// fills it from a row already fetched; Read(string, ...) fetches the row for one
            /// target status and then appends any conditional alerts.
            /// </summary>
            [Serializable]
            public class TransitionInfo {

                private string ourTargetStatusId;
                private string ourTransitionId;
                private string ourTransitionName;
                private string ourTransitionDescription;
                private bool ourTransitionNoteRequired;
                private string ourTransitionAlert;
                private string ourTransitionFeedbackId;
                private string ourTargetStatusName;
                private long ourTargetStatusColor = -1;
                private string ourTargetStatusDescription;
                private string ourTargetStatusIcon;
                private string ourTargetStatusCode;
                private bool ourTargetStatusIsTerminal;

                /// <summary>
                /// Queries SEC_GETSTATUSTRANSITIONINFO with the entity id and target status id and
                /// parses the row when exactly one is returned. The conditional-alert lookup
                /// through TENT runs in every case, using whatever TransitionId holds at that
                /// point. Failures are caught and returned as an Unknown-type ErrorMessage.
                /// </summary>
                public bool Read(string theTargetStatusId, SqlTransaction theSqlTransaction, string theEntityId, out ErrorMessage theErrorMessage) {
                    try {
                        List<SqlParameter> parameters = new List<SqlParameter>();
                        parameters.Add(new SqlParameter("@ID", theEntityId));
                        parameters.Add(new SqlParameter("@STATUSID", theTargetStatusId));
                        DataTable table = new DataTable();
                        if (!SqlServerDriver.ReadCustomTable("SEC_GETSTATUSTRANSITIONINFO", parameters, theSqlTransaction, out table, out theErrorMessage)) {
                            throw new ErrorMessageException(theErrorMessage);
                        }
                        if (table.Rows.Count == 1) {
                            if (!Read(table.Rows[0], out theErrorMessage)) {
                                throw new ErrorMessageException(theErrorMessage);
                            }
                        }
                        TENT objTENT = new TENT();
                        objTENT.ID_RGD = TransitionId;
                        string conditionalAlert = null;
                        // GetAlertCondizionali receives the entity id and a TENT whose ID_RGD is
                        // the transition id; a null or empty result leaves the stored alert as it
                        // is.
                        if (!objTENT.GetAlertCondizionali(theEntityId, out conditionalAlert, out theErrorMessage)) {
                            throw new ErrorMessageException(theErrorMessage);
                        }
                        // Merges the alerts: a stored "A" and a conditional "B" give "A" +
                        // Environment.NewLine + "B"; a null or empty stored alert is replaced by
                        // "B" alone.
                        if (conditionalAlert != null && conditionalAlert != "") {
                            if (ourTransitionAlert == null || ourTransitionAlert == "") {
                                ourTransitionAlert = conditionalAlert;
                            } else {
                                ourTransitionAlert += Environment.NewLine + conditionalAlert;
                            }
                        }
                        theErrorMessage = null;
                        return true;
                    } catch (Exception ex) {
                        theErrorMessage = new ErrorMessage(ex);
                        return false;
                    }
                }

                /// <summary>
                /// Copies the transition columns from an already fetched row. A missing column
                /// makes the DataRow indexer throw ArgumentException, and a NULL in
                /// TransitionNoteRequired, TargetStatusColor or TargetStatusIsTerminal makes the
                /// Convert calls throw; both are caught and returned as false.
                /// </summary>
                public bool Read(DataRow theDataRow, out ErrorMessage theErrorMessage) {
                    try {
                        // DBNull.ToString returns an empty string, so NULL text columns arrive
                        // here as "" rather than null.
                        ourTargetStatusId = theDataRow["TargetStatusId"].ToString();
                        ourTransitionId = theDataRow["TransitionId"].ToString();
                        ourTransitionName = theDataRow["TransitionName"].ToString();
                        ourTransitionDescription = theDataRow["TransitionDescription"].ToString();
                        ourTransitionNoteRequired = Convert.ToBoolean(theDataRow["TransitionNoteRequired"]);
                        ourTransitionAlert = theDataRow["TransitionAlert"].ToString();
                        ourTransitionFeedbackId = theDataRow["TransitionFeedbackId"].ToString();
                        ourTargetStatusName = theDataRow["TargetStatusName"].ToString();
                        ourTargetStatusColor = Convert.ToInt64(theDataRow["TargetStatusColor"]);
                        ourTargetStatusDescription = theDataRow["TargetStatusDescription"].ToString();
                        ourTargetStatusIcon = theDataRow["TargetStatusIcon"].ToString();
                        ourTargetStatusCode = theDataRow["TargetStatusCode"].ToString();
                        ourTargetStatusIsTerminal = Convert.ToBoolean(theDataRow["TargetStatusIsTerminal"]);
                        theErrorMessage = null;
                        return true;
                    } catch (Exception ex) {
                        theErrorMessage = new ErrorMessage(ex);
                        return false;
                    }
                }

                public string TargetStatusId {
                    get {
                        return ourTargetStatusId;
                    }
                }

                public string TransitionId {
                    get {
                        return ourTransitionId;
                    }
                }

                public string TransitionName {
                    get {
                        return ourTransitionName;
                    }
                }

                public string TransitionDescription {
                    get {
                        return ourTransitionDescription;
                    }
                }

                public bool TransitionNoteRequired {
                    get {
                        return ourTransitionNoteRequired;
                    }
                }

                public string TransitionAlert {
                    get {
                        return ourTransitionAlert;
                    }
                }

                public string TransitionFeedbackId {
                    get {
                        return ourTransitionFeedbackId;
                    }
                }

                public string TargetStatusName {
                    get {
                        return ourTargetStatusName;
                    }
                }

                public long TargetStatusColor {
                    get {
                        return ourTargetStatusColor;
                    }
                }

                public string TargetStatusDescription {
                    get {
                        return ourTargetStatusDescription;
                    }
                }

                public string TargetStatusIcon {
                    get {
                        return ourTargetStatusIcon;
                    }
                }

                public string TargetStatusCode {
                    get {
                        return ourTargetStatusCode;
                    }
                }

                public bool TargetStatusIsTerminal {
                    get {
                        return ourTargetStatusIsTerminal;
                    }
                }
            }
        }

        /// <summary>
        /// Serializable summary of the thread an entity belongs to: thread id and name, the
        /// entity's status snapshot and the list of steps. Read takes no transaction and passes
        /// null or none to every lookup.
        /// </summary>
        [Serializable]
        public class ThreadInfo {

            private string ourId;
            private string ourName;
            private BoundEntity.StatusInfo ourStatusInfo;
            private List<StepInfo> ourStepsInfo = new List<StepInfo>();

            /// <summary>
            /// Reads the RECO for theEntityId, asks it for its THRD, loads the status for that RECO
            /// and then every step row from SEC_GETTHREADSTEPSINFO. The first failure is thrown and
            /// caught, returning false with an Unknown-type ErrorMessage; values set before the
            /// failure stay on the instance, but GetThreadInfo discards the instance in that case.
            /// </summary>
            public bool Read(string theEntityId, out ErrorMessage theErrorMessage) {
                try {
                    RECO objRECO = new RECO();
                    objRECO.ID_RGD = theEntityId;
                    if (!objRECO.Read(out theErrorMessage)) {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                    THRD objTHRD = null;
                    if (!objRECO.GetThread(null, out objTHRD, out theErrorMessage)) {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                    ourName = objTHRD.NOME_TXG;
                    ourId = objTHRD.ID_RGD;
                    ourStatusInfo = new BoundEntity.StatusInfo();
                    if (!ourStatusInfo.Read(null, objRECO, out theErrorMessage)) {
                        // The half-built status is dropped before throwing so a failed read does
                        // not expose it through StatusInfo.
                        ourStatusInfo = null;
                        throw new ErrorMessageException(theErrorMessage);
                    }
                    List<SqlParameter> parameters = new List<SqlParameter>();
                    parameters.Add(new SqlParameter("@ID", theEntityId));
                    DataTable table = new DataTable();
                    // This overload takes no transaction argument, unlike the other
                    // ReadCustomTable calls in this class.
                    if (!SqlServerDriver.ReadCustomTable("SEC_GETTHREADSTEPSINFO", parameters, out table, out theErrorMessage)) {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                    // Steps are added in the order the query returns them; one unparsable row
                    // aborts the read after the earlier steps were already added.
                    foreach (DataRow row in table.Rows) {
                        StepInfo stepInfo = new StepInfo();
                        if (!stepInfo.Read(row, out theErrorMessage)) {
                            throw new ErrorMessageException(theErrorMessage);
                        }
                        ourStepsInfo.Add(stepInfo);
                    }
                    theErrorMessage = null;
                    return true;
                } catch (Exception ex) {
                    theErrorMessage = new ErrorMessage(ex);
                    return false;
                }
            }

            public string Id {
                get {
                    return ourId;
                }
            }

            public string Name {
                get {
                    return ourName;
                }
            }

            public BoundEntity.StatusInfo StatusInfo {
                get {
                    return ourStatusInfo;
                }
            }

            public List<StepInfo> StepsInfo {
                get {
                    return ourStepsInfo;
                }
            }

            /// <summary>
            /// One historical step of a thread: user, status, date, note and alert. Fields stay at
            /// their defaults, with the colour at -1, until Read parses a row.
            /// </summary>
            [Serializable]
            public class StepInfo {

                private string ourUserFullName;
                private string ourStatusName;
                private string ourStatusIcon;
                private long ourStatusColor = -1;
                private string ourStepNote;
                private string ourStepAlert;
                private DateTime ourStepDate;

                /// <summary>
                /// Parses one SEC_GETTHREADSTEPSINFO row; a NULL StatusColor or StepDate makes the
                /// Convert calls throw, which is caught and returned as false with an Unknown-type
                /// message.
                /// </summary>
                public bool Read(DataRow theDataRow, out ErrorMessage theErrorMessage) {
                    try {
                        ourUserFullName = theDataRow["UserFullName"].ToString();
                        ourStatusName = theDataRow["StatusName"].ToString();
                        ourStatusIcon = theDataRow["StatusIcon"].ToString();
                        ourStatusColor = Convert.ToInt64(theDataRow["StatusColor"]);
                        ourStepNote = theDataRow["StepNote"].ToString();
                        ourStepAlert = theDataRow["StepAlert"].ToString();
                        ourStepDate = Convert.ToDateTime(theDataRow["StepDate"]);
                        theErrorMessage = null;
                        return true;
                    } catch (Exception ex) {
                        theErrorMessage = new ErrorMessage(ex);
                        return false;
                    }
                }

                public string UserFullName {
                    get {
                        return ourUserFullName;
                    }
                }

                public string StatusName {
                    get {
                        return ourStatusName;
                    }
                }

                public string StatusIcon {
                    get {
                        return ourStatusIcon;
                    }
                }

                public long StatusColor {
                    get {
                        return ourStatusColor;
                    }
                }

                public string StepNote {
                    get {
                        return ourStepNote;
                    }
                }

                public string StepAlert {
                    get {
                        return ourStepAlert;
                    }
                }

                public DateTime StepDate {
                    get {
                        return ourStepDate;
                    }
                }
            }
        }

        #endregion


        #region DATA

        /// <summary>
        /// Created on first access by the BindingFigures property with this entity as argument;
        /// bound-field values in this class are read and written through it.
        /// </summary>
        private BindingFigures ourBindingFigures;

        /// <summary>
        /// Set through OwnerEntity; the setter, not this field, is what writes the owner's id into
        /// a field.
        /// </summary>
        private BoundEntity ourOwnerEntity;
        private IProgressManager ourProgressManager;

        /// <summary>
        /// Account and session ids are plain strings set through SetAccountId and SetSessionId;
        /// GetBoundEntityInstance sets both, while the company id is set only by an explicit
        /// SetCompanyId call. The account id is copied into the RLOG rows this class writes and,
        /// for entities with a native status, into the RECO.
        /// </summary>
        private string ourAccountId;
        private string ourSessionId;
        private string ourCompanyId;
        /// <summary>
        /// Cleared at the start of Create, CreateRaw, both transactional CreateBatch overloads,
        /// Update and UpdateRaw; apart from those resets only TELNEREX_CORE_SetLastWarning sets it,
        /// so the warning read afterwards belongs to the last of those calls.
        /// </summary>
        private string ourLastWarning;

        /// <summary>
        /// Key shared by the entity row and its RECO: FindMasterRecord reads the RECO with this
        /// same id. It is null on a new instance until CreateMasterRecord copies the id of the RECO
        /// it created, and batch creation assigns a fresh Guid string instead.
        /// </summary>
        public string ID_RGD;
        /// <summary>
        /// LoadFromDataRow unboxes ID_______IDE with a (long) cast, so the column must hold a
        /// 64-bit integer; any other numeric type throws InvalidCastException.
        /// </summary>
        public long ID_IDE;

        /// <summary>
        /// True on a new instance. A successful single-entity Read, Create or CreateBatch clears
        /// it, LoadFromDataRow takes it from an optional REQUIRE_CREATE column and LoadFromEntity
        /// from its argument; TELNEREXGetLastModificationDate returns null while it is true.
        /// </summary>
        private bool ourRequireCreate = true;

        /// <summary>
        /// True only while SetNativeStatus runs its hooks and update, and reset in a finally block;
        /// TELNEREXNativeStatusChanging lets overridden hooks such as OnBeforeUpdate see that the
        /// update comes from a native status change.
        /// </summary>
        private bool ourNativeStatusChanging;

        #endregion

        #region ACCESSORI

        /// <summary>
        /// Protected read access to the ids stored by the SetXxx methods; CreateBatch passes the
        /// account and session ids on to every entity it instantiates.
        /// </summary>
        protected string TELNEREXAccountId {
            get {
                return ourAccountId;
            }
        }

        protected string TELNEREXSessionId {
            get {
                return ourSessionId;
            }
        }

        protected string TELNEREXCompanyId {
            get {
                return ourCompanyId;
            }
        }

        protected bool TELNEREXNativeStatusChanging {
            get {
                return ourNativeStatusChanging;
            }
        }

        /// <summary>
        /// Lazily creates the BindingFigures on first use; the OwnerEntity setter relies on this
        /// having happened before it touches ourBindingFigures directly.
        /// </summary>
        public BindingFigures BindingFigures {
            get {
                if (ourBindingFigures == null) {
                    ourBindingFigures = new BindingFigures(this);
                }
                return ourBindingFigures;
            }
        }

        /// <summary>
        /// Setting a non-null owner looks for the one required parent-binding field whose
        /// foreign-key type is the owner's exact type or its direct base type and writes the
        /// owner's ID_RGD into it. Example: required fields A and B bound to types Order and
        /// Customer with an Order as owner, so A receives the order's id. With two required matches
        /// nothing is written; setting null only clears the reference and leaves field values
        /// untouched.
        /// </summary>
        public BoundEntity OwnerEntity {
            get {
                return ourOwnerEntity;
            }
            set {
                ourOwnerEntity = value;
                if (value != null) {
                    string fieldName = null;
                    foreach (ParentBinding parentBinding in BindingFigures.GetParentBindings()) {
                        // Only one level of inheritance is checked: an owner whose grandparent
                        // type is the foreign-key type does not match.
                        if (parentBinding.ForeignKeyEntity.Equals(ourOwnerEntity.GetType()) ||
                            parentBinding.ForeignKeyEntity.Equals(ourOwnerEntity.GetType().BaseType)) {
                            // Non-required matching fields are ignored, so an optional link to the
                            // owner type neither blocks nor receives the assignment.
                            if (BindingFigures.GetFieldRule(parentBinding.TargetFieldName).IsRequired) {
                                if (fieldName != null)   {
                                    // Vuol dire che ci sono più campi di tipo relazione per l'entità padrone, bisogna fare
                                    //   un casting esplicito per impostare l'entità padrone
                                    fieldName = null;
                                    break;
                                }
                                fieldName = parentBinding.TargetFieldName;
                            }
                        }
                    }
                    if (fieldName != null)   {
                        // The loop above read BindingFigures at least once, so ourBindingFigures
                        // is already created here.
                        ourBindingFigures.SetFieldValue(fieldName, value.ID_RGD);
                    }
                }
            }
        }

        #endregion

        #region METODI DI GESTIONE

        /// <summary>
        /// These setters store the ids without checks; later RECO and RLOG writes use the account
        /// id current at that time.
        /// </summary>
        public void SetAccountId(string theAccountId) {
            ourAccountId = theAccountId;
        }

        public void SetSessionId(string theSessionId) {
            ourSessionId = theSessionId;
        }

        public void SetCompanyId(string theCompanyId) {
            ourCompanyId = theCompanyId;
        }

        /// <summary>
        /// Builds an entity from a model number by taking its fourth and fifth dash-separated parts
        /// as module and class names and creating Modules.&lt;fourth&gt;.Classes.&lt;fifth&gt; by
        /// reflection, in this assembly when one of the first two prefix tests matches and
        /// otherwise in the custom core assembly, if one is set. Fewer than five parts, a null
        /// number, an unknown type or a type that is not a BoundEntity all end in the catch and
        /// return false with the entity null.
        /// </summary>
        public static bool GetBoundEntityInstance(string theModelNumber, string theAccountId, string theSessionId, out BoundEntity theBoundEntity, out ErrorMessage theErrorMessage) {
            try {
                theErrorMessage = null;
                theBoundEntity = null;

                if (theModelNumber.Length == 23 && theModelNumber.StartsWith("MSTMDL") || theModelNumber.StartsWith("MSTSYS")) {
                    // Example: "MSTSYS-PRJ-ERP-SEC-RECO" resolves to type
                    // Beltevan.SDK.Core.Modules.SEC.Classes.RECO in this assembly.
                    theBoundEntity = (BoundEntity)Assembly.GetExecutingAssembly().CreateInstance("Beltevan.SDK.Core.Modules." + theModelNumber.Split(new char[] { '-' })[3] + ".Classes." + theModelNumber.Split(new char[] { '-' })[4]);
                } else if (theModelNumber.Length == 20 && theModelNumber.StartsWith("TELNEREX-PRJ")) {
                    // Example: the 20-character number "TELNEREX-PRJ-X-AB-CD" splits into five
                    // parts and yields the type name Beltevan.SDK.Core.Modules.AB.Classes.CD.
                    theBoundEntity = (BoundEntity)Assembly.GetExecutingAssembly().CreateInstance("Beltevan.SDK.Core.Modules." + theModelNumber.Split(new char[] { '-' })[3] + ".Classes." + theModelNumber.Split(new char[] { '-' })[4]);
                } else if (BoundApplication.Current.CustomCoreAssembly != null) {
                    // Custom types are looked up under the custom assembly's own simple name; an
                    // assembly named Custom.Core would give Custom.Core.Modules.AB.Classes.CD for
                    // the same number.
                    theBoundEntity =
                        (BoundEntity)BoundApplication.Current.CustomCoreAssembly.CreateInstance(BoundApplication.Current.CustomCoreAssembly.GetName().Name + ".Modules." + theModelNumber.Split(new char[] { '-' })[3] + ".Classes." + theModelNumber.Split(new char[] { '-' })[4]);
                }

                // Only the account and session ids are set here; the company id stays null until
                // SetCompanyId is called.
                if (theBoundEntity != null) {
                    theBoundEntity.SetAccountId(theAccountId);
                    theBoundEntity.SetSessionId(theSessionId);

                    return true;
                } else {
                    // A null result from CreateInstance, which means the type name was not found,
                    // is turned into an exception so the catch reports it like every other
                    // failure.
                    throw new Exception("Entity not found");
                }
            } catch (Exception ex) {
                theErrorMessage = new ErrorMessage(ex);
                theBoundEntity = null;
                return false;
            }
        }

        /// <summary>
        /// Virtual so subclasses can decide themselves; the base answer is the ourRequireCreate
        /// flag.
        /// </summary>
        public virtual bool RequireCreate() {
            return ourRequireCreate;
        }

        /// <summary>
        /// Reads IsRequired from the field's rule in BindingFigures; subclasses may override it to
        /// make the requirement depend on other values.
        /// </summary>
        public virtual bool FieldValueIsRequired(string theBoundFieldName) {
            return BindingFigures.GetFieldRule(theBoundFieldName).IsRequired;
        }

        /// <summary>
        /// Opens its own transaction, commits when the transactional overload succeeds and rolls
        /// back when it returns false or throws; an exception is rethrown after the rollback. Many
        /// of the wrappers below follow this same pattern.
        /// </summary>
        public bool GetSummary(out string theSummaryText, out ErrorMessage theErrorMessage) {
            SqlTransaction sqlTransaction = SqlServerDriver.GetTransaction();
            bool success = true;
            try {
                success = GetSummary(sqlTransaction, out theSummaryText, out theErrorMessage);
            } catch (Exception ex) {
                SqlServerDriver.RollbackTransaction(sqlTransaction);
                throw ex;
            }
            if (!success) {
                SqlServerDriver.RollbackTransaction(sqlTransaction);
                return false;
            }
            SqlServerDriver.CommitTransaction(sqlTransaction);
            return success;
        }   

        /// <summary>
        /// The default summary is just the id; overrides can compose readable text within the
        /// caller's transaction.
        /// </summary>
        public virtual bool GetSummary(SqlTransaction theSqlTransaction, out string theSummaryText, out ErrorMessage theErrorMessage) {
            theSummaryText = ID_RGD;
            theErrorMessage = null;
            return true;
        }

        /// <summary>
        /// The default returns no talking id; CreateMasterRecord and UpdateOnMasterRecord store
        /// whatever an override returns in the RECO's TALKID_TXG, and TELNEREX_CreateTalkingId can
        /// build one that differs from the similar ids already stored.
        /// </summary>
        public virtual bool GetTalkingId(SqlTransaction theSqlTransaction, out string theTalkingId, out ErrorMessage theErrorMessage) {
            theTalkingId = null;
            theErrorMessage = null;
            return true;
        }

        /// <summary>
        /// This method permit the execution of some particular scenarios during the record update. 
        /// </summary>
        public virtual bool EvaluateSystemRecordUpdate(SqlTransaction theSqlTransaction, out bool theCanUpdate, out string theCannotUpdateMessage, out ErrorMessage theErrorMessage) {
            // With the default theCanUpdate false, ValidateUpdateSystemRecord rejects every update
            // of an entity whose RECO has SISTEMA_SNG set; an override must return true with
            // theCanUpdate true to allow one, or false to fail with its own error.
            theCannotUpdateMessage = "";
            theErrorMessage = null;
            theCanUpdate = false;
            return true;
        }

        /// <summary>
        /// Stored only to be handed to SqlServerDriver.ExecuteBatchCreateStatement by CreateBatch;
        /// null is accepted here.
        /// </summary>
        public void SetProgressManager(IProgressManager theProgressManager) {
            ourProgressManager = theProgressManager;
        }

        protected IProgressManager ProgressManager {
            get {
                return ourProgressManager;
            }
        }

        #endregion

        #region VALIDATION

        /// <summary>
        /// Runs validation in a transaction of its own, committing on success; the base checks
        /// issue no SQL, though Validate can rewrite mobile numbers in memory.
        /// </summary>
        public bool Validate(out ErrorMessage theErrorMessage) {
            SqlTransaction sqlTransaction = SqlServerDriver.GetTransaction();
            bool success = true;
            try {
                success = Validate(sqlTransaction, out theErrorMessage);
            } catch (Exception ex) {
                SqlServerDriver.RollbackTransaction(sqlTransaction);
                throw ex;
            }
            if (!success) {
                SqlServerDriver.RollbackTransaction(sqlTransaction);
                return false;
            }
            SqlServerDriver.CommitTransaction(sqlTransaction);
            return success;

        }

        /// <summary>
        /// Checks each bound field that has a rule, stopping at the first failure with a
        /// LogicalViolation message that names the field description: required values, string
        /// length limits, and the EML and CEL rule codes. Only when every field passes does
        /// OnAfterValidate run. Valid CEL values that differ from their normalized form are
        /// rewritten in the entity, so calling Validate can change field values.
        /// </summary>
        public virtual bool Validate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage) {
            foreach (FieldBinding fieldBinding in BindingFigures.FieldDefinitions) {
                FieldRule rule = BindingFigures.GetFieldRule(fieldBinding.FieldName);
                if (rule != null) {
                    // A field with a SqlDefault is exempt; only a null value counts as missing, so
                    // an empty string passes this check.
                    if (rule.IsRequired && fieldBinding.SqlDefault == null) {
                        if (BindingFigures.GetFieldValue(fieldBinding.FieldName) == null) {
                            theErrorMessage = new ErrorMessage("Inserire un valore per il campo \"" + fieldBinding.FieldDescription + "\"", ErrorMessage.ErrorMessageTypes.LogicalViolation);
                            return false;
                        }
                    }
                    if (rule is FieldRuleString) {
                        // String
                        FieldRuleString frs = (FieldRuleString)rule;
                        object fieldValue = BindingFigures.GetFieldValue(fieldBinding.FieldName);
                        // Length limits apply only when MaxLength plus MinLength is positive and
                        // the value is non-empty. Example with MaxLength 10 and MinLength 3: "ab"
                        // fails as too short, "abcdefghijk" fails as too long, and an empty or
                        // null value is not checked at all.
                        if ((frs.MaxLength + frs.MinLength) > 0) {
                            int fieldLength = fieldValue == null ? 0 : fieldValue.ToString().Length;
                            if (fieldLength > 0) {
                                if (fieldLength > frs.MaxLength) {
                                    theErrorMessage = new ErrorMessage("La lunghezza del valore per il campo \"" + fieldBinding.FieldDescription + "\" deve essere al massimo di " + frs.MaxLength + " caratteri", ErrorMessage.ErrorMessageTypes.LogicalViolation);
                                    return false;
                                }
                                if (fieldLength < frs.MinLength) {
                                    theErrorMessage = new ErrorMessage("La lunghezza del valore per il campo \"" + fieldBinding.FieldDescription + "\" deve essere di almeno " + frs.MinLength + " caratteri", ErrorMessage.ErrorMessageTypes.LogicalViolation);
                                    return false;
                                }
                            }
                        }
                        if (fieldValue != null && rule.RuleCode == "EML") {
                            // Email
                            if (fieldValue.ToString().Split(new char[] { '@' }).Length == 2 && fieldValue.ToString().Split(new char[] { '@' })[1].Split(new char[] { '.' }).Length >= 2 && fieldValue.ToString().Trim().IndexOf(' ') <= 0) {
                                // A valid address skips the error below and moves on to the next
                                // field.
                                continue;
                            }

                            theErrorMessage = new ErrorMessage("Indirizzo e-mail non valido", ErrorMessage.ErrorMessageTypes.LogicalViolation);
                            return false;
                        } else if (fieldValue != null && rule.RuleCode == "CEL") {
                            // Numero di cellulare
                            if (!Utility.TELNEREX_ValidateMobilePhoneNumber(fieldValue.ToString())) {
                                theErrorMessage = new ErrorMessage("Numero di cellulare non valido", ErrorMessage.ErrorMessageTypes.LogicalViolation);
                                return false;
                            } else {
                                string normalizedNumber = Utility.TELNEREX_NormalizeMobilePhoneNumber(fieldValue.ToString(), Utility.PhoneNumberNationalPrefixes.None, false);
                                if (fieldValue.ToString() != normalizedNumber) {
                                    // This write happens during validation, so after a successful
                                    // Create or Update the statement stores the normalized form.
                                    BindingFigures.SetFieldValue(fieldBinding.FieldName, normalizedNumber);
                                }
                            }
                        }
                    }
                }
            }
            // The hook receives the same transaction and its result becomes the result of
            // Validate.
            return this.OnAfterValidate(theSqlTransaction, out theErrorMessage);

        }

        /// <summary>
        /// Hook for cross-field checks; it runs only after every per-field rule passed.
        /// </summary>
        protected virtual bool OnAfterValidate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage) {
            theErrorMessage = null;
            return true;
        }

        /// <summary>
        /// Runs the overlap check in a transaction of its own and commits only when it passes.
        /// </summary>
        public bool CheckOverlapping(string theStartFieldName, string theEndFieldName, List<string> theListReferenceFieldName, out ErrorMessage theErrorMessage) {
            SqlTransaction sqlTransaction = SqlServerDriver.GetTransaction();
            bool success = false;
            try {
                success = CheckOverlapping(sqlTransaction, theStartFieldName, theEndFieldName, theListReferenceFieldName, out theErrorMessage);
            } catch (Exception ex) {
                SqlServerDriver.RollbackTransaction(sqlTransaction);
                throw ex;
            }
            if (!success) {
                SqlServerDriver.RollbackTransaction(sqlTransaction);
                return false;
            } else {
                SqlServerDriver.CommitTransaction(sqlTransaction);
                return true;
            }
        }

        /// <summary>
        /// The check itself is Operations.CheckOverlapping inside SqlServerDriver.ExecuteStatement,
        /// given the start and end field names and the reference field names; this method only
        /// relays its result.
        /// </summary>
        public bool CheckOverlapping(SqlTransaction theSqlTransaction, string theStartFieldName, string theEndFieldName, List<string> theListReferenceFieldName, out ErrorMessage theErrorMessage) {
            if (!SqlServerDriver.ExecuteStatement(Operations.CheckOverlapping, this, theSqlTransaction, null, null, theStartFieldName, theEndFieldName, theListReferenceFieldName, null, out theErrorMessage)) {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Relays the result of Operations.Exists; CreateMasterRecordRaw and PerformTriggerWorkflow
        /// act on false as the row not being there.
        /// </summary>
        public bool Exists(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage) {
            if (!SqlServerDriver.ExecuteStatement(Operations.Exists, this, theSqlTransaction, null, null, null, null, null, null, out theErrorMessage)) {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Transaction wrapper around Exists, committing only when it returns true.
        /// </summary>
        public bool Exists(out ErrorMessage theErrorMessage) {
            SqlTransaction sqlTransaction = SqlServerDriver.GetTransaction();
            bool success = false;
            try {
                success = Exists(sqlTransaction, out theErrorMessage);
            } catch (Exception ex) {
                SqlServerDriver.RollbackTransaction(sqlTransaction);
                throw ex;
            }
            if (!success) {
                SqlServerDriver.RollbackTransaction(sqlTransaction);
                return false;
            } else {
                SqlServerDriver.CommitTransaction(sqlTransaction);
                return true;
            }
        }

        #endregion

        #region FROM PARENT
        
        /// <summary>
        /// Loads with decryption and identifiers; see the three-argument overload.
        /// </summary>
        public void LoadFromDataRow(DataRow theDataRow) {
            LoadFromDataRow(theDataRow, true);
        }

        /// <summary>
        /// Keeps identifiers; only decryption is chosen by the caller.
        /// </summary>
        public void LoadFromDataRow(DataRow theDataRow, bool theDecryptEncryptedValues) {
            LoadFromDataRow(theDataRow, theDecryptEncryptedValues, false);
        }

        /// <summary>
        /// Overwrites this instance from a row: identifiers unless excluded, every bound field with
        /// DBNull mapped to null, and the create flag. Every bound field must exist as a column,
        /// otherwise the DataRow indexer throws ArgumentException. Cascade loops reuse one instance
        /// this way, so after them it holds the last child row.
        /// </summary>
        public void LoadFromDataRow(DataRow theDataRow, bool theDecryptEncryptedValues, bool theExcludeIdentifiers) {
            if (!theExcludeIdentifiers) {
                // CreateBatch passes theExcludeIdentifiers true because its rows carry no ids; it
                // assigns a new Guid right after loading.
                ID_RGD = theDataRow["ID_______RGD"].ToString();
                ID_IDE = (long)theDataRow["ID_______IDE"];
            }
            foreach (FieldBinding fieldBinding in BindingFigures.FieldDefinitions) {
                object fieldValue = theDataRow[fieldBinding.FieldName];
                // Fields with rule code TXE are decrypted through
                // SqlServerDriver.GetDecryptedValue when asked; with theDecryptEncryptedValues
                // false the stored value is kept as is.
                if ((BindingFigures.GetFieldRule(fieldBinding.FieldName).RuleCode == "TXE") && theDecryptEncryptedValues) {
                    BindingFigures.SetFieldValue(fieldBinding.FieldName, fieldValue == System.DBNull.Value  ? null : SqlServerDriver.GetDecryptedValue(fieldValue));
                } else {
                    BindingFigures.SetFieldValue(fieldBinding.FieldName, fieldValue == System.DBNull.Value ? null : fieldValue);
                }
            }
            // Rows without a REQUIRE_CREATE column mark the entity as already stored; when present
            // the column is cast to bool, which throws on DBNull.
            if (theDataRow.Table.Columns.Contains("REQUIRE_CREATE")) {
                ourRequireCreate = (bool)theDataRow["REQUIRE_CREATE"];
            } else {
                ourRequireCreate = false;
            }
        }

        /// <summary>
        /// Copies identifiers and every bound field from another entity whose binding holds the
        /// same field names. TXE values pass through GetDecryptedValue with no flag to keep them as
        /// they are, and the create flag comes from the argument rather than from the source.
        /// </summary>
        public void LoadFromEntity(BoundEntity theBoundEntity, bool theEntityRequiresCreate) {
            ID_RGD = theBoundEntity.ID_RGD;
            ID_IDE = theBoundEntity.ID_IDE;
            foreach (FieldBinding fieldBinding in BindingFigures.FieldDefinitions) {
                object fieldValue = theBoundEntity.BindingFigures.GetFieldValue(fieldBinding.FieldName);
                if (BindingFigures.GetFieldRule(fieldBinding.FieldName).RuleCode == "TXE") {
                    BindingFigures.SetFieldValue(fieldBinding.FieldName, fieldValue == null ? null :SqlServerDriver.GetDecryptedValue(fieldValue));  
                } else {
                    BindingFigures.SetFieldValue(fieldBinding.FieldName, fieldValue);  
                }
            }
            ourRequireCreate = theEntityRequiresCreate;
        }

        #endregion

        #region CRUD

        #region READ

        /// <summary>
        /// Passes a null transaction instead of opening one, so nothing is committed or rolled back
        /// here; the try and catch only rethrow.
        /// </summary>
        public bool Read(out ErrorMessage theErrorMessage) {
            bool success = false;
            try {
                success = Read((SqlTransaction)null, out theErrorMessage);
            } catch (Exception ex) {
                throw ex;
            }
            if (!success) {
                return false;
            }
            return true;
        }

        /// <summary>
        /// ValidateRight reports denial by throwing, not by returning false, so callers see
        /// NotAuthorizedException or ErrorMessageException. A successful statement marks the
        /// instance as stored.
        /// </summary>
        public bool Read(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage) {
            ValidateRight(theSqlTransaction, "READ");

            if (!SqlServerDriver.ExecuteStatement(Operations.Read, this, theSqlTransaction, null, null, null, null, null, null, out theErrorMessage)) {
                return false;
            }
            ourRequireCreate = false;
            return true;
        }

        /// <summary>
        /// Fills theEntities with the children of the parent through the four-argument overload
        /// with a null transaction.
        /// </summary>
        public bool Read(ParentReference theParentReference, DataTable theEntities, out ErrorMessage theErrorMessage) {
            bool success = false;
            try {
                success = Read(theParentReference, theEntities, (SqlTransaction)null, out theErrorMessage);
            } catch (Exception ex) {
                throw ex;
            }
            if (!success) {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Runs Operations.Read with the parent reference and hands the rows back in theEntities;
        /// ourRequireCreate is left as it is.
        /// </summary>
        public bool Read(ParentReference theParentReference, DataTable theEntities, SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage) {
            if (!SqlServerDriver.ExecuteStatement(Operations.Read, this, theSqlTransaction, theParentReference, null, null, null, null, theEntities, out theErrorMessage)) {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Reads the children, filters and sorts them with DataTable.Select and turns each row into
        /// a new instance of this instance's runtime type. A null filter becomes an empty one,
        /// which selects all rows. The new instances are loaded with decryption but get no account
        /// or session id.
        /// </summary>
        public bool Read(ParentReference theParentReference, string thePostFilterCondition, string theSortClause, out List<BoundEntity> theEntities, out ErrorMessage theErrorMessage) {
            bool success = false;
            try {
                DataTable rawEntities = new DataTable();
                success = Read(theParentReference, rawEntities, (SqlTransaction)null, out theErrorMessage);
                if (success) {
                    theEntities = new List<BoundEntity>();
                    foreach (DataRow row in rawEntities.Select(thePostFilterCondition == null ? "" : thePostFilterCondition, theSortClause)) {
                        // Activator.CreateInstance(Type) needs a public parameterless constructor
                        // on the concrete subclass.
                        object temp = Activator.CreateInstance(GetType());
                        ((BoundEntity)temp).LoadFromDataRow(row);
                        theEntities.Add((BoundEntity)temp);
                    }
                } else {
                    theEntities = null;
                }
            } catch (Exception ex) {
                throw ex;
            }
            if (!success) {
                theEntities = null;
                return false;
            }
            return true;
        }

        #endregion

        #region CREATE/UPDATE

        #region VINCOLI UNIQUE

        /// <summary>
        /// Returns false with a LogicalViolation naming the first unique constraint that another
        /// row already satisfies. SREC, WKST, RECO, RLOG and SESS skip the check. With
        /// theExcludeMySelf true the row with this ID_RGD is left out, which keeps an existing row
        /// from matching itself.
        /// </summary>
        public bool TestUniqueConstraintValidate(SqlTransaction theSqlTransaction, bool theExcludeMySelf, out ErrorMessage theErrorMessage) {
            if (this is SREC ||
                this is WKST ||
                this is RECO ||
                this is RLOG ||
                this is SESS) {
                theErrorMessage = null;
                return true;
            }

            theErrorMessage = null;

            foreach (UniqueConstraintAttribute uniqueConstraint in BindingFigures.GetUniqueConstraints()) {
                List<SqlParameter> parameters = new List<SqlParameter>();
                // Example: table T, constraint fields A and B and theExcludeMySelf true give
                // SELECT ID_______RGD FROM T WHERE A = @A AND B = @B AND ID_______RGD NOT IN
                // (SELECT ID_______RGD FROM T WHERE ID_______RGD = @ID_______RGD). Table and field
                // names come from the binding metadata; values go in as parameters.
                string sql = "SELECT ID_______RGD FROM " + BindingFigures.TableDefinition.TableName + " WHERE ";
                int index = 0;
                // Fields are grouped by ConstraintPartNumber, so each constraint yields one query
                // joining its fields with AND.
                foreach (FieldBinding fieldBinding in BindingFigures.GetUniqueConstraintFields(uniqueConstraint.ConstraintPartNumber)) {
                    index++;
                    if (index > 1) {
                        sql += " AND ";
                    }
                    sql += fieldBinding.FieldName + " = @" + fieldBinding.FieldName;
                    parameters.Add(new SqlParameter("@" + fieldBinding.FieldName, BindingFigures.GetFieldValue(fieldBinding.FieldName)));
                }
                if (theExcludeMySelf) {
                    sql += " AND ID_______RGD NOT IN (SELECT ID_______RGD FROM ";
                    sql += BindingFigures.TableDefinition.TableName + " WHERE ID_______RGD = @ID_______RGD)";
                    parameters.Add(new SqlParameter("@ID_______RGD", ID_RGD));
                }
                DataTable table = new DataTable();
                // A query failure returns false with the driver's message and skips the remaining
                // constraints.
                if (!SqlServerDriver.ReadCustomTable(sql, parameters, theSqlTransaction, out table, out theErrorMessage)) {
                    return false;
                }
                if (table.Rows.Count > 0) {
                    theErrorMessage = new ErrorMessage("E' stato violato il Vincolo: " + uniqueConstraint.ConstraintName, ErrorMessage.ErrorMessageTypes.LogicalViolation);
                    return false;
                }
            }
            return true;
        }

        #endregion

        #region PER TUTTI

        /// <summary>
        /// Creates without a log note; see Create(string, ...).
        /// </summary>
        public CreateResult Create(out ErrorMessage theErrorMessage) {
            return Create((string)null, out theErrorMessage);
        }

        public CreateResult Create(string theLogNote, out ErrorMessage theErrorMessage) {
            // Passes the table's RequireSerializableTransactionOnCreate flag to GetTransaction;
            // the transactional Create rejects a non-serializable transaction when that flag is
            // set.
            SqlTransaction sqlTransaction = SqlServerDriver.GetTransaction(false, BindingFigures.TableDefinition.RequireSerializableTransactionOnCreate);
            CreateResult createResult = CreateResult.Success;
            try {
                createResult = Create(sqlTransaction, theLogNote, out theErrorMessage);
            } catch (Exception ex) {
                SqlServerDriver.RollbackTransaction(sqlTransaction);
                throw ex;
            }
            // Both ValidationError and UnexepectedError roll back, so a rejected create keeps none
            // of the RECO, RLOG or workflow rows written in this transaction.
            if (createResult != CreateResult.Success) {
                SqlServerDriver.RollbackTransaction(sqlTransaction);
            } else {
                SqlServerDriver.CommitTransaction(sqlTransaction);
            }
            return createResult;
        }

        public CreateResult Create(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage) {
            return Create(theSqlTransaction, (string)null, out theErrorMessage);
        }

        /// <summary>
        /// Order matters: OnBeginCreate, then rights and ownership, OnBeforeCreate, unique and
        /// field checks; the RECO and optional RLOG are written before the entity row so a null
        /// ID_RGD is filled first; native-status hooks wrap the insert; extension documents and
        /// OnAfterCreate follow, and workflow runs last on the possibly reloaded RECO. A failing
        /// step sets the result and skips the rest, but OnEndCreate in the finally still runs and
        /// exceptions propagate after it.
        /// </summary>
        public CreateResult Create(SqlTransaction theSqlTransaction, string theLogNote, out ErrorMessage theErrorMessage) {
            // Rejects the call up front when the table needs serializable isolation and
            // theSqlTransaction has another level; neither OnBeginCreate nor OnEndCreate is called
            // in that case.
            if (BindingFigures.TableDefinition.RequireSerializableTransactionOnCreate && theSqlTransaction.IsolationLevel != IsolationLevel.Serializable) {
                theErrorMessage = new ErrorMessage("Si sta tentando di creare l'entità con un livello di isolamento della transazione non idoneo.");
                return CreateResult.UnexepectedError;
            }
            ourLastWarning = null;

            // A false OnBeginCreate returns before the try, so OnEndCreate is not called for it.
            if (!OnBeginCreate(theSqlTransaction, out theErrorMessage)) {
                return CreateResult.UnexepectedError;
            }
            CreateResult createResult = CreateResult.Success;
            try {
                // Denied rights throw out of ValidateRight; the catch rethrows and the finally
                // runs OnEndCreate before the exception leaves the method.
                ValidateRight(theSqlTransaction, "CREATE");
                // Owner fields are filled with the session user before OnBeforeCreate and
                // Validate, so both see them set.
                if (!ApplyOwnership(out theErrorMessage)) {
                    createResult = CreateResult.UnexepectedError;
                } else if (!OnBeforeCreate(theSqlTransaction, out theErrorMessage)) {
                    createResult = CreateResult.UnexepectedError;
                } else if (!PerformCreateUniqueConstraintValidate(theSqlTransaction, out theErrorMessage)) {
                    createResult = CreateResult.ValidationError;
                } else if (!Validate(theSqlTransaction, out theErrorMessage)) {
                    createResult = CreateResult.ValidationError;
                } else {
                    DateTime? serverDate = new DateTime?();
                    // serverDate is not used on this path; only the returned binding matters, and
                    // null means the entity has no native status.
                    FieldStatusBinding nativeStatusBinding = BindingFigures.TELNEREXGetNativeState(out serverDate);
                    RECO reco = null;
                    // The hook receives "" as the current code and the bound status code as the
                    // target.
                    if (nativeStatusBinding != null && !OnBeforeSetNativeStatus(theSqlTransaction, "", nativeStatusBinding.StatusCode, null, null, out theErrorMessage)) {
                        createResult = CreateResult.UnexepectedError;
                    } else if (!CreateMasterRecord(theSqlTransaction, theLogNote, out reco, out theErrorMessage)) {
                        createResult = CreateResult.UnexepectedError;
                    } else if (!SqlServerDriver.ExecuteStatement(Operations.Create, this, theSqlTransaction, null, null, null, null, null, null, out theErrorMessage)) {
                        createResult = CreateResult.UnexepectedError;
                    } else if (nativeStatusBinding != null && !OnAfterSetNativeStatus(theSqlTransaction, nativeStatusBinding.StatusCode, "", null, out theErrorMessage)) {
                        createResult = CreateResult.UnexepectedError;
                    } else if (!CreaDocumentiEstensioniScheda(theSqlTransaction, out theErrorMessage)) {
                        createResult = CreateResult.UnexepectedError;
                    } else {
                        bool needReload = false;
                        // The hook can set needReload to have the entity and its RECO read again
                        // before workflow runs.
                        if (!OnAfterCreate(theSqlTransaction, ref needReload, out theErrorMessage)) {
                            createResult = CreateResult.UnexepectedError;
                        } else {
                            if (needReload) {
                                if (!Read(theSqlTransaction, out theErrorMessage)) {
                                    createResult = CreateResult.UnexepectedError;
                                }
                                if (!reco.Read(theSqlTransaction, out theErrorMessage)) {
                                    createResult = CreateResult.UnexepectedError;
                                }
                            }
                            // The initial workflow state is written only when the RECO has no
                            // current state; creation triggers then may update the workflow of a
                            // related record.
                            if (!PerformCreateWorkflow(theSqlTransaction, reco, out theErrorMessage)) {
                                createResult = CreateResult.UnexepectedError;
                            } else if (!PerformTriggerWorkflow(theSqlTransaction, true, false, false, out theErrorMessage)) {
                                createResult = CreateResult.UnexepectedError;
                            }
                        }
                    }
                }

            } catch (Exception ex) {
                // Set before rethrowing so the finally treats the create as failed and keeps
                // ourRequireCreate true.
                createResult = CreateResult.UnexepectedError;
                throw ex;
            } finally {
                // OnEndCreate runs whenever the try was entered, on success, failure or exception.
                // Its error replaces theErrorMessage only when everything before succeeded, so the
                // first error is kept; ourRequireCreate is cleared only on full success.
                ErrorMessage fMessage = null;
                if (!OnEndCreate(theSqlTransaction, out fMessage)) {
                    if (createResult == CreateResult.Success) {
                        theErrorMessage = fMessage;
                    }
                    createResult = CreateResult.UnexepectedError;
                } else if (createResult == CreateResult.Success) {
                    ourRequireCreate = false;
                }
            }
            return createResult;
        }

        /// <summary>
        /// Wrapper around CreateRaw with the same serializable request as Create; commits only on
        /// Success.
        /// </summary>
        public CreateResult CreateRaw(out ErrorMessage theErrorMessage) {
            SqlTransaction sqlTransaction = SqlServerDriver.GetTransaction(false, BindingFigures.TableDefinition.RequireSerializableTransactionOnCreate);
            CreateResult createResult = CreateResult.Success;
            try {
                createResult = CreateRaw(sqlTransaction, out theErrorMessage);
            } catch (Exception ex) {
                SqlServerDriver.RollbackTransaction(sqlTransaction);
                throw ex;
            }
            if (createResult != CreateResult.Success) {
                SqlServerDriver.RollbackTransaction(sqlTransaction);
            } else {
                SqlServerDriver.CommitTransaction(sqlTransaction);
            }
            return createResult;
        }

        /// <summary>
        /// Bare insert: no right check, hooks, ownership, validation, extension documents or
        /// workflow, only CreateMasterRecordRaw and Operations.CreateRaw. The isolation level is
        /// not checked and ourRequireCreate is left unchanged.
        /// </summary>
        public CreateResult CreateRaw(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage) {
            CreateResult createResult = CreateResult.Success;
            ourLastWarning = null;
            RECO reco = null;
            // CreateMasterRecordRaw reuses an existing RECO with this id, reviving it if it is
            // flagged deleted, and creates one otherwise.
            if (!CreateMasterRecordRaw(theSqlTransaction, out reco, out theErrorMessage)) {
                createResult = CreateResult.UnexepectedError;
            } else if (!SqlServerDriver.ExecuteStatement(Operations.CreateRaw, this, theSqlTransaction, null, null, null, null, null, null, out theErrorMessage)) {
                createResult = CreateResult.UnexepectedError;
            }
            return createResult;
        }

        /// <summary>
        /// Opens a transaction for the row-based batch and commits only on Success.
        /// </summary>
        public CreateResult CreateBatch(DataTable theDataTable, out ErrorMessage theErrorMessage) {
            SqlTransaction sqlTransaction = SqlServerDriver.GetTransaction(false, BindingFigures.TableDefinition.RequireSerializableTransactionOnCreate);
            CreateResult createResult = CreateResult.Success;
            try {
                createResult = CreateBatch(sqlTransaction, theDataTable, out theErrorMessage);
            } catch (Exception ex) {
                SqlServerDriver.RollbackTransaction(sqlTransaction);
                throw ex;
            }
            if (createResult != CreateResult.Success) {
                SqlServerDriver.RollbackTransaction(sqlTransaction);
            } else {
                SqlServerDriver.CommitTransaction(sqlTransaction);
            }
            return createResult;
        }

        /// <summary>
        /// Creates one entity per row of theDataTable in a single batched driver call. Rights and
        /// ownership are applied to this instance, not to the per-row entities, and no per-row
        /// hooks, validation, unique checks or workflow run. Each row gets a new Guid id and an
        /// in-memory RECO and RLOG built by GetBatchMasterRecord. OnEndCreate still runs in the
        /// finally.
        /// </summary>
        public CreateResult CreateBatch(SqlTransaction theSqlTransaction, DataTable theDataTable, out ErrorMessage theErrorMessage) {
            // Unlike Create, a null transaction passes this isolation check.
            if (theSqlTransaction != null && BindingFigures.TableDefinition.RequireSerializableTransactionOnCreate && theSqlTransaction.IsolationLevel != IsolationLevel.Serializable) {
                theErrorMessage = new ErrorMessage("Si sta tentando di creare l'entità con un livello di isolamento della transazione non idoneo.");
                return CreateResult.UnexepectedError;
            }
            ourLastWarning = null;

            CreateResult createResult = CreateResult.Success;
            try {
                ValidateRight(theSqlTransaction, "CREATE");
                if (!ApplyOwnership(out theErrorMessage)) {
                    createResult = CreateResult.UnexepectedError;
                } else {
                    DateTime? serverDate = new DateTime?();
                    if (!SqlServerDriver.GetServerDate(out serverDate, theSqlTransaction, out theErrorMessage)) {
                        createResult = CreateResult.UnexepectedError;
                    }
                    // Generazione configurazione batch
                    int batchSize = 20;
                    // blockList holds blocks of at most batchSize triples. Example with batchSize
                    // 20: 45 rows give blocks of 20, 20 and 5; 40 rows give exactly two blocks,
                    // because a new block is opened only while more rows follow.
                    List<List<List<BoundEntity>>> blockList = new List<List<List<BoundEntity>>>();
                    List<List<BoundEntity>> batch = new List<List<BoundEntity>>();
                    blockList.Add(batch);
            
                    string typeName = BindingFigures.ModelNumber;

                    for (int i = 0; i < theDataTable.Rows.Count; i++) { 
                        BoundEntity be = null;
                        // Each row gets its own instance of this entity's model, carrying this
                        // instance's account and session ids.
                        if (!GetBoundEntityInstance(typeName, TELNEREXAccountId, TELNEREXSessionId, out be, out theErrorMessage)) {
                            createResult = CreateResult.UnexepectedError;
                        }
                        // TXE values are decrypted and any identifiers in the row are ignored,
                        // because the next line assigns a fresh Guid.
                        be.LoadFromDataRow(theDataTable.Rows[i], true, true);
                        be.ID_RGD = Guid.NewGuid().ToString();
                        RECO reco = null;
                        RLOG rlog = null;
                        if (!GetBatchMasterRecord(be, serverDate, out reco, out rlog, out theErrorMessage)) {
                            createResult = CreateResult.UnexepectedError;
                        }

                        // Each triple is ordered RECO, entity, RLOG; RLOG is null when the table
                        // does not log, and both RECO and RLOG are null for WKST, RECO, RLOG and
                        // SESS entities.
                        List<BoundEntity> sublist = new List<BoundEntity>();
                        sublist.Add(reco);
                        sublist.Add(be);
                        sublist.Add(rlog);
                        batch.Add(sublist);
                        // The test i < Count - 1 prevents an empty trailing block when the row
                        // count is a multiple of batchSize.
                        if (batch.Count == batchSize && i < theDataTable.Rows.Count - 1) {
                            batch = new List<List<BoundEntity>>();
                            blockList.Add(batch);
                        }
                    }
                    // All blocks go to the driver in one call together with the progress manager
                    // set through SetProgressManager.
                    if (!SqlServerDriver.ExecuteBatchCreateStatement(theSqlTransaction, blockList, ProgressManager, out theErrorMessage)) {
                        createResult = CreateResult.UnexepectedError;
                    }
                }
            } finally {
                // OnEndCreate runs here as in Create; its error replaces theErrorMessage only when
                // the batch itself succeeded.
                ErrorMessage fMessage = null;
                if (!OnEndCreate(theSqlTransaction, out fMessage)) {
                    if (createResult == CreateResult.Success) {
                        theErrorMessage = fMessage;
                    }
                    createResult = CreateResult.UnexepectedError;
                } else if (createResult == CreateResult.Success) {
                    ourRequireCreate = false;
                }
            }

            return createResult;
        }

        /// <summary>
        /// Opens a transaction for the list-based batch and commits only on Success.
        /// </summary>
        public CreateResult CreateBatch(List<BoundEntity> theEntities, out ErrorMessage theErrorMessage) {
            SqlTransaction sqlTransaction = SqlServerDriver.GetTransaction(false, BindingFigures.TableDefinition.RequireSerializableTransactionOnCreate);
            CreateResult createResult = CreateResult.Success;
            try {
                createResult = CreateBatch(sqlTransaction, theEntities, out theErrorMessage);
            } catch (Exception ex) {
                SqlServerDriver.RollbackTransaction(sqlTransaction);
                throw ex;
            }
            if (createResult != CreateResult.Success) {
                SqlServerDriver.RollbackTransaction(sqlTransaction);
            } else {
                SqlServerDriver.CommitTransaction(sqlTransaction);
            }
            return createResult;
        }

        /// <summary>
        /// Same as the DataTable overload, but uses the caller's instances directly: each one's
        /// ID_RGD is overwritten with a new Guid, so the caller sees the new ids, and their own
        /// ourRequireCreate flags are not touched.
        /// </summary>
        public CreateResult CreateBatch(SqlTransaction theSqlTransaction, List<BoundEntity> theEntities, out ErrorMessage theErrorMessage) {
            if (theSqlTransaction != null && BindingFigures.TableDefinition.RequireSerializableTransactionOnCreate && theSqlTransaction.IsolationLevel != IsolationLevel.Serializable) {
                theErrorMessage = new ErrorMessage("Si sta tentando di creare l'entità con un livello di isolamento della transazione non idoneo.");
                return CreateResult.UnexepectedError;
            }
            ourLastWarning = null;

            CreateResult createResult = CreateResult.Success;
            try {
                ValidateRight(theSqlTransaction, "CREATE");
                if (!ApplyOwnership(out theErrorMessage)) {
                    createResult = CreateResult.UnexepectedError;
                } else {
                    DateTime? serverDate = new DateTime?();
                    if (!SqlServerDriver.GetServerDate(out serverDate, theSqlTransaction, out theErrorMessage)) {
                        createResult = CreateResult.UnexepectedError;
                    }
                    // Generazione configurazione batch
                    int batchSize = 20;
                    List<List<List<BoundEntity>>> blockList = new List<List<List<BoundEntity>>>();
                    List<List<BoundEntity>> batch = new List<List<BoundEntity>>();
                    blockList.Add(batch);


                    for (int i = 0; i < theEntities.Count; i++) {
                        BoundEntity be = theEntities[i];
                        be.ID_RGD = Guid.NewGuid().ToString();
                        RECO reco = null;
                        RLOG rlog = null;
                        if (!GetBatchMasterRecord(be, serverDate, out reco, out rlog, out theErrorMessage)) {
                            createResult = CreateResult.UnexepectedError;
                        }

                        List<BoundEntity> sublist = new List<BoundEntity>();
                        sublist.Add(reco);
                        sublist.Add(be);
                        sublist.Add(rlog);
                        batch.Add(sublist);
                        if (batch.Count == batchSize && i < theEntities.Count - 1) {
                            batch = new List<List<BoundEntity>>();
                            blockList.Add(batch);
                        }
                    }
                    if (!SqlServerDriver.ExecuteBatchCreateStatement(theSqlTransaction, blockList, ProgressManager, out theErrorMessage)) {
                        createResult = CreateResult.UnexepectedError;
                    }
                }
            } finally {
                ErrorMessage fMessage = null;
                if (!OnEndCreate(theSqlTransaction, out fMessage)) {
                    if (createResult == CreateResult.Success) {
                        theErrorMessage = fMessage;
                    }
                    createResult = CreateResult.UnexepectedError;
                } else if (createResult == CreateResult.Success) {
                    ourRequireCreate = false;
                }
            }

            return createResult;
        }

        /// <summary>
        /// Runs first, before rights are checked; a false result ends Create without calling
        /// OnEndCreate.
        /// </summary>
        protected virtual bool OnBeginCreate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage) {
            theErrorMessage = null;
            return true;
        }

        /// <summary>
        /// Runs after rights and ownership and before the unique checks and Validate, so changes
        /// made here are validated.
        /// </summary>
        protected virtual bool OnBeforeCreate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage) {
            theErrorMessage = null;
            return true;
        }

        /// <summary>
        /// Runs after the insert, the extension documents and the native-status hooks; set
        /// theNeedReload to true when the entity or its RECO should be read again before workflow
        /// runs.
        /// </summary>
        protected virtual bool OnAfterCreate(SqlTransaction theSqlTransaction, ref bool theNeedReload, out ErrorMessage theErrorMessage) {
            theErrorMessage = null;
            return true;
        }

        /// <summary>
        /// Runs in the finally of Create and CreateBatch once their try began, including after
        /// exceptions; a false result turns a successful create into UnexepectedError.
        /// </summary>
        protected virtual bool OnEndCreate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage) {
            theErrorMessage = null;
            return true;
        }

        /// <summary>
        /// Like TestUniqueConstraintValidate without self-exclusion, except that a constraint with
        /// any null field value is skipped instead of queried. Example: a constraint on A and B
        /// with B null issues no query for that constraint.
        /// </summary>
        private bool PerformCreateUniqueConstraintValidate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage) {
            if (this is SREC ||
                this is WKST ||
                this is RECO ||
                this is RLOG ||
                this is SESS) {
                theErrorMessage = null;
                return true;
            }

            theErrorMessage = null;

            foreach (UniqueConstraintAttribute uniqueConstraint in BindingFigures.GetUniqueConstraints()) {
                List<SqlParameter> parameters = new List<SqlParameter>();
                string sql = "SELECT ID_______RGD FROM " + BindingFigures.TableDefinition.TableName + " WHERE ";
                int index = 0;
                foreach (FieldBinding fieldBinding in BindingFigures.GetUniqueConstraintFields(uniqueConstraint.ConstraintPartNumber)) {
                    index++;
                    if (index > 1) {
                        sql += " AND ";
                    }
                    object fieldValue = BindingFigures.GetFieldValue(fieldBinding.FieldName);
                    if (fieldValue != null) {
                        sql += fieldBinding.FieldName + " = @" + fieldBinding.FieldName;
                        parameters.Add(new SqlParameter("@" + fieldBinding.FieldName, fieldValue));
                    } else {
                        // Clearing sql and breaking marks the constraint as not applicable; the
                        // check below skips it.
                        sql = null;
                        break;
                    }
                }
                if (sql != null) {
                    DataTable table = new DataTable();
                    if (!SqlServerDriver.ReadCustomTable(sql, parameters, theSqlTransaction, out table, out theErrorMessage)) {
                        return false;
                    }
                    if (table.Rows.Count > 0) {
                        theErrorMessage = new ErrorMessage("E' stato violato il Vincolo: " + uniqueConstraint.ConstraintName, ErrorMessage.ErrorMessageTypes.LogicalViolation);
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Writes the initial workflow state for a newly created entity. SREC, WKST, RECO, RLOG and
        /// SESS are skipped, as is a RECO that already has a current state. Exactly one row from
        /// WKF_GETSTATOENTITABYMODELNUMBER_2 yields an SREC with no previous state; zero or several
        /// rows write nothing.
        /// </summary>
        private bool PerformCreateWorkflow(SqlTransaction theSqlTransaction, RECO theRECO, out ErrorMessage theErrorMessage) {
            if (this is SREC ||
                this is WKST ||
                this is RECO ||
                this is RLOG ||
                this is SESS) {
                theErrorMessage = null;
                return true;
            }

            if (theRECO.IDSTTOUL_UID != null) {
                theErrorMessage = null;
                return true;
            }

            theErrorMessage = null;

            string modelNumber = this.BindingFigures.ModelNumber;
            List<SqlParameter> parameters = new List<SqlParameter>();
            parameters.Add(new SqlParameter("@MODEL_NUMBER", modelNumber));
            DataTable table = new DataTable();
            if (!SqlServerDriver.ReadCustomTable("WKF_GETSTATOENTITABYMODELNUMBER_2", parameters, theSqlTransaction, out table, out theErrorMessage)) {
                return false;
            }
            if (table.Rows.Count == 1) {
                // c'è uno stato iniziale
                SENT objSENT = new SENT();
                objSENT.LoadFromDataRow(table.Rows[0]);
                SREC objSREC = new SREC();
                objSREC.ID_RGD = null;
                objSREC.NOTE_TXX = null;
                // The state row's owner is the session user, or null when no session is active.
                objSREC.OWNER_OWN = SESS.ActiveSession == null ? null : SESS.ActiveSession.IDUSER_UID;
                objSREC.IDRECO_UID = theRECO.ID_RGD;
                objSREC.IDSTTO_UID = objSENT.IDSTTO_UID;
                objSREC.IDSTTOPR_UID = null;
                // SREC.Create runs the full Create pipeline for the state row within the same
                // transaction.
                if (objSREC.Create(theSqlTransaction, out theErrorMessage) != CreateResult.Success) {
                    return false;
                }
            }
            return true;
        }

        private bool PerformTriggerWorkflow(SqlTransaction theSqlTransaction, bool theCreate, bool theUpdate, bool theDelete, out ErrorMessage theErrorMessage) {
            if (this is SREC ||
                this is WKST ||
                this is RECO ||
                this is RLOG ||
                this is SESS) {
                theErrorMessage = null;
                return true;
            }

            theErrorMessage = null;

            string modelNumber = this.BindingFigures.ModelNumber;
            List<SqlParameter> parameters = new List<SqlParameter>();
            parameters.Add(new SqlParameter("@MODEL_NUMBER", modelNumber));
            DataTable table = new DataTable();
            if (!SqlServerDriver.ReadCustomTable("WKF_GETTRIGGERBYMODELNUMBER_2", parameters, theSqlTransaction, out table, out theErrorMessage)) {
                return false;
            }
            if (table.Rows.Count == 1) {
                TRIG objTRIG = new TRIG();
                objTRIG.LoadFromDataRow(table.Rows[0]);
                // Example: a trigger with CREATE_SNG true and UPDATE_SNG false fires from Create,
                // which passes (true, false, false), but not from Update, which passes (false,
                // true, false).
                if ((objTRIG.CREATE_SNG && theCreate) || (objTRIG.UPDATE_SNG && theUpdate) || (objTRIG.DELETE_SNG && theDelete)) {
                    List<SqlParameter> parametersTr = new List<SqlParameter>();
                    parametersTr.Add(new SqlParameter("@ID", ID_RGD));
                    DataTable tableTr = new DataTable();
                    if (!SqlServerDriver.ReadCustomTable(objTRIG.TXTSQL_TXX, parametersTr, theSqlTransaction, out tableTr, out theErrorMessage)) {
                        return false;
                    }
                    if (tableTr.Rows.Count == 1) {
                        RECO objRECO = new RECO();
                        objRECO.ID_RGD = tableTr.Rows[0][0].ToString();
                        // A related id without an existing RECO is skipped and the method still
                        // returns true.
                        if (objRECO.Exists(theSqlTransaction, out theErrorMessage)) {
                            if (!objRECO.Read(theSqlTransaction, out theErrorMessage)) {
                                return false;
                            }
                            string entityModelNumber = objRECO.SCHDMODN_TXG;
                            BoundEntity objEntity = null;
                            // Type resolution mirrors GetBoundEntityInstance without its length
                            // tests and TELNEREX-PRJ branch; an unresolved type leaves objEntity
                            // null and the trigger does nothing further.
                            if (entityModelNumber.StartsWith("MSTMDL") || entityModelNumber.StartsWith("MSTSYS")) {
                                objEntity = (BoundEntity)Assembly.GetExecutingAssembly().CreateInstance("Beltevan.SDK.Core.Modules." + entityModelNumber.Split(new char[] { '-' })[3] + ".Classes." + entityModelNumber.Split(new char[] { '-' })[4]);
                            } else if (BoundApplication.Current.CustomCoreAssembly != null) {
                                objEntity = (BoundEntity)BoundApplication.Current.CustomCoreAssembly.CreateInstance(BoundApplication.Current.CustomCoreAssembly.GetName().Name + ".Modules." + entityModelNumber.Split(new char[] { '-' })[3] + ".Classes." + entityModelNumber.Split(new char[] { '-' })[4]);
                            }
                            if (objEntity != null) {
                                objEntity.ID_RGD = tableTr.Rows[0][0].ToString();
                                // Reading the related entity goes through its
                                // ValidateRight("READ"), so the current user's rights on it can
                                // make the trigger throw.
                                if (!objEntity.Read(theSqlTransaction, out theErrorMessage)) {
                                    return false;
                                }
                                if (!objEntity.PerformUpdateWorkflow(theSqlTransaction, objRECO, out theErrorMessage)) {
                                    return false;
                                }
                            }
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Writes the active session's user id into every field whose rule code is OWN, replacing
        /// any value set by the caller. An entity with no OWN field succeeds even without a
        /// session; with one, a missing session fails the create.
        /// </summary>
        private bool ApplyOwnership(out ErrorMessage theErrorMessage) {
            foreach (FieldBinding fieldBinding in BindingFigures.FieldDefinitions) {
                if (BindingFigures.GetFieldRule(fieldBinding.FieldName).RuleCode == "OWN") {
                    if (SESS.ActiveSession == null) {
                        theErrorMessage = new ErrorMessage("Il campo di tipo owner richiede un utente autenticato");
                        return false;
                    }
                    BindingFigures.SetFieldValue(fieldBinding.FieldName, SESS.ActiveSession.IDUSER_UID);
                }
            }

            theErrorMessage = null;
            return true;
        }

        /// <summary>
        /// Updates without a log note; see Update(string, ...).
        /// </summary>
        public UpdateResult Update(out ErrorMessage theErrorMessage) {
            return Update((String)null, out theErrorMessage);
        }

        /// <summary>
        /// Runs the update in a transaction of its own, rolling back on ValidationError,
        /// UnexepectedError or an exception.
        /// </summary>
        public UpdateResult Update(string theLogNote, out ErrorMessage theErrorMessage) {
            SqlTransaction sqlTransaction = SqlServerDriver.GetTransaction();
            UpdateResult updateResult = UpdateResult.Success;
            try {
                updateResult = Update(sqlTransaction, theLogNote, out theErrorMessage);
            } catch (Exception ex) {
                SqlServerDriver.RollbackTransaction(sqlTransaction);
                throw ex;
            }
            if (updateResult != UpdateResult.Success) {
                SqlServerDriver.RollbackTransaction(sqlTransaction);
            } else {
                SqlServerDriver.CommitTransaction(sqlTransaction);
            }
            return updateResult;
        }

        public UpdateResult Update(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage) {
            return Update(theSqlTransaction, (string)null, out theErrorMessage);
        }

        /// <summary>
        /// Public transactional entry; it always calls ValidateRight, and only SetNativeStatus uses
        /// the bypass.
        /// </summary>
        public UpdateResult Update(SqlTransaction theSqlTransaction, string theLogNote, out ErrorMessage theErrorMessage) {
            return Update(theSqlTransaction, false, theLogNote, out theErrorMessage);
        }

        /// <summary>
        /// Update pipeline: OnBeginUpdate, the UPDATE right, the system-record check, Validate and
        /// unique constraints, the stored file pointers, OnBeforeUpdate, the statement, removal of
        /// replaced file pointers, RECO and RLOG bookkeeping, OnAfterUpdate with optional reload,
        /// then workflow and triggers. The first failing step sets the result and skips the rest;
        /// OnEndUpdate runs in the finally. Unlike Create, success does not change
        /// ourRequireCreate.
        /// </summary>
        private UpdateResult Update(SqlTransaction theSqlTransaction, bool theBypassRightValidation, string theLogNote, out ErrorMessage theErrorMessage) {
            ourLastWarning = null;

            // A false OnBeginUpdate returns before the try, so OnEndUpdate is not called for it.
            if (!OnBeginUpdate(theSqlTransaction, out theErrorMessage)) {
                return UpdateResult.UnexepectedError;
            }
            UpdateResult updateResult = UpdateResult.Success;
            try {
                if (!theBypassRightValidation) {
                    ValidateRight(theSqlTransaction, "UPDATE");
                }

                RECO objRECO = null;
                // The RECO read here is reused for the bookkeeping and workflow steps; it is null
                // for WKST, RECO, RLOG and SESS, which those steps skip before using it.
                if (!ValidateUpdateSystemRecord(theSqlTransaction, out objRECO, out theErrorMessage)) {
                    updateResult = UpdateResult.ValidationError;
                } else if (!Validate(theSqlTransaction, out theErrorMessage)) {
                    updateResult = UpdateResult.ValidationError;
                } else if (!PerformUpdateUniqueConstraintValidate(theSqlTransaction, out theErrorMessage)) {
                    updateResult = UpdateResult.ValidationError;
                } else {
                    List<string> previousFilePointers = null;
                    // Must run before the statement: it reads the stored row to compare the old
                    // file-pointer ids with the new ones.
                    if (!GetPreviousFilePointers(theSqlTransaction, out previousFilePointers, out theErrorMessage)) {
                        updateResult = UpdateResult.UnexepectedError;
                    } else if (!OnBeforeUpdate(theSqlTransaction, out theErrorMessage)) {
                        updateResult = UpdateResult.UnexepectedError;
                    } else {
                        // Without any updatable field the statement is skipped, but the pointer
                        // cleanup, bookkeeping, hooks and workflow below still run.
                        bool foundUpdatableField = false;
                        foreach (FieldBinding fieldBinding in BindingFigures.FieldDefinitions) {
                            if (fieldBinding.IsUpdatable) {
                                foundUpdatableField = true;
                                break;
                            }
                        }
                        if (foundUpdatableField) {
                            if (!SqlServerDriver.ExecuteStatement(Operations.Update, this, theSqlTransaction, null, null, null, null, null, null, out theErrorMessage)) {
                                updateResult = UpdateResult.UnexepectedError;
                            }
                        }
                        // Only the statement can have set a failure by this point.
                        if (updateResult != UpdateResult.UnexepectedError) {
                            // Replaced pointers are deleted only after the row was written with
                            // its new values.
                            if (!RemoveReplacedFilePointers(previousFilePointers, theSqlTransaction, out theErrorMessage)) {
                                updateResult = UpdateResult.UnexepectedError;
                            } else if (!UpdateOnMasterRecord(theSqlTransaction, objRECO, theLogNote, out theErrorMessage)) {
                                updateResult = UpdateResult.UnexepectedError;
                            } else {
                                bool needReload = false;
                                if (!OnAfterUpdate(theSqlTransaction, ref needReload, out theErrorMessage)) {
                                    updateResult = UpdateResult.UnexepectedError;
                                } else {
                                    if (needReload) {
                                        if (!Read(theSqlTransaction, out theErrorMessage)) {
                                            updateResult = UpdateResult.UnexepectedError;
                                        }
                                    }

                                    // Workflow transitions are evaluated from the current state
                                    // held by the RECO read at the start of the update.
                                    if (!PerformUpdateWorkflow(theSqlTransaction, objRECO, out theErrorMessage)) {
                                        updateResult = UpdateResult.UnexepectedError;
                                    } else if (!PerformTriggerWorkflow(theSqlTransaction, false, true, false, out theErrorMessage)) {
                                        updateResult = UpdateResult.UnexepectedError;
                                    }
                                }
                            }
                        }
                    }

                }

            } finally {
                // OnEndUpdate's error replaces theErrorMessage only when everything before
                // succeeded; a false result always ends as UnexepectedError.
                ErrorMessage fMessage = null;
                if (!OnEndUpdate(theSqlTransaction, out fMessage)) {
                    if (updateResult == UpdateResult.Success) {
                        theErrorMessage = fMessage;
                    }
                    updateResult = UpdateResult.UnexepectedError;
                }
            }
            return updateResult;
        }

        /// <summary>
        /// Transaction wrapper around UpdateRaw.
        /// </summary>
        public UpdateResult UpdateRaw(out ErrorMessage theErrorMessage) {
            SqlTransaction sqlTransaction = SqlServerDriver.GetTransaction();
            UpdateResult updateResult = UpdateResult.Success;
            try {
                updateResult = UpdateRaw(sqlTransaction, out theErrorMessage);
            } catch (Exception ex) {
                SqlServerDriver.RollbackTransaction(sqlTransaction);
                throw ex;
            }
            if (updateResult != UpdateResult.Success) {
                SqlServerDriver.RollbackTransaction(sqlTransaction);
            } else {
                SqlServerDriver.CommitTransaction(sqlTransaction);
            }
            return updateResult;
        }

        /// <summary>
        /// Bare update through Operations.UpdateRaw: no rights, hooks, validation, bookkeeping or
        /// workflow. CreateMasterRecordRaw, DeleteOnMasterRecord and UpdateOnMasterRecord write
        /// their RECO through it.
        /// </summary>
        public UpdateResult UpdateRaw(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage) {
            UpdateResult updateResult = UpdateResult.Success;
            ourLastWarning = null;
            if (!SqlServerDriver.ExecuteStatement(Operations.UpdateRaw, this, theSqlTransaction, null, null, null, null, null, null, out theErrorMessage)) {
                updateResult = UpdateResult.UnexepectedError;
            }
            return updateResult;
        }

        /// <summary>
        /// First update step; a false result returns before OnEndUpdate could run.
        /// </summary>
        protected virtual bool OnBeginUpdate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage) {
            theErrorMessage = null;
            return true;
        }

        /// <summary>
        /// Runs after every check and after the old file pointers were collected, right before the
        /// statement.
        /// </summary>
        protected virtual bool OnBeforeUpdate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage) {
            theErrorMessage = null;
            return true;
        }

        /// <summary>
        /// Runs after the statement and the RECO bookkeeping; set theNeedReload to true to reread
        /// the entity before workflow.
        /// </summary>
        protected virtual bool OnAfterUpdate(SqlTransaction theSqlTransaction, ref bool theNeedReload, out ErrorMessage theErrorMessage) {
            theErrorMessage = null;
            return true;
        }

        /// <summary>
        /// Runs in the finally of Update once the try began, even when an exception escapes.
        /// </summary>
        protected virtual bool OnEndUpdate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage) {
            theErrorMessage = null;
            return true;
        }

        /// <summary>
        /// Reads this entity's RECO and, when SISTEMA_SNG is set, lets EvaluateSystemRecordUpdate
        /// decide. A RECO that cannot be read fails the update as a validation error. WKST, RECO,
        /// RLOG and SESS return true with no RECO.
        /// </summary>
        private bool ValidateUpdateSystemRecord(SqlTransaction theSqlTransaction, out RECO theRECO, out ErrorMessage theErrorMessage) {
            if (this is WKST ||
                this is RECO ||
                this is RLOG ||
                this is SESS) {
                theRECO = null;
                theErrorMessage = null;
                return true;
            }

            if (!FindMasterRecord(theSqlTransaction, out theRECO, out theErrorMessage)) {
                return false;
            }

            // Validazione record di sistema
            if (theRECO.SISTEMA_SNG) {
                bool canUpdate = false;
                string message = null;
                if (!EvaluateSystemRecordUpdate(theSqlTransaction, out canUpdate, out message, out theErrorMessage)) {
                    return false;
                }
                if (!canUpdate) {
                    // The override's message, when non-empty, is appended after a period, and the
                    // model number stored on the RECO closes the text in square brackets.
                    theErrorMessage = new ErrorMessage("L'entità che si sta tendando di aggiornare è un'entità di sistema" + (message != null && message != "" ? ". " + message : "") + " [" + theRECO.SCHDMODN_TXG + "]", ErrorMessage.ErrorMessageTypes.LogicalViolation);
                    return false;
                } else {
                    return true;
                }
            }
            return true;
        }

        /// <summary>
        /// Same query shape as TestUniqueConstraintValidate with theExcludeMySelf true, but
        /// parameters come from GetTypedParameter and null values are not skipped as they are in
        /// the create check.
        /// </summary>
        private bool PerformUpdateUniqueConstraintValidate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage) {
            if (this is SREC ||
                this is WKST ||
                this is RECO ||
                this is RLOG ||
                this is SESS) {
                theErrorMessage = null;
                return true;
            }

            theErrorMessage = null;

            foreach (UniqueConstraintAttribute uniqueConstraint in BindingFigures.GetUniqueConstraints()) {
                List<SqlParameter> parameters = new List<SqlParameter>();
                string sql = "SELECT ID_______RGD FROM " + BindingFigures.TableDefinition.TableName + " WHERE ";
                int index = 0;
                foreach (FieldBinding fieldBinding in BindingFigures.GetUniqueConstraintFields(uniqueConstraint.ConstraintPartNumber)) {
                    index++;
                    if (index > 1) {
                        sql += " AND ";
                    }
                    sql += fieldBinding.FieldName + " = @" + fieldBinding.FieldName;
                    parameters.Add(SqlServerDriver.GetTypedParameter("@" + fieldBinding.FieldName, BindingFigures.GetFieldValue(fieldBinding.FieldName)));
                }
                // Excludes the row being updated so it cannot collide with itself.
                sql += " AND ID_______RGD NOT IN (SELECT ID_______RGD FROM ";
                sql += BindingFigures.TableDefinition.TableName + " WHERE ID_______RGD = @ID_______RGD)";
                parameters.Add(new SqlParameter("@ID_______RGD", ID_RGD));
                DataTable table = new DataTable();
                if (!SqlServerDriver.ReadCustomTable(sql, parameters, theSqlTransaction, out table, out theErrorMessage)) {
                    return false;
                }
                if (table.Rows.Count > 0) {
                    theErrorMessage = new ErrorMessage("Attenzione! E' stato violato il Vincolo: " + uniqueConstraint.ConstraintName, ErrorMessage.ErrorMessageTypes.LogicalViolation);
                    return false;
                }
            }
            return true;
        }

        private bool PerformUpdateWorkflow(SqlTransaction theSqlTransaction, RECO theRECO, out ErrorMessage theErrorMessage) {
            if (this is SREC ||
                this is WKST ||
                this is RECO ||
                this is RLOG ||
                this is SESS) {
                theErrorMessage = null;
                return true;
            }

            theErrorMessage = null;

            string modelNumber = this.BindingFigures.ModelNumber;
            List<SqlParameter> parameters = new List<SqlParameter>();
            parameters.Add(new SqlParameter("@MODEL_NUMBER", modelNumber));
            // The explicit object casts let the conditional yield either DBNull.Value or the id,
            // which are of different types.
            parameters.Add(new SqlParameter("@ID_STATO_PROVENIENZA", theRECO.IDSTTOUL_UID == null ? (object)DBNull.Value : (object)theRECO.IDSTTOUL_UID));
            DataTable table = new DataTable();
            if (!SqlServerDriver.ReadCustomTable("WKF_GETTRANSIZIONIENTITABYMODELNUMBER_2", parameters, theSqlTransaction, out table, out theErrorMessage)) {
                return false;
            }
            if (table.Rows.Count > 0) {
                foreach (DataRow row in table.Rows) {
                    TENT objTENT = new TENT();
                    objTENT.LoadFromDataRow(row);
                    List<SqlParameter> parametersTr = new List<SqlParameter>();
                    parametersTr.Add(new SqlParameter("@ID", ID_RGD));
                    DataTable tableTr = new DataTable();
                    // The transition's own SQL acts as its condition: exactly one result row means
                    // it applies.
                    if (!SqlServerDriver.ReadCustomTable(objTENT.TXTSQL_TXX, parametersTr, theSqlTransaction, out tableTr, out theErrorMessage)) {
                        return false;
                    }
                    if (tableTr.Rows.Count == 1) {
                        if (((theRECO.IDSTTOUL_UID == null && objTENT.IDSTTODS_UID != null) || (theRECO.IDSTTOUL_UID.ToLower() != objTENT.IDSTTODS_UID.ToLower()))) {
                            SREC objSREC = new SREC();
                            objSREC.ID_RGD = null;
                            objSREC.NOTE_TXX = null;
                            objSREC.OWNER_OWN = theRECO.OWNER_OWN;
                            objSREC.IDRECO_UID = theRECO.ID_RGD;
                            objSREC.IDSTTO_UID = objTENT.IDSTTODS_UID;
                            // The new state row keeps the RECO's owner rather than the session
                            // user, unlike the initial state written at creation.
                            objSREC.IDSTTOPR_UID = objTENT.IDSTTOPR_UID; ;
                            if (objSREC.Create(theSqlTransaction, out theErrorMessage) != CreateResult.Success) {
                                return false;
                            }
                        }
                        // Rows are tried in the order the query returns them, so that order
                        // decides which transition wins.
                        break; // Solo una transazione possibile
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Transaction wrapper around Garbage.
        /// </summary>
        public bool Garbage(ParentReference theParentReference, out ErrorMessage theErrorMessage) {
            bool success = false;
            SqlTransaction sqlTransaction = SqlServerDriver.GetTransaction();
            try {
                success = Garbage(sqlTransaction, theParentReference, out theErrorMessage);
            } catch (Exception ex) {
                SqlServerDriver.RollbackTransaction(sqlTransaction);
                throw ex;
            }

            if (!success) {
                SqlServerDriver.RollbackTransaction(sqlTransaction);
                return false;
            }
            SqlServerDriver.CommitTransaction(sqlTransaction);
            return true;
        }

        /// <summary>
        /// Acts only when this entity's RECO has DTGARBAG_DTC set, as SetAsDirty or a CreateAsDirty
        /// table leave it. Without a parent it runs Operations.Garbage and then the orphan
        /// file-pointer removal; with one it reloads this instance from each child row and repeats
        /// itself without a parent.
        /// </summary>
        public bool Garbage(SqlTransaction theSqlTransaction, ParentReference theParentReference, out ErrorMessage theErrorMessage) {
            RECO objRECO = null;
            if (!FindMasterRecord(out objRECO, out theErrorMessage)) {
                return false;
            }

            if (objRECO != null && objRECO.DTGARBAG_DTC.HasValue)
             {
                if (theParentReference == null) {
                    // Caso standard
                    if (!SqlServerDriver.ExecuteStatement(Operations.Garbage, this, theSqlTransaction, theParentReference, null, null, null, null, null, out theErrorMessage)) {
                        return false;
                    }

                    // FPTR and FILE entities skip the orphan search that every other type runs
                    // after the statement.
                    if (this is FPTR || this is FILE) { } else if (!RemoveOrphanFilePointers(theSqlTransaction, out theErrorMessage)) {//Scoiando il documento nasce un puntatore orfano
                        return false;
                    } 
                } else {
                    // Applicazione del cascading delete
                    DataTable table = new DataTable();
                    if (!SqlServerDriver.ExecuteStatement(Operations.Read, this, theSqlTransaction, theParentReference, null, null, null, null, table, out theErrorMessage)) {
                        return false;
                    }
                    foreach (DataRow row in table.Rows) {
                        // This instance is overwritten per child, so afterwards it holds the last
                        // child's data.
                        LoadFromDataRow(row);
                        if (!Garbage(theSqlTransaction, null, out theErrorMessage)) {
                            return false;
                        }
                    }
                }
            }
            return true;
        }

        public bool SetAsDirty(out ErrorMessage theErrorMessage) {
            bool success = false;
            SqlTransaction sqlTransaction = SqlServerDriver.GetTransaction();
            try {
                success = SetAsDirty(sqlTransaction, out theErrorMessage);
            } catch (Exception ex) {
                SqlServerDriver.RollbackTransaction(sqlTransaction);
                throw ex;
            }

            if (!success) {
                SqlServerDriver.RollbackTransaction(sqlTransaction);
                return false;
            }
            SqlServerDriver.CommitTransaction(sqlTransaction);
            return true;

        }

        /// <summary>
        /// Marks the entity for Garbage by stamping its RECO's DTGARBAG_DTC with the server date;
        /// RECO.Update runs the full update pipeline on the RECO, rights included.
        /// </summary>
        public bool SetAsDirty(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage) {
            RECO objRECO = null;
            if (!FindMasterRecord(theSqlTransaction, out objRECO, out theErrorMessage)) {
                return false;
            }
            if (objRECO != null) {
                DateTime? serverDate = new DateTime?();
                if (!SqlServerDriver.GetServerDate(out serverDate, theSqlTransaction, out theErrorMessage)) {
                    return false;
                }
                objRECO.DTGARBAG_DTC = serverDate;
                if (objRECO.Update(theSqlTransaction, out theErrorMessage) != UpdateResult.Success) {
                    return false;
                }

            }
            return true;
        }

        public bool SetAsDirty(ParentReference theParentReference, out ErrorMessage theErrorMessage) {
            bool success = false;
            SqlTransaction sqlTransaction = SqlServerDriver.GetTransaction();
            try {
                success = SetAsDirty(sqlTransaction, theParentReference, out theErrorMessage);
            } catch (Exception ex) {
                SqlServerDriver.RollbackTransaction(sqlTransaction);
                throw ex;
            }

            if (!success) {
                SqlServerDriver.RollbackTransaction(sqlTransaction);
                return false;
            }
            SqlServerDriver.CommitTransaction(sqlTransaction);
            return true;
        }

        /// <summary>
        /// With a parent, each child row is loaded into this instance and the call recurses with a
        /// null parent, which falls through to the two-argument SetAsDirty for that child.
        /// </summary>
        public bool SetAsDirty(SqlTransaction theSqlTransaction, ParentReference theParentReference, out ErrorMessage theErrorMessage) {
            theErrorMessage = null;
            if (theParentReference != null) {
                DataTable table = new DataTable();
                if (!SqlServerDriver.ExecuteStatement(Operations.Read, this, theSqlTransaction, theParentReference, null, null, null, null, table, out theErrorMessage)) {
                    return false;
                }

                foreach (DataRow row in table.Rows) {
                    LoadFromDataRow(row);
                    if (!this.SetAsDirty(theSqlTransaction, null, out theErrorMessage)) {
                        return false;
                    }

                }
            } else {
                if (!this.SetAsDirty(theSqlTransaction, out theErrorMessage)) {
                    return false;
                }
            }
            return true;
        }

        public bool SetAsCommitted(out ErrorMessage theErrorMessage) {
            bool success = false;
            SqlTransaction sqlTransaction = SqlServerDriver.GetTransaction();
            try {
                success = SetAsCommitted(sqlTransaction, out theErrorMessage);
            } catch (Exception ex) {
                SqlServerDriver.RollbackTransaction(sqlTransaction);
                throw ex;
            }

            if (!success) {
                SqlServerDriver.RollbackTransaction(sqlTransaction);
                return false;
            }
            SqlServerDriver.CommitTransaction(sqlTransaction);
            return true;
        }

        /// <summary>
        /// Clears DTGARBAG_DTC on the RECO so Garbage no longer acts on the entity.
        /// </summary>
        public bool SetAsCommitted(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage) {
            RECO objRECO = null;
            if (!FindMasterRecord(theSqlTransaction, out objRECO, out theErrorMessage)) {
                return false;
            }
            if (objRECO != null) {
                objRECO.DTGARBAG_DTC = null;
                if (objRECO.Update(theSqlTransaction, out theErrorMessage) != UpdateResult.Success) {
                    return false;
                }
            }
            return true;
        }

        public bool SetAsCommitted(ParentReference theParentReference, out ErrorMessage theErrorMessage) {
            bool success = false;
            SqlTransaction sqlTransaction = SqlServerDriver.GetTransaction();
            try {
                success = SetAsCommitted(sqlTransaction, theParentReference, out theErrorMessage);
            } catch (Exception ex) {
                SqlServerDriver.RollbackTransaction(sqlTransaction);
                throw ex;
            }

            if (!success) {
                SqlServerDriver.RollbackTransaction(sqlTransaction);
                return false;
            }
            SqlServerDriver.CommitTransaction(sqlTransaction);
            return true;
        }

        /// <summary>
        /// Same child loop as the parent-aware SetAsDirty, clearing the mark for each child
        /// instead.
        /// </summary>
        public bool SetAsCommitted(SqlTransaction theSqlTransaction, ParentReference theParentReference, out ErrorMessage theErrorMessage) {
            theErrorMessage = null;
            if (theParentReference != null) {
                DataTable table = new DataTable();
                if (!SqlServerDriver.ExecuteStatement(Operations.Read, this, theSqlTransaction, theParentReference, null, null, null, null, table, out theErrorMessage)) {
                    return false;
                }

                foreach (DataRow row in table.Rows) {
                    LoadFromDataRow(row);
                    if (!SetAsCommitted(theSqlTransaction, null, out theErrorMessage)) {
                        return false;
                    }

                }
            } else {
                if (!SetAsCommitted(theSqlTransaction, out theErrorMessage)) {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Transaction wrapper around Delete.
        /// </summary>
        public bool Delete(ParentReference theParentReference, out ErrorMessage theErrorMessage) {
            SqlTransaction sqlTransaction = SqlServerDriver.GetTransaction();
            bool success = false;
            try {
                success = Delete(sqlTransaction, theParentReference, out theErrorMessage);
            } catch (Exception ex) {
                SqlServerDriver.RollbackTransaction(sqlTransaction);
                throw ex;
            }

            if (!success) {
                SqlServerDriver.RollbackTransaction(sqlTransaction);
                return false;
            }
            SqlServerDriver.CommitTransaction(sqlTransaction);
            return true;
        }


        /// <summary>
        /// Deletes with no causal text.
        /// </summary>
        public bool Delete(SqlTransaction theSqlTransaction, ParentReference theParentReference, out ErrorMessage theErrorMessage) {
            return Delete(theSqlTransaction, theParentReference, null, out theErrorMessage);
        }

        /// <summary>
        /// Without a parent: the DELETE right, OnBeforeDelete, removal of extension-document links,
        /// the delete statement, orphan file pointers, RECO bookkeeping, OnAfterDelete and delete
        /// triggers, stopping at the first failure; there is no finally hook here. With a parent
        /// each child is loaded into this instance and deleted the same way, but theCausal is not
        /// passed on to the children.
        /// </summary>
        public bool Delete(SqlTransaction theSqlTransaction, ParentReference theParentReference, string theCausal, out ErrorMessage theErrorMessage) {
            if (theParentReference == null) {
                // Caso standard
                ValidateRight(theSqlTransaction, "DELETE");
                if (!OnBeforeDelete(theSqlTransaction, theCausal, out theErrorMessage)) {
                    return false;
                }
                // Extension-document links are removed before the entity row itself.
                if (!RimuoviDocumentiEstensioniScheda(theSqlTransaction, out theErrorMessage)) {
                    return false;
                }
                if (!SqlServerDriver.ExecuteStatement(Operations.Delete, this, theSqlTransaction, theParentReference, null, null, null, null, null, out theErrorMessage)) {
                    return false;
                }


                if (this is FPTR || this is FILE) { } else if (!RemoveOrphanFilePointers(theSqlTransaction, out theErrorMessage)) {//Scoiando il documento nasce un puntatore orfano
                    return false;
                }

                // Soft-deletes or removes the RECO depending on the table's PerformLog setting and
                // refuses system records; it runs after the entity row is gone.
                if (!DeleteOnMasterRecord(theSqlTransaction, theCausal, out theErrorMessage)) {
                    return false;
                }
                if (!OnAfterDelete(theSqlTransaction, out theErrorMessage)) {
                    return false;
                }
                if (!PerformTriggerWorkflow(theSqlTransaction, false, false, true, out theErrorMessage)) {
                    return false;
                }
            } else {
                // Applicazione del cascading delete
                DataTable table = new DataTable();
                if (!SqlServerDriver.ExecuteStatement(Operations.Read, this, theSqlTransaction, theParentReference, null, null, null, null, table, out theErrorMessage)) {
                    return false;
                }
                foreach (DataRow row in table.Rows) {
                    LoadFromDataRow(row);
                    // Delete(tx, null, out) resolves to the three-argument overload, which passes
                    // a null causal.
                    if (!Delete(theSqlTransaction, null, out theErrorMessage)) {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Transaction wrapper around DeleteBulk.
        /// </summary>
        public bool DeleteBulk(ParentReference theParentReference, out ErrorMessage theErrorMessage) {
            SqlTransaction sqlTransaction = SqlServerDriver.GetTransaction();
            bool success = false;
            try {
                success = DeleteBulk(sqlTransaction, theParentReference, out theErrorMessage);
            } catch (Exception ex) {
                SqlServerDriver.RollbackTransaction(sqlTransaction);
                throw ex;
            }

            if (!success) {
                SqlServerDriver.RollbackTransaction(sqlTransaction);
                return false;
            }
            SqlServerDriver.CommitTransaction(sqlTransaction);
            return true;
        }

        /// <summary>
        /// Deletes all children of a parent with a single Operations.DeleteBulk call: no rights
        /// check, hooks, extension cleanup, RECO bookkeeping or triggers run per row. Both the
        /// reference and its ParentEntity must be set.
        /// </summary>
        public bool DeleteBulk(SqlTransaction theSqlTransaction, ParentReference theParentReference, out ErrorMessage theErrorMessage) {
            if (theParentReference == null) {
                theErrorMessage = new ErrorMessage("Parent reference non specificata.");
                return false;
            }
            if (theParentReference.ParentEntity == null) {
                theErrorMessage = new ErrorMessage("Parent entity non specificata.");
                return false;
            }
            if (!SqlServerDriver.ExecuteStatement(Operations.DeleteBulk, this, theSqlTransaction, theParentReference, null, null, null, null, null, out theErrorMessage)) {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Transaction wrapper around DeleteOnlyEntity.
        /// </summary>
        public bool DeleteOnlyEntity(ParentReference theParentReference, out ErrorMessage theErrorMessage) {
            SqlTransaction sqlTransaction = SqlServerDriver.GetTransaction();
            bool success = false;
            try {
                success = DeleteOnlyEntity(sqlTransaction, theParentReference, out theErrorMessage);
            } catch (Exception ex) {
                SqlServerDriver.RollbackTransaction(sqlTransaction);
                throw ex;
            }

            if (!success) {
                SqlServerDriver.RollbackTransaction(sqlTransaction);
                return false;
            }
            SqlServerDriver.CommitTransaction(sqlTransaction);
            return true;
        }

        /// <summary>
        /// Like Delete but leaves extension-document links and the RECO untouched and passes no
        /// causal; rights, hooks, orphan file pointers and delete triggers still run.
        /// </summary>
        public bool DeleteOnlyEntity(SqlTransaction theSqlTransaction, ParentReference theParentReference, out ErrorMessage theErrorMessage) {
            if (theParentReference == null) {
                // Caso standard
                ValidateRight(theSqlTransaction, "DELETE");
                if (!OnBeforeDelete(theSqlTransaction, null, out theErrorMessage)) {
                    return false;
                }
                if (!SqlServerDriver.ExecuteStatement(Operations.Delete, this, theSqlTransaction, theParentReference, null, null, null, null, null, out theErrorMessage)) {
                    return false;
                }


                if (this is FPTR || this is FILE) { } else if (!RemoveOrphanFilePointers(theSqlTransaction, out theErrorMessage)) {//Scoiando il documento nasce un puntatore orfano
                    return false;
                }
                if (!OnAfterDelete(theSqlTransaction, out theErrorMessage)) {
                    return false;
                }
                if (!PerformTriggerWorkflow(theSqlTransaction, false, false, true, out theErrorMessage)) {
                    return false;
                }
            } else {
                // Applicazione del cascading delete
                DataTable table = new DataTable();
                if (!SqlServerDriver.ExecuteStatement(Operations.Read, this, theSqlTransaction, theParentReference, null, null, null, null, table, out theErrorMessage)) {
                    return false;
                }
                foreach (DataRow row in table.Rows) {
                    LoadFromDataRow(row);
                    if (!DeleteOnlyEntity(theSqlTransaction, null, out theErrorMessage)) {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Runs after the DELETE right was granted and before anything is removed; Delete passes
        /// its causal, DeleteOnlyEntity passes null.
        /// </summary>
        protected virtual bool OnBeforeDelete(SqlTransaction theSqlTransaction, string theCausal, out ErrorMessage theErrorMessage) {
            theErrorMessage = null;
            return true;
        }


        /// <summary>
        /// Runs after the statement and, for Delete, after the RECO bookkeeping; delete triggers
        /// follow it.
        /// </summary>
        protected virtual bool OnAfterDelete(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage) {
            theErrorMessage = null;
            return true;
        }

        /// <summary>
        /// Throws instead of returning: NotAuthorizedException when no rule grants theRightCode,
        /// ErrorMessageException when the RECO cannot be read. Entities without a model number,
        /// four system model numbers and SESS for CREATE or UPDATE pass without hooks. Otherwise,
        /// unless the session may bypass the model, the right is granted on the entity, to the
        /// record owner, on the record's state, or to the owner on that state, and an ACL-enabled
        /// RECO adds a per-record check for non-owners.
        /// </summary>
        public void ValidateRight(SqlTransaction theSqlTransaction, string theRightCode) {
            if (BindingFigures.ModelNumber == null) {
                // Non posso convalidare un'azione se questo non è conosciuto
                return;
            }
            if (BindingFigures.ModelNumber == "MSTSYS-PRJ-ERP-APP-WKST" ||
                BindingFigures.ModelNumber == "MSTSYS-PRJ-ERP-SEC-RECO" ||
                BindingFigures.ModelNumber == "MSTSYS-PRJ-ERP-SEC-RLOG" ||
                BindingFigures.ModelNumber == "MSTSYS-PRJ-ERP-SRV-TRIG") {
                // These entities don't have any record and then don't need any privilege validation...
                return;
            } else if (BindingFigures.ModelNumber == "MSTSYS-PRJ-ERP-SEC-SESS") {
                if (theRightCode == "CREATE" || theRightCode == "UPDATE") {
                     // These entities don't have any record and then don't need any privilege validation...
                    return;
                }
            }
           
            // Runs only for models that were not exempted above, before the bypass test.
            OnBeforeValidateRight(theSqlTransaction, theRightCode);

            if (!SESS.CanBypassValidate(theSqlTransaction, BindingFigures.ModelNumber)) {
                RECO objRECO = null;
                ErrorMessage errorMessage = null;
                // A record being created has no RECO yet, so for CREATE objRECO stays null and the
                // owner and state rules cannot grant it.
                if (theRightCode != "CREATE") {
                    if (!FindMasterRecord(theSqlTransaction, out objRECO, out errorMessage)) {
                        throw new ErrorMessageException(errorMessage);
                    }
                }
                bool validate = false;
                // validate is false here, so this first rule always runs; each later rule runs
                // only while validate stays false.
                if (!validate) {
                    // CheckRight as Entity
                    // Verfica sull'entità tradizionalmente intesa, cioè che rappresenta un RECORD (istanza) dell'entità
                    validate = SESS.TryValidate(theSqlTransaction, BindingFigures.ModelNumber, theRightCode);
                }
                if (!validate) {

                    //CheckRight as Owner
                    // Verifica se l'utente è l'owner del record
                    List<string> relatedUsers = SESS.GetRelatedUserByRightOnObject(theSqlTransaction, theRightCode, BindingFigures.ModelNumber);
                    // Example: relatedUsers ["U1", "U2"] and OWNER_OWN "u1" match because the
                    // owner id is upper-cased before the exact Contains test.
                    validate = objRECO != null && relatedUsers.Contains(objRECO.OWNER_OWN.ToUpper());
                }
                if (!validate && objRECO != null) {

                    // CheckRight as State
                    //Verifica se il record è in uno stato in cui il diritto cercato è valido
                    if (objRECO.IDSTTOUL_UID != null || objRECO.IDSTTARB_UID != null) {
                        // The current workflow state is preferred; the arbitrary state set through
                        // SetArbitraryState is used only when there is none. Example: model M1
                        // with state code OPEN gives the object code "M1_OPEN".
                        Modules.WKF.Classes.STTO objSTTO = Modules.WKF.Classes.STTO.GetById(objRECO.IDSTTOUL_UID != null ? objRECO.IDSTTOUL_UID : objRECO.IDSTTARB_UID);
                        validate = SESS.TryValidate(theSqlTransaction, BindingFigures.ModelNumber + "_" + objSTTO.CODICE_TXC, theRightCode, true);
                    }
                }
                if (!validate && objRECO != null) {
                    // CheckRight as State
                    //Verifica se il record è in uno stato in cui il diritto cercato è valido
                    if (objRECO.IDSTTOUL_UID != null || objRECO.IDSTTARB_UID != null) {
                        Modules.WKF.Classes.STTO objSTTO = Modules.WKF.Classes.STTO.GetById(objRECO.IDSTTOUL_UID != null ? objRECO.IDSTTOUL_UID : objRECO.IDSTTARB_UID);
                        // Last rule: the owner is among the users holding the right on the
                        // state-qualified object code.
                        if (SESS.GetRelatedUserByRightOnObject(theSqlTransaction, theRightCode, BindingFigures.ModelNumber + "_" + objSTTO.CODICE_TXC).Contains(objRECO.OWNER_OWN.ToUpper())) {
                            validate = true;
                        }
                    }
                }
                if (!validate) {
                    // No rule granted the right.
                    throw new NotAuthorizedException(theRightCode, BindingFigures.ModelNumber);
                } else if (theRightCode != "CREATE" && BindingFigures.ModelNumber != "MSTSYS-PRJ-ERP-SEC-SESS" && objRECO.ISACL_SNG) {
                    // Entity based validation successfull - next it validate ACL if it is active for the record
                    bool isOnwer = false;
                    // The ACL check applies only to non-CREATE rights on non-SESS models whose
                    // RECO has ISACL_SNG set; the owner passes, and everyone else goes through
                    // SESS.Validate on RECORD_ plus the upper-cased record id.
                    if (!objRECO.CurrentUserIsOwner(theSqlTransaction, out isOnwer, out errorMessage)) {
                        throw new ErrorMessageException(errorMessage);
                    }
                    if (!isOnwer) {
                        // CheckRight on Record
                        SESS.Validate(theSqlTransaction, "RECORD_" + objRECO.ID_RGD.ToUpper(), theRightCode);
                    }

                }
            }
            // Reached only when no check threw, including when the session could bypass
            // validation.
            OnAfterValidateRight(theSqlTransaction, theRightCode);
        }
        /// <summary>
        /// Hooks around the rule evaluation; an exception from the Before hook denies before any
        /// rule runs, and the After hook is reached only by successful checks.
        /// </summary>
        protected virtual void OnBeforeValidateRight(SqlTransaction theSqlTransaction, string theRightCode) { }
        protected virtual void OnAfterValidateRight(SqlTransaction theSqlTransaction, string theRightCode) { }

        #endregion

        #endregion

        #endregion

        #region FILE POINTERS

        /// <summary>
        /// Collects the ids of stored file pointers that this update replaces. Candidate fields are
        /// those with rule FLG and those with rule UID whose parent binding targets FPTR. The
        /// stored row is read into a fresh instance and compared field by field with this one.
        /// </summary>
        private bool GetPreviousFilePointers(SqlTransaction theSqlTransaction, out List<string> theFilePointers, out ErrorMessage theErrorMessage) {
            theErrorMessage = null;
            theFilePointers = new List<string>();

            List<string> fieldNames = new List<string>();
            foreach (FieldBinding fieldBinding in BindingFigures.FieldDefinitions) {
                if (BindingFigures.GetFieldRule(fieldBinding.FieldName).RuleCode == "FLG") {
                    fieldNames.Add(fieldBinding.FieldName);
                } else if (BindingFigures.GetFieldRule(fieldBinding.FieldName).RuleCode == "UID") {
                    ParentBinding objParentBinding = BindingFigures.GetParentBinding(fieldBinding.FieldName);
                    if (objParentBinding != null && objParentBinding.ForeignKeyEntity == typeof(FPTR)) {
                        fieldNames.Add(fieldBinding.FieldName);
                    }
                }
            }
            if (fieldNames.Count > 0) {
                // A separate instance is read so this instance's unsaved values stay intact; it
                // needs a public parameterless constructor, and its Read checks the READ right.
                BoundEntity objBoundEntity = (BoundEntity)Activator.CreateInstance(GetType());
                objBoundEntity.ID_RGD = ID_RGD;
                if (!objBoundEntity.Read(theSqlTransaction, out theErrorMessage)) {
                    return false;
                }
                foreach (string fieldName in fieldNames) {
                    string oldValue = objBoundEntity.BindingFigures.GetFieldValue(fieldName) == null ? null : objBoundEntity.BindingFigures.GetFieldValue(fieldName).ToString();
                    string newValue = BindingFigures.GetFieldValue(fieldName) == null ? null : BindingFigures.GetFieldValue(fieldName).ToString();
                    // Ids are compared through TELNEREX_GuidsEquals, so a formatting difference alone
                    // does not count as a change.
                    if (!Utility.TELNEREX_GuidsEquals(oldValue, newValue)) {
                        FLVE objFLVE = new FLVE();
                        bool exists = false;
                        if (!objFLVE.TELNEREXApplicaRegola(theSqlTransaction, objBoundEntity.BindingFigures.ModelNumber, fieldName, objBoundEntity.ID_RGD, out exists, out theErrorMessage)) {
                            return false;
                        }
                        // A pointer is queued for deletion only when TELNEREXApplicaRegola reports
                        // exists as false and there was an old value.
                        if (!exists && oldValue != null) {
                            theFilePointers.Add(oldValue);
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Reads and deletes each queued pointer through FPTR.Delete, stopping at the first
        /// failure; an empty list succeeds at once.
        /// </summary>
        private bool RemoveReplacedFilePointers(List<string> thePreviousFilePointers, SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage) {
            theErrorMessage = null;
            foreach (string previousFilePointerId in thePreviousFilePointers) {
                FPTR objFPTR = new FPTR();
                objFPTR.ID_RGD = previousFilePointerId;
                if (!objFPTR.Read(theSqlTransaction, out theErrorMessage)) {
                    return false;
                }
                if (!objFPTR.Delete(theSqlTransaction, null, out theErrorMessage)) {
                    return false;
                }
            }
            return true;
        }

        #endregion

        #region STATUS HANDLING

        /// <summary>
        /// Public entry points that run the state-change hooks; no method in this class calls them.
        /// </summary>
        public bool RaiseBeforeStateChanged(SqlTransaction theSqlTransaction, string theStateId, out ErrorMessage theErrorMessage) {
            return OnBeforeStateChanged(theSqlTransaction, theStateId, out theErrorMessage);
        }

        protected virtual bool OnBeforeStateChanged(SqlTransaction theSqlTransaction, string theStateId, out ErrorMessage theErrorMessage) {
            theErrorMessage = null;
            return true;
        }

        public bool RaiseAfterStateChanged(SqlTransaction theSqlTransaction, string theStateId, out ErrorMessage theErrorMessage) {
            return OnAfterStateChanged(theSqlTransaction, theStateId, out theErrorMessage);
        }

        protected virtual bool OnAfterStateChanged(SqlTransaction theSqlTransaction, string theStateId, out ErrorMessage theErrorMessage) {
            theErrorMessage = null;
            return true;
        }

        /// <summary>
        /// Transaction wrapper; commits only when every targeted RECO was updated.
        /// </summary>
        public bool SetArbitraryState(ParentReference theParentReference, out ErrorMessage theErrorMessage) {
            SqlTransaction sqlTransaction = SqlServerDriver.GetTransaction();
            bool success = false;
            try {
                // This overload takes no state id, so it clears the arbitrary state.
                success = SetArbitraryState(sqlTransaction, theParentReference, null, out theErrorMessage);
            } catch (Exception ex) {
                SqlServerDriver.RollbackTransaction(sqlTransaction);
                throw ex;
            }

            if (!success) {
                SqlServerDriver.RollbackTransaction(sqlTransaction);
                return false;
            }
            SqlServerDriver.CommitTransaction(sqlTransaction);
            return true;
        }

        /// <summary>
        /// Writes theStateId into the RECO's IDSTTARB_UID through RECO.Update; ValidateRight falls
        /// back to this state when the RECO has no current workflow state. With a parent, each
        /// child is loaded into this instance and handled in turn.
        /// </summary>
        public bool SetArbitraryState(SqlTransaction theSqlTransaction, ParentReference theParentReference, string theStateId, out ErrorMessage theErrorMessage) {
            if (theParentReference == null) {
                // Caso standard
                RECO reco = null;
                if (!FindMasterRecord(theSqlTransaction, out reco, out theErrorMessage)) {
                    return false;
                }
                reco.IDSTTARB_UID = theStateId;
                if (reco.Update(theSqlTransaction, out theErrorMessage) != UpdateResult.Success) {
                    return false;
                }
            } else {
                DataTable table = new DataTable();
                if (!SqlServerDriver.ExecuteStatement(Operations.Read, this, theSqlTransaction, theParentReference, null, null, null, null, table, out theErrorMessage)) {
                    return false;
                }
                foreach (DataRow row in table.Rows) {
                    LoadFromDataRow(row);
                    if (!SetArbitraryState(theSqlTransaction, null, theStateId, out theErrorMessage)) {
                        return false;
                    }
                }
            }
            return true;
        }

        #endregion

        #region PARTICULAR

        /// <summary>
        /// Deletes each pointer that FINDORPHANFPTR returns for this ID_RGD through FPTR.Delete. A
        /// failing query is thrown as ErrorMessageException, while a failing delete is returned as
        /// false.
        /// </summary>
        private bool RemoveOrphanFilePointers(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage) {
            theErrorMessage = null;
            DataTable table = null;
            if (!SqlServerDriver.ReadCustomTable(
                new Modules.DMS.Queries.FINDORPHANFPTR() {
                    INPUT_IDENTITY_UID = { Value = ID_RGD }
                }, theSqlTransaction, out table, out theErrorMessage)) {
                throw new ErrorMessageException(theErrorMessage);
            }
            foreach (DataRow row in table.Rows) {
                FPTR fptr = new FPTR();
                fptr.LoadFromDataRow(row);
                if (!fptr.Delete(theSqlTransaction, null, out theErrorMessage)) {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Deletes the DCSC rows that FINDDOCUMENTIESTENSIONISCHEDA returns for this ID_RGD, each
        /// through DCSC.Delete. The listed types skip this step; since DCSC is one of them,
        /// deleting a DCSC does not repeat it.
        /// </summary>
        private bool RimuoviDocumentiEstensioniScheda(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage) {
            theErrorMessage = null;

            if (this is THRD ||
                this is SREC ||
                this is FPTR ||
                this is FILE ||
                this is DCSC ||
                this is CSCH ||
                this is GSDC ||
                this is STDC ||
                this is VADC ||
                this is FADO ||
                this is RECO ||
                this is RLOG) {
                return true;
            } else {
                DataTable table = null;
                if (!SqlServerDriver.ReadCustomTable(
                    new Modules.DMS.Queries.FINDDOCUMENTIESTENSIONISCHEDA() {
                        INPUT_ID_RECORD = { Value = ID_RGD }
                    }, theSqlTransaction, out table, out theErrorMessage)) {
                    throw new ErrorMessageException(theErrorMessage);
                }
                foreach (DataRow row in table.Rows) {
                    DCSC gsds = new DCSC();
                    gsds.LoadFromDataRow(row);
                    if (!gsds.Delete(theSqlTransaction, null, out theErrorMessage)) {
                        return false;
                    }
                }
                return true;
            }
        }

        /// <summary>
        /// For each CSCH row from FINDCLASSIESTENSIONISCHEDAOBBL that applies to this record,
        /// creates a GSDC of the class's document class, FADO links for the fixed and the
        /// query-derived values, and a DCSC tying the GSDC and CSCH to this ID_RGD. Every failure
        /// is thrown as ErrorMessageException rather than returned. All created types are on the
        /// skip list, so their own creates do not repeat this step.
        /// </summary>
        private bool CreaDocumentiEstensioniScheda(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage) {
            theErrorMessage = null;

            if (this is THRD ||
                this is SREC ||
                this is FPTR ||
                this is FILE ||
                this is DCSC ||
                this is CSCH ||
                this is GSDC ||
                this is STDC ||
                this is VADC ||
                this is FADO ||
                this is RECO ||
                this is RLOG) {
                return true;
            } else {
                DataTable table = null;
                if (!SqlServerDriver.ReadCustomTable(
                    new Modules.DMS.Queries.FINDCLASSIESTENSIONISCHEDAOBBL() {
                        INPUT_ID_RECORD = { Value = ID_RGD }
                    }, theSqlTransaction, out table, out theErrorMessage)) {
                    throw new ErrorMessageException(theErrorMessage);
                }
                foreach (DataRow row in table.Rows) {
                    CSCH csch = new CSCH();
                    csch.LoadFromDataRow(row);
                    bool correctRecord = true;
                    if (csch.QRYAPPLI_SQL != null) {
                        DataTable validationTable = new DataTable();
                        List<SqlParameter> parameters = new List<SqlParameter>();
                        parameters.Add(new SqlParameter("@ID", ID_RGD));
                        if (!SqlServerDriver.ReadCustomTable(csch.QRYAPPLI_SQL, parameters, theSqlTransaction, out validationTable, out theErrorMessage)) {
                            throw new ErrorMessageException(theErrorMessage);
                        }
                        // QRYAPPLI_SQL, given @ID, must return at least one row whose first column
                        // is a bit; its value decides whether the class applies.
                        correctRecord = (bool)validationTable.Rows[0][0];
                    }
                    if (correctRecord) {
                        GSDC gsdc = new GSDC();
                        gsdc.ID_RGD = null;
                        gsdc.IDCLADOC_UID = csch.IDCLDC_UID;
                        // GSDC is not exempt from CreateMasterRecord, so after Create its ID_RGD
                        // holds the new RECO's id, which the links below use.
                        if (gsdc.Create(theSqlTransaction, out theErrorMessage) != CreateResult.Success) {
                            throw new ErrorMessageException(theErrorMessage);
                        }
                        if (csch.IDFASC_UID != null) {
                            FADO fado = new FADO();
                            fado.ID_RGD = null;
                            fado.REGDATA_DTR = null;
                            fado.POSIZION_ING = 0;
                            // Needs an active session; its user owns the link.
                            fado.OWNER_OWN = SESS.ActiveSession.IDUSER_UID;
                            fado.IDDOCUM_UID = gsdc.ID_RGD;
                            fado.IDFASCIC_UID = csch.IDFASC_UID;
                            if (fado.Create(theSqlTransaction, out theErrorMessage) != CreateResult.Success) {
                                throw new ErrorMessageException(theErrorMessage);
                            }
                        }
                        if (csch.QRYSCFAS_SQL != null) {
                            DataTable validationTable = new DataTable();
                            List<SqlParameter> parameters = new List<SqlParameter>();
                            parameters.Add(new SqlParameter("@ID", ID_RGD));
                            if (!SqlServerDriver.ReadCustomTable(csch.QRYSCFAS_SQL, parameters, theSqlTransaction, out validationTable, out theErrorMessage)) {
                                throw new ErrorMessageException(theErrorMessage);
                            }
                            // One FADO is created per row, taking the id from the ID_FASCICOLO
                            // column.
                            foreach (DataRow row2 in validationTable.Rows) {
                                string idFascicolo = row2["ID_FASCICOLO"].ToString();
                                FADO fado = new FADO();
                                fado.ID_RGD = null;
                                fado.REGDATA_DTR = null;
                                fado.POSIZION_ING = 0;
                                fado.OWNER_OWN = SESS.ActiveSession.IDUSER_UID;
                                fado.IDDOCUM_UID = gsdc.ID_RGD;
                                fado.IDFASCIC_UID = idFascicolo;
                                if (fado.Create(theSqlTransaction, out theErrorMessage) != CreateResult.Success) {
                                    throw new ErrorMessageException(theErrorMessage);
                                }
                            }
                        }
                        DCSC objDCSC = new DCSC();
                        objDCSC.ID_RGD = null;
                        objDCSC.IDRECO_UID = ID_RGD;
                        objDCSC.IDGSDC_UID = gsdc.ID_RGD;
                        objDCSC.IDCSCH_UID = csch.ID_RGD;
                        if (objDCSC.Create(theSqlTransaction, out theErrorMessage) != CreateResult.Success) {
                            throw new ErrorMessageException(theErrorMessage);
                        }
                    }
                }
                return true;
            }
        }

        #endregion

        #region UPDOWN

        /// <summary>
        /// Transaction wrapper around MoveUp.
        /// </summary>
        public bool MoveUp(string thePositionFieldName, BoundEntity.ParentReference theParentReference, out ErrorMessage theErrorMessage) {
            SqlTransaction sqlTransaction = SqlServerDriver.GetTransaction();
            bool success = false;
            try {
                success = MoveUp(sqlTransaction, thePositionFieldName, theParentReference, out theErrorMessage);
            } catch (Exception ex) {
                SqlServerDriver.RollbackTransaction(sqlTransaction);
                throw ex;
            }
            if (!success) {
                SqlServerDriver.RollbackTransaction(sqlTransaction);
                return false;
            }
            SqlServerDriver.CommitTransaction(sqlTransaction);
            return true;
        }

        /// <summary>
        /// Swaps positions with the neighbour row that Operations.GetNext returns for this position
        /// field and parent. Example: this at 5 and the neighbour at 6: the neighbour is updated to
        /// 5, then this to 6. No neighbour means nothing changes and true is returned. Both writes
        /// go through the full Update pipeline, rights and validation included.
        /// </summary>
        public bool MoveUp(SqlTransaction theSqlTransaction, string thePositionFieldName, BoundEntity.ParentReference theParentReference, out ErrorMessage theErrorMessage) {
            // The unboxing cast requires the field value to be a boxed Int64; null or another
            // numeric type throws.
            long oldPos = (Int64)BindingFigures.GetFieldValue(thePositionFieldName);
            DataTable previous = new DataTable();
            if (!SqlServerDriver.ExecuteStatement(Operations.GetNext, this, theSqlTransaction, theParentReference, thePositionFieldName, null, null, null, previous, out theErrorMessage)) {
                return false;
            }
            if (previous.Rows.Count == 0) {
                return true;
            }
            BoundEntity objBoundEntity = (BoundEntity)Activator.CreateInstance(GetType());
            objBoundEntity.LoadFromDataRow(previous.Rows[0]);
            long pos = (Int64)objBoundEntity.BindingFigures.GetFieldValue(thePositionFieldName);
            objBoundEntity.BindingFigures.SetFieldValue(thePositionFieldName, oldPos);
            if (objBoundEntity.Update(theSqlTransaction, out theErrorMessage) != UpdateResult.Success) {
                return false;
            }
            BindingFigures.SetFieldValue(thePositionFieldName, pos);
            if (Update(theSqlTransaction, out theErrorMessage) != UpdateResult.Success) {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Transaction wrapper around MoveDown.
        /// </summary>
        public bool MoveDown(string thePositionFieldName, BoundEntity.ParentReference theParentReference, out ErrorMessage theErrorMessage) {
            SqlTransaction sqlTransaction = SqlServerDriver.GetTransaction();
            bool success = false;
            try {
                success = MoveDown(sqlTransaction, thePositionFieldName, theParentReference, out theErrorMessage);
            } catch (Exception ex) {
                SqlServerDriver.RollbackTransaction(sqlTransaction);
                throw ex;
            }
            if (!success) {
                SqlServerDriver.RollbackTransaction(sqlTransaction);
                return false;
            }
            SqlServerDriver.CommitTransaction(sqlTransaction);
            return true;
        }

        /// <summary>
        /// Mirror of MoveUp using Operations.GetPrevious; the swap and its two full updates happen
        /// in the same order.
        /// </summary>
        public bool MoveDown(SqlTransaction theSqlTransaction, string thePositionFieldName, BoundEntity.ParentReference theParentReference, out ErrorMessage theErrorMessage) {
            long oldPos = (Int64)BindingFigures.GetFieldValue(thePositionFieldName);
            DataTable previous = new DataTable();
            if (!SqlServerDriver.ExecuteStatement(Operations.GetPrevious, this, theSqlTransaction, theParentReference, thePositionFieldName, null, null, null, previous, out theErrorMessage)) {
                return false;
            }
            if (previous.Rows.Count == 0) {
                return true;
            }
            BoundEntity objBoundEntity = (BoundEntity)Activator.CreateInstance(GetType());
            objBoundEntity.LoadFromDataRow(previous.Rows[0]);
            long pos = (Int64)objBoundEntity.BindingFigures.GetFieldValue(thePositionFieldName);
            objBoundEntity.BindingFigures.SetFieldValue(thePositionFieldName, oldPos);
            if (objBoundEntity.Update(theSqlTransaction, out theErrorMessage) != UpdateResult.Success) {
                return false;
            }
            BindingFigures.SetFieldValue(thePositionFieldName, pos);
            if (Update(theSqlTransaction, out theErrorMessage) != UpdateResult.Success) {
                return false;
            }
            return true;
        }

        #endregion

        #region TELNEREX_FILEPTR VALIDATEORUPDATE

        /// <summary>
        /// Verifica se la creazione di un Puntatore Fisico è ammissibile secondo le regole 
        /// </summary>
        /// <param name="theSqlTransaction">Transazione SQL in atto</param>
        /// <param name="theFPTR">Puntatore Fisico di cui è richiesta la creazione</param>
        /// <param name="theErrorMessage">Messaggio di errore</param>
        /// <returns>True se il Puntatore può essere creato, False se non può essere creato (in questo caso ci sarà theErrorMessage)</returns>
        public bool TELNEREXValidateFilePointerCreate(SqlTransaction theSqlTransaction, FPTR theFPTR, out ErrorMessage theErrorMessage) {
            // Public entry for the create rule on a file pointer; the base hook allows it.
            return OnValidateFilePointerCreate(theSqlTransaction, theFPTR, out theErrorMessage);
        }

        /// <summary>
        /// Verifica se l'aggiornamento di un Puntatore Fisico è ammissibile secondo le regole 
        /// </summary>
        /// <param name="theSqlTransaction">Transazione SQL in atto</param>
        /// <param name="theFPTR">Puntatore Fisico di cui è richiesta la modifica</param>
        /// <param name="theErrorMessage">Messaggio di errore</param>
        /// <returns>True se il Puntatore può essere modificato, False se non può essere modificato (in questo caso ci sarà theErrorMessage)</returns>
        public bool TELNEREXValidateFilePointerUpdate(SqlTransaction theSqlTransaction, FPTR theFPTR, out ErrorMessage theErrorMessage) {
            // Public entry for the update rule on a file pointer; the base hook allows it.
            return OnValidateFilePointerUpdate(theSqlTransaction, theFPTR, out theErrorMessage);
        }

        /// <summary>
        /// Verifica se la rimozione di un Puntatore Fisico è ammissibile secondo le regole 
        /// </summary>
        /// <param name="theSqlTransaction">Transazione SQL in atto</param>
        /// <param name="theFPTR">Puntatore Fisico di cui è richiesta la rimozione</param>
        /// <param name="theErrorMessage">Messaggio di errore</param>
        /// <returns>True se il Puntatore può essere rimosso, False se non può essere rimosso (in questo caso ci sarà theErrorMessage)</returns>
        public bool TELNEREXValidateFilePointerDelete(SqlTransaction theSqlTransaction, FPTR theFPTR, out ErrorMessage theErrorMessage) {
            // Public entry for the delete rule on a file pointer; the base hook allows it.
            return OnValidateFilePointerDelete(theSqlTransaction, theFPTR, out theErrorMessage);
        }

        /// <summary>
        /// Default allows; an override returns false with a message to refuse the pointer.
        /// </summary>
        protected virtual bool OnValidateFilePointerCreate(SqlTransaction theSqlTransaction, FPTR theFPTR, out ErrorMessage theErrorMessage) {
            theErrorMessage = null;
            return true;
        }

        protected virtual bool OnValidateFilePointerUpdate(SqlTransaction theSqlTransaction, FPTR theFPTR, out ErrorMessage theErrorMessage) {
            theErrorMessage = null;
            return true;
        }

        protected virtual bool OnValidateFilePointerDelete(SqlTransaction theSqlTransaction, FPTR theFPTR, out ErrorMessage theErrorMessage) {
            theErrorMessage = null;
            return true;
        }


        #endregion

        #region YOLO


        /// <summary>
        /// Transaction wrapper around SetNativeStatus; commits only on Success.
        /// </summary>
        public SetNativeStatusResult SetNativeStatus(string theNativeStatusCode, string theWorkflowTransitionNote, object theCustomData, out ErrorMessage theErrorMessage) {
            SqlTransaction sqlTransaction = SqlServerDriver.GetTransaction();
            SetNativeStatusResult setNativeStatusResult = SetNativeStatusResult.Success;
            try {
                setNativeStatusResult = SetNativeStatus(theNativeStatusCode, sqlTransaction, theWorkflowTransitionNote, theCustomData, out theErrorMessage);
            } catch (Exception ex) {
                SqlServerDriver.RollbackTransaction(sqlTransaction);
                throw ex;
            }
            if (setNativeStatusResult != SetNativeStatusResult.Success) {
                SqlServerDriver.RollbackTransaction(sqlTransaction);
            } else {
                SqlServerDriver.CommitTransaction(sqlTransaction);
            }
            return setNativeStatusResult;
        }

        /// <summary>
        /// Moves the entity to theNativeStatusCode: checks the transaction, id and status field,
        /// compares the status stored on the RECO with the one derived from this instance, checks
        /// that an allowed transition starts from the current status, then stamps the status field
        /// with the server date and updates without a rights check. Afterwards a matching workflow
        /// state may be recorded as an SREC. Any exception ends as UnexepectedError.
        /// </summary>
        public SetNativeStatusResult SetNativeStatus(
            string theNativeStatusCode, 
            SqlTransaction theSqlTransaction, 
            string theWorkflowTransitionNote, 
            object theCustomData, 
            out ErrorMessage theErrorMessage
        ) {
            try {
                if (theSqlTransaction == null) {
                    theErrorMessage = new ErrorMessage("Non è stata impostata la transazione SQL");
                    return SetNativeStatusResult.UnexepectedError;
                }
                if (ID_RGD == null) {
                    theErrorMessage = new ErrorMessage("Non si può impostare lo stato di un'entità non ancora creata");
                    return SetNativeStatusResult.UnexepectedError;
                }
                // Each supported status has its own field; a code without one is refused.
                string nativeStatusFieldName = BindingFigures.TELNEREXGetNativeStatusFieldName(theNativeStatusCode);
                if (nativeStatusFieldName == null) {
                    theErrorMessage = new ErrorMessage("Stato richiesto non supportato");
                    return SetNativeStatusResult.UnexepectedError;
                }
                string nativeStatusCode = null;
                RECO objRECO = null;
                if (!FindMasterRecord(theSqlTransaction, out objRECO, out theErrorMessage)) {
                    return SetNativeStatusResult.UnexepectedError;
                }

                // nativeStatusCode is the code stored on the RECO, currentNativeStatusCode the one
                // derived from this instance's fields.
                nativeStatusCode = objRECO.STNATIVO_TXC;
                string currentNativeStatusCode = GetNativeStatusCode();
                // Requesting the status the instance already has is a success with no changes,
                // ignoring case and treating two nulls as equal. Example: current "open" and
                // requested "OPEN".
                if (((currentNativeStatusCode == null && theNativeStatusCode == null) || (currentNativeStatusCode != null && theNativeStatusCode != null && currentNativeStatusCode.ToLower() == theNativeStatusCode.ToLower()))) {
                    return SetNativeStatusResult.Success;
                }

                // Stored and in-memory codes must agree, ignoring case; a null on only one side
                // also counts as a difference and is reported as StatusChangedError.
                if (((nativeStatusCode == null && currentNativeStatusCode != null) || (nativeStatusCode != null && currentNativeStatusCode == null) || (nativeStatusCode != null && currentNativeStatusCode != null && nativeStatusCode.ToLower() != currentNativeStatusCode.ToLower()))) {
                    theErrorMessage = new ErrorMessage("L'entità ha uno stato diverso da quello registrato precedentemente");
                    return SetNativeStatusResult.StatusChangedError;
                }
                // The list belongs to the target's field, so only the source code is matched; a
                // null source matches only a null current status.
                List<FieldStatusTransition> allowedTransitions = BindingFigures.TELNEREXGetAllowedTransitionsByFieldName(nativeStatusFieldName);
                bool found = false;
                foreach (FieldStatusTransition allowedTransition in allowedTransitions) {
                    if ((allowedTransition.SourceStatusCode == null && currentNativeStatusCode == null) || (allowedTransition.SourceStatusCode != null && currentNativeStatusCode != null && allowedTransition.SourceStatusCode.ToLower() == currentNativeStatusCode.ToLower())) {
                        found = true;
                        break;
                    }
                }
                if (!found) {
                    theErrorMessage = new ErrorMessage("L'entità non supporta la transizione richiesta");
                    return SetNativeStatusResult.TransitionNotAllowedError;
                }
                // Set before the hooks and the update so overrides can detect this path through
                // TELNEREXNativeStatusChanging; the finally below resets it.
                ourNativeStatusChanging = true;
                try {
                    if (!OnBeforeSetNativeStatus(theSqlTransaction, nativeStatusCode, theNativeStatusCode, theWorkflowTransitionNote, theCustomData, out theErrorMessage)) {
                        return SetNativeStatusResult.UnexepectedError;
                    }
                    DateTime? serverDate = new DateTime?();
                    if (!SqlServerDriver.GetServerDate(out serverDate, theSqlTransaction, out theErrorMessage)) {
                        return SetNativeStatusResult.UnexepectedError;
                    }
                    // The status field receives the server date, not a code.
                    BindingFigures.SetFieldValue(nativeStatusFieldName, serverDate);
                    // The bypass skips only the UPDATE right; the system-record, validation and
                    // unique checks, RECO bookkeeping and workflow still run.
                    if (Update(theSqlTransaction, true, null, out theErrorMessage) != UpdateResult.Success) {
                        return SetNativeStatusResult.UnexepectedError;
                    }
                    // Arguments are the new code, then the code stored on the RECO before this
                    // call.
                    if (!OnAfterSetNativeStatus(theSqlTransaction, theNativeStatusCode, nativeStatusCode, theCustomData, out theErrorMessage)) {
                        return SetNativeStatusResult.UnexepectedError;
                    }
                    DataTable table = new DataTable();
                    List<SqlParameter> parameters = new List<SqlParameter>();
                    parameters.Add(new SqlParameter("@MODELMUN_TXC", BindingFigures.ModelNumber));
                    parameters.Add(new SqlParameter("@STNATIVO_TXC", theNativeStatusCode));
                    // Looks up the workflow state linked to the new native status for this model;
                    // a query failure is thrown and becomes UnexepectedError in the outer catch.
                    if (!SqlServerDriver.ReadCustomTable("WKF_GETTRANSIZIONETOCREATEFROMSTATONATIVO", parameters, theSqlTransaction, out table, out theErrorMessage)) {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                    if (table.Rows.Count == 1) {
                        string nextState = table.Rows[0][0].ToString();
                        // objRECO was read before the update, so IDSTTOUL_UID is the state before
                        // this call and becomes the SREC's previous state; an equal state,
                        // ignoring case, writes nothing.
                        if (objRECO.IDSTTOUL_UID == null || objRECO.IDSTTOUL_UID.ToLower() != nextState.ToLower()) {
                            SREC objSREC = new SREC();
                            objSREC.IDRECO_UID = ID_RGD;
                            objSREC.IDSTTO_UID = nextState;
                            objSREC.IDSTTOPR_UID = objRECO.IDSTTOUL_UID;
                            ErrorMessage objErrorMessage = null;
                            // A failing SREC create is thrown and reaches the outer catch.
                            if (objSREC.Create(theSqlTransaction, out objErrorMessage) != CreateResult.Success) {
                                throw new ErrorMessageException(objErrorMessage);
                            }
                        }
                    }
                    return SetNativeStatusResult.Success;
                } catch (Exception ex) {
                    throw ex;
                } finally {
                    // Reset on every exit from the inner block, including the early returns and
                    // exceptions.
                    ourNativeStatusChanging = false;
                }
            } catch (Exception ex) {
                // The message is built from the exception text with the Unknown category.
                theErrorMessage = new ErrorMessage(ex);
                return SetNativeStatusResult.UnexepectedError;
            }
        }

        /// <summary>
        /// Called with the stored code and the requested code before anything changes; Create also
        /// calls it with "" as current code when the new entity has a native status.
        /// </summary>
        protected virtual bool OnBeforeSetNativeStatus(
            SqlTransaction theSqlTransaction, 
            string theCurrentNativeStatusCode, 
            string theTargetNativeStatusCode, 
            string theWorkflowTransitionNote, 
            object theCustomData, 
            out ErrorMessage theErrorMessage
        ) {
            theErrorMessage = null;
            return true;
        }

        /// <summary>
        /// Called after the status update, with the new code first and the previous code second.
        /// </summary>
        protected virtual bool OnAfterSetNativeStatus(
            SqlTransaction theSqlTransaction, 
            string theCurrentNativeStatusCode, 
            string thePreviousNativeStatusCode, 
            object theCustomData, 
            out ErrorMessage theErrorMessage
        ) {
            theErrorMessage = null;
            return true;
        }

        /// <summary>
        /// The default allows every transition; SetNativeStatus does not consult this hook, only
        /// ValidatePotentialStatusTransition does.
        /// </summary>
        protected virtual bool OnValidatePotentialStatusTransition(string theCurrentNativeStatusCode, string theTargetNativeStatusCode, out bool theAllowed, out ErrorMessage theErrorMessage) {
            theErrorMessage = null;
            theAllowed = true;
            return true;
        }

        public bool ValidatePotentialStatusTransition(string theCurrentNativeStatusCode, string theTargetNativeStatusCode, out bool theAllowed, out ErrorMessage theErrorMessage) {
            return OnValidatePotentialStatusTransition(theCurrentNativeStatusCode, theTargetNativeStatusCode, out theAllowed, out theErrorMessage);
        }

        /// <summary>
        /// Transaction wrapper; commits only on success.
        /// </summary>
        public bool GetDisabledNativeStatuses(out List<string> theDisabledNativeStatuses, out ErrorMessage theErrorMessage) {
            SqlTransaction sqlTransaction = SqlServerDriver.GetTransaction();
            bool success = false;
            try {
                success = GetDisabledNativeStatuses(out theDisabledNativeStatuses, sqlTransaction, out theErrorMessage);
            } catch (Exception ex) {
                SqlServerDriver.RollbackTransaction(sqlTransaction);
                throw ex;
            }
            if (!success) {
                SqlServerDriver.RollbackTransaction(sqlTransaction);
            } else {
                SqlServerDriver.CommitTransaction(sqlTransaction);
            }
            return success;
        }

        /// <summary>
        /// Returns the codes from WKF_GETDISABLEDNATIVESTATUSES for this model, taken from the
        /// first column and upper-cased; on failure the list is null.
        /// </summary>
        public bool GetDisabledNativeStatuses(out List<string> theDisabledNativeStatuses, SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage) {
            try {
                string id = ID_RGD;
                DataTable table = null;
                List<SqlParameter> parameters = new List<SqlParameter>();
                parameters.Add(new SqlParameter("@MODELMUN_TXC", BindingFigures.ModelNumber));
                if (!SqlServerDriver.ReadCustomTable("WKF_GETDISABLEDNATIVESTATUSES", parameters, theSqlTransaction, out table, out theErrorMessage)) {
                    throw new ErrorMessageException(theErrorMessage);
                }
                theDisabledNativeStatuses = new List<string>();
                foreach (DataRow row in table.Rows) {
                    theDisabledNativeStatuses.Add(row[0].ToString().ToUpper());
                }
                return true;
            } catch (Exception ex) {
                theDisabledNativeStatuses = null;
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }
        }

        /// <summary>
        /// Null when BindingFigures reports no native state; the date it also returns is ignored.
        /// </summary>
        public string GetNativeStatusCode() {
            DateTime? dummy = new DateTime?();
            FieldStatusBinding fieldStatusBinding = BindingFigures.TELNEREXGetNativeState(out dummy);
            if (fieldStatusBinding != null) {
                return fieldStatusBinding.StatusCode;
            } else {
                return null;
            }
        }

        public string GetNativeStatusName() {
            DateTime? dummy = new DateTime?();
            FieldStatusBinding fieldStatusBinding = BindingFigures.TELNEREXGetNativeState(out dummy);
            if (fieldStatusBinding != null) {
                return fieldStatusBinding.StatusName;
            } else {
                return null;
            }
        }

        /// <summary>
        /// Default OTP and PIN callbacks succeed with no custom data. Being internal virtual, they
        /// can be overridden only by types in this assembly or in assemblies it grants internal
        /// access to.
        /// </summary>
        internal virtual bool TELNEREX_OTPVerificationSucceed(SqlTransaction theSqlTransaction, OTPT theOTPTransaction, out object theCustoData, out ErrorMessage theErrorMessage) {
            theErrorMessage = null;
            theCustoData = null;
            return true;
        }

        internal virtual bool TELNEREX_OTPVerificationFails(SqlTransaction theSqlTransaction, OTPT theOTPTransaction, out object theCustoData, out ErrorMessage theErrorMessage) {
            theErrorMessage = null;
            theCustoData = null;
            return true;
        }

        internal virtual bool TELNEREX_PINVerificationSucceed(SqlTransaction theSqlTransaction, Modules.CMS.Classes.PINT thePINTransaction, out object theCustoData, out ErrorMessage theErrorMessage) {
            theErrorMessage = null;
            theCustoData = null;
            return true;
        }

        internal virtual bool TELNEREX_PINVerificationFails(SqlTransaction theSqlTransaction, Modules.CMS.Classes.PINT thePINTransaction, out object theCustoData, out ErrorMessage theErrorMessage) {
            theErrorMessage = null;
            theCustoData = null;
            return true;
        }

        /// <summary>
        /// Used by CreateRaw: reuses a RECO that already has this ID_RGD, clearing DELETE_SNG
        /// through UpdateRaw if it was set, and otherwise creates one through the full
        /// CreateMasterRecord. A null id or a false Exists leads to creation. WKST, RECO, RLOG and
        /// SESS need no RECO.
        /// </summary>
        private bool CreateMasterRecordRaw(SqlTransaction theSqlTransaction, out RECO theRECO, out ErrorMessage theErrorMessage) {
            if (this is WKST ||
                this is RECO ||
                this is RLOG ||
                this is SESS) {
                theErrorMessage = null;
                theRECO = null;
                return true;
            }
            string id = ID_RGD;
            if (id == null) {
                return CreateMasterRecord(theSqlTransaction, null, out theRECO, out theErrorMessage);
            }
            theRECO = new RECO();
            theRECO.ID_RGD = id;
            if (!theRECO.Exists(theSqlTransaction, out theErrorMessage)) {
                return CreateMasterRecord(theSqlTransaction, null, out theRECO, out theErrorMessage);
            }
            if (!theRECO.Read(theSqlTransaction, out theErrorMessage)) {
                theRECO = null;
                return false;
            }
            // A RECO soft-deleted by DeleteOnMasterRecord is revived here instead of being created
            // again.
            if (theRECO.DELETE_SNG) {
                theRECO.DELETE_SNG = false;
                if (theRECO.UpdateRaw(theSqlTransaction, out theErrorMessage) != UpdateResult.Success) {
                    theRECO = null;
                    return false;
                }
            }
            theErrorMessage = null;
            return true;
        }

        /// <summary>
        /// Builds and creates the RECO for a new entity and, on logging tables, a CREATE RLOG
        /// carrying theNote. On success a null ID_RGD takes the new RECO's id. Any failure returns
        /// false with theRECO null. WKST, RECO, RLOG and SESS need no RECO and succeed at once.
        /// </summary>
        private bool CreateMasterRecord(SqlTransaction theSqlTransaction, string theNote, out RECO theRECO, out ErrorMessage theErrorMessage) {
            if (this is WKST ||
                this is RECO ||
                this is RLOG ||
                this is SESS) {
                theErrorMessage = null;
                theRECO = null;
                return true;
            }
            string id = ID_RGD;
            theRECO = new RECO();
            if (id != null) {
                theRECO.ID_RGD = id;
            }            
            DateTime? currentTimeStamp = new DateTime?();
            // currentTimeStamp stays null unless the table logs here or is created dirty further
            // down.
            if (BindingFigures.TableDefinition.PerformLog) {
                if (!SqlServerDriver.GetServerDate(out currentTimeStamp, theSqlTransaction, out theErrorMessage)) {
                    theRECO = null;
                    return false;
                }
                theRECO.DTULTMOD_DTC = currentTimeStamp;
            }
            theRECO.DELETE_SNG = false;
            theRECO.REGDATA_DTR = currentTimeStamp;
            theRECO.SCHDMODN_TXG = BindingFigures.ModelNumber;
            theRECO.SCHDNOME_TXG = BindingFigures.TableDefinition.TableName;
            DateTime? serverDate = new DateTime?();
            FieldStatusBinding fieldStatusBinding = BindingFigures.TELNEREXGetNativeState(out serverDate);
            if (fieldStatusBinding != null) {
                theRECO.STNATIVO_TXC = fieldStatusBinding.StatusCode;
                // The status date prefers the date reported with the native state and falls back
                // to the creation timestamp.
                theRECO.DTSTNATV_DTC = serverDate.HasValue ? serverDate : currentTimeStamp;
                // Needs an active session whenever the entity has a native status.
                theRECO.IDUSERSN_UID = SESS.ActiveSession.IDUSER_UID;
                theRECO.IDACCNSN_UID = ourAccountId;
            }

            string talkingId = null;
            // GetTalkingId runs before the RECO is created, so on a first create ID_RGD may still
            // be null inside an override.
            if (!GetTalkingId(theSqlTransaction, out talkingId, out theErrorMessage)) {
                theRECO = null;
                return false;
            }
            (theRECO as RECO).TALKID_TXG = talkingId;

            // CreateAsDirty tables stamp DTGARBAG_DTC at creation, so Garbage acts on the entity
            // until SetAsCommitted clears it; the date is fetched here if logging did not already
            // fetch it.
            if (BindingFigures.TableDefinition.CreateAsDirty) {
                if (!currentTimeStamp.HasValue) {
                    if (!SqlServerDriver.GetServerDate(out currentTimeStamp, out theErrorMessage)) {
                        theRECO = null;
                        return false;
                    }
                }
                theRECO.DTGARBAG_DTC = currentTimeStamp;
            }

            // RECO itself is exempt above, so creating it does not recurse into this method.
            if (theRECO.Create(theSqlTransaction, out theErrorMessage) != CreateResult.Success) {
                theRECO = null;
                return false;
            }
            // The entity adopts the RECO's id, which the entity insert then uses.
            if (id == null) {
                ID_RGD = theRECO.ID_RGD;
            }
            // The log entry reuses the RECO's timestamp and records the native code and theNote.
            if (BindingFigures.TableDefinition.PerformLog) {
                RLOG objRLOG = new RLOG();
                objRLOG.DATA_DTR = currentTimeStamp;
                objRLOG.IDRECORD_UID = theRECO.ID_RGD;
                objRLOG.TIPO_TXG = "CREATE";
                objRLOG.USERID_UID = SESS.ActiveSession.IDUSER_UID;
                objRLOG.IDACCN_UID = ourAccountId;
                objRLOG.STNATIVO_TXC = theRECO.STNATIVO_TXC;
                objRLOG.NOTE_TXX = theNote;
                if (objRLOG.Create(theSqlTransaction, out theErrorMessage) != CreateResult.Success) {
                    theRECO = null;
                    return false;
                }
            }
            theErrorMessage = null;
            return true;
        }

        /// <summary>
        /// In-memory counterpart of CreateMasterRecord for batches: no SQL, no talking id and no
        /// note. The RECO takes the entity's id and the caller's server date and is owned by the
        /// session user, and an RLOG with its own Guid is built only for logging tables.
        /// </summary>
        private bool GetBatchMasterRecord(BoundEntity theBoundEntity, DateTime? theServerDate, out RECO theRECO, out RLOG theRLOG, out ErrorMessage theErrorMessage) {
            if (theBoundEntity is WKST ||
                theBoundEntity is RECO ||
                theBoundEntity is RLOG ||
                theBoundEntity is SESS) {
                theErrorMessage = null;
                theRECO = null;
                theRLOG = null;
                return true;
            }

            TableBinding tableBinding = theBoundEntity.BindingFigures.TableDefinition;
            theRECO = new RECO();
            theRECO.ID_RGD = theBoundEntity.ID_RGD;
            if (tableBinding.PerformLog) {
                theRECO.DTULTMOD_DTC = theServerDate;
            }
            theRECO.DELETE_SNG = false;
            theRECO.REGDATA_DTR = theServerDate;
            theRECO.SCHDMODN_TXG = theBoundEntity.BindingFigures.ModelNumber;
            theRECO.SCHDNOME_TXG = tableBinding.TableName;
            // Unlike CreateMasterRecord, the batch sets the RECO owner explicitly.
            theRECO.OWNER_OWN = SESS.ActiveSession.IDUSER_UID;
            DateTime? serverDate = new DateTime?();
            FieldStatusBinding fieldStatusBinding = theBoundEntity.BindingFigures.TELNEREXGetNativeState(out serverDate);
            if (fieldStatusBinding != null) {
                theRECO.STNATIVO_TXC = fieldStatusBinding.StatusCode;
                theRECO.DTSTNATV_DTC = serverDate.HasValue ? serverDate : theServerDate;
                theRECO.IDUSERSN_UID = SESS.ActiveSession.IDUSER_UID;
                theRECO.IDACCNSN_UID = ourAccountId;
            }

            if (tableBinding.CreateAsDirty) {
                theRECO.DTGARBAG_DTC = theServerDate;
            }

            if (tableBinding.PerformLog) {
                theRLOG = new RLOG();
                theRLOG.ID_RGD = Guid.NewGuid().ToString();
                theRLOG.DATA_DTR = theServerDate;
                theRLOG.IDRECORD_UID = theRECO.ID_RGD;
                theRLOG.TIPO_TXG = "CREATE";
                theRLOG.USERID_UID = SESS.ActiveSession.IDUSER_UID;
                theRLOG.IDACCN_UID = ourAccountId;
                theRLOG.STNATIVO_TXC = theRECO.STNATIVO_TXC;
            } else {
                theRLOG = null;
            }
            theErrorMessage = null;
            return true;
        }

        /// <summary>
        /// Handles the RECO when the entity is deleted. An unreadable RECO is treated as nothing to
        /// do and succeeds; a system RECO is refused. Without logging the RECO goes through
        /// RECO.Delete; with logging it is soft-deleted through UpdateRaw, keeping the causal, and
        /// a DELETE RLOG is written.
        /// </summary>
        private bool DeleteOnMasterRecord(SqlTransaction theSqlTransaction, string theCausal, out ErrorMessage theErrorMessage) {
            if (this is WKST ||
                this is RECO ||
                this is RLOG ||
                this is SESS) {
                theErrorMessage = null;
                return true;
            }

            RECO objRECO = null;
            ErrorMessage objErrorMessage = null;
            // objErrorMessage is discarded; a missing RECO does not block the delete.
            if (!FindMasterRecord(theSqlTransaction, out objRECO, out objErrorMessage)) {
                theErrorMessage = null;
                return true;
            }

            if (objRECO.SISTEMA_SNG) {
                theErrorMessage = new ErrorMessage("Attenzione! Impossibile proseguire. Si sta tentando di eliminare un'Entità di 'Sistema' [" + objRECO.SCHDMODN_TXG + "]", ErrorMessage.ErrorMessageTypes.LogicalViolation);
                return false;
            }

            if (!BindingFigures.TableDefinition.PerformLog) {
                if (!objRECO.Delete(theSqlTransaction, null, out theErrorMessage)) {
                    return false;
                }
            } else {
                DateTime? serverDate = new DateTime?();
                if (!SqlServerDriver.GetServerDate(out serverDate, theSqlTransaction, out theErrorMessage)) {
                    return false;
                }
                objRECO.DTULTMOD_DTC = serverDate;
                objRECO.DELETE_SNG = true;
                // TALKID_TXG is cleared so the deleted record no longer holds its talking id.
                objRECO.TALKID_TXG = null;
                objRECO.CAUSCANC_TXG = theCausal;
                if (objRECO.UpdateRaw(theSqlTransaction, out theErrorMessage) != UpdateResult.Success) {
                    return false;
                }
                RLOG objRLOG = new RLOG();
                objRLOG.DATA_DTR = objRECO.DTULTMOD_DTC;
                objRLOG.IDRECORD_UID = objRECO.ID_RGD;
                objRLOG.TIPO_TXG = "DELETE";
                objRLOG.USERID_UID = SESS.ActiveSession.IDUSER_UID;
                objRLOG.IDACCN_UID = ourAccountId;
                if (objRLOG.Create(theSqlTransaction, out theErrorMessage) != CreateResult.Success) {
                    return false;
                }
            }
            theErrorMessage = null;
            return true;
        }

        /// <summary>
        /// On logging tables, refreshes the RECO's modification date, native status fields and, if
        /// it has none yet, its talking id, writes it with UpdateRaw and adds an UPDATE RLOG with
        /// theNote. Other tables and the exempt types return at once.
        /// </summary>
        private bool UpdateOnMasterRecord(SqlTransaction theSqlTransaction, RECO theRECO, string theNote, out ErrorMessage theErrorMessage) {
            if (this is WKST ||
                this is RECO ||
                this is RLOG ||
                this is SESS|| 
                !BindingFigures.TableDefinition.PerformLog) {
                theErrorMessage = null;
                return true;
            }

            DateTime? currentTimeStamp = new DateTime?();
            if (!SqlServerDriver.GetServerDate(out currentTimeStamp, theSqlTransaction, out theErrorMessage)) {
                return false;
            }
            theRECO.DTULTMOD_DTC = currentTimeStamp;

            DateTime? serverDate = new DateTime?();
            FieldStatusBinding fieldStatusBinding = BindingFigures.TELNEREXGetNativeState(out serverDate);
            if (fieldStatusBinding != null) {
                theRECO.STNATIVO_TXC = fieldStatusBinding.StatusCode;
                theRECO.DTSTNATV_DTC = serverDate.HasValue ? serverDate : currentTimeStamp;
                theRECO.IDUSERSN_UID = SESS.ActiveSession.IDUSER_UID;
                theRECO.IDACCNSN_UID = ourAccountId;
            }
            
            // A talking id is assigned only once; later updates keep the first value.
            if (theRECO.TALKID_TXG == null) {
                string talkingId = null;
                if (!GetTalkingId(theSqlTransaction, out talkingId, out theErrorMessage)) {
                    theRECO = null;
                    return false;
                }
                (theRECO as RECO).TALKID_TXG = talkingId;
            }

            if (theRECO.UpdateRaw(theSqlTransaction, out theErrorMessage) != UpdateResult.Success) {
                return false;
            }
            RLOG objRLOG = new RLOG();
            objRLOG.DATA_DTR = currentTimeStamp;
            objRLOG.IDRECORD_UID = theRECO.ID_RGD;
            objRLOG.TIPO_TXG = "UPDATE";
            objRLOG.USERID_UID = SESS.ActiveSession.IDUSER_UID;
            objRLOG.IDACCN_UID = ourAccountId;
            objRLOG.STNATIVO_TXC = theRECO.STNATIVO_TXC;
            objRLOG.NOTE_TXX = theNote;
            if (objRLOG.Create(theSqlTransaction, out theErrorMessage) != CreateResult.Success) {
                return false;
            }
            theErrorMessage = null;
            return true;
        }

        /// <summary>
        /// Reads the RECO with a null transaction.
        /// </summary>
        public bool FindMasterRecord(out RECO theRECO, out ErrorMessage theErrorMessage) {
            if (!FindMasterRecord(null, out theRECO, out theErrorMessage)) {
                return false;
            }
            return true;
        }

        /// <summary>
        /// The RECO shares the entity's ID_RGD; theRECO is null on failure and set on success, so
        /// callers only need the returned flag.
        /// </summary>
        public bool FindMasterRecord(SqlTransaction theSqlTransaction, out RECO theRECO, out ErrorMessage theErrorMessage) {
            theRECO = new RECO();
            theRECO.ID_RGD = ID_RGD;
            if (!theRECO.Read(theSqlTransaction, out theErrorMessage)) {
                theRECO = null;
                return false;
            }
            return true;
        }

        public bool FindLastLog(out RLOG theRLOG, out ErrorMessage theErrorMessage){
            if (!FindLastLog(null, out theRLOG, out theErrorMessage)) {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Loads the row SEC_FINDLASTLOG returns for this id into an RLOG; an empty result fails
        /// with a Master record not found message.
        /// </summary>
        public bool FindLastLog(SqlTransaction theSqlTransaction, out RLOG theRLOG, out ErrorMessage theErrorMessage){
            string id = ID_RGD;

            DataTable table = null;
            List<SqlParameter> parameters = new List<SqlParameter>();
            parameters.Add(new SqlParameter("@SCHDID___TXG",id));
            if ((!SqlServerDriver.ReadCustomTable("SEC_FINDLASTLOG", parameters, theSqlTransaction, out table, out theErrorMessage))) {
                theRLOG = null;
                return false;
            }
            if (table.Rows.Count == 0) {
                theErrorMessage = new ErrorMessage("Master record not found");
                theRLOG = null;
                return false;
            }

            theRLOG = new RLOG();
            theRLOG.LoadFromDataRow(table.Rows[0]);
            theErrorMessage = null;
            return true;
        }

        public bool FindLastLogId(out string theRLOGId, out ErrorMessage theErrorMessage){
            if (!FindLastLogId(null, out theRLOGId, out theErrorMessage)) {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Same query pattern, returning only the first column of the first row as text.
        /// </summary>
        public bool FindLastLogId(SqlTransaction theSqlTransaction, out string theRLOGId, out ErrorMessage theErrorMessage){
            string id = ID_RGD;

            DataTable table = null;
            List<SqlParameter> parameters = new List<SqlParameter>();
            parameters.Add(new SqlParameter("@SCHDID___TXG",id));
            if ((!SqlServerDriver.ReadCustomTable("SEC_FINDLASTLOGID", parameters, theSqlTransaction, out table, out theErrorMessage))) {
                theRLOGId = null;
                return false;
            }
            if (table.Rows.Count == 0) {
                theErrorMessage = new ErrorMessage("Master record not found");
                theRLOGId = null;
                return false;
            }

            theRLOGId = table.Rows[0][0].ToString();
            theErrorMessage = null;
            return true;
        }

        public bool FindFirstLog(out RLOG theRLOG, out ErrorMessage theErrorMessage){
            if (!FindFirstLog(null, out theRLOG, out theErrorMessage)) {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Counterpart of FindLastLog using SEC_FINDFIRSTLOG.
        /// </summary>
        public bool FindFirstLog(SqlTransaction theSqlTransaction, out RLOG theRLOG, out ErrorMessage theErrorMessage){
            string id = ID_RGD;

            DataTable table = null;
            List<SqlParameter> parameters = new List<SqlParameter>();
            parameters.Add(new SqlParameter("@SCHDID___TXG",id));
            if ((!SqlServerDriver.ReadCustomTable("SEC_FINDFIRSTLOG", parameters, theSqlTransaction, out table, out theErrorMessage))) {
                theRLOG = null;
                return false;
            }
            if (table.Rows.Count == 0) {
                theErrorMessage = new ErrorMessage("Master record not found");
                theRLOG = null;
                return false;
            }

            theRLOG = new RLOG();
            theRLOG.LoadFromDataRow(table.Rows[0]);
            theErrorMessage = null;
            return true;
        }

        public bool FindFirstLogId(out string theRLOGId, out ErrorMessage theErrorMessage){
            if (!FindFirstLogId(null, out theRLOGId, out theErrorMessage)) {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Counterpart of FindLastLogId using SEC_FINDFIRSTLOGID.
        /// </summary>
        public bool FindFirstLogId(SqlTransaction theSqlTransaction, out string theRLOGId, out ErrorMessage theErrorMessage){
            string id = ID_RGD;

            DataTable table = null;
            List<SqlParameter> parameters = new List<SqlParameter>();
            parameters.Add(new SqlParameter("@SCHDID___TXG",id));
            if ((!SqlServerDriver.ReadCustomTable("SEC_FINDFIRSTLOGID", parameters, theSqlTransaction, out table, out theErrorMessage))) {
                theRLOGId = null;
                return false;
            }
            if (table.Rows.Count == 0) {
                theErrorMessage = new ErrorMessage("Master record not found");
                theRLOGId = null;
                return false;
            }

            theRLOGId = table.Rows[0][0].ToString();
            theErrorMessage = null;
            return true;
        }

        /// <summary>
        /// Reads the status with a null transaction.
        /// </summary>
        public bool GetStatusInfo(out StatusInfo theStatusInfo, out ErrorMessage theErrorMessage) {
            if (!GetStatusInfo(null, out theStatusInfo, out theErrorMessage)) {
                return false;
            }
            return true;
        }
    
        /// <summary>
        /// Returns true with theStatusInfo null when the RECO has no single status row; a failure
        /// returns false with theStatusInfo null as well, so check the flag before the value.
        /// </summary>
        public bool GetStatusInfo(SqlTransaction theSqlTransaction, out StatusInfo theStatusInfo, out ErrorMessage theErrorMessage) {
            try {
                theStatusInfo = new StatusInfo();
                RECO objRECO = null;
                if (!FindMasterRecord(out objRECO, out theErrorMessage)) {
                    throw new ErrorMessageException(theErrorMessage);
                }
                if (!theStatusInfo.Read(theSqlTransaction, objRECO, out theErrorMessage)) {
                    throw new ErrorMessageException(theErrorMessage);
                }
                if (theStatusInfo.StatusId == null) {
                    // stato di default 
                    theStatusInfo = null;
                }
                return true;
            } catch (Exception ex) {
                theErrorMessage = new ErrorMessage(ex);
                theStatusInfo = null;
                return false;
            }
        }

        public bool GetTransitionInfo(string theTargetStatusId, out StatusInfo.TransitionInfo theTransitionInfo, out ErrorMessage theErrorMessage) {
            if (!GetTransitionInfo(theTargetStatusId, null, out theTransitionInfo, out theErrorMessage)) {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Builds the transition towards theTargetStatusId for this entity, including conditional
        /// alerts; the result is set even when no matching transition row existed.
        /// </summary>
        public bool GetTransitionInfo(string theTargetStatusId, SqlTransaction theSqlTransaction, out StatusInfo.TransitionInfo theTransitionInfo, out ErrorMessage theErrorMessage) {
            try {
                theTransitionInfo = new StatusInfo.TransitionInfo();
                if (!theTransitionInfo.Read(theTargetStatusId, theSqlTransaction, ID_RGD, out theErrorMessage)) {
                    throw new ErrorMessageException(theErrorMessage);
                }
                return true;
            } catch (Exception ex) {
                theErrorMessage = new ErrorMessage(ex);
                theTransitionInfo = null;
                return false;
            }
        }

        /// <summary>
        /// ThreadInfo.Read passes no transaction; on failure the half-built info is discarded.
        /// </summary>
        public bool GetThreadInfo(out ThreadInfo theThreadInfo, out ErrorMessage theErrorMessage) {
            try {
                theThreadInfo = new ThreadInfo();
                if (!theThreadInfo.Read(ID_RGD, out theErrorMessage)) {
                    throw new ErrorMessageException(theErrorMessage);
                }
                return true;
            } catch (Exception ex) {
                theErrorMessage = new ErrorMessage(ex);
                theThreadInfo = null;
                return false;
            }
        }

        /// <summary>
        /// Looks the record id up by its talking id; zero or several matches give a null id and
        /// still return true, so only a false result signals an error.
        /// </summary>
        public bool TELNEREX_GetIdByTalkingId(string theTalkingId, SqlTransaction theSqlTransaction, out string theId, out ErrorMessage theErrorMessage) {
            try {
                ErrorMessage fErrorMessage = null;
                DataTable fTable = null;

                if (!SqlServerDriver.ReadCustomTable(new Beltevan.SDK.Core.Modules.APP.Queries.GETIDBYTALKINGID() {
                    INPUT_TALKINGID = { Value = theTalkingId }
                }, theSqlTransaction, out fTable, out fErrorMessage)) {
                    throw new ErrorMessageException(fErrorMessage);
                }
                if (fTable.Rows.Count == 1) {
                    theId = fTable.Rows[0][0].ToString();
                } else {
                    theId = null;
                }
                theErrorMessage = null;
                return true;

            } catch (Exception ex) {
                theErrorMessage = new ErrorMessage(ex);
                theId = null;
                return false;
            }
        }

        /// <summary>
        /// A null phrase yields a null talking id with success; otherwise the phrase is split on
        /// single spaces and handled as a token list, where empty pieces are dropped.
        /// </summary>
        public bool TELNEREX_CreateTalkingId(string thePhrase, SqlTransaction theSqlTransaction, out string theTalkingId, out ErrorMessage theErrorMessage) {
            try {
                if (thePhrase == null) {
                    theTalkingId = null;
                    theErrorMessage = null;
                    return true;
                }
                
                List<string> tokens = new List<string>();
                foreach (string token in thePhrase.Split(new char[]{' '})) {
                    tokens.Add(token);
                }

                return TELNEREX_CreateTalkingId(tokens, theSqlTransaction, out theTalkingId, out theErrorMessage);

            } catch (Exception ex) {
                theErrorMessage = new ErrorMessage(ex);
                theTalkingId = null;
                return false;
            }
        }

        /// <summary>
        /// Normalizes each token to lower-case letters, digits and dashes, keeps tokens longer than
        /// two characters and joins them with dashes, then adds a numeric suffix until the id
        /// differs from every similar id the database returns. Example: tokens "Red", "Box/Large"
        /// and "x" give "red-box-large"; if "red-box-large" and "red-box-large-2" exist, the result
        /// is "red-box-large-3".
        /// </summary>
        public bool TELNEREX_CreateTalkingId(List<string> theTokens, SqlTransaction theSqlTransaction, out string theTalkingId, out ErrorMessage theErrorMessage) {
            try {
                theTalkingId = null;
                ErrorMessage fErrorMessage = null;
                if (theTokens == null || theTokens.Count == 0) {
                    theErrorMessage = null;
                    return true;
                }

                string candidateId = "";
                foreach (string token in theTokens) {
                    if (token != null && token.Trim() != "") {
                        string currentToken = token.Trim();
                        currentToken = currentToken.ToLower();
                        currentToken = currentToken.Replace("/", "-");
                        currentToken = currentToken.Replace(" ", "-");
                        // Collapses runs of dashes, so "a//b" becomes "a-b".
                        while(currentToken.Contains("--")) {
                            currentToken = currentToken.Replace("--", "-");
                        }
                        // Only these six accented vowels are mapped; other non-ASCII letters are
                        // removed by the filter below.
                        currentToken = currentToken.Replace("è", "e");
                        currentToken = currentToken.Replace("é", "e");
                        currentToken = currentToken.Replace("ì", "i");
                        currentToken = currentToken.Replace("ò", "o");
                        currentToken = currentToken.Replace("à", "a");
                        currentToken = currentToken.Replace("ù", "u");
                        // foreach enumerates the token as it was when the loop began; each Replace
                        // removes every occurrence of the rejected character.
                        foreach (char c in currentToken) {
                            if (!"qwertyuiopasdfghjklzxcvbnm1234567890-".Contains(c.ToString())) {
                                currentToken = currentToken.Replace(c.ToString(), "");
                            }
                        }

                        if (currentToken != "") {
                            // Strips one leading and one trailing dash. Example: "-abc-" becomes
                            // "abc".
                            if (currentToken.StartsWith("-")) {
                                currentToken = currentToken.Remove(0, 1);
                            }
                            if (currentToken.EndsWith("-")) {
                                currentToken = currentToken.Remove(currentToken.Length - 1, 1);
                            }
                            // Tokens of one or two characters are dropped after cleaning.
                            if (currentToken.Length > 2) {
                                candidateId += (candidateId == "" ? "" : "-") + currentToken;
                            }
                        }
                    }
                }

                if (candidateId != null && candidateId != "") {
                    DataTable fTable = null;

                    if (!SqlServerDriver.ReadCustomTable(new Beltevan.SDK.Core.Modules.AGE.Queries.GETSIMILARTALKINGID() {
                        INPUT_TALKINGID = { Value = candidateId }
                    }, theSqlTransaction, out fTable, out fErrorMessage)) {
                        throw new ErrorMessageException(fErrorMessage);
                    }

                    string currentCandidateId = candidateId;
                    int index = 1;
                    bool digested = false;
                    while (!digested) {
                        // The candidate contains only letters, digits and dashes, so it cannot
                        // break the quoted DataTable.Select filter.
                        if (fTable.Select("TALKID___TXG = '" + currentCandidateId + "'").Length > 0) {
                            // Suffixes start at 2: the first collision turns "abc" into "abc-2".
                            index++;
                            currentCandidateId = candidateId + "-" + index;
                            // la digestione si ferma quando il candidateId non esiste già nel database
                        } else {
                            digested = true;
                        }
                    }
                    candidateId = currentCandidateId;
                }

                theTalkingId = candidateId;
                theErrorMessage = null;
                return true;

            } catch (Exception ex) {
                theErrorMessage = new ErrorMessage(ex);
                theTalkingId = null;
                return false;
            }
        }

        /// <summary>
        /// The default treats every context as relevant.
        /// </summary>
        public virtual bool TELNEREX_CORE_EvaluateContextRelevance(SqlTransaction theSqlTransaction, string theContext, out bool theIsContextRelevant, out ErrorMessage theErrorMessage) {
            theErrorMessage = null;
            theIsContextRelevant = true;
            return true;
        }

        /// <summary>
        /// Lets subclasses leave a non-fatal message for the caller; the next create or update
        /// clears it.
        /// </summary>
        protected void TELNEREX_CORE_SetLastWarning(string theMessage) {
            ourLastWarning = theMessage;
        }
        public string TELNEREX_CORE_LastWarning {
            get {
                return ourLastWarning;
            }
        }


        /// <summary>
        /// Returns the RECO's last modification date, falling back to its registration date. Exempt
        /// types, non-logging tables and entities not yet created return null; an unreadable RECO
        /// throws ErrorMessageException.
        /// </summary>
        public DateTime? TELNEREXGetLastModificationDate() {
            if (this is WKST ||
                this is RECO ||
                this is RLOG ||
                this is SESS|| 
                !BindingFigures.TableDefinition.PerformLog) {
                return null;
            }

            if (RequireCreate()) {
                return null;
            }

            RECO objRECO = null;
            ErrorMessage errorMessage = null;
            if (!FindMasterRecord(out objRECO, out errorMessage)) {
                throw new ErrorMessageException(errorMessage);
            }

            DateTime? lastModifyDate = objRECO.DTULTMOD_DTC;
            if (lastModifyDate == null) {
                lastModifyDate = objRECO.REGDATA_DTR;
            }
            return lastModifyDate;
        }

        #endregion
    }
}
