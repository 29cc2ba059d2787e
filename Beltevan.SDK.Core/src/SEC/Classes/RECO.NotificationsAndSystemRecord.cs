/*
 * Adds record-level operations to RECO. They build and queue a templated message for a workflow
 * notification, query records that match a cleanup rule, look up a record's workflow thread, and
 * reassign ownership across a record and its linked rows. Others set or clear the system flag, or
 * emit a SQL script that recreates the record as a system record. Each method reports through a
 * Boolean return and an out ErrorMessage: inner failures are thrown as ErrorMessageException and
 * turned into an ErrorMessage by the outermost catch. Writing methods take an optional
 * SqlTransaction and, when it is null, open, commit and roll back their own; otherwise they leave
 * that to the caller.
 */
using System;
using System.Collections.Generic;

using System.Data;
using System.Data.SqlClient;

using Beltevan.SDK.Core.Modules.WKF.Classes;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Core.Modules.EML.Classes;
using Beltevan.SDK.Core.Modules.SMT.Classes;
using Beltevan.SDK.Core.Modules.DMS.Classes;
using Beltevan.SDK.Core.Modules.APP.Classes;

namespace Beltevan.SDK.Core.Modules.SEC.Classes
{
    public partial class RECO : BoundEntity
    {
        #region Private methods

        /// <summary>
        /// Builds the subject and body from a template, creates a MESS row addressed to
        /// theNINV.DESTINAT_EML and attaches files. The steps are: resolve the bound entity for
        /// this record, read the NOTI named by theNINV.IDNOTIF_UID, and choose a template id. Then
        /// replace bracketed tags with entity fields, extra query columns and the fixed workflow
        /// tags. Finally create the message, link its files and mark it READY. When no template id
        /// can be found, no message is created and the method still returns true.
        /// </summary>
        private bool CreaMessaggioNotificaWorkflowByModello(
            NINV theNINV
            , string theNota
            , DateTime? theDataCambioStato
            , string theStatoProvenienza
            , string theStatoDestinazione
            , string theNomeUtenteOwner
            , out ErrorMessage theErrorMessage)
        {
            try
            {
                BoundEntity theBoundEntity = null;

                // The null argument means no transaction: the entity is read outside any caller
                // transaction.
                if (!GetBoundEntityInstance(null, out theBoundEntity, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                // A successful call can still yield no entity; that is reported as a logical
                // violation rather than silently skipping the notification.
                if (theBoundEntity == null)
                {
                    throw new ErrorMessageException(new ErrorMessage("Record non trovato", ErrorMessage.ErrorMessageTypes.LogicalViolation));
                }

                WKF.Classes.NOTI theNOTI = new WKF.Classes.NOTI();
                theNOTI.ID_RGD = theNINV.IDNOTIF_UID;

                if (!theNOTI.Read(out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                string id_mod = null;
                // SOLLECIT_SNG on the send row selects the alternative template (IDMODLS_UID);
                // otherwise the regular IDMODL_UID is used.
                if (theNINV.SOLLECIT_SNG)
                {
                    id_mod = theNOTI.IDMODLS_UID;
                }
                else
                {
                    id_mod = theNOTI.IDMODL_UID;
                }

                // The query fallback runs only when NOTI names no template for the chosen case and
                // has MODELSQL_SQL set. The query gets @ID set to the bound entity's ID_RGD. Only
                // a result of exactly one row counts, and its first column is taken as the
                // template id. Zero or several rows leave id_mod null, so the method ends with
                // true and no message.
                if ((id_mod == null) && (theNOTI.MODELSQL_SQL != null))
                {
                    List<SqlParameter> sqlParameterList = new List<SqlParameter>();
                    // The parameter is the bound entity's ID_RGD, not theNINV's, so the template
                    // query is keyed on the record being notified about.
                    sqlParameterList.Add(new SqlParameter("@ID", theBoundEntity.ID_RGD));
                    DataTable theDataTable = new DataTable();
                    if (!SqlServerDriver.ReadCustomTable(theNOTI.MODELSQL_SQL, sqlParameterList, out theDataTable, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                    if (theDataTable.Rows.Count == 1)
                    {
                        id_mod = theDataTable.Rows[0][0].ToString();
                    }
                }

                // Everything below needs a template; without one the method falls through to
                // return true.
                if (id_mod != null)
                {
                    MODL theMODL = new MODL();
                    theMODL.ID_RGD = id_mod;

                    if (!theMODL.Read(out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }

                    string testo_mod = theMODL.TESTO_TXX;
                    string oggetto_mod = theMODL.OGGETTO_TXG;

                    // Every field of the bound entity replaces its "[FieldName]" tag in both
                    // texts. A null value, or a value whose base type matches no case below,
                    // replaces the tag with an empty string. The tag disappears rather than
                    // staying visible.
                    foreach (FieldBinding theFieldBinding in theBoundEntity.BindingFigures.FieldDefinitions)
                    {
                        string valore_campo = "";

                        // The field's rule code decides the formatting, not the runtime type of
                        // the value, so a field is formatted by its declared type.
                        TypeManager theTypeManager = new TypeManager(theBoundEntity.BindingFigures.GetFieldRule(theFieldBinding.FieldName).RuleCode);

                        if (theBoundEntity.BindingFigures.GetFieldValue(theFieldBinding.FieldName) != null)
                        {
                            switch (theTypeManager.BaseType.ToString())
                            {
                                case "System.Int64":
                                    Int64 theInt64 = Convert.ToInt64(theBoundEntity.BindingFigures.GetFieldValue(theFieldBinding.FieldName));
                                    valore_campo = theInt64.ToString();
                                    break;
                                case "System.Int16":
                                    Int16 theInt16 = Convert.ToInt16(theBoundEntity.BindingFigures.GetFieldValue(theFieldBinding.FieldName));
                                    valore_campo = theInt16.ToString();
                                    break;
                                case "System.Int32":
                                    Int32 theInt32 = Convert.ToInt32(theBoundEntity.BindingFigures.GetFieldValue(theFieldBinding.FieldName));
                                    valore_campo = theInt32.ToString();
                                    break;
                                case "System.Boolean":
                                    Boolean theBoolean = Convert.ToBoolean(theBoundEntity.BindingFigures.GetFieldValue(theFieldBinding.FieldName));
                                    valore_campo = theBoolean.ToString();
                                    break;
                                case "System.String":
                                    valore_campo = theBoundEntity.BindingFigures.GetFieldValue(theFieldBinding.FieldName).ToString();
                                    break;
                                // Both the plain and the nullable DateTime type names are matched
                                // here. ToShortDateString drops the time and follows the current
                                // culture, so one date can read as 03/04/2024 or 4/3/2024.
                                case "System.DateTime": case "System.Nullable`1[System.DateTime]":
                                    DateTime theDateTime = Convert.ToDateTime(theBoundEntity.BindingFigures.GetFieldValue(theFieldBinding.FieldName));
                                    valore_campo = theDateTime.ToShortDateString();
                                    break;
                                case "System.Decimal":
                                    decimal theDecimal = Convert.ToDecimal(theBoundEntity.BindingFigures.GetFieldValue(theFieldBinding.FieldName));

                                    // "#,###" keeps no decimals and groups thousands with the
                                    // current culture's separator. For example, 1234567.4 becomes
                                    // "1,234,567" under a culture that groups with commas. Zero
                                    // formats as an empty string, because every digit placeholder
                                    // is optional.
                                    valore_campo = theDecimal.ToString("#,###");
                                    break;
                            }
                        }

                        // String.Replace is ordinal and case-sensitive, so "[name]" does not match
                        // a field called NAME.
                        string tag = "[" + theFieldBinding.FieldName + "]";
                        testo_mod = testo_mod.Replace(tag, valore_campo);
                        oggetto_mod = oggetto_mod.Replace(tag, valore_campo);
                    }

                    // FIELDSQL_SQL supplies extra tag values: each column of a single-row result
                    // replaces "[ColumnName]". It runs after the entity fields, so a column with
                    // the same name as an entity field finds its tag already replaced and has no
                    // effect. A result with zero or several rows adds nothing.
                    if (theNOTI.FIELDSQL_SQL != null)
                    {
                        List<SqlParameter> sqlParameterList = new List<SqlParameter>();
                        sqlParameterList.Add(new SqlParameter("@ID", theBoundEntity.ID_RGD));
                        DataTable theDataTable = new DataTable();
                        if (!SqlServerDriver.ReadCustomTable(theNOTI.FIELDSQL_SQL, sqlParameterList, out theDataTable, out theErrorMessage))
                        {
                            throw new ErrorMessageException(theErrorMessage);
                        }
                        if (theDataTable.Rows.Count == 1)
                        {
                            DataRow theDataRow = theDataTable.Rows[0];

                            foreach (DataColumn theDataColumn in theDataTable.Columns)
                            {
                                string campo = "";
                                string nome_campo = theDataColumn.ColumnName;
                                object valore = theDataRow[nome_campo];

                                if (valore != System.DBNull.Value)
                                {
                                    // Here the formatting follows the runtime type of the column
                                    // value, because these columns have no field rule. DBNull and
                                    // unmatched types give an empty string.
                                    switch (valore.GetType().ToString())
                                    {
                                        case "System.Int64":
                                            Int64 theInt64 = Convert.ToInt64(valore);
                                            campo = theInt64.ToString();
                                            break;
                                        case "System.Int16":
                                            Int16 theInt16 = Convert.ToInt16(valore);
                                            campo = theInt16.ToString();
                                            break;
                                        case "System.Int32":
                                            Int32 theInt32 = Convert.ToInt32(valore);
                                            campo = theInt32.ToString();
                                            break;
                                        case "System.Boolean":
                                            Boolean theBoolean = Convert.ToBoolean(valore);
                                            campo = theBoolean.ToString();
                                            break;
                                        case "System.String":
                                            campo = valore.ToString();
                                            break;
                                        case "System.DateTime": case "System.Nullable`1[System.DateTime]":
                                            DateTime theDateTime = Convert.ToDateTime(valore);
                                            campo = theDateTime.ToShortDateString();
                                            break;
                                        case "System.Decimal":
                                            decimal theDecimal = Convert.ToDecimal(valore);

                                            campo = theDecimal.ToString("#,###");
                                            break;
                                    }
                                }

                                string tag = "[" + nome_campo + "]";
                                testo_mod = testo_mod.Replace(tag, campo);
                                oggetto_mod = oggetto_mod.Replace(tag, campo);
                            }
                        }
                    }

                    // The fixed workflow tags go in last. A null source state, user or note
                    // becomes empty. theStatoDestinazione is passed as is, and String.Replace with
                    // a null replacement removes the tag.
                    testo_mod = testo_mod.Replace("[STATO_PROVENIENZA]", (theStatoProvenienza != null ? theStatoProvenienza : ""));
                    testo_mod = testo_mod.Replace("[STATO_DESTINAZIONE]", theStatoDestinazione);
                    testo_mod = testo_mod.Replace("[UTENTE]", (theNomeUtenteOwner != null ? theNomeUtenteOwner : ""));
                    // The change date shows as short date plus short time, for example "03/04/2024
                    // 14:05" in a day-first culture. A null date gives an empty string.
                    testo_mod = testo_mod.Replace("[DATA_CAMBIO_STATO]", (theDataCambioStato == null ? "" : (theDataCambioStato.Value.ToShortDateString() + " " + theDataCambioStato.Value.ToShortTimeString())));
                    testo_mod = testo_mod.Replace("[NOTA]", theNota != null ? theNota : "");
                    // [NOTA] and [IDINVIO] are substituted only in the body. The subject gets just
                    // the four tags below, so those two tags stay literal if they appear in a
                    // subject template.
                    testo_mod = testo_mod.Replace("[IDINVIO]", theNINV.ID_RGD);

                    oggetto_mod = oggetto_mod.Replace("[STATO_PROVENIENZA]", (theStatoProvenienza != null ? theStatoProvenienza : ""));
                    oggetto_mod = oggetto_mod.Replace("[STATO_DESTINAZIONE]", theStatoDestinazione);
                    oggetto_mod = oggetto_mod.Replace("[UTENTE]", (theNomeUtenteOwner != null ? theNomeUtenteOwner : ""));
                    oggetto_mod = oggetto_mod.Replace("[DATA_CAMBIO_STATO]", (theDataCambioStato == null ? "" : (theDataCambioStato.Value.ToShortDateString() + " " + theDataCambioStato.Value.ToShortTimeString())));

                    List<string> theIDFileList;
                    // This failure returns false directly instead of throwing, and theErrorMessage
                    // keeps whatever GetFilesToNofiy set. The file ids collected here are linked
                    // below with kind "ALMS".
                    if (!GetFilesToNofiy(theBoundEntity, theNOTI, out theIDFileList, out theErrorMessage)) return false;

                    List<FPTR> theFPTRListRimessi;
                    // The template's own resource files are linked to the message with kind
                    // "RIME".
                    if (!theMODL.GetFilesRisorse(out theFPTRListRimessi, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }

                    // The message is created with STATO_TXC null and only set to READY after all
                    // attachments are linked. Its ID_RGD, assigned by Create, is what FPTR.Prepare
                    // needs as the owner of each link. No transaction wraps these steps, so an
                    // error after Create leaves the message row with a null status.
                    MESS theMESS = new MESS();
                    theMESS.IDENTITY_UID = theNINV.ID_RGD;
                    theMESS.MAILMITT_EML = theNOTI.MITTENTE_EML;
                    theMESS.MAILDEST_EML = theNINV.DESTINAT_EML;
                    theMESS.HTML_SNG = true;
                    theMESS.PRIORITA_NMC = theNINV.PRIORITA_NMC;
                    theMESS.OGGETTO_TXG = oggetto_mod;
                    theMESS.STATO_TXC = null;
                    theMESS.TESTO_TXX = testo_mod;

                    if (theMESS.Create(out theErrorMessage) != BoundEntity.CreateResult.Success)
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }

                    // A null list from GetFilesRisorse is skipped. theIDFileList is iterated
                    // without such a check.
                    if (theFPTRListRimessi != null)
                    {
                        foreach (FPTR itemFPTR in theFPTRListRimessi)
                        {
                            FPTR theFPTR = null;

                            if (!FPTR.Prepare(null, theMESS.ID_RGD, "RIME", itemFPTR.IDFILE_UID, out theFPTR, out theErrorMessage))
                            {
                                throw new ErrorMessageException(theErrorMessage);
                            }
                        }
                    }

                    foreach (string itemIDFile in theIDFileList)
                    {
                        FPTR theFPTR = null;

                        if (!FPTR.Prepare(null, theMESS.ID_RGD, "ALMS", itemIDFile, out theFPTR, out theErrorMessage))
                        {
                            throw new ErrorMessageException(theErrorMessage);
                        }
                    }

                    // The status changes only after every Prepare call has succeeded, so READY is
                    // reached only by a message with all its links in place.
                    theMESS.STATO_TXC = "READY";
                    if (theMESS.Update(out theErrorMessage) != BoundEntity.UpdateResult.Success)
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                }

                return true;
            }
            catch (Exception mainEXC)
            {
                // Every exception lands here, including the ErrorMessageException thrown above and
                // a null theNINV or theNOTI text. It becomes the out message with a false result.
                theErrorMessage = new ErrorMessage(mainEXC);
                return false;
            }
        }


        #endregion


        #region Public methods

        
        /// <summary>
        /// Returns the rows the "SEC_GETRECORDGARBAGEREGOLA" query yields for the rule's model
        /// number and age limit. It uses only theGRUL, not this record's fields.
        /// </summary>
        public Boolean GetRecordGarbageRuleBased(GRUL theGRUL, out System.Data.DataTable theDataTable, out ErrorMessage theErrorMessage)
        {
            try
            {
                // The rule's days and hours are turned into one minute count. For example,
                // GIORNI_ING = 2 and ORE_ING = 3 give 2 * 1440 + 3 * 60 = 3060 minutes.
                Int64 minutaggio = theGRUL.GIORNI_ING * 1440 + theGRUL.ORE_ING * 60;

                theDataTable = null;

                List<SqlParameter> sqlParameterList = new List<SqlParameter>();
                sqlParameterList.Add(new SqlParameter("@MODEL_NUMBER", theGRUL.MODNUMB_TXC));
                sqlParameterList.Add(new SqlParameter("@MINUTAGGIO", minutaggio));

                // On a driver failure the method returns false with the driver's error, and
                // theDataTable holds whatever the driver set.
                if (!SqlServerDriver.ReadCustomTable("SEC_GETRECORDGARBAGEREGOLA", sqlParameterList, out theDataTable, out theErrorMessage))
                {
                    return false;
                }

                // The error is cleared explicitly so that a successful call always reports null.
                theErrorMessage = null;
                return true;
            }
            catch (Exception theEXC)
            {
                theErrorMessage = new ErrorMessage(theEXC);
                theDataTable = null;
                return false;
            }
        }


        /// <summary>
        /// Looks up the workflow thread of this record by its ID_RGD. The query joins
        /// theSqlTransaction when one is given, so it can see rows written earlier in that
        /// transaction. The result is true with a null thread when the query returns zero or more
        /// than one row. Only exactly one row is loaded into a THRD.
        /// </summary>
        public Boolean GetThread(SqlTransaction theSqlTransaction, out THRD theThread, out ErrorMessage theErrorMessage)
        {
            try
            {
                DataTable theDataTable = new DataTable();

                List<SqlParameter> sqlParameterList = new List<SqlParameter>();
                sqlParameterList.Add(new SqlParameter("@ID_RECORD", ID_RGD));

                if (theSqlTransaction != null)
                {
                    if (!SqlServerDriver.ReadCustomTable("WKF_GETTHREADBYRECORD", sqlParameterList, theSqlTransaction, out theDataTable, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                }
                else
                {
                    if (!SqlServerDriver.ReadCustomTable("WKF_GETTHREADBYRECORD", sqlParameterList, out theDataTable, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                }

                theThread = null;

                if (theDataTable.Rows.Count == 1)
                {
                    theThread = new Modules.WKF.Classes.THRD();
                    theThread.LoadFromDataRow(theDataTable.Rows[0]);
                }

                return true;
            }
            catch (Exception mainEXC)
            {
                // Only the exception text is kept here, unlike the other methods that wrap the
                // whole exception.
                theErrorMessage = new ErrorMessage(mainEXC.Message);
                theThread = null;
                return false;
            }
        }


        /// <summary>
        /// Sets theNewOwnerId as owner of every record returned by
        /// "WKF_GETPROCEDIMENTOBYCODICEEATTO" for this record and theProcedureCode, then of this
        /// record itself. All reads and updates share one transaction, so a failure on any row
        /// undoes all changes when the method owns the transaction. With a caller transaction, the
        /// caller decides.
        /// </summary>
        public Boolean ChangeOwnerOfRecordAndProcedings(
            SqlTransaction theSqlTransaction,
            String theNewOwnerId,
            String theProcedureCode,
            out ErrorMessage theErrorMessage)
        {
            try
            {
                // A null argument means the method opens and later commits or rolls back its own
                // transaction. A supplied one is only used.
                SqlTransaction selectedTransaction = theSqlTransaction == null ? SqlServerDriver.GetTransaction() : theSqlTransaction;

                try
                {
                    DataTable theDataTable = new DataTable();

                    List<SqlParameter> sqlParameterList = new List<SqlParameter>();
                    sqlParameterList.Add(new SqlParameter("@IDATTO", this.ID_RGD));
                    sqlParameterList.Add(new SqlParameter("@CODICEPROCEDURA", theProcedureCode));

                    if (!SqlServerDriver.ReadCustomTable("WKF_GETPROCEDIMENTOBYCODICEEATTO", sqlParameterList, selectedTransaction, out theDataTable, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }

                    // The query may return no rows; then only this record's owner changes.
                    foreach (DataRow row in theDataTable.Rows)
                    {
                        PRCD thePRCD = new PRCD();
                        thePRCD.LoadFromDataRow(row);

                        // Each PRCD row's ID_RGD is read back as a RECO id, so the owner is
                        // changed on the RECO row that shares that id.
                        RECO theRECO = new RECO();
                        theRECO.ID_RGD = thePRCD.ID_RGD;

                        if (!theRECO.Read(selectedTransaction, out theErrorMessage))
                        {
                            throw new ErrorMessageException(theErrorMessage);
                        }

                        theRECO.OWNER_OWN = theNewOwnerId;

                        if (theRECO.Update(selectedTransaction, out theErrorMessage) != BoundEntity.UpdateResult.Success)
                        {
                            throw new ErrorMessageException(theErrorMessage);
                        }
                    }

                    // This record is updated last, after all linked rows. Its in-memory OWNER_OWN
                    // is already changed even if this update fails and the transaction rolls back.
                    this.OWNER_OWN = theNewOwnerId;

                    if (this.Update(selectedTransaction, out theErrorMessage) != BoundEntity.UpdateResult.Success)
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }

                    if (theSqlTransaction == null)
                    {
                        SqlServerDriver.CommitTransaction(selectedTransaction);
                    }

                    return true;
                }
                catch (Exception internalEXC)
                {
                    // Rollback only for a transaction opened here. A caller's transaction is left
                    // for the caller to roll back.
                    if (theSqlTransaction == null)
                    {
                        SqlServerDriver.RollbackTransaction(selectedTransaction);
                    }

                    // The exception is rethrown so the outer catch turns it into the ErrorMessage
                    // result.
                    throw internalEXC;
                }
            }
            catch (Exception mainEXC)
            {
                theErrorMessage = new ErrorMessage(mainEXC);
                return false;
            }
        }


        /// <summary>
        /// Marks this record as a system record. It reassigns the record's CREATE log entries to
        /// the fixed system user and deletes every other log entry. It sets owner to that user,
        /// clears the last-modified date and sets SISTEMA_SNG, all inside one transaction. An
        /// already flagged record returns false with a message before any database work.
        /// </summary>
        public Boolean RendiRecordDiSistema(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;

                if (this.SISTEMA_SNG)
                {
                    theErrorMessage = new ErrorMessage("Attenzione! Il Record risulta essere già di \'Sistema\'.");
                    return false;
                }

                SqlTransaction selectedTransaction = theSqlTransaction == null ? SqlServerDriver.GetTransaction() : theSqlTransaction;
                try
                {
                    // ci vuole un utente speciale che serva solo per far capire che il record viene messo in sistema
                    string SYSTEM_USERID = "a6562d3f-075c-40a4-a36a-16abcd4853b9";

                    USER theUSER = new USER();
                    theUSER.ID_RGD = SYSTEM_USERID;
                    // The system user row must exist: a failed read aborts and rolls back before
                    // any log or record change.
                    if (!theUSER.Read(selectedTransaction, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }

                    RLOG theRLOG = new RLOG();
                    DataTable theDataTable = new DataTable();
                    // Loads all RLOG rows whose IDRECORD_UID points to this record.
                    if (!theRLOG.Read(new ParentReference(this, "IDRECORD_UID"), theDataTable, selectedTransaction, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }

                    List<RLOG> theRLOGInternalList = new List<RLOG>();

                    foreach (DataRow row in theDataTable.Rows)
                    {
                        theRLOG = new RLOG();
                        theRLOG.LoadFromDataRow(row);

                        // Only entries of type "CREATE" survive, rewritten to the system user with
                        // UpdateRaw. All other types are collected for deletion.
                        if (theRLOG.TIPO_TXG == "CREATE")
                        {
                            theRLOG.USERID_UID = SYSTEM_USERID;
                            if (theRLOG.UpdateRaw(selectedTransaction, out theErrorMessage) != BoundEntity.UpdateResult.Success)
                            {
                                throw new ErrorMessageException(theErrorMessage);
                            }
                        }
                        else
                        {
                            theRLOGInternalList.Add(theRLOG);
                        }
                    }

                    // Deletion runs after the scan finishes, once every row has been loaded and
                    // the CREATE entries updated.
                    foreach (RLOG itemRLOG in theRLOGInternalList)
                    {
                        if (!itemRLOG.Delete(selectedTransaction, null, out theErrorMessage))
                        {
                            throw new ErrorMessageException(theErrorMessage);
                        }
                    }

                    // These in-memory properties are set before UpdateRaw. After a failed update
                    // and rollback, the object still holds the new values.
                    this.OWNER_OWN = SYSTEM_USERID;
                    // The last-modified date is cleared, so a system record carries only its
                    // creation data.
                    this.DTULTMOD_DTC = null;
                    this.SISTEMA_SNG = true;

                    if (this.UpdateRaw(selectedTransaction, out theErrorMessage) != BoundEntity.UpdateResult.Success)
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }

                    if (theSqlTransaction == null)
                    {
                        SqlServerDriver.CommitTransaction(selectedTransaction);
                    }
                }
                catch (Exception internalEXC)
                {
                    if (theSqlTransaction == null)
                    {
                        SqlServerDriver.RollbackTransaction(selectedTransaction);
                    }
                    // A bare throw keeps the exception for the outer catch, which returns only its
                    // message text.
                    throw;
                }

                return true;
            }
            catch (Exception theEXC)
            {
                theErrorMessage = new ErrorMessage(theEXC.Message);
                return false;
            }
        }

        /// <summary>
        /// Reverses the system flag for the user of the active session. That user is read to
        /// confirm it, and becomes the author of every log entry of this record, whatever its type.
        /// It also becomes the owner, with the database server's current date as last-modified
        /// date. A record that is not flagged returns false with a message and no database work.
        /// </summary>
        public Boolean TogliRecordDaSistema(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;

                if (!this.SISTEMA_SNG)
                {
                    theErrorMessage = new ErrorMessage("Attenzione! Il Record risulta essere già NON di \'Sistema\'.");
                    return false;
                }


                SqlTransaction selectedTransaction = theSqlTransaction == null ? SqlServerDriver.GetTransaction() : theSqlTransaction;
                try
                {
                    // This needs SESS.ActiveSession. If it is null, the resulting exception rolls
                    // back a locally opened transaction and the method returns false.
                    string nomeutente_attuale = SESS.ActiveSession.IDUSER_UID;

                    USER theUSER = new USER();
                    theUSER.ID_RGD = nomeutente_attuale;

                    if (!theUSER.Read(selectedTransaction, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }


                    RLOG theRLOG = new RLOG();
                    DataTable theDataTable = new DataTable();
                    if (!theRLOG.Read(new ParentReference(this, "IDRECORD_UID"), theDataTable, selectedTransaction, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }

                    List<RLOG> theRLOGInternalList = new List<RLOG>();

                    // Unlike RendiRecordDiSistema, no entry is deleted here: all log rows are kept
                    // and reassigned.
                    foreach (DataRow row in theDataTable.Rows)
                    {
                        theRLOG = new RLOG();
                        theRLOG.LoadFromDataRow(row);
                        theRLOG.USERID_UID = theUSER.ID_RGD;

                        if (theRLOG.UpdateRaw(selectedTransaction, out theErrorMessage) != BoundEntity.UpdateResult.Success)
                        {
                            throw new ErrorMessageException(theErrorMessage);
                        }
                    }

                    DateTime? serverDate;
                    // The date comes from the database server inside the same transaction, so it
                    // does not depend on the local clock.
                    if (!SqlServerDriver.GetServerDate(out serverDate, selectedTransaction, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }

                    // The record is written with UpdateRaw, as in RendiRecordDiSistema, after its
                    // three fields are set in memory.
                    this.OWNER_OWN = theUSER.ID_RGD;
                    this.DTULTMOD_DTC = serverDate;
                    this.SISTEMA_SNG = false;

                    if (this.UpdateRaw(selectedTransaction, out theErrorMessage) != BoundEntity.UpdateResult.Success)
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }

                    if (theSqlTransaction == null)
                    {
                        SqlServerDriver.CommitTransaction(selectedTransaction);
                    }
                }
                catch (Exception theEXC)
                {
                    if (theSqlTransaction == null)
                    {
                        SqlServerDriver.RollbackTransaction(selectedTransaction);
                    }
                    throw;
                }

                return true;
            }
            catch (Exception theEXC)
            {
                theErrorMessage = new ErrorMessage(theEXC.Message);
                return false;
            }
        }

        /// <summary>
        /// Builds a script of three statements, each followed by GO. The first inserts the bound
        /// entity's current field values into its table. The second adds a SYS_SEC_RECO row flagged
        /// as system. The third adds a SYS_SEC_RLOG CREATE entry for the fixed system user. Nothing
        /// is executed. When no bound entity is found, the result is true with an empty script.
        /// </summary>
        public Boolean GeneraTestoSQLdiSistema(out string theTestoSQL, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;

                theTestoSQL = "";

                BoundEntity theBoundEntity = null;

                if (!this.GetBoundEntityInstance(null, out theBoundEntity, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                if (theBoundEntity != null)
                {
                    // insert su dato
                    string testo_insert = "";
                    string testo_values = "";

                    // The id column comes first, followed by each field in FieldDefinitions order.
                    // The VALUES list mirrors that order, so the two lists must be built in the
                    // same loop.
                    testo_insert = testo_insert + "INSERT INTO " + theBoundEntity.BindingFigures.TableDefinition.TableName + " ("+Environment.NewLine;
                    testo_insert = testo_insert + "ID_______RGD," + Environment.NewLine;

                    testo_values = testo_values + "VALUES (" + Environment.NewLine;
                    // The id written is this record's ID_RGD.
                    testo_values = testo_values + "'" + this.ID_RGD + "'," + Environment.NewLine;

                   

                    int contatore_campi = 0;
                    List<FieldBinding> theFieldBindingList = theBoundEntity.BindingFigures.FieldDefinitions;

                    foreach (FieldBinding theFieldBinding in theFieldBindingList)
                    {
                        contatore_campi++;

                        string nome_campo = theFieldBinding.FieldName;
                        string valore_campo = "";

                        // Values become SQL literals according to the field rule's base type. Null
                        // becomes NULL. A non-null value of a type no case matches, including the
                        // nullable DateTime name handled in the message builder, writes nothing in
                        // its slot.
                        TypeManager theTypeManager = new TypeManager(theBoundEntity.BindingFigures.GetFieldRule(theFieldBinding.FieldName).RuleCode);

                        if (theBoundEntity.BindingFigures.GetFieldValue(theFieldBinding.FieldName) != null)
                        {
                            switch (theTypeManager.BaseType.ToString())
                            {
                                case "System.Int64":
                                    Int64 theInt64 = Convert.ToInt64(theBoundEntity.BindingFigures.GetFieldValue(theFieldBinding.FieldName));
                                    valore_campo = theInt64.ToString();
                                    break;
                                case "System.Int16":
                                    Int16 theInt16 = Convert.ToInt16(theBoundEntity.BindingFigures.GetFieldValue(theFieldBinding.FieldName));
                                    valore_campo = theInt16.ToString();
                                    break;
                                case "System.Int32":
                                    Int32 theInt32 = Convert.ToInt32(theBoundEntity.BindingFigures.GetFieldValue(theFieldBinding.FieldName));
                                    valore_campo = theInt32.ToString();
                                    break;
                                case "System.Boolean":
                                    Boolean theBoolean = Convert.ToBoolean(theBoundEntity.BindingFigures.GetFieldValue(theFieldBinding.FieldName));
                                    if (theBoolean)
                                    {
                                        valore_campo = "1";
                                    }
                                    else
                                    {
                                        valore_campo = "0";
                                    }
                                    break;
                                case "System.String":
                                    // Embedded single quotes are doubled, so O'Neil is written as
                                    // 'O''Neil'.
                                    valore_campo = "'" + theBoundEntity.BindingFigures.GetFieldValue(theFieldBinding.FieldName).ToString().Replace("'", "''") + "'";
                                    break;
                                case "System.DateTime":
                                    DateTime theDateTime = Convert.ToDateTime(theBoundEntity.BindingFigures.GetFieldValue(theFieldBinding.FieldName));
                                    // DateTime.ToString follows the current culture, so the
                                    // literal's layout depends on the machine producing the
                                    // script.
                                    valore_campo = "'" + theDateTime.ToString() + "'";
                                    break;
                                case "System.Decimal":
                                    decimal theDecimal = Convert.ToDecimal(theBoundEntity.BindingFigures.GetFieldValue(theFieldBinding.FieldName));

                                    // Zero is written as "0". Other values use the culture's
                                    // default text with commas turned into dots, so 12,5 from a
                                    // comma-decimal culture becomes 12.5.
                                    if (theDecimal == decimal.Zero)
                                    {
                                        valore_campo = "0";
                                    }
                                    else
                                    {
                                        valore_campo = theDecimal.ToString().Replace(",", ".");
                                    }
                                    break;
                            }
                        }
                        else
                        {
                            valore_campo = "NULL";
                        }

                        testo_insert = testo_insert + nome_campo;
                        testo_values = testo_values + valore_campo;

                        // A separator follows every field except the last. With three fields,
                        // fields 1 and 2 get "," and field 3 gets none. The VALUES line also gets
                        // a trailing "--[name]" SQL comment naming the field whose value it holds,
                        // which makes the value list readable.
                        if (contatore_campi < theFieldBindingList.Count)
                        {
                            testo_insert = testo_insert + ","+Environment.NewLine;
                            testo_values = testo_values + ", --[" + nome_campo + "]" + Environment.NewLine;
                        }
                    }

                    // The closing parentheses go on their own lines after the last column and
                    // value.
                    testo_insert = testo_insert + Environment.NewLine + ")";
                    testo_values = testo_values + Environment.NewLine + ")";

                    theTestoSQL = theTestoSQL + testo_insert + Environment.NewLine;
                    theTestoSQL = theTestoSQL + testo_values + Environment.NewLine;
                    theTestoSQL = theTestoSQL + "GO" + Environment.NewLine;
                    theTestoSQL = theTestoSQL + Environment.NewLine;

                    // The SYS_SEC_RECO row repeats the state RendiRecordDiSistema leaves behind.
                    // It sets owner to the fixed system user id, the delete, ACL and default flags
                    // to 0, and SISTEMA__SNG to 1. It also stores the table name and model number.
                    theTestoSQL = theTestoSQL + "INSERT INTO SYS_SEC_RECO (" + Environment.NewLine;
                    theTestoSQL = theTestoSQL + "ID_______RGD," + Environment.NewLine;
                    theTestoSQL = theTestoSQL + "REGDATA__DTR," + Environment.NewLine;
                    theTestoSQL = theTestoSQL + "OWNER____OWN," + Environment.NewLine;
                    theTestoSQL = theTestoSQL + "SCHDNOME_TXG," + Environment.NewLine;
                    theTestoSQL = theTestoSQL + "SCHDMODN_TXG," + Environment.NewLine;
                    theTestoSQL = theTestoSQL + "DELETE___SNG," + Environment.NewLine;
                    theTestoSQL = theTestoSQL + "ISACL____SNG," + Environment.NewLine;
                    theTestoSQL = theTestoSQL + "DEFAULT__SNG," + Environment.NewLine;
                    theTestoSQL = theTestoSQL + "SISTEMA__SNG" + Environment.NewLine;
                    theTestoSQL = theTestoSQL + ")" + Environment.NewLine;
                    theTestoSQL = theTestoSQL + "VALUES (" + Environment.NewLine;
                    theTestoSQL = theTestoSQL + "'" + this.ID_RGD + "'," + Environment.NewLine;
                    // GETDATE() is evaluated when the script runs, not when it is generated.
                    theTestoSQL = theTestoSQL + "GETDATE()," + Environment.NewLine;
                    theTestoSQL = theTestoSQL + "'a6562d3f-075c-40a4-a36a-16abcd4853b9'," + Environment.NewLine;
                    theTestoSQL = theTestoSQL + "'" + theBoundEntity.BindingFigures.TableDefinition.TableName + "'," + Environment.NewLine;
                    theTestoSQL = theTestoSQL + "'" + theBoundEntity.BindingFigures.ModelNumber + "'," + Environment.NewLine;
                    theTestoSQL = theTestoSQL + "0," + Environment.NewLine;
                    theTestoSQL = theTestoSQL + "0," + Environment.NewLine;
                    theTestoSQL = theTestoSQL + "0," + Environment.NewLine;
                    theTestoSQL = theTestoSQL + "1" + Environment.NewLine;
                    theTestoSQL = theTestoSQL + ")" + Environment.NewLine;
                    theTestoSQL = theTestoSQL + "GO" + Environment.NewLine;
                    theTestoSQL = theTestoSQL + Environment.NewLine;


                    // log di creazione 
                    theTestoSQL = theTestoSQL + "INSERT INTO SYS_SEC_RLOG (" + Environment.NewLine;
                    theTestoSQL = theTestoSQL + "ID_______RGD," + Environment.NewLine;
                    theTestoSQL = theTestoSQL + "DATA_____DTR," + Environment.NewLine;
                    theTestoSQL = theTestoSQL + "USERID___UID," + Environment.NewLine;
                    theTestoSQL = theTestoSQL + "TIPO_____TXG," + Environment.NewLine;
                    theTestoSQL = theTestoSQL + "XMLDOC___TXX," + Environment.NewLine;
                    theTestoSQL = theTestoSQL + "IDRECORD_UID" + Environment.NewLine;
                    theTestoSQL = theTestoSQL + ")" + Environment.NewLine;
                    theTestoSQL = theTestoSQL + "VALUES(" + Environment.NewLine;
                    // NEWID() gives the log entry a fresh id on each run. Only a single CREATE
                    // entry is written, as RendiRecordDiSistema keeps only CREATE entries.
                    theTestoSQL = theTestoSQL + "NEWID()," + Environment.NewLine;
                    theTestoSQL = theTestoSQL + "GETDATE()," + Environment.NewLine;
                    theTestoSQL = theTestoSQL + "'a6562d3f-075c-40a4-a36a-16abcd4853b9'," + Environment.NewLine;
                    theTestoSQL = theTestoSQL + "'CREATE'," + Environment.NewLine;
                    theTestoSQL = theTestoSQL + "NULL," + Environment.NewLine;
                    theTestoSQL = theTestoSQL + "'" + this.ID_RGD + "'" + Environment.NewLine;
                    theTestoSQL = theTestoSQL + ")" + Environment.NewLine;
                    theTestoSQL = theTestoSQL + "GO" + Environment.NewLine;
                }

                // This is reached both after the script is built and when no bound entity was
                // found; the latter leaves theTestoSQL empty.
                return true;
            }
            catch (Exception theEXC)
            {
                // On any exception the script is set to null, so callers can tell a failure from
                // the empty script of the no-entity case.
                theErrorMessage = new ErrorMessage(theEXC);
                theTestoSQL = null;
                return false;
            }
        }

        #endregion
    }
}
