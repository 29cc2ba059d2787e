/*
 * Keeps one row per state a RECO record passes through in its workflow, and runs the checks and
 * side effects that a state change needs. Creating a row runs in two phases. OnBeforeCreate checks
 * the user's rights, requires a single matching transition, runs the access and transition
 * condition queries, numbers the visit, opens or reuses a THRD, adds procedures and picks who is
 * in charge. OnAfterCreate then moves the RECO's last state, links procedures, updates the
 * thread's pointers and managers, sets the native status and runs the end-of-change methods. It
 * finishes by calling CreaInviiNotifiche, which queues NINV notification rows. The two phases
 * share the ourThread and ourPrimoStatoRECO fields, so both must run on the same instance and in
 * that order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Reflection;
using Beltevan.SDK.Core;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Core.Modules.SEC.Classes;
using Beltevan.SDK.Core.Modules.PRI.Classes;
using Beltevan.SDK.Core.Modules.SEG.Classes;

namespace Beltevan.SDK.Core.Modules.WKF.Classes
{
    /// <summary>
    /// Binds the class to table SYS_WKF_SREC. Each public field maps to the column named in its
    /// FieldBinding, which is padded with underscores (IDRECO_UID is stored as IDRECO___UID). Those
    /// padded names are the ones used in ParentReference and DataTable.Select filters.
    /// </summary>
    [TableBinding("SYS_WKF_SREC", false, false)]
    [ModelNumber("MSTSYS-PRJ-ERP-WKF-SREC")]
    public class SREC : BoundEntity
    {
        [FieldBinding("IDRECO___UID", null, false, false, "Id Record")]
        [FieldRuleString("UID", true)]
        [ParentBinding(typeof(Modules.SEC.Classes.RECO))]
        [PartNumber("IN6376DD")]
        public string IDRECO_UID;

        /// <summary>
        /// The origin state. OnBeforeCreate overwrites it with the RECO's IDSTTOUL_UID, so any
        /// value set by the caller is replaced. It is null for a RECO with no last state, and that
        /// null is sent as DBNull to choose transitions that have no origin.
        /// </summary>
        [FieldBinding("IDSTTOPR_UID", null, false, false, "Id Stato generico di Provenienza")]
        [FieldRuleString("UID")]
        [ParentBinding(typeof(STTO))]
        [PartNumber("ON5376DD")]
        public string IDSTTOPR_UID;

        /// <summary>
        /// The destination state, chosen by the caller. It drives the transition lookup, the access
        /// conditions, the repetition count and the native status query.
        /// </summary>
        [FieldBinding("IDSTTO___UID", null, false, true, "Id Stato generico")]
        [FieldRuleString("UID", true)]
        [ParentBinding(typeof(STTO))]
        [PartNumber("LN6376DD")]
        public string IDSTTO_UID;

        /// <summary>
        /// Filled by OnBeforeCreate, either with a THRD created for the RECO's first row or with
        /// the thread returned by RECO.GetThread.
        /// </summary>
        [FieldBinding("IDTHRD___UID", null, false, false, "Id Thread degli Stati del Record")]
        [FieldRuleString("UID", true)]
        [ParentBinding(typeof(THRD))]
        [PartNumber("CN6376PD")]
        public string IDTHRD_UID;

        /// <summary>
        /// The four in-charge fields (user, group, office, role) must be mutually exclusive
        /// according to Validate. OnBeforeCreate may fill them from the transition, and
        /// OnBeforeUpdate blocks changes to them unless this row is the thread's last one.
        /// </summary>
        [FieldBinding("IDUSEINC_UID", null, true, true, "Id User Incaricato")]
        [FieldRuleString("UID")]
        [ParentBinding(typeof(Modules.SEC.Classes.USER))]
        [PartNumber("LN9396AD")]
        public string IDUSEINC_UID;

        /// <summary>
        /// Group in charge. It excludes the user, the office and the role.
        /// </summary>
        [FieldBinding("IDGRUINC_UID", null, true, true, "Id Gruppo Incaricato")]
        [FieldRuleString("UID")]
        [ParentBinding(typeof(Modules.SEC.Classes.GRUP))]
        [PartNumber("MN0396AD")]
        public string IDGRUINC_UID;

        /// <summary>
        /// Office in charge. It is valid only together with INCRUOLO_TXC.
        /// </summary>
        [FieldBinding("IDUFFINC_UID", null, true, true, "Id Ufficio Incaricato")]
        [FieldRuleString("UID")]
        [ParentBinding(typeof(Modules.SEC.Classes.UFFC))]
        [PartNumber("MN1396AD")]
        public string IDUFFINC_UID;

        /// <summary>
        /// Owner of this row. OnAfterCreate uses it as the procedure manager when the attribution
        /// type is "T", and notifications of type OSP read it from the preceding row.
        /// </summary>
        [FieldBinding("OWNER____OWN", null, false, false, "Autore Registrazione Record")]
        [FieldRuleString("OWN")]
        [PartNumber("IN5376DD")]
        public string OWNER_OWN;

        /// <summary>
        /// Required, and must not be only whitespace, when the transition has NOTAOBBL_SNG set. It
        /// is also passed to SetNativeStatus.
        /// </summary>
        [FieldBinding("NOTE_____TXX", null, false, true, "Note")]
        [FieldRuleString("TXX")]
        [PartNumber("IN4376DD")]
        public string NOTE_TXX;

        /// <summary>
        /// Replaced by the transition's alert message whenever that message is not null.
        /// </summary>
        [FieldBinding("MESALERT_TXX", null, false, false, "Messaggio di Alert")]
        [FieldRuleString("TXX")]
        [PartNumber("BN2376ND")]
        public string MESALERT_TXX;

        /// <summary>
        /// The binding declares GETDATE() as the column's default expression.
        /// </summary>
        [FieldBinding("REGDATA__DTR", "GETDATE()", false, false, "Data di creazione")]
        [FieldRuleDate("DTR", true)]
        [PartNumber("CN2396AD")]
        public DateTime? REGDATA_DTR;

        /// <summary>
        /// True when the repetition query finds no earlier row for the same RECO and destination
        /// state.
        /// </summary>
        [FieldBinding("FIRSTSTT_SNG", null, true, false, "primo passaggio del Thread su questo stato")]
        [FieldRuleBoolean("SNG", false)]
        [PartNumber("CN3396AD")]
        public bool FIRSTSTT_SNG;

        /// <summary>
        /// The newest row on a state gets true, and OnBeforeCreate clears the flag on the earlier
        /// rows for that RECO and state.
        /// </summary>
        [FieldBinding("LASTSTT__SNG", null, true, false, "ultimo passaggio del Thread su questo stato")]
        [FieldRuleBoolean("SNG", false)]
        [PartNumber("CN4396AD")]
        public bool LASTSTT_SNG;

        /// <summary>
        /// Position of this row among all rows of its RECO: existing rows plus one. For example,
        /// with 4 rows already present it becomes 5.
        /// </summary>
        [FieldBinding("ORDINAL1_ING", null, true, false, "Indice di lavorazione per l'Entità")]
        [FieldRuleNumeric("ING", 0)]
        [PartNumber("CN5396AD")]
        public long ORDINAL1_ING;

        /// <summary>
        /// Visit number on this destination state: earlier rows for the same RECO and state plus
        /// one. The first visit gets 1.
        /// </summary>
        [FieldBinding("ORDINAL2_ING", null, true, false, "Numero ripetizioni della lavorazione in questo Stato")]
        [FieldRuleNumeric("ING", 0)]
        [PartNumber("CN6396AD")]
        public long ORDINAL2_ING;

        /// <summary>
        /// A three-character role code. UIGetListaRuoliUfficio offers DIR, PRT and COM, and the ISD
        /// notification branch filters office members by these codes.
        /// </summary>
        [FieldBinding("INCRUOLO_TXC", null, true, true, "Ruolo Ufficio Incaricato")]
        [FieldRuleString(3, 3)]
        [PartNumber("LN8396AD")]
        public string INCRUOLO_TXC;

        /// <summary>
        /// Thread handed from OnBeforeCreate to OnAfterCreate. OnAfterCreate clears it after
        /// updating the thread, so it is consumed once per creation. While it is null, the thread
        /// update and the TELP PRMT links are skipped.
        /// </summary>
        private THRD ourThread = null;
        /// <summary>
        /// True only when OnBeforeCreate created a new thread. It tells OnAfterCreate to point both
        /// IDSRECCR_UID and IDSRECUL_UID at this row, and it is reset afterwards.
        /// </summary>
        private bool ourPrimoStatoRECO = false;

        /// <summary>
        /// Builds text of the form "Data: &lt;short date&gt; - User: &lt;username&gt; - Stato:
        /// &lt;state name&gt;". The date and user come from a RECO read by this row's own ID_RGD,
        /// and the state name from IDSTTO_UID. Any failure returns false with an ErrorMessage and a
        /// null summary.
        /// </summary>
        public override bool GetSummary(SqlTransaction theSqlTransaction, out string theSummaryText, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                theSummaryText = "";
                SqlTransaction myTransaction = theSqlTransaction;
                // With no transaction supplied, the method opens its own and commits or rolls it
                // back itself. A transaction supplied by the caller is left for the caller to
                // finish.
                if (theSqlTransaction == null) myTransaction = SqlServerDriver.GetTransaction();
                try
                {
                    // --------------------------------------------------------------------
                    Modules.SEC.Classes.RECO myRECO = new Modules.SEC.Classes.RECO();
                    myRECO.ID_RGD = ID_RGD;
                    if (!myRECO.Read(myTransaction, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);
                    Modules.SEC.Classes.USER theUSER = new Modules.SEC.Classes.USER();
                    theUSER.ID_RGD = myRECO.OWNER_OWN;
                    if (!theUSER.Read(myTransaction, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);
                    STTO mySTTO = new STTO();
                    mySTTO.ID_RGD = IDSTTO_UID;
                    if (!mySTTO.Read(myTransaction, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);
                    DateTime? myDate = myRECO.REGDATA_DTR;
                    // Casting the nullable date throws when the RECO has no registration date. The
                    // inner catch then rolls back and the outer catch turns the error into a false
                    // result.
                    theSummaryText = "Data: " + ((DateTime)myDate).ToShortDateString();
                    theSummaryText += " - User: " + theUSER.USERNAME_TXG;
                    theSummaryText += " - Stato: " + mySTTO.NOME_TXG;
                    // --------------------------------------------------------------------
                    if (theSqlTransaction == null) SqlServerDriver.CommitTransaction(myTransaction);
                }
                catch (Exception ex)
                {
                    // Rolls back only a transaction this method opened, then rethrows so the outer
                    // catch builds the ErrorMessage and returns false.
                    if (theSqlTransaction == null) SqlServerDriver.RollbackTransaction(myTransaction);
                    throw;
                }
                return true;
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                theSummaryText = null;
                return false;
            }
        }
        /// <summary>
        /// Enforces the in-charge rules: user, group and office are alternatives, and office and
        /// role must come together. For example, user plus group fails in the first block, an
        /// office without a role fails in the third, and a role alone fails in the fourth.
        /// base.Validate runs only when every check passes.
        /// </summary>
        public override bool Validate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                // --------------------------------------------------------------------
                if (IDUSEINC_UID != null)
                {
                    // A user excludes the group, the office and the role.
                    if (IDGRUINC_UID != null || IDUFFINC_UID != null || INCRUOLO_TXC != null)
                    {
                        theErrorMessage = new ErrorMessage("Attenzione! I campi Utente, Gruppo e Ufficio sono obbligatoriamente alternativi tra di loro. Non è possibile indicarne simultaneamente due o più.");
                        return false;
                    }
                }
                // A group excludes the user, the office and the role as well.
                if (IDGRUINC_UID != null)
                {
                    if (IDUSEINC_UID != null || IDUFFINC_UID != null || INCRUOLO_TXC != null)
                    {
                        theErrorMessage = new ErrorMessage("Attenzione! I campi Utente, Gruppo e Ufficio sono obbligatoriamente alternativi tra di loro. Non è possibile indicarne simultaneamente due o più.");
                        return false;
                    }
                }
                // An office excludes the user and the group, and it needs a role.
                if (IDUFFINC_UID != null)
                {
                    if (IDUSEINC_UID != null || IDGRUINC_UID != null)
                    {
                        theErrorMessage = new ErrorMessage("Attenzione! I campi Utente, Gruppo e Ufficio sono obbligatoriamente alternativi tra di loro. Non è possibile indicarne simultaneamente due o più.");
                        return false;
                    }
                    if (INCRUOLO_TXC == null)
                    {
                        theErrorMessage = new ErrorMessage("Attenzione! Se si indica un Ufficio occorre anche indicare un Ruolo.");
                        return false;
                    }
                }
                // The mirror of the office rule: a role excludes the user and the group, and it
                // needs an office.
                if (INCRUOLO_TXC != null)
                {
                    if (IDUSEINC_UID != null || IDGRUINC_UID != null)
                    {
                        theErrorMessage = new ErrorMessage("Attenzione! I campi Utente, Gruppo e Ufficio sono obbligatoriamente alternativi tra di loro. Non è possibile indicarne simultaneamente due o più.");
                        return false;
                    }
                    if (IDUFFINC_UID == null)
                    {
                        theErrorMessage = new ErrorMessage("Attenzione! Se si indica un Ruolo occorre anche indicare un Ufficio.");
                        return false;
                    }
                }
                // --------------------------------------------------------------------
                return base.Validate(theSqlTransaction, out theErrorMessage);
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }
        }
        /// <summary>
        /// Runs every precondition of a state change before the row is inserted, in this order:
        /// read the RECO, bound-entity hook, rights, transition, access conditions, transition
        /// conditions, ordinals and flags, thread, procedures, in-charge fields. Any exception
        /// becomes a false result. The early returns for transition or condition failures also skip
        /// base.OnBeforeCreate.
        /// </summary>
        protected override bool OnBeforeCreate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                // --------------------------------------------------------------------
                // Read the RECO Record
                Modules.SEC.Classes.RECO myRECO = new Modules.SEC.Classes.RECO();
                myRECO.ID_RGD = IDRECO_UID;
                // Reads the RECO record this state belongs to. A failed read throws, and the final
                // catch turns it into false.
                if (!myRECO.Read(theSqlTransaction, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);
                // Read the optional STTOPROVENIENZA if IDSTTOUL_UID not null
                TENT theTENT1 = null;
                STTO theSTTOPR = null;
                // The origin is the RECO's last state, and OnAfterCreate moves that pointer to
                // each new destination. Successive rows therefore chain: the destination of one
                // becomes the origin of the next.
                if (myRECO.IDSTTOUL_UID != null)
                {
                    theSTTOPR = new STTO();
                    theSTTOPR.ID_RGD = myRECO.IDSTTOUL_UID;
                    if (!theSTTOPR.Read(theSqlTransaction, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);
                }
                // Overwrites any origin the caller set with the RECO's last state, or null when
                // the RECO has none.
                IDSTTOPR_UID = theSTTOPR == null ? null : theSTTOPR.ID_RGD;
                // Read the STTO
                STTO theSTTO = new STTO();
                theSTTO.ID_RGD = IDSTTO_UID;
                if (!theSTTO.Read(theSqlTransaction, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);
                // Raise Before State Changed
                BoundEntity myBoundEntity = null;
                // Lets the entity bound to the RECO refuse the change before any workflow check
                // runs. A false result throws and aborts the creation.
                if (!myRECO.GetBoundEntityInstance(theSqlTransaction, out myBoundEntity, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);
                if (!myBoundEntity.RaiseBeforeStateChanged(theSqlTransaction, theSTTO.ID_RGD, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);
                // Read the SRECs if exist
                SREC theSREC = new SREC();
                DataTable myDataTable = new DataTable();
                // Loads all rows already attached to this RECO. Their count drives ORDINAL1_ING
                // and whether a new thread is created, and the rows feed the PRIAVVIO duplicate
                // check.
                if (!theSREC.Read(new ParentReference(myRECO, "IDRECO___UID"), myDataTable, theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);
                // Read the Transition Entity
                string myProcessCode = myRECO.SCHDMODN_TXG + "_" + (theSTTOPR == null ? "" : theSTTOPR.CODICE_TXC) + "_" + theSTTO.CODICE_TXC;
                bool hasToValidate = false;
                // Rights are tried in turn: the session's CREATE right on the process code, then
                // the RECO owner (upper-cased) being among the users holding CREATE, then
                // CREATE_INCHARGE combined with the current user being in charge of the RECO. If
                // none holds, NotAuthorizedException is thrown and caught as false.
                if (SESS.TryValidate(theSqlTransaction, myProcessCode, "CREATE"))
                    hasToValidate = true;
                else if (SESS.GetRelatedUserByRightOnObject(theSqlTransaction, "CREATE", myProcessCode).Contains(myRECO.OWNER_OWN.ToUpper()))
                    hasToValidate = true;
                else if (SESS.TryValidate(theSqlTransaction, myProcessCode, "CREATE_INCHARGE"))
                {
                    bool myIsInCharge = false;
                    if (!myRECO.CurrentUserIsInCharge(theSqlTransaction, out myIsInCharge, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);
                    hasToValidate = myIsInCharge;
                }
                if (!hasToValidate) throw new NotAuthorizedException("CREATE", myProcessCode);
                THRD theTHRD = null;
                DataTable myDataTableTransizioneEntita = new DataTable();
                List<SqlParameter> myQueryParameters = new List<SqlParameter>();
                // Transition lookup by model, origin (DBNull when there is none) and destination.
                // OnAfterCreate and GetParametriSREC repeat the same query with the same procedure
                // name.
                myQueryParameters.Add(new SqlParameter("@MODEL_NUMBER", myRECO.SCHDMODN_TXG));
                myQueryParameters.Add(new SqlParameter("@ID_STATO_PROVENIENZA", theSTTOPR == null ? (object)DBNull.Value : theSTTOPR.ID_RGD));
                myQueryParameters.Add(new SqlParameter("@ID_STATO_DESTINAZIONE", IDSTTO_UID));
                if (!SqlServerDriver.ReadCustomTable("WKF_GETTRANSIZIONIENTITABYMODELNUMBER_3", myQueryParameters, theSqlTransaction, out myDataTableTransizioneEntita, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);
                // Exactly one transition must match. Zero or several rows return false with a
                // LogicalViolation.
                if (myDataTableTransizioneEntita.Rows.Count == 0)
                {
                    theErrorMessage = new ErrorMessage("Non esistono Transizioni ammesse per il cambiamento di Stato.", ErrorMessage.ErrorMessageTypes.LogicalViolation);
                    return false;
                }
                else if (myDataTableTransizioneEntita.Rows.Count == 1)
                {
                    // The single row gives ID_STATO_ENTITA and ID_TRANSIZIONE, and both are read.
                    // A failed read aborts through the exception path.
                    SENT theSENT = new SENT();
                    theSENT.ID_RGD = myDataTableTransizioneEntita.Rows[0]["ID_STATO_ENTITA"].ToString();
                    if (!theSENT.Read(theSqlTransaction, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);
                    theTENT1 = new TENT();
                    theTENT1.ID_RGD = myDataTableTransizioneEntita.Rows[0]["ID_TRANSIZIONE"].ToString();
                    if (!theTENT1.Read(theSqlTransaction, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);
                    if (theTENT1.MESALERT_TXX != null) { MESALERT_TXX = theTENT1.MESALERT_TXX; }
                    // The nested if has no braces, so the blank-note check runs only when the
                    // transition requires a note. A note of spaces counts as missing.
                    if (theTENT1.NOTAOBBL_SNG == true)
                    if (NOTE_TXX == null || NOTE_TXX.Trim() == "")
                    {
                        theErrorMessage = new ErrorMessage("La Transizione per il cambiamento di Stato prevede l'obbligatorietà di una Nota.", ErrorMessage.ErrorMessageTypes.LogicalViolation);
                        return false;
                    }
                }
                else
                {
                    theErrorMessage = new ErrorMessage("Esiste più di una Transizione ammessa per il cambiamento di Stato.", ErrorMessage.ErrorMessageTypes.LogicalViolation);
                    return false;
                }
                // Access conditions of the destination state for this model. Each SACS row holds
                // SQL text run with @ID set to the RECO id.
                DataTable myDataTableCondizioniAccessoStato = new DataTable();
                List<SqlParameter> myQueryParameters2 = new List<SqlParameter>();
                myQueryParameters2.Add(new SqlParameter("@MODEL_NUMBER", myRECO.SCHDMODN_TXG));
                myQueryParameters2.Add(new SqlParameter("@ID_STATO_DESTINAZIONE", IDSTTO_UID));
                if (!SqlServerDriver.ReadCustomTable("WKF_GETCONDIZIONIACCESSOSTATO", myQueryParameters2, theSqlTransaction, out myDataTableCondizioniAccessoStato, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);
                // A condition query that returns exactly one row blocks the change, and the first
                // column of that row becomes the message. Zero rows, or more than one, let the
                // change pass. All blocking messages are gathered before the method fails.
                if (myDataTableCondizioniAccessoStato.Rows.Count > 0)
                {
                    List<string> myMessages = new List<string>();
                    foreach (DataRow dr in myDataTableCondizioniAccessoStato.Rows)
                    {
                        SACS theSACS = new SACS();
                        theSACS.LoadFromDataRow(dr);
                        DataTable myDataTableConAcc = new DataTable();
                        List<SqlParameter> myQueryParametersConAcc = new List<SqlParameter>();
                        myQueryParametersConAcc.Add(new SqlParameter("@ID", myRECO.ID_RGD));
                        // A failing condition query throws a plain Exception whose text names the
                        // destination state. The outer catch wraps it.
                        if (!SqlServerDriver.ReadCustomTable(theSACS.TXTSQL_TXX, myQueryParametersConAcc, theSqlTransaction, out myDataTableConAcc, out theErrorMessage))
                            throw new Exception("Attenzione la Condizione di accesso allo Stato " + theSTTO.NOME_TXG +
                                              " ha riportato un Errore nell'esecuzione del Testo della Query:" + Environment.NewLine);
                        if (myDataTableConAcc.Rows.Count == 1)
                        {
                            string myMessage = myDataTableConAcc.Rows[0][0].ToString() + Environment.NewLine;
                            myMessages.Add(myMessage);
                        }
                    }
                    // Each message ends with two newlines, one added when it was collected and one
                    // here. All blocking messages are returned together as one LogicalViolation.
                    if (myMessages.Count > 0)
                    {
                        string myErrorMessages = "";
                        foreach (String m in myMessages)
                        {
                            myErrorMessages += m + System.Environment.NewLine;
                        }
                        theErrorMessage = new ErrorMessage(myErrorMessages, ErrorMessage.ErrorMessageTypes.LogicalViolation);
                        return false;
                    }

                }

                // Transition conditions are TCON rows under the chosen TENT. theTENT1 is always
                // set when execution reaches here, because the other transition counts have
                // already returned.
                if (theTENT1 != null)
                { 
                    // Read the optional Condizioni if there are some Condizioni for that Transition Module
                    TCON theTCON = new TCON();
                    DataTable myDataTableTransCond = new DataTable();
                    if (!theTCON.Read(new ParentReference(theTENT1, "IDTENT___UID"), myDataTableTransCond, theSqlTransaction, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);
                    if (myDataTableTransCond.Rows.Count > 0)
                    {
                        List<string> myMessages = new List<string>();
                        string myErrorMessage = null;
                        // Only rows of type 'E' whose ATTIVA_SNG is set are evaluated. Unlike
                        // access conditions, every row a query returns adds a message, so any
                        // non-empty result blocks the change.
                        foreach (DataRow dr in myDataTableTransCond.Select("TIPO_____TXC='E'"))
                        {
                            theTCON = new TCON();
                            theTCON.LoadFromDataRow(dr);
                            if (theTCON.ATTIVA_SNG)
                            {
                                DataTable myDataTableTransition = new DataTable();
                                List<SqlParameter> myQueryParameters1 = new List<SqlParameter>();
                                myQueryParameters1.Add(new SqlParameter("@ID", myRECO.ID_RGD));
                                // The first query that fails stops the loop. Its driver message,
                                // prefixed with the origin and destination names, is reported
                                // instead of any messages already gathered.
                                if (!SqlServerDriver.ReadCustomTable(theTCON.TXTSQL_TXX, myQueryParameters1, theSqlTransaction, out myDataTableTransition, out theErrorMessage))
                                {
                                    myErrorMessage = "";
                                    if (theSTTOPR != null)
                                    {
                                        myErrorMessage += "Attenzione la Condizione per la Transizione dallo Stato '" + theSTTOPR.NOME_TXG +
                                                          " allo Stato '" + theSTTO.NOME_TXG + "' ha riportato un Errore nell'esecuzione del Testo della Query:" + Environment.NewLine;
                                    }
                                    else
                                    {
                                        myErrorMessage += "Attenzione la Condizione per la Transizione allo Stato '" + theSTTO.NOME_TXG +
                                                          "' ha riportato un Errore nell'esecuzione del Testo della Query:" + Environment.NewLine;
                                    }
                                    myErrorMessage += theErrorMessage.Message;
                                    break;
                                }
                                foreach (DataRow dr1 in myDataTableTransition.Rows)
                                {
                                    string myMessage = dr1[0].ToString() + Environment.NewLine;
                                    myMessages.Add(myMessage);
                                }
                            }
                        }
                        // A query error takes precedence over condition messages.
                        if (myErrorMessage != null)
                        {
                            theErrorMessage = new ErrorMessage(myErrorMessage);
                            return false;
                        }
                        if (myMessages.Count > 0)
                        {
                            string myErrorMessages = "";
                            foreach (String m in myMessages)
                            {
                                myErrorMessages += m + System.Environment.NewLine;
                            }
                            theErrorMessage = new ErrorMessage(myErrorMessages, ErrorMessage.ErrorMessageTypes.LogicalViolation);
                            return false;
                        }
                    }
                }
                // Determine record occurrency
                DataTable myDataTable2 = new DataTable();
                List<SqlParameter> myQueryParameters3 = new List<SqlParameter>();
                myQueryParameters3.Add(new SqlParameter("@ID_RECO_ENTITY", IDRECO_UID));
                myQueryParameters3.Add(new SqlParameter("@ID_STATO_DESTINAZIONE", IDSTTO_UID));
                // Finds earlier rows of this RECO on the same destination state. Their count gives
                // the visit number and the first-visit flag, and the rows themselves have their
                // last flag cleared.
                if (!SqlServerDriver.ReadCustomTable("WKF_GETRIPETIZIONESTATOENTITA", myQueryParameters3, theSqlTransaction, out myDataTable2, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);
                // Example: a RECO with 5 rows, 2 of them on this state, gives ORDINAL2_ING 3,
                // ORDINAL1_ING 6 and FIRSTSTT_SNG false.
                ORDINAL2_ING = myDataTable2.Rows.Count + 1;
                ORDINAL1_ING = myDataTable.Rows.Count + 1;
                // First SREC on this State for this RECO
                if (myDataTable2.Rows.Count == 0)
                { 
                    FIRSTSTT_SNG = true;
                }
                else
                { 
                    FIRSTSTT_SNG = false;
                }
                // The new row is the latest visit to this state. Each earlier row still marked as
                // last is cleared through UpdateRaw inside the same transaction, before this row
                // is inserted.
                LASTSTT_SNG = true;
                foreach (DataRow dr in myDataTable2.Rows)
                {
                    SREC myOLDSREC = new SREC();
                    myOLDSREC.LoadFromDataRow(dr);
                    if (myOLDSREC.LASTSTT_SNG == true)
                    {
                        myOLDSREC.LASTSTT_SNG = false;
                        if (myOLDSREC.UpdateRaw(theSqlTransaction, out theErrorMessage) != BoundEntity.UpdateResult.Success)
                            throw new ErrorMessageException(theErrorMessage);
                    }
                }
                // If we are handling the first SREC for the RECO, we have to create also a THRD
                if (myDataTable.Rows.Count == 0)
                {
                    // This is the RECO's first row, so a new thread is created with a provisional
                    // name. Its first- and last-row pointers stay null until OnAfterCreate can set
                    // them to this row's id.
                    theTHRD = new THRD();
                    theTHRD.ID_RGD = null;
                    theTHRD.NOME_TXG = "Nuovo thread per '" + myRECO.SCHDNOME_TXG + "' - Id: '" + myRECO.ID_RGD + "'";
                    theTHRD.IDSRECCR_UID = null;
                    theTHRD.IDSRECUL_UID = null;
                    if (theTHRD.Create(theSqlTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success)
                        throw new ErrorMessageException(theErrorMessage);
                    // The newly created THRD's id goes into this row's IDTHRD_UID, and the thread
                    // is kept for OnAfterCreate with the first-state flag set.
                    IDTHRD_UID = theTHRD.ID_RGD;
                    this.ourThread = theTHRD;
                    this.ourPrimoStatoRECO = true;
                }
                else
                {
                    // Later rows reuse the RECO's existing thread. When GetThread yields none,
                    // IDTHRD_UID and ourThread are left unchanged.
                    theTHRD = null;
                    if (!myRECO.GetThread(theSqlTransaction, out theTHRD, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);
                    if (theTHRD != null)
                    {
                        IDTHRD_UID = theTHRD.ID_RGD;
                        this.ourThread = theTHRD;
                        this.ourPrimoStatoRECO = false;
                    }
                }
                // If there are some procedure associated to the destination State create e link between the procedures and the THRD
                if (theTENT1 != null)
                {
                    // PRTE rows of the transition list the procedures to open. Each one normally
                    // becomes a new PRCD linked to the thread through a PRMT row.
                    PRTE theMTPC = new PRTE();
                    DataTable myDataTable1 = new DataTable();
                    if (!theMTPC.Read(new ParentReference(theTENT1, "IDTENT___UID"), myDataTable1, theSqlTransaction, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);
                    if (myDataTable1.Rows.Count > 0)
                    {
                        foreach (DataRow dr in myDataTable1.Rows)
                        {
                            theMTPC = new PRTE();
                            theMTPC.LoadFromDataRow(dr);
                            // For procedures with PRIAVVIO_SNG, creation is skipped when an
                            // earlier row of this RECO already took the same origin-to-destination
                            // step. It is also skipped when the thread already holds a PRCD with
                            // the same IDPROC_UID. Both comparisons ignore case.
                            bool doCreate = true;
                            // Check for the related THRD if the Procedure has to be open at Start
                            if (theMTPC.PRIAVVIO_SNG == true)
                            {
                                // we Already have one SREC
                                if (myDataTable.Rows.Count > 0)
                                {
                                    foreach (DataRow dr1 in myDataTable.Rows)
                                    {
                                        SREC oldSREC = new SREC();
                                        oldSREC.LoadFromDataRow(dr1);
                                        bool firstCondition = false;
                                        bool secondCondition = false;
                                        // Two null origins count as the same origin. Example: an
                                        // earlier row with no origin and destination X, against a
                                        // transition with no origin and destination X, sets both
                                        // conditions true, so no new procedure is opened.
                                        if (oldSREC.IDSTTOPR_UID == null && theTENT1.IDSTTOPR_UID == null)
                                            firstCondition = true;
                                        else if (oldSREC.IDSTTOPR_UID != null && theTENT1.IDSTTOPR_UID != null && oldSREC.IDSTTOPR_UID.ToLower() == theTENT1.IDSTTOPR_UID.ToLower())
                                            firstCondition = true;
                                        if (oldSREC.IDSTTO_UID != null && theTENT1.IDSTTODS_UID != null && oldSREC.IDSTTO_UID.ToLower() == theTENT1.IDSTTODS_UID.ToLower())
                                            secondCondition = true;
                                        if (firstCondition && secondCondition)
                                        {
                                            doCreate = false;
                                            break;
                                        }
                                    }
                                }
                                if (doCreate == true)
                                {
                                    // if there are one or more PROC on that THRD verify if there are the same procedure
                                    List<PRCD> theExistingPROCs = null;
                                    if (!theTHRD.GetProcedimenti(theSqlTransaction, out theExistingPROCs, out theErrorMessage))
                                        throw new ErrorMessageException(theErrorMessage);
                                    foreach (PRCD pRCD in theExistingPROCs)
                                    {
                                        if (pRCD.IDPROC_UID.ToLower() == theMTPC.IDPROC_UID.ToLower())
                                        {
                                            doCreate = false;
                                            break;
                                        }
                                    }
                                }
                            }
                            if (doCreate == true)
                            {
                                // A new procedure with NUMERO_ING 0, subject equal to the thread's
                                // current name and the PRTE's procedure type.
                                PRCD thePROC = new PRCD();
                                thePROC.ID_RGD = null;
                                thePROC.NUMERO_ING = 0;
                                thePROC.OGGETTO_TXG = theTHRD == null ? "" : theTHRD.NOME_TXG;
                                thePROC.IDPROC_UID = theMTPC.IDPROC_UID;
                                if (thePROC.Create(theSqlTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success)
                                    throw new ErrorMessageException(theErrorMessage);
                                // The PRMT row links the new procedure to the thread. Without a
                                // thread the procedure is created unlinked.
                                if (theTHRD != null)
                                { 
                                    PRMT thePRMT = new PRMT();
                                    thePRMT.ID_RGD = null;
                                    thePRMT.IDPRCD_UID = thePROC.ID_RGD;
                                    thePRMT.IDTHRD_UID = theTHRD.ID_RGD;
                                    if (thePRMT.Create(theSqlTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success)
                                        throw new ErrorMessageException(theErrorMessage);
                                }
                            }
                        }
                    }
                    // Determine user in charge
                    //The users in charge for the SREC are determined according to this hierarchy (the first relevant found breaks the hierarchy):
                    //1) If the TENT has the User,
                    //2) or the TENT has the Group,
                    //3) or the TENT has the Office and Role ,
                    //4) or if TENT has TXSQLINC_SQL , we do the SQL, they gave some result and we are ok
                    // User --> Group --> Office
                    if (theTENT1.IDUSEINC_UID != null ||
                        theTENT1.IDGRUINC_UID != null ||
                        theTENT1.IDUFFINC_UID != null ||
                        theTENT1.TXSQLINC_SQL != null)
                    { 
                        // Only the field chosen by the hierarchy is written (office and role
                        // together). The other in-charge fields keep whatever the caller set.
                        if (theTENT1.IDUSEINC_UID != null) 
                        {
                            IDUSEINC_UID = theTENT1.IDUSEINC_UID;
                        }
                        else if (theTENT1.IDGRUINC_UID != null) 
                        {
                            IDGRUINC_UID = theTENT1.IDGRUINC_UID;
                        }
                        else if (theTENT1.IDUFFINC_UID != null)
                        {
                            IDUFFINC_UID = theTENT1.IDUFFINC_UID;
                            INCRUOLO_TXC = theTENT1.INCRUOLO_TXC;
                        }
                        else if (theTENT1.TXSQLINC_SQL != null)
                        {
                            // The transition's SQL runs with @ID set to the RECO id and must
                            // return exactly one row with columns ID_USER, ID_GROUP,
                            // ID_UFFICIO_COMPONENTE and RUOLO_UFFICIO.
                            DataTable myDataTableTransQry = new DataTable();
                            List<SqlParameter> myQueryParameterTransQry = new List<SqlParameter>();
                            myQueryParameterTransQry.Add(new SqlParameter("@ID", IDRECO_UID));
                            if (!SqlServerDriver.ReadCustomTable(theTENT1.TXSQLINC_SQL, myQueryParameterTransQry, theSqlTransaction, out myDataTableTransQry, out theErrorMessage))
                                throw new ErrorMessageException(theErrorMessage);
                            // On a single row, all four in-charge fields are overwritten and
                            // DBNull becomes null, so the query decides the whole set. With zero
                            // or several rows the fields are left as they were.
                            if (myDataTableTransQry.Rows.Count == 1)
                            {
                                IDUSEINC_UID = myDataTableTransQry.Rows[0]["ID_USER"] == DBNull.Value ? null : myDataTableTransQry.Rows[0]["ID_USER"].ToString();
                                IDGRUINC_UID = myDataTableTransQry.Rows[0]["ID_GROUP"] == DBNull.Value ? null : myDataTableTransQry.Rows[0]["ID_GROUP"].ToString();
                                IDUFFINC_UID = myDataTableTransQry.Rows[0]["ID_UFFICIO_COMPONENTE"] == DBNull.Value ? null : myDataTableTransQry.Rows[0]["ID_UFFICIO_COMPONENTE"].ToString();
                                INCRUOLO_TXC = myDataTableTransQry.Rows[0]["RUOLO_UFFICIO"] == DBNull.Value ? null : myDataTableTransQry.Rows[0]["RUOLO_UFFICIO"].ToString();
                            }
                        }
                    }
                }
                // --------------------------------------------------------------------
                return base.OnBeforeCreate(theSqlTransaction, out theErrorMessage);
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }
        }
        /// <summary>
        /// Runs after insertion, when this.ID_RGD exists. Steps: move the RECO's last state,
        /// resolve the transition again, link TELP procedures, update the thread, assign procedure
        /// managers, set the native status, invoke the TEMS methods, then call CreaInviiNotifiche
        /// with no SRAG id and the previous last row as the preceding row.
        /// </summary>
        protected override bool OnAfterCreate(SqlTransaction theSqlTransaction, ref bool theNeedReload, out ErrorMessage theErrorMessage)
        {
            try
            {
                // --------------------------------------------------------------------
                // Update RECO Record IDSTTOUL_UID field
                RECO theRECO = new RECO();
                theRECO.ID_RGD = IDRECO_UID;
                if (!theRECO.Read(theSqlTransaction, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);
                // The new destination becomes the RECO's last state, which the next OnBeforeCreate
                // reads as its origin.
                theRECO.IDSTTOUL_UID = IDSTTO_UID;
                if (theRECO.Update(theSqlTransaction, out theErrorMessage) != BoundEntity.UpdateResult.Success) throw new ErrorMessageException(theErrorMessage);
                // --------------------------------------------------------------------
                // Trova la Transizione dalla TENT
                DataTable myDataTableBM = new DataTable();
                List<SqlParameter> myQueryParameters = new List<SqlParameter>();
                myQueryParameters.Add(new SqlParameter("@MODEL_NUMBER", theRECO.SCHDMODN_TXG));
                myQueryParameters.Add(new SqlParameter("@ID_STATO_PROVENIENZA", IDSTTOPR_UID == null ? (object)DBNull.Value : IDSTTOPR_UID));
                myQueryParameters.Add(new SqlParameter("@ID_STATO_DESTINAZIONE", IDSTTO_UID));
                // Repeats the transition lookup using the stored origin. With zero rows it returns
                // false. With more than one row the whole block is skipped and the method still
                // returns true.
                if (!SqlServerDriver.ReadCustomTable("WKF_GETTRANSIZIONIENTITABYMODELNUMBER_3", myQueryParameters, theSqlTransaction, out myDataTableBM, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);
                SENT theSENT = null;
                TENT theTENT = null;
                if (myDataTableBM.Rows.Count == 0)
                {
                    theErrorMessage = new ErrorMessage("Non è possibile creare o aggiornare il Workflow dell'Entità perché non esistono Transizioni ammesse per il cambiamento di Stato.");
                    return false;
                }
                else
                if (myDataTableBM.Rows.Count == 1)
                {
                    theSENT = new SENT();
                    theSENT.ID_RGD = myDataTableBM.Rows[0]["ID_STATO_ENTITA"].ToString();
                    if (!theSENT.Read(theSqlTransaction, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);
                    theTENT = new TENT();
                    theTENT.ID_RGD = myDataTableBM.Rows[0]["ID_TRANSIZIONE"].ToString();
                    if (!theTENT.Read(theSqlTransaction, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);
                    TELP theTELP = new TELP();
                    DataTable myDataTableExecTelp = new DataTable();
                    // TELP rows of the transition hold SQL that receives this row's id as
                    // @ID_STATO_RECORD.
                    if (!theTELP.Read(new ParentReference(theTENT, "IDTENT___UID"), myDataTableExecTelp, theSqlTransaction, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);
                    if (myDataTableExecTelp.Rows.Count > 0)
                    {
                        foreach (DataRow dr in myDataTableExecTelp.Rows)
                        {
                            theTELP = new TELP();
                            theTELP.LoadFromDataRow(dr);
                            DataTable dt = new DataTable();
                            List<SqlParameter> myQueryParameters2 = new List<SqlParameter>();
                            myQueryParameters2.Add(new SqlParameter("@ID_STATO_RECORD", this.ID_RGD));
                            if (!SqlServerDriver.ReadCustomTable(theTELP.QRYPRCDM_SQL, myQueryParameters2, theSqlTransaction, out dt, out theErrorMessage))
                                throw new ErrorMessageException(theErrorMessage);
                            // Exactly one row names an existing procedure through ID_PROCEDIMENTO.
                            // That procedure is read and linked to the thread with a new PRMT row.
                            if (dt.Rows.Count == 1)
                            { 
                                string myIDPROC = dt.Rows[0]["ID_PROCEDIMENTO"].ToString();
                                PRCD thePROC = new PRCD();
                                thePROC.ID_RGD = myIDPROC;
                                if (!thePROC.Read(theSqlTransaction, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);
                                // handle PRMT
                                if (this.ourThread != null)
                                { 
                                    PRMT thePRMT = new PRMT();
                                    thePRMT.ID_RGD = null;
                                    thePRMT.IDPRCD_UID = thePROC.ID_RGD;
                                    thePRMT.IDTHRD_UID = this.ourThread.ID_RGD;
                                    if (thePRMT.Create(theSqlTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success)
                                        throw new ErrorMessageException(theErrorMessage);
                                }
                            }
                        }
                    }

                    // previousIDSRECUL stays null on a first row or without a thread.
                    // CreaInviiNotifiche receives it as the preceding row for OSP recipients.
                    THRD theTHRD= null;
                    string previousIDSRECUL = null;
                    if (this.ourThread != null)
                    {
                        theTHRD = this.ourThread;
                        // Re-reads the thread before editing it, so the pointer fields are current
                        // rather than the copy from OnBeforeCreate.
                        if (!theTHRD.Read(theSqlTransaction, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);
                        // A name from the state entity's NOMETHRD_SQL replaces the thread name
                        // when it differs. A null result keeps the current name, and both branches
                        // below save it.
                        string NOMETHRD = GetNomeThread(theRECO, theSENT, theSqlTransaction);
                        if (NOMETHRD != null)
                        { 
                            if (theTHRD.NOME_TXG == null || NOMETHRD != theTHRD.NOME_TXG)
                            { 
                                theTHRD.NOME_TXG = NOMETHRD;
                            }
                        }
                        // On the RECO's first row, the thread's first and last pointers both
                        // become this row. The flag and thread are then reset so a later call on
                        // this instance cannot repeat it.
                        if (ourPrimoStatoRECO == true)
                        {
                            theTHRD.IDSRECCR_UID = this.ID_RGD;
                            theTHRD.IDSRECUL_UID = this.ID_RGD;
                            if (theTHRD.Update(theSqlTransaction, out theErrorMessage) != BoundEntity.UpdateResult.Success) throw new ErrorMessageException(theErrorMessage);
                            this.ourThread = null;
                            this.ourPrimoStatoRECO = false;
                        }
                        else
                        { 
                            // Later rows only move the last pointer, keeping the old value for
                            // notifications. OnBeforeUpdate relies on this pointer to allow
                            // in-charge edits only on the newest row.
                            previousIDSRECUL = theTHRD.IDSRECUL_UID;
                            theTHRD.IDSRECUL_UID = this.ID_RGD;
                            if (theTHRD.Update(theSqlTransaction, out theErrorMessage) != BoundEntity.UpdateResult.Success) throw new ErrorMessageException(theErrorMessage);
                            this.ourThread = null;
                        }
                    }

                    // determine users to open PRCD for
                    MPTE theMPTE = new MPTE();
                    // MPTE rows under the transition decide who manages each procedure on the
                    // thread.
                    DataTable myDataTableMPTE = new DataTable();
                    if (!theMPTE.Read(new ParentReference(theTENT, "IDTENT___UID"), myDataTableMPTE, theSqlTransaction, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);
                    if (myDataTableMPTE.Rows.Count > 0)
                    {
                        // for all PROC of the current THRD
                        //    FIND Type of attribution
                        //     SET user
                        List<PRCD> theExistingPROCs = null;
                        if (!theTHRD.GetProcedimenti(theSqlTransaction, out theExistingPROCs, out theErrorMessage))
                            throw new ErrorMessageException(theErrorMessage);
                        foreach (PRCD pRCD in theExistingPROCs)
                        {
                            // Matches MPTE rows to each procedure through the padded column
                            // IDPROC___UID, using the procedure's IDPROC_UID.
                            foreach (DataRow dr in myDataTableMPTE.Select("IDPROC___UID = '" + pRCD.IDPROC_UID + "'"))
                            {
                                theMPTE = new MPTE();
                                theMPTE.LoadFromDataRow(dr);
                                if (theMPTE.ATTIVA_SNG)
                                {
                                    // The attribution code is upper-cased before the switch, so
                                    // lowercase codes match too. "U" sets a fixed user, "T" this
                                    // row's owner, and "Q" the USERID from a query run with @ID
                                    // set to the RECO id.
                                    switch (theMPTE.TIPOATTR_TXC.ToUpper())
                                    {
                                        case "U":
                                            pRCD.MNGRUSID_UID = theMPTE.USERID_UID;
                                            break;
                                        case "T":
                                            pRCD.MNGRUSID_UID = this.OWNER_OWN;
                                            break;
                                        case "Q":
                                            DataTable myDataTableQRYPRCDM = new DataTable();
                                            List<SqlParameter> myQueryParameters2 = new List<SqlParameter>();
                                            myQueryParameters2.Add(new SqlParameter("@ID", this.IDRECO_UID));
                                            if (!SqlServerDriver.ReadCustomTable(theMPTE.QUERY_SQL, myQueryParameters2, theSqlTransaction, out myDataTableQRYPRCDM, out theErrorMessage))
                                                throw new ErrorMessageException(theErrorMessage);
                                            // The query result is used only when it returns
                                            // exactly one row. Otherwise the manager is left
                                            // unchanged.
                                            if (myDataTableQRYPRCDM.Rows.Count == 1)
                                            {
                                                pRCD.MNGRUSID_UID = myDataTableQRYPRCDM.Rows[0]["USERID"].ToString();
                                            }
                                            break;
                                    }
                                // Every active MPTE row triggers UpdateRaw on its procedure, even
                                // when the code matched no case or the query found nothing.
                                if (pRCD.UpdateRaw(theSqlTransaction, out theErrorMessage) != BoundEntity.UpdateResult.Success)
                            throw new ErrorMessageException(theErrorMessage);
                                }
                            }
                        }
                    }
                    // Asks for the native status code tied to this state entity and state. A code
                    // is applied only when exactly one row is returned.
                    DataTable myDataTable2 = new DataTable();
                    List<SqlParameter> myQueryParameters3 = new List<SqlParameter>();
                    myQueryParameters3.Add(new SqlParameter("@IDSENT___UID", theSENT.ID_RGD));
                    myQueryParameters3.Add(new SqlParameter("@IDSTTO___UID", IDSTTO_UID));
                    if (!SqlServerDriver.ReadCustomTable("WKF_GETSTATONATIVOTOSET", myQueryParameters3, theSqlTransaction, out myDataTable2, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);
                    // The status is set on the bound entity only when the RECO's current code is
                    // null or differs ignoring case. The note is passed along with it.
                    if (myDataTable2.Rows.Count == 1)
                    { 
                        string mySTNATIVO = myDataTable2.Rows[0][0].ToString();
                        if (theRECO.STNATIVO_TXC == null || theRECO.STNATIVO_TXC.ToLower() != mySTNATIVO.ToLower())
                        { 
                            BoundEntity myBoundEntity = null;
                            if (!theRECO.GetBoundEntityInstance(theSqlTransaction, out myBoundEntity, out theErrorMessage))
                                throw new ErrorMessageException(theErrorMessage);
                            if (myBoundEntity.SetNativeStatus(mySTNATIVO, theSqlTransaction, NOTE_TXX, null, out theErrorMessage) != BoundEntity.SetNativeStatusResult.Success)
                                                throw new ErrorMessageException(theErrorMessage);
                        }
                    }
                    // EXECUTE PROCEDURES ON END OF STATE CHANGE
                    TEMS theTEMS = new TEMS();
                    // TEMS rows name methods on the bound entity to run at the end of the change,
                    // in row order.
                    DataTable myDataTableExecTems = new DataTable();
                    if (!theTEMS.Read(new ParentReference(theTENT, "IDTENT___UID"), myDataTableExecTems, theSqlTransaction, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);
                    if (myDataTableExecTems.Rows.Count > 0)
                    {
                        BoundEntity myBoundEntity = null;
                        if (!theRECO.GetBoundEntityInstance(theSqlTransaction, out myBoundEntity, out theErrorMessage))
                            throw new ErrorMessageException(theErrorMessage);
                        foreach (DataRow dr in myDataTableExecTems.Rows)
                        {
                            theTEMS = new TEMS();
                            theTEMS.LoadFromDataRow(dr);
                            // The reflected method is called with the transaction, CUSTDATA_TXX
                            // and a third out ErrorMessage slot. Reflection copies out values back
                            // into this array.
                            object[] myParameters = { theSqlTransaction, theTEMS.CUSTDATA_TXX, null };
                            // The method must return bool. A missing method or a different
                            // signature throws, and that is caught as false.
                            if (!(bool)myBoundEntity.GetType().InvokeMember(theTEMS.METODO_TXG, BindingFlags.InvokeMethod, null, myBoundEntity, myParameters))
                            {
                                // On a false return, the method's error is read from the last
                                // array slot and rethrown.
                                theErrorMessage = (ErrorMessage)myParameters[myParameters.Length - 1];
                                throw new ErrorMessageException(theErrorMessage);
                            }
                        }
                    }
                    // Check for notification 
                    //    (Unique Contact to be found as Unique or per Role or Owner on the SERC or the THRD)
                    if (!this.CreaInviiNotifiche(theSqlTransaction, null, theSENT, theTENT, theTHRD, theRECO, previousIDSRECUL, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);
                }
                // --------------------------------------------------------------------
                return true;
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }
        }
        /// <summary>
        /// Detects a change to any in-charge field by comparing against the stored row. String
        /// comparison here is case-sensitive, so a case-only change still counts as a change.
        /// </summary>
        protected override bool OnBeforeUpdate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                // --------------------------------------------------------------------
                SREC theSREC = new SREC() { ID_RGD = this.ID_RGD };
                if (!theSREC.Read(theSqlTransaction, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

                bool hasTheSameUff = true;
                if (theSREC.INCRUOLO_TXC != this.INCRUOLO_TXC)
                    hasTheSameUff = false;
                if (theSREC.IDUFFINC_UID != this.IDUFFINC_UID)
                    hasTheSameUff = false;
                if (theSREC.IDGRUINC_UID != this.IDGRUINC_UID)
                    hasTheSameUff = false;
                if (theSREC.IDUSEINC_UID != this.IDUSEINC_UID)
                    hasTheSameUff = false;

                // A change is allowed only when this row is the thread's last row (IDSRECUL_UID,
                // compared ignoring case). For example, if the thread's last row is S2, editing
                // the user on S1 is refused.
                if (!hasTheSameUff)
                {
                    THRD theThrd = new THRD();
                    theThrd.ID_RGD = this.IDTHRD_UID;
                    if (!theThrd.Read(theSqlTransaction, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);
                    //IDSRECUL_UID --> Id dello Stato di ultima lavorazione di questo Thread Stati
                    //se lo stato non è quello di eccezione non posso modificare il suo incaricato     Il recordId dello stato di eccezione è sempre pari a questo IDSRECUL_UID
                    if (theThrd.IDSRECUL_UID == null || theThrd.IDSRECUL_UID.ToLower() != this.ID_RGD.ToLower())
                    {
                        theErrorMessage = new ErrorMessage("Attenzione! I campi Utente, Gruppo, Ufficio e Ruolo non possono più essere modificati.");
                        return false;
                    }
                }
                // --------------------------------------------------------------------
                return base.OnBeforeUpdate(theSqlTransaction, out theErrorMessage);
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }
        }
        /// <summary>
        /// Removes the NINV notification rows that reference this row through IDSREC___UID before
        /// base delete runs. A failed delete aborts the whole delete.
        /// </summary>
        protected override bool OnBeforeDelete(SqlTransaction theSqlTransaction, string theCausal, out ErrorMessage theErrorMessage)
        {
            try
            {
                // --------------------------------------------------------------------
                NINV theNINV = new NINV();
                if (!theNINV.Delete(theSqlTransaction, new ParentReference(this, "IDSREC___UID"), out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);
                // --------------------------------------------------------------------
                return base.OnBeforeDelete(theSqlTransaction, theCausal, out theErrorMessage);
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }
        }
        private string GetNomeThread(RECO theRECO, SENT mySENT, SqlTransaction theSqlTransaction)
        {
            string theNomeThread = null;
            if (mySENT != null && mySENT.NOMETHRD_SQL != null)
            {
                DataTable myDataTableNomeThread = new DataTable();
                List<SqlParameter> myQueryParameters2 = new List<SqlParameter>();
                myQueryParameters2.Add(new SqlParameter("@ID", theRECO.ID_RGD));
                ErrorMessage myErrorMessage = null;
                if (!SqlServerDriver.ReadCustomTable(mySENT.NOMETHRD_SQL, myQueryParameters2, theSqlTransaction, out myDataTableNomeThread, out myErrorMessage))
                    throw new ErrorMessageException(new ErrorMessage("Non è possibile creare o aggiornare il Workflow dell'Entità (" + theRECO.SCHDMODN_TXG + ") perché la Query per la ricerca del Nome del Thread è andata in errore: " + myErrorMessage.Message));
                // Zero or several rows throw. Errors from this helper reach OnAfterCreate's catch
                // and fail the creation.
                if (myDataTableNomeThread.Rows.Count != 1)
                    throw new ErrorMessageException(new ErrorMessage("Non è possibile creare o aggiornare il Workflow dell'Entità (" + theRECO.SCHDMODN_TXG + ") perché la Query per la ricerca del Nome del Thread non ha restituito uno e un solo record."));

                theNomeThread = myDataTableNomeThread.Rows[0][0].ToString();
            }
            return theNomeThread;
        }
        /// <summary>
        /// For an existing row, recomputes the state entity, the transition and the preceding row
        /// in the thread: the same values CreaInviiNotifiche takes.
        /// </summary>
        public bool GetParametriSREC(SqlTransaction theSqlTransaction, out SENT theSENT, out TENT theTENT, out string theIdSRECPrecTHRD, out ErrorMessage theErrorMessage)
        {
            try
            {
                theSENT = null;
                theTENT = null;
                theIdSRECPrecTHRD = null;

                // --------------------------------------------------------------------
                // Read the RECO Record
                RECO theRECO = new RECO();
                theRECO.ID_RGD = IDRECO_UID;
                if (!theRECO.Read(theSqlTransaction, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);
                // --------------------------------------------------------------------
                // Trova la Transizione dalla TENT
                DataTable myDataTableBM = new DataTable();
                List<SqlParameter> myQueryParameters = new List<SqlParameter>();
                myQueryParameters.Add(new SqlParameter("@MODEL_NUMBER", theRECO.SCHDMODN_TXG));
                myQueryParameters.Add(new SqlParameter("@ID_STATO_PROVENIENZA", IDSTTOPR_UID == null ? (object)DBNull.Value : IDSTTOPR_UID));
                myQueryParameters.Add(new SqlParameter("@ID_STATO_DESTINAZIONE", IDSTTO_UID));
                if (!SqlServerDriver.ReadCustomTable("WKF_GETTRANSIZIONIENTITABYMODELNUMBER_3", myQueryParameters, theSqlTransaction, out myDataTableBM, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);
                // With zero or several transitions, theSENT and theTENT stay null while the method
                // still returns true. Callers must check them before passing them on, because
                // CreaInviiNotifiche reads theSENT.ID_RGD and theTENT.ID_RGD.
                if (myDataTableBM.Rows.Count == 1)
                {
                    theSENT = new SENT();
                    theSENT.ID_RGD = myDataTableBM.Rows[0]["ID_STATO_ENTITA"].ToString();
                    if (!theSENT.Read(theSqlTransaction, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);
                    theTENT = new TENT();
                    theTENT.ID_RGD = myDataTableBM.Rows[0]["ID_TRANSIZIONE"].ToString();
                    if (!theTENT.Read(theSqlTransaction, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);
                }
                // cerco l'eventuale sreco precedente all'interno dello stesso thread
                DataTable myDataTable1 = new DataTable();
                List<SqlParameter> myQueryParameters2 = new List<SqlParameter>();
                myQueryParameters2.Add(new SqlParameter("@ID_THREAD", IDTHRD_UID));
                myQueryParameters2.Add(new SqlParameter("@ID_SREC", ID_RGD));
                // Looks up the row before this one in the same thread. The id is returned only
                // when exactly one row comes back.
                if (!SqlServerDriver.ReadCustomTable("WKF_GETSTATOPRECEDENTETHREAD", myQueryParameters2, theSqlTransaction, out myDataTable1, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);
                if (myDataTable1.Rows.Count == 1)
                {
                    theIdSRECPrecTHRD = myDataTable1.Rows[0]["ID_______RGD"].ToString();
                }
                // --------------------------------------------------------------------
                return true;
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                theSENT = null;
                theTENT = null;
                theIdSRECPrecTHRD = null;
                return false;
            }
        }
        /// <summary>
        /// Works in two phases. First, each recipient rule (NDES) yields contact ids, and each
        /// enabled email of each contact is stored under the key "email|notification id". Second,
        /// keys are deduplicated by email and message model, and one NINV row is created per
        /// surviving key, linked to this row.
        /// </summary>
        public bool CreaInviiNotifiche(SqlTransaction theSqlTransaction, string theIdSRAG, SENT theSENT, TENT theTENT, THRD theTHRD, RECO theRECO, string theIdSRECPrecTHRD, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                // --------------------------------------------------------------------
                DataTable myDataTable = new DataTable();
                List<SqlParameter> myQueryParameters = new List<SqlParameter>();
                myQueryParameters.Add(new SqlParameter("@ID_STATO_ENTITA", theSENT.ID_RGD));
                myQueryParameters.Add(new SqlParameter("@ID_TRANSIZIONE", theTENT.ID_RGD));
                // A null theIdSRAG selects the recipients for transitions. Otherwise the update
                // recipients are selected, and the id is also stored on each NINV.
                if (theIdSRAG == null)
                {
                    if (!SqlServerDriver.ReadCustomTable("WKF_GETDESTINATARINOTIFICHETRANSIZIONI", myQueryParameters, theSqlTransaction, out myDataTable, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);
                }
                else
                {
                    if (!SqlServerDriver.ReadCustomTable("WKF_GETDESTINATARINOTIFICHEAGGIORNAMENTI", myQueryParameters, theSqlTransaction, out myDataTable, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);
                }
                // Keys are lower-cased and trimmed, and each maps to its CONT. The Contains check
                // before each Add keeps SortedList from throwing on a duplicate key.
                SortedList supportListContatti = new SortedList();
                foreach (DataRow dr in myDataTable.Rows)
                {
                    NDES theNDES = new NDES();
                    theNDES.LoadFromDataRow(dr);
                    NOTI theNOTI = new NOTI();
                    theNOTI.ID_RGD = theNDES.IDNOTI_UID;
                    if (!theNOTI.Read(theSqlTransaction, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);
                    // Contact ids are upper-cased and deduplicated within one recipient rule.
                    // Duplicates across rules collapse later through the sorted list keys.
                    List<String> myIDCONTs = new List<String>();
                    // Type "C" is a single fixed contact.
                    if (theNDES.TIPODEST_TXC == "C")
                    {
                        if (!myIDCONTs.Contains(theNDES.IDCONT_UID.ToUpper()))
                        {
                            myIDCONTs.Add(theNDES.IDCONT_UID.ToUpper());
                        }
                    }
                    else
                    if (theNDES.TIPODEST_TXC == "D")
                    {
                        // Type "D" runs REGINCON_SQL with @ID set to the RECO id and takes the
                        // first column of every row as a contact id. Without SQL it yields no
                        // contacts.
                        if (theNDES.REGINCON_SQL != null)
                        {
                            DataTable myDataTable1 = new DataTable();
                            List<SqlParameter> myQueryParameters1 = new List<SqlParameter>();
                            myQueryParameters1.Add(new SqlParameter("@ID", theRECO.ID_RGD));
                            ErrorMessage myErrorMessage = null;
                            if (!SqlServerDriver.ReadCustomTable(theNDES.REGINCON_SQL, myQueryParameters1, theSqlTransaction, out myDataTable1, out myErrorMessage))
                                throw new ErrorMessageException(new ErrorMessage("Errore in fase di individuazione dinamica dei contatti di destinazione: " + myErrorMessage.Message));
                            foreach (DataRow dr1 in myDataTable1.Rows)
                            {
                                string myStr = dr1[0].ToString();
                                if (!myIDCONTs.Contains(myStr.ToUpper()))
                                {
                                    myIDCONTs.Add(myStr.ToUpper());
                                }
                            }
                        }
                    }
                    else
                    if (theNDES.TIPODEST_TXC == "U")
                    {
                        // Type "U" takes every contact that USER.GetContactsInOffice returns for
                        // the rule's office.
                        List<string> myIDCONTsUfficio = null;
                        if (!USER.GetContactsInOffice(theSqlTransaction, theNDES.IDUFFC_UID, out myIDCONTsUfficio, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);
                        foreach (string s in myIDCONTsUfficio)
                        {
                            if (!myIDCONTs.Contains(s.ToUpper()))
                            {
                                myIDCONTs.Add(s.ToUpper());
                            }
                        }
                    }
                    else
                    if (theNDES.TIPODEST_TXC == "A")
                    {
                        // Type "A" picks users by actor code. A code not matched below, or a
                        // branch that finds nothing, leaves myIDUSERs null and adds no users.
                        List<string> myIDUSERs = null;
                        switch (theNDES.TPATTORE_TXC)
                        {
                            // OPR and MPR take the owners or managers of the thread's procedures,
                            // and they need a thread.
                            case "OPR":
                                if (theTHRD != null)
                                {
                                    if (!theTHRD.GetProcedimentiOwners(theSqlTransaction, out myIDUSERs, out theErrorMessage))
                                        throw new ErrorMessageException(theErrorMessage);
                                }
                                break;
                            case "MPR":
                                if (theTHRD != null)
                                {
                                    if (!theTHRD.GetProcedimentiManagers(theSqlTransaction, out myIDUSERs, out theErrorMessage))
                                        throw new ErrorMessageException(theErrorMessage);
                                }
                                break;
                            // OTH and OSD both resolve to the RECO owner.
                            case "OTH":
                                myIDUSERs = new List<string>();
                                myIDUSERs.Add(theRECO.OWNER_OWN);
                                break;
                            case "OSD":
                                myIDUSERs = new List<string>();
                                myIDUSERs.Add(theRECO.OWNER_OWN);
                                break;
                            // OSP takes the owner of the preceding row in the thread. It yields
                            // nobody on a first row, where no preceding id is given.
                            case "OSP":
                                if (theIdSRECPrecTHRD != null)
                                {
                                    SREC theSREC = new SREC();
                                    theSREC.ID_RGD = theIdSRECPrecTHRD;
                                    if (!theSREC.Read(theSqlTransaction, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);
                                    myIDUSERs = new List<string>();
                                    myIDUSERs.Add(theSREC.OWNER_OWN);
                                }
                                break;
                            case "ISD":
                                // ISD follows this row's in-charge fields in the order user,
                                // group, office. The group branch takes every member listed in
                                // USGR.
                                if (this.IDUSEINC_UID != null)
                                {
                                    myIDUSERs = new List<string>();
                                    myIDUSERs.Add(this.IDUSEINC_UID);
                                }
                                else 
                                if (this.IDGRUINC_UID != null)
                                {
                                    Modules.SEC.Classes.GRUP myGRUP = new Modules.SEC.Classes.GRUP();
                                    myGRUP.ID_RGD = this.IDGRUINC_UID;
                                    if (!myGRUP.Read(theSqlTransaction, out theErrorMessage))
                                        throw new ErrorMessageException(theErrorMessage);
                                    DataTable myDataTableUSGR = new DataTable();
                                    USGR theUSGR = new USGR();
                                    if (!theUSGR.Read(new ParentReference(myGRUP, "IDGRUPPO_UID"), myDataTableUSGR, theSqlTransaction, out theErrorMessage))
                                        throw new ErrorMessageException(theErrorMessage);
                                    myIDUSERs = new List<string>();
                                    foreach (DataRow dr1 in myDataTableUSGR.Rows)
                                    {
                                        myIDUSERs.Add(dr1["IDUSER___UID"].ToString());
                                    }
                                }
                                else
                                if (this.IDUFFINC_UID != null)
                                {
                                    myIDUSERs = new List<string>();
                                    UFFC theUFFC = new UFFC();
                                    theUFFC.ID_RGD = this.IDUFFINC_UID;
                                    if (!theUFFC.Read(theSqlTransaction, out theErrorMessage))
                                        throw new ErrorMessageException(theErrorMessage);
                                    List<UCOM> theUCOMs = new List<UCOM>();
                                    if (!theUFFC.GetOfficeComponents(theSqlTransaction, out theUCOMs, out theErrorMessage))
                                        throw new ErrorMessageException(theErrorMessage);
                                    // Office members are filtered by INCRUOLO_TXC. DIR takes only
                                    // the first DIR member found and stops. PRT takes DIR and PRT
                                    // members. A null role or COM takes every member. Any other
                                    // role takes nobody.
                                    foreach (UCOM uCOM in theUCOMs)
                                    {
                                        if (this.INCRUOLO_TXC == "DIR" && uCOM.RUOLO_TXC == "DIR")
                                        {
                                            myIDUSERs.Add(uCOM.IDUSER_UID);
                                            break;
                                        }
                                        else
                                        if (this.INCRUOLO_TXC == "PRT" && (uCOM.RUOLO_TXC == "DIR" || uCOM.RUOLO_TXC == "PRT"))
                                        {
                                            myIDUSERs.Add(uCOM.IDUSER_UID);
                                        }
                                        else
                                        if ((this.INCRUOLO_TXC == null || this.INCRUOLO_TXC == "COM"))
                                        {
                                            myIDUSERs.Add(uCOM.IDUSER_UID);
                                        }
                                    }
                                }
                                break;
                            default:
                                break;
                        }
                        if (myIDUSERs != null)
                        {
                            // Each user adds their own contact only when the account is not
                            // locked, it has a contact, and that contact has no DATOBLIO_DTC date.
                            foreach (string idUser in myIDUSERs)
                            {
                                Modules.SEC.Classes.USER theUSER = new Modules.SEC.Classes.USER();
                                theUSER.ID_RGD = idUser;
                                if (!theUSER.Read(theSqlTransaction, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);
                                if (!theUSER.ISLOCKED_SNG && theUSER.IDCONTAT_UID != null)
                                {
                                    CONT theCONT = new CONT();
                                    theCONT.ID_RGD = theUSER.IDCONTAT_UID;
                                    if (!theCONT.Read(theSqlTransaction, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);
                                    if (theCONT.DATOBLIO_DTC == null)
                                    {
                                        if (!myIDCONTs.Contains(theUSER.IDCONTAT_UID.ToUpper()))
                                        {
                                            myIDCONTs.Add(theUSER.IDCONTAT_UID.ToUpper());
                                        }
                                    }
                                }
                                /*
                                Parameter: TPATRELA_TXC
                                Type: CHAR
                                Length: 3
                                Nullable: YES
                                Default: ''
                                Description:
                                Relazione per ricerca destinatari collegati 

                                Domain:
                                'UCL' ---> Utenti dell'Ufficio (con ruolo non null)
                                'URS' ---> Utenti Responsabili dell'Ufficio
                                'ORS' ---> Catena di utente Responsabile di Ufficio
                                */
                                if (!theNDES.TPATONLY_SNG)
                                {
                                    // Related contacts are added unless TPATONLY_SNG is set. This
                                    // happens even when the user's own contact was skipped.
                                    // TPATRELA_TXC chooses same-office contacts, office chiefs, or
                                    // the chain of chiefs; any other value adds none.
                                    List<String> myIDCONTsDest = null;
                                    switch (theNDES.TPATRELA_TXC)
                                    {
                                        case "UCL":
                                            // io: Utenti dell'Ufficio.......ha dei contatti ?
                                            if (!USER.GetContactsSameOffice(theSqlTransaction, theUSER.ID_RGD, out myIDCONTsDest, out theErrorMessage))
                                                throw new ErrorMessageException(theErrorMessage);
                                            break;
                                        case "URS":
                                            // io: Utenti responsabili dell'ufficio .......ha dei contatti ?
                                            if (!USER.GetChiefContacts(theSqlTransaction, theUSER.ID_RGD, out myIDCONTsDest, out theErrorMessage))
                                                throw new ErrorMessageException(theErrorMessage);
                                            break;
                                        case "ORS":
                                            // io: tutta la catena di utenti responsabili gerarchicamente superiori.......ha dei contatti ?
                                            if (!USER.GetChiefChainContacts(theSqlTransaction, theUSER.ID_RGD, out myIDCONTsDest, out theErrorMessage))
                                                throw new ErrorMessageException(theErrorMessage);
                                            break;
                                    }
                                    if (myIDCONTsDest != null)
                                    {
                                        foreach (string myIDCONT in myIDCONTsDest)
                                        {
                                            if (!myIDCONTs.Contains(myIDCONT.ToUpper()))
                                            {
                                                myIDCONTs.Add(myIDCONT.ToUpper());
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // The loop reuses theNDES and theNOTI of the current recipient rule. Each
                    // contact therefore gets keys tied to that rule's notification and email
                    // flags.
                    foreach (string myIDCONT in myIDCONTs)
                    { 
                        CONT theCONT = new CONT();
                        theCONT.ID_RGD = myIDCONT;
                        if (!theCONT.Read(theSqlTransaction, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);
                        string myEmail1 = null;
                        string myEmail2 = null;
                        string myEmail3 = null;
                        string myPecEmail = null;
                        if (!theCONT.GetContattiEmailPrincipali(theSqlTransaction, out myEmail1, out myEmail2, out myEmail3, out myPecEmail, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);
                        // For example, email E with notification N gives the key "E|N" after
                        // lower-casing and trimming. Email 1, 2 or 3 is added only when its
                        // address is not null and the rule's matching EMAIL flag is set.
                        string mySupportKey1 = myEmail1 + "|" + theNOTI.ID_RGD;
                        string mySupportKey2 = myEmail2 + "|" + theNOTI.ID_RGD;
                        string mySupportKey3 = myEmail3 + "|" + theNOTI.ID_RGD;
                        if (myEmail1 != null && theNDES.EMAIL1_SNG == true && !supportListContatti.Contains(mySupportKey1.ToLower().Trim()))
                        {
                            supportListContatti.Add(mySupportKey1.ToLower().Trim(), theCONT);
                        }
                        if (myEmail2 != null && theNDES.EMAIL2_SNG == true && !supportListContatti.Contains(mySupportKey2.ToLower().Trim()))
                        {
                            supportListContatti.Add(mySupportKey2.ToLower().Trim(), theCONT);
                        }
                        if (myEmail3 != null && theNDES.EMAIL3_SNG == true && !supportListContatti.Contains(mySupportKey3.ToLower().Trim()))
                        {
                            supportListContatti.Add(mySupportKey3.ToLower().Trim(), theCONT);
                        }
                        // NDTC rows under the recipient rule list contact types (IDTCON___UID),
                        // and they select which CNTT rows supply PEC addresses.
                        NDTC theNDTC = new NDTC();
                        DataTable myDataTable1 = new DataTable();
                        if (!theNDTC.Read(new ParentReference(theNDES, "IDNDES___UID"), myDataTable1, theSqlTransaction, out theErrorMessage))
                            throw new ErrorMessageException(theErrorMessage);

                        // The CNTT rows are read under a RECO whose id equals the contact's id.
                        RECO theRECO1 = new RECO();
                        theRECO1.ID_RGD = theCONT.ID_RGD;
                        if (!theRECO1.Read(theSqlTransaction, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);

                        Modules.DDB.Classes.CNTT theCNTT = new Modules.DDB.Classes.CNTT();
                        DataTable myDataTable2 = new DataTable();
                        if (!theCNTT.Read(new ParentReference(theRECO1, "IDRECORD_UID"), myDataTable2, theSqlTransaction, out theErrorMessage))
                            throw new ErrorMessageException(theErrorMessage);

                        // Each CNTT row whose type matches an NDTC row adds its PECEMAIL_EML under
                        // the same "address|notification" key. No email flag applies here.
                        foreach (DataRow dr1 in myDataTable1.Rows)
                        {
                            foreach (DataRow dr2 in myDataTable2.Select("IDTCON___UID = '" + dr1["IDTCON___UID"].ToString() + "'"))
                            { 
                                string mySupportKey4 = dr2["PECEMAIL_EML"].ToString() + "|" +  theNOTI.ID_RGD;
                                if (!supportListContatti.Contains(mySupportKey4.ToLower().Trim()))
                                {
                                    supportListContatti.Add(mySupportKey4.ToLower().Trim(), theCONT);
                                }
                            }
                        }
                    }
                }
                // Second phase: walks the keys in the sorted list's order. Where two notifications
                // share a message model and address, only the first key in that order produces a
                // NINV row.
                SortedList supportListContatti2 = new SortedList();
                if (supportListContatti.Count > 0) 
                {
                    for (int i = 0; i < supportListContatti.Count; i++)
                    {
                        CONT theCONT = (CONT)supportListContatti.GetByIndex(i);
                        // Splits the key back into address and notification id, then re-reads the
                        // notification to get its model IDMODL_UID.
                        string[] myKeys = supportListContatti.GetKey(i).ToString().Split(new char[] { '|' });
                        string myEmail = myKeys[0];
                        string myIDNOTI = myKeys[1];
                        NOTI theNOTI = new NOTI();
                        theNOTI.ID_RGD = myIDNOTI;
                        if (!theNOTI.Read(theSqlTransaction, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);
                        string myString = myEmail + "|" + theNOTI.IDMODL_UID;
                        bool doCreateNINV = false;
                        if (!supportListContatti2.Contains(myString.ToLower().Trim()))
                        {
                            supportListContatti2.Add(myString.ToLower().Trim(), "");
                            doCreateNINV = true;
                        }
                        if (doCreateNINV)
                        {
                            bool hasToSetEscalation = false;
                            // For contacts of type "P" whose notification has an SCTR, ESCPRI_SNG
                            // is set when that treatment is not current for the contact.
                            if (theCONT.TIPO_TXC == "P" && theNOTI.IDSCTR_UID != null)
                            {
                                SCTR theSCTR = new SCTR();
                                theSCTR.ID_RGD = theNOTI.IDSCTR_UID;
                                if (!theSCTR.Read(theSqlTransaction, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);
                                bool myIsCurrent = false;
                                //Ogni destinatario di notifica associato a un trattamento che non sia attuale avrà il campo ESCPRI_SNG = 1

                                if (!theSCTR.VerificaValiditaAttualeTrattamento(theSqlTransaction, theCONT.ID_RGD, out myIsCurrent, out theErrorMessage))
                                    throw new ErrorMessageException(theErrorMessage);
                                if (!myIsCurrent) hasToSetEscalation = true;
                            }

                            // The new NINV starts unprocessed, with every status flag false and
                            // every date null. It points to the notification, the contact, this
                            // row and, when given, the SRAG id.
                            NINV theNINV = new NINV();
                            theNINV.ID_RGD = null;
                            theNINV.PRIORITA_NMC = theNOTI.PRIORITA_NMC;
                            theNINV.DESTINAT_EML = myEmail;
                            theNINV.LAVORATO_SNG = false;
                            theNINV.FALLITO_SNG = false;
                            theNINV.SUCCESSO_SNG = false;
                            theNINV.DATALAVZ_DTC = null;
                            theNINV.DATAFALL_DTC = null;
                            theNINV.DATASUCC_DTC = null;
                            theNINV.SOLLECIT_SNG = false;
                            theNINV.ESCPRI_SNG = hasToSetEscalation;
                            theNINV.IDNOTIF_UID = myIDNOTI;
                            theNINV.IDCONT_UID = theCONT.ID_RGD;
                            theNINV.IDSREC_UID = this.ID_RGD;
                            if (theIdSRAG == null)
                            { 
                                theNINV.IDSRAG_UID = null;
                            }
                            else
                            { 
                                theNINV.IDSRAG_UID = theIdSRAG;
                            }

                            if (theNINV.Create(theSqlTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success)
                                throw new ErrorMessageException(theErrorMessage);
                        }
                    }
                }
                // --------------------------------------------------------------------
                return true;
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }
        }
        /// <summary>
        /// Lists the destination states reachable from the RECO's last state, using the overloads
        /// that take no transaction. Initial transitions (no origin) apply when the RECO has no
        /// last state. Without an IDRECO_UID the list is empty.
        /// </summary>
        public bool UIGetListaStatiDestinazione(object theCustomData, SortedList theParentKeys, out List<KeyValuePair<object, string>> theListaStatiDestinazione, out object theDefaultValue, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                theDefaultValue = null;
                theListaStatiDestinazione = new List<KeyValuePair<object, string>>();
                RECO theRECO = null;
                if (this.IDRECO_UID != null)
                {
                    theRECO = new RECO();
                    theRECO.ID_RGD = this.IDRECO_UID;
                    if (!theRECO.Read(out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);
                }
                if (theRECO != null)
                {
                    DataTable myDataTableBM = new DataTable();
                    List<SqlParameter> myQueryParameters = new List<SqlParameter>();
                    myQueryParameters.Add(new SqlParameter("@MODEL_NUMBER", theRECO.SCHDMODN_TXG));
                    if (!SqlServerDriver.ReadCustomTable("WKF_GETTRANSIZIONIENTITABYMODELNUMBER_4", myQueryParameters, out myDataTableBM, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);
                    bool alreadyInList = false;
                    foreach (DataRow dr in myDataTableBM.Rows)
                    {
                        TENT theTENT = new TENT();
                        theTENT.LoadFromDataRow(dr);
                        STTO theSTTO = new STTO();
                        theSTTO.ID_RGD = theTENT.IDSTTODS_UID;
                        if (!theSTTO.Read(out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);
                        // A transition qualifies when both origins are null or they are equal
                        // ignoring case. Two qualifying transitions to the same state add it
                        // twice.
                        if (theRECO.IDSTTOUL_UID == null && theTENT.IDSTTOPR_UID == null)
                        {
                            theListaStatiDestinazione.Add(new KeyValuePair<object, string>(theSTTO.ID_RGD, theSTTO.NOME_TXG));
                        }
                        else
                        if (theRECO.IDSTTOUL_UID != null && theTENT.IDSTTOPR_UID != null && theRECO.IDSTTOUL_UID.ToLower() == theTENT.IDSTTOPR_UID.ToLower())
                        {
                            theListaStatiDestinazione.Add(new KeyValuePair<object, string>(theSTTO.ID_RGD, theSTTO.NOME_TXG));
                        }
                        // Notes whether the row's current destination was reached through a
                        // qualifying transition.
                        if (this.IDSTTO_UID != null && this.IDSTTO_UID.ToLower() == theSTTO.ID_RGD.ToLower())
                        {
                            if (theRECO.IDSTTOUL_UID == null && theTENT.IDSTTOPR_UID == null)
                            {
                                alreadyInList = true;
                            }
                            else
                            if (theRECO.IDSTTOUL_UID != null && theTENT.IDSTTOPR_UID != null && theRECO.IDSTTOUL_UID.ToLower() == theTENT.IDSTTOPR_UID.ToLower())
                            {
                                alreadyInList = true;
                            }
                        }
                    }
                    // The current destination is appended when no qualifying transition led to it,
                    // so the saved value stays among the options. Example: last state A with
                    // transitions A→B, A→C and B→D lists B and C, and a current destination D is
                    // appended.
                    if (IDSTTO_UID != null && alreadyInList == false)
                    {
                        STTO theSTTO = new STTO();
                        theSTTO.ID_RGD = IDSTTO_UID;
                        if (!theSTTO.Read(out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);
                        theListaStatiDestinazione.Add(new KeyValuePair<object, string>(theSTTO.ID_RGD, theSTTO.NOME_TXG));
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                theListaStatiDestinazione = null;
                theDefaultValue = null;
                return false;
            }
        }
        /// <summary>
        /// Returns the three fixed role codes DIR, PRT and COM with their labels. These are the
        /// codes CreaInviiNotifiche compares against office members' roles.
        /// </summary>
        public bool UIGetListaRuoliUfficio(object theCustomData, SortedList theParentKeys, out List<KeyValuePair<object, string>> theListaRuoli, out object theDefaultValue, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                theDefaultValue = null;
                theListaRuoli = new List<KeyValuePair<object, string>>();
                theListaRuoli.Add(new KeyValuePair<object, string>("DIR", "Direttore"));
                theListaRuoli.Add(new KeyValuePair<object, string>("PRT", "Pro Tempore"));
                theListaRuoli.Add(new KeyValuePair<object, string>("COM", "Componente"));
                return true;
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                theListaRuoli = null;
                theDefaultValue = null;
                return false;
            }
        }
    }
}
