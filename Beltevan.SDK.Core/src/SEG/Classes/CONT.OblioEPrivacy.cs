/*
 * Manages a contact's privacy state in the database: putting it into and taking it out of the
 * "oblio" state, recomputing its privacy status, reading and removing its group links,
 * fingerprinting its data and checking for duplicate contacts. Most writing methods take an
 * optional SqlTransaction. When it is null they open, commit or roll back their own; when it is
 * given they leave commit and rollback to the caller. This lets the ...ConProcedimento methods run
 * the state change inside the same transaction as the procedure records they create. Failures
 * inside the try blocks become ErrorMessageException, which the outer catch turns into a false
 * return with theErrorMessage built from the exception. On both procedure paths the PROC and PFAS
 * rows are written first, the contact row next, and the procedure's end date last from the server
 * clock.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Data;

using Beltevan.SDK.Core;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Core.Modules.SEG.Queries;
using Beltevan.SDK.Core.Modules.SEC.Classes;
using Beltevan.SDK.Core.Modules.PRI.Classes;

namespace Beltevan.SDK.Core.Modules.SEG.Classes
{
    public partial class CONT : BoundEntity
    {
        /// <summary>
        /// Records an "OBLIO" privacy procedure for this contact and applies the oblio state in one
        /// unit of work. It creates a PROC with start date theDate, creates one PFAS phase holding
        /// theDescription, and calls MettiInStatoOblio on the same transaction. It then stamps the
        /// procedure's end date with the server date and updates it. Any failing step throws, so
        /// with an owned transaction the whole sequence rolls back together. Returns true only if
        /// every step succeeded.
        /// </summary>
        public bool MettiInStatoOblioConProcedimento(SqlTransaction theSqlTransaction, DateTime theDate, string theDescription, out ErrorMessage theErrorMessage)
        {
            try
            {
                // Cleared first so a successful run reports no error; each later call overwrites
                // it through its own out parameter.
                theErrorMessage = null;

                SqlTransaction mySqlTransaction = theSqlTransaction;

                // With no caller transaction this method owns a new one and is the only place that
                // commits or rolls it back; with a caller transaction nothing here commits.
                if (theSqlTransaction == null)
                {
                    mySqlTransaction = SqlServerDriver.GetTransaction();
                }

                try
                {
                    //Crea il procedimento di privacy
                    PROC myProc = new PROC();
                    // ID left null before Create; the phase below reads myProc.ID_RGD after
                    // Create, so it links to whatever identifier Create leaves on the procedure.
                    myProc.ID_RGD = null;
                    myProc.TIPO_TXC = "OBLIO";
                    myProc.DATAINIZ_DTC = theDate;
                    // End date stays empty while the procedure is open and is filled only after
                    // the contact's state has changed.
                    myProc.DATAFINE_DTC = null;
                    myProc.IDCONT_UID = this.ID_RGD;

                    // A non-Success result becomes an exception, so control jumps to the rollback
                    // block instead of creating the phase.
                    if (myProc.Create(mySqlTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success)
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }

                    //Crea una fase del procedimento
                    PFAS myFase = new PFAS();
                    myFase.ID_RGD = null;
                    myFase.DATA_DTC = theDate;
                    myFase.TESTO_TXX = theDescription;
                    // Must come after myProc.Create, since before it ID_RGD is the null set above.
                    myFase.IDPROC_UID = myProc.ID_RGD;

                    if (myFase.Create(mySqlTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success)
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }

                    // Passes the non-null transaction, so MettiInStatoOblio does not commit on its
                    // own; its false result is turned back into an exception here so the procedure
                    // and phase roll back too.
                    if (!MettiInStatoOblio(mySqlTransaction, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }

                    //Chiudi il procedimento
                    DateTime? myServerDate = null;
                    // The end date comes from the database server clock read inside the
                    // transaction, while the start date is the caller's theDate, so the two may
                    // come from different clocks.
                    if (!SqlServerDriver.GetServerDate(out myServerDate, mySqlTransaction, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }

                    myProc.DATAFINE_DTC = myServerDate;

                    // Second write to the same PROC row; Update rather than Create because the row
                    // was already created within this transaction.
                    if (myProc.Update(mySqlTransaction, out theErrorMessage) != BoundEntity.UpdateResult.Success)
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }

                    if (theSqlTransaction == null)
                    {
                        // Commit only when this method opened the transaction; a caller-supplied
                        // one stays open for the caller to finish.
                        SqlServerDriver.CommitTransaction(mySqlTransaction);
                    }
                }
                catch
                {
                    if (theSqlTransaction == null)
                    {
                        // Rolls back only an owned transaction; a caller's transaction is left for
                        // the caller, who learns of the failure from the false return.
                        SqlServerDriver.RollbackTransaction(mySqlTransaction);
                    }

                    // Rethrow reaches the outer catch, which converts any exception, including
                    // ErrorMessageException, into theErrorMessage and a false result.
                    throw;
                }

                return true;
            }
            catch (Exception myException)
            {
                theErrorMessage = new ErrorMessage(myException);

                return false;
            }
        }

        /// <summary>
        /// Sets the contact into oblio state. It reads the server date, writes 100 into
        /// PRISTATO_ING and that date into DATOBLIO_DTC, then saves the contact with Update. The
        /// transaction is owned and committed here only when theSqlTransaction is null.
        /// </summary>
        public bool MettiInStatoOblio(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;

                SqlTransaction mySqlTransaction = theSqlTransaction;

                if (theSqlTransaction == null)
                {
                    mySqlTransaction = SqlServerDriver.GetTransaction();
                }

                try
                {
                    DateTime? myServerDate = null;
                    // Server date read before any field changes, so a failure here leaves the
                    // in-memory contact untouched.
                    if (!SqlServerDriver.GetServerDate(out myServerDate, mySqlTransaction, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }

                    // These in-memory assignments stay on the object even if the Update below
                    // fails and the transaction rolls back.
                    this.PRISTATO_ING = 100;
                    this.DATOBLIO_DTC = myServerDate;                    

                    if (this.Update(mySqlTransaction, out theErrorMessage) != BoundEntity.UpdateResult.Success)
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }

                    if (theSqlTransaction == null)
                    {
                        SqlServerDriver.CommitTransaction(mySqlTransaction);
                    }
                }
                catch
                {
                    if (theSqlTransaction == null)
                    {
                        SqlServerDriver.RollbackTransaction(mySqlTransaction);
                    }

                    throw;
                }

                return true;
            }
            catch (Exception myException)
            {
                // Any exception, including a failed GetServerDate or Update, ends up here, so
                // callers see false plus an ErrorMessage built from the exception.
                theErrorMessage = new ErrorMessage(myException);

                return false;
            }
        }

        /// <summary>
        /// Mirror of MettiInStatoOblioConProcedimento for leaving the oblio state. It uses the same
        /// PROC and PFAS creation and end-date closing. The procedure type is "OBREV", and
        /// RiesumaDaStatoOblio performs the state change on the shared transaction.
        /// </summary>
        public bool RiesumaDaStatoOblioConProcedimento(SqlTransaction theSqlTransaction, DateTime theDate, string theDescription, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;

                SqlTransaction mySqlTransaction = theSqlTransaction;

                if (theSqlTransaction == null)
                {
                    mySqlTransaction = SqlServerDriver.GetTransaction();
                }

                try
                {
                    //Crea il procedimento di privacy
                    PROC myProc = new PROC();
                    myProc.ID_RGD = null;
                    // The type code is the only field that distinguishes this procedure from the
                    // one written when entering oblio.
                    myProc.TIPO_TXC = "OBREV";
                    myProc.DATAINIZ_DTC = theDate;
                    myProc.DATAFINE_DTC = null;
                    myProc.IDCONT_UID = this.ID_RGD;

                    if (myProc.Create(mySqlTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success)
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }

                    //Crea una fase del procedimento
                    PFAS myFase = new PFAS();
                    myFase.ID_RGD = null;
                    myFase.DATA_DTC = theDate;
                    myFase.TESTO_TXX = theDescription;
                    myFase.IDPROC_UID = myProc.ID_RGD;

                    if (myFase.Create(mySqlTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success)
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }

                    // RiesumaDaStatoOblio also recomputes the privacy status, so by the time the
                    // procedure is closed PRISTATO_ING holds the recalculated value, not 0.
                    if (!RiesumaDaStatoOblio(mySqlTransaction, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }

                    //Chiudi il procedimento
                    DateTime? myServerDate = null;
                    // As on the entry path, the closing date is the server date read after the
                    // state change, inside the same transaction.
                    if (!SqlServerDriver.GetServerDate(out myServerDate, mySqlTransaction, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }

                    myProc.DATAFINE_DTC = myServerDate;

                    if (myProc.Update(mySqlTransaction, out theErrorMessage) != BoundEntity.UpdateResult.Success)
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }

                    if (theSqlTransaction == null)
                    {
                        SqlServerDriver.CommitTransaction(mySqlTransaction);
                    }
                }
                catch
                {
                    if (theSqlTransaction == null)
                    {
                        SqlServerDriver.RollbackTransaction(mySqlTransaction);
                    }

                    throw;
                }

                return true;
            }
            catch (Exception myException)
            {
                theErrorMessage = new ErrorMessage(myException);

                return false;
            }
        }

        /// <summary>
        /// Takes the contact out of oblio. It calls SESS.Validate with "CONTATTI_REVOCA_OBLIO" and
        /// "EXECUTE", resets PRISTATO_ING to 0, clears DATOBLIO_DTC and saves. AggiornaStatoPrivacy
        /// then recomputes and saves the privacy status on the same transaction.
        /// </summary>
        public bool RiesumaDaStatoOblio(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;

                SqlTransaction mySqlTransaction = theSqlTransaction;

                if (theSqlTransaction == null)
                {
                    mySqlTransaction = SqlServerDriver.GetTransaction();
                }

                try
                {
                    // Runs before any field is changed, so if it throws, the catch rolls back an
                    // owned transaction and the contact object is left as it was.
                    SESS.Validate(mySqlTransaction, "CONTATTI_REVOCA_OBLIO", "EXECUTE");

                    // 0 is an interim value; AggiornaStatoPrivacy below overwrites PRISTATO_ING
                    // with the computed status.
                    this.PRISTATO_ING = 0;
                    this.DATOBLIO_DTC = null;
                    
                    // Saved before the recomputation, which receives only this contact's ID and
                    // runs on the same transaction, so it sees the cleared DATOBLIO_DTC.
                    if (this.Update(mySqlTransaction, out theErrorMessage) != BoundEntity.UpdateResult.Success)
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }

                    // Called with mySqlTransaction, which is never null here, so the recomputed
                    // status commits or rolls back together with the reset.
                    if (!AggiornaStatoPrivacy(mySqlTransaction, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }

                    if (theSqlTransaction == null)
                    {
                        SqlServerDriver.CommitTransaction(mySqlTransaction);
                    }
                }
                catch (Exception ex)
                {
                    if (theSqlTransaction == null)
                    {
                        SqlServerDriver.RollbackTransaction(mySqlTransaction);
                    }

                    // Rethrows the caught exception to the outer catch, which reports it as
                    // theErrorMessage and false.
                    throw ex;
                }

                return true;
            }
            catch (Exception myException)
            {
                theErrorMessage = new ErrorMessage(myException);

                return false;
            }
        }

        /// <summary>
        /// Overload that always opens its own transaction, runs the transactional
        /// AggiornaStatoPrivacy in it, and commits on success or rolls back on any failure.
        /// </summary>
        public bool AggiornaStatoPrivacy(out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;

                SqlTransaction mySqlTransaction = SqlServerDriver.GetTransaction();

                try
                {
                    // The inner overload reports failure by returning false, not by throwing, so
                    // this check is needed to reach the rollback.
                    if (!AggiornaStatoPrivacy(mySqlTransaction, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }

                    SqlServerDriver.CommitTransaction(mySqlTransaction);
                }
                catch
                {
                    SqlServerDriver.RollbackTransaction(mySqlTransaction);

                    throw;
                }

                return true;
            }
            catch (Exception myException)
            {
                theErrorMessage = new ErrorMessage(myException);

                return false;
            }
        }

        /// <summary>
        /// Recomputes the contact's privacy status. It runs a custom read chosen by contact type
        /// with this contact's ID and takes the single returned value. UpdateRaw then saves that
        /// value, the server date as last update, and that date plus 15 days in PRIDTCON_DTC. It
        /// opens no transaction of its own and passes theSqlTransaction, null or not, straight to
        /// the driver calls.
        /// </summary>
        public bool AggiornaStatoPrivacy(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                List<SqlParameter> myParameters = new List<SqlParameter>();
                // @IDCONTATTO is the only parameter either custom read receives.
                myParameters.Add(new SqlParameter("@IDCONTATTO", this.ID_RGD));

                DataTable myDataTable = new DataTable();

                // Compared after ToUpper, so "p" and "P" both use the private-person read, and
                // every other value, including "A", uses the company read; a null TIPO_TXC throws
                // and ends in a false return.
                if (this.TIPO_TXC.ToUpper() == "P")
                {
                    if (!SqlServerDriver.ReadCustomTable("PRI_CALCOLASTATOPRIVACY_PRIVATO", myParameters, theSqlTransaction, out myDataTable, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                }
                else
                {
                    if (!SqlServerDriver.ReadCustomTable("PRI_CALCOLASTATOPRIVACY_AZIENDA", myParameters, theSqlTransaction, out myDataTable, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }
                }

                // The default 0 stays when the read returns no rows or more than one row; only
                // exactly one row is used, and only its first column.
                int? myStatoPrivacy = 0;
                if (myDataTable.Rows.Count == 1)
                {
                    myStatoPrivacy = Convert.ToInt32(myDataTable.Rows[0][0]);
                }

                // A computed value of 4000000 is stored as 0, so both results end up identical in
                // PRISTATO_ING.
                if (myStatoPrivacy == 4000000)
                {
                    myStatoPrivacy = 0;
                }

                DateTime? myServerDate = null;
                // This overload takes no transaction argument, unlike the GetServerDate calls in
                // the other methods.
                if (!SqlServerDriver.GetServerDate(out myServerDate, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                this.PRISTATO_ING = myStatoPrivacy.Value;
                this.PRIULAGG_DTC = myServerDate;
                // Example: a server date on day 1 gives PRIDTCON_DTC on day 16; .Value throws if
                // the driver returned success with a null date, which ends in a false return.
                this.PRIDTCON_DTC = myServerDate.Value.AddDays(15);

                // UpdateRaw is used here, whereas the other state changes use Update; the three
                // fields are saved in one write.
                if (this.UpdateRaw(theSqlTransaction, out theErrorMessage) != BoundEntity.UpdateResult.Success)
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                return true;
            }
            catch (Exception myException)
            {
                theErrorMessage = new ErrorMessage(myException);

                return false;
            }
        }

        /// <summary>
        /// Runs the GETFIRST1000CONTATTIAGGIORNAB query, which takes no input from this contact,
        /// and returns its rows; on failure theDataTable is null and theErrorMessage holds the
        /// cause.
        /// </summary>
        public bool GetPrimiContattiAggiornabili(out DataTable theDataTable, out ErrorMessage theErrorMessage)
        {
            try
            {
                theDataTable = new DataTable();
                if (!SqlServerDriver.ReadCustomTable(new GETFIRST1000CONTATTIAGGIORNAB(), out theDataTable, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                // Set only after the read succeeded, replacing whatever the driver left in it.
                theErrorMessage = null;

                return true;
            }
            catch (Exception myException)
            {
                theErrorMessage = new ErrorMessage(myException);
                theDataTable = null;
                return false;
            }
        }

        /// <summary>
        /// Runs GETGRUPPICONTATTO with this contact's ID_RGD and returns the first column of each
        /// result row as a string.
        /// </summary>
        public bool GetGruppi(out List<string> theGruppi, out ErrorMessage theErrorMessage)
        {
            try
            {
                DataTable myDataTable = new DataTable();
                if (!SqlServerDriver.ReadCustomTable(new GETGRUPPICONTATTO()
                {
                    INPUT_CONTID___UID =
                    {
                        Value = this.ID_RGD
                    }
                }, out myDataTable, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                // Built only after a successful read, so no rows gives an empty list while a
                // failure gives null.
                theGruppi = new List<string>();

                foreach (DataRow myRow in myDataTable.Rows)
                {
                    theGruppi.Add(myRow[0].ToString());
                }

                return true;
            }
            catch (Exception myException)
            {
                theErrorMessage = new ErrorMessage(myException);
                theGruppi = null;
                return false;
            }
        }

        /// <summary>
        /// Removes this contact from group myGruppoId. GETGRUPPOCONTATTO finds link rows by contact
        /// and group ID, and each row's first column becomes the ID of a CNGR deleted with a null
        /// parent reference. No transaction is opened, so each delete stands on its own.
        /// </summary>
        public bool RimuoviDaGruppo(string myGruppoId, out ErrorMessage theErrorMessage)
        {
            try
            {
                DataTable myDataTable = new DataTable();
                if (!SqlServerDriver.ReadCustomTable(new GETGRUPPOCONTATTO()
                {
                    INPUT_CONTID___UID =
                    {
                        Value = this.ID_RGD
                    },
                    INPUT_GRUPID___UID =
                    {
                        Value = myGruppoId
                    }
                }, out myDataTable, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                foreach (DataRow myRow in myDataTable.Rows)
                {
                    CNGR myCNGR = new CNGR();
                    myCNGR.ID_RGD = myRow[0].ToString();

                    // The first failing delete returns false at once with its error; rows deleted
                    // before it stay deleted and later rows are not attempted.
                    if (!myCNGR.Delete((BoundEntity.ParentReference)null, out theErrorMessage))
                    {
                        return false;
                    }
                }

                // Also reached when no rows matched, which counts as success with nothing deleted.
                theErrorMessage = null;

                return true;
            }
            catch (Exception myException)
            {
                theErrorMessage = new ErrorMessage(myException);
                return false;
            }
        }

        /// <summary>
        /// Builds a fingerprint of the contact's data and passes it to Utility.GetTextHashSHA1. The
        /// text joins 37 fields in a fixed order after a leading "|", with each field followed by
        /// "|". Null fields contribute an empty string, so null and "" give the same text. For
        /// example, TIPO_TXC "P" with every other field null yields "|P|" followed by 36 more "|"
        /// characters. Changing the field list or order changes every hash computed afterwards.
        /// </summary>
        public bool GetHashContatto(out string theHashContatto, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;

                String myString = "";

                // The extra leading "|" appears only before the first field; every field, the last
                // included, is followed by one.
                myString += "|" + (TIPO_TXC == null ? "" : TIPO_TXC.ToString()) + "|";
				myString += (CODCLIEN_TXG == null ? "" : CODCLIEN_TXG.ToString()) + "|";
				myString += (AZNDNOME_DNM == null ? "" : AZNDNOME_DNM.ToString()) + "|";
				myString += (SIGLA_TXG == null ? "" : SIGLA_TXG.ToString()) + "|";
				myString += (REA_REA == null ? "" : REA_REA.ToString()) + "|";
				myString += (FORMASOC_TXG == null ? "" : FORMASOC_TXG.ToString()) + "|";
				myString += (PERSCOGN_COG == null ? "" : PERSCOGN_COG.ToString()) + "|";
				myString += (PERSNOME_NOM == null ? "" : PERSNOME_NOM.ToString()) + "|";
				myString += (PERSTITL_TXG == null ? "" : PERSTITL_TXG.ToString()) + "|";
				// Non-string values go through ToString, so their text, and with it the hash,
				// depends on how their type formats them.
				myString += (PERSDNAS_DTN == null ? "" : PERSDNAS_DTN.ToString()) + "|";
				myString += (PERSSESS_SEX == null ? "" : PERSSESS_SEX.ToString()) + "|";
				myString += (IVAPART_IVA == null ? "" : IVAPART_IVA.ToString()) + "|";
				myString += (CODFISC_CFS == null ? "" : CODFISC_CFS.ToString()) + "|";
				myString += (IBAN1_IBA == null ? "" : IBAN1_IBA.ToString()) + "|";
				myString += (IBAN2_IBA == null ? "" : IBAN2_IBA.ToString()) + "|";
				myString += (EMAIL1_EML == null ? "" : EMAIL1_EML.ToString()) + "|";
				myString += (EMAIL2_EML == null ? "" : EMAIL2_EML.ToString()) + "|";
				myString += (EMAIL3_EML == null ? "" : EMAIL3_EML.ToString()) + "|";
				myString += (PEC_EML == null ? "" : PEC_EML.ToString()) + "|";
				myString += (WEB1_TXG == null ? "" : WEB1_TXG.ToString()) + "|";
				myString += (WEB2_TXG == null ? "" : WEB2_TXG.ToString()) + "|";
				myString += (INDIR1_IND == null ? "" : INDIR1_IND.ToString()) + "|";
				myString += (CAP1_CAP == null ? "" : CAP1_CAP.ToString()) + "|";
				myString += (CITTA1_CIT == null ? "" : CITTA1_CIT.ToString()) + "|";
				myString += (NAZIONE1_NZE == null ? "" : NAZIONE1_NZE.ToString()) + "|";
				myString += (INDIR2_IND == null ? "" : INDIR2_IND.ToString()) + "|";
				myString += (CAP2_CAP == null ? "" : CAP2_CAP.ToString()) + "|";
				myString += (CITTA2_CIT == null ? "" : CITTA2_CIT.ToString()) + "|";
				myString += (NAZIONE2_NZE == null ? "" : NAZIONE2_NZE.ToString()) + "|";
				myString += (TELEF1_TEL == null ? "" : TELEF1_TEL.ToString()) + "|";
				myString += (TELEF2_TEL == null ? "" : TELEF2_TEL.ToString()) + "|";
				myString += (TELEF3_TEL == null ? "" : TELEF3_TEL.ToString()) + "|";
				myString += (MOBILE1_CEL == null ? "" : MOBILE1_CEL.ToString()) + "|";
				myString += (MOBILE2_CEL == null ? "" : MOBILE2_CEL.ToString()) + "|";
				myString += (FAX1_FAX == null ? "" : FAX1_FAX.ToString()) + "|";
				myString += (FAX2_FAX == null ? "" : FAX2_FAX.ToString()) + "|";
                myString += (NOTE_NOT == null ? "" : NOTE_NOT.ToString()) + "|";

                // Only the final joined string is hashed; the field values themselves are not
                // returned.
                theHashContatto = Utility.GetTextHashSHA1(myString);

                return true;
            }
            catch (Exception myException)
            {
                theErrorMessage = new ErrorMessage(myException);

                theHashContatto = null;

                return false;
            }
        }

        /// <summary>
        /// Checks whether this contact duplicates existing ones. TELNEREXVerificaOmonimi may first
        /// report an oblio match, which ends the check. Otherwise a query ("A" company, "P" person)
        /// returns candidate rows, all their IDs go into theListaIdOmonimi, and the first row
        /// matching a rule sets a warning in theErrorMessage. Every path without an exception
        /// returns true. Both outputs null means no candidates; a list with a null message means
        /// candidates that met no rule.
        /// </summary>
        public bool VerificaDuplicati(out List<string> theListaIdOmonimi, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                theListaIdOmonimi = null;


                bool myPresenzaAllOblio = false;
                bool myPresenzaOmonimiAttivi = false;
                ErrorMessage mtsOmErr = null;
                // Its error arrives through mtsOmErr and is rethrown, so a failure here is
                // reported as a false result.
                if (!this.TELNEREXVerificaOmonimi(out myPresenzaAllOblio, out myPresenzaOmonimiAttivi, out mtsOmErr))
                    throw new ErrorMessageException(mtsOmErr);

                // An oblio match returns true with a LogicalViolation message and a null list,
                // without running either duplicate query.
                if (myPresenzaAllOblio)
                {
                    theErrorMessage = new ErrorMessage("Un contatto con stesso Nome e stesso Cognome risulta essere archiviato nella lista Oblio", ErrorMessage.ErrorMessageTypes.LogicalViolation);

                    return true;
                }

                string myContattoID = null;

                // A contact not yet created gets a fresh GUID that no stored row has, so the query
                // never receives the contact's own stored ID; an existing contact passes its
                // ID_RGD.
                if (this.RequireCreate())
                {
                    myContattoID = System.Guid.NewGuid().ToString();
                }
                else
                {
                    myContattoID = this.ID_RGD;
                }

                // Exact, case-sensitive comparison; any TIPO_TXC other than "A" or "P" skips both
                // queries and returns true with a null list and null error.
                if (this.TIPO_TXC == "A")
                {
                    DataTable myDataTable = new DataTable();
                    // Null properties are sent as DBNull.Value so they reach the query as SQL
                    // NULL.
                    GETVERIFICACONTATTIAZIENDE myQuery = new GETVERIFICACONTATTIAZIENDE()
                    {
                        INPUT_ID_CONTATTO =
                        {
                            Value = myContattoID
                        },
                        INPUT_DENOMINAZIONE_AZIEND =
                        {
                            Value = this.AZNDNOME_DNM != null? (object)this.AZNDNOME_DNM : DBNull.Value
                        },
                        INPUT_CITTA_AZIENDA =
                        {
                            Value = this.AZCOMUNE_CIT != null? (object)this.AZCOMUNE_CIT : DBNull.Value
                        },
                        INPUT_REA_AZIENDA =
                        {
                            Value = this.REA_REA != null? (object)this.REA_REA : DBNull.Value
                        },
                        INPUT_CODICE_FISCALE =
                        {
                            Value = this.CODFISC_CFS != null? (object)this.CODFISC_CFS : DBNull.Value
                        },
                        INPUT_PARTITA_IVA =
                        {
                            Value = this.IVAPART_IVA != null? (object)this.IVAPART_IVA : DBNull.Value
                        }
                    };
                    // Passes the client code in its own input, alongside the tax code set above.
                    myQuery.INPUT_CODICE_CLIENTE.Value = this.CODCLIEN_TXG != null? (object)this.CODCLIEN_TXG : DBNull.Value;

                    if (!SqlServerDriver.ReadCustomTable(myQuery, out myDataTable, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }

                    // No rows leaves theListaIdOmonimi null and theErrorMessage as the driver left
                    // it after the read.
                    if (myDataTable.Rows.Count > 0)
                    {
                        // Every returned row is listed, whether or not any rule below matches it.
                        theListaIdOmonimi = new System.Collections.Generic.List<string>();

                        foreach (DataRow myRow in myDataTable.Rows)
                        {
                            theListaIdOmonimi.Add(myRow["ID_______RGD"].ToString());
                        }

                        // Rules are tried per row in order: name with city, REA, tax code, VAT
                        // number, client code, all ignoring case. The first hit sets the message
                        // and stops the scan. Example: a row with a different name but the same
                        // REA gives the REA message even if its tax code also matches.
                        foreach (DataRow myRow in myDataTable.Rows)
                        {
                            // A null AZNDNOME_DNM on this contact throws here and ends in a false
                            // return; the city counts as equal when both sides are empty (DBNull
                            // and null) or both are set and equal ignoring case.
                            if (myRow["AZNDNOME_DNM"].ToString().ToLower() == this.AZNDNOME_DNM.ToLower()
                                && ((myRow["AZCOMUNE_CIT"] == DBNull.Value && this.AZCOMUNE_CIT == null) || (myRow["AZCOMUNE_CIT"] != DBNull.Value && this.AZCOMUNE_CIT != null && myRow["AZCOMUNE_CIT"].ToString().ToLower() == this.AZCOMUNE_CIT.ToLower())))
                            {
                                theErrorMessage = new ErrorMessage("ATTENZIONE! La denominazione dell'Azienda e la Città inseriti corrispondono ad un contatto già presente.");
                                break;
                            }
                            else
                            if (myRow["REA______REA"] != DBNull.Value && this.REA_REA != null && myRow["REA______REA"].ToString().ToLower() == this.REA_REA.ToLower())
                            {
                                theErrorMessage = new ErrorMessage("ATTENZIONE! Il Codice REA inserito corrisponde a quello di un contatto già presente.");
                                break;
                            }
                            else
                            if (myRow["CODFISC__CFS"] != DBNull.Value && this.CODFISC_CFS != null && myRow["CODFISC__CFS"].ToString().ToLower() == this.CODFISC_CFS.ToLower())
                            {
                                theErrorMessage = new ErrorMessage("ATTENZIONE! Il Codice Fiscale inserito corrisponde a quello di un contatto già presente.");
                                break;
                            }
                            else
                            if (myRow["IVAPART__IVA"] != DBNull.Value && this.IVAPART_IVA != null && myRow["IVAPART__IVA"].ToString().ToLower() == this.IVAPART_IVA.ToLower())
                            {
                                theErrorMessage = new ErrorMessage("ATTENZIONE! La Partita IVA inserita corrisponde a quella di un contatto già presente.");
                                break;
                            }
                            else
                            if (myRow["CODCLIEN_TXG"] != DBNull.Value && this.CODCLIEN_TXG != null && myRow["CODCLIEN_TXG"].ToString().ToLower() == this.CODCLIEN_TXG.ToLower())
                            {
                                theErrorMessage = new ErrorMessage("ATTENZIONE! Il Codice inserito corrisponde a quella di un contatto già presente.");
                                break;
                            }
                        }
                    }
                }
                else if (this.TIPO_TXC == "P")
                {
                    DataTable myDataTable = new DataTable();
                    // The person query receives surname, name, tax code, VAT number and client
                    // code; unlike the company branch it gets no city or REA.
                    if (!SqlServerDriver.ReadCustomTable(new GETVERIFICACONTATTIPERSONE()
                    {
                        INPUT_ID_CONTATTO =
                        {
                            Value = myContattoID
                        },
                        INPUT_COGNOME_PERSONA =
                        {
                            Value = this.PERSCOGN_COG != null? (object)this.PERSCOGN_COG : DBNull.Value
                        },
                        INPUT_NOME_PERSONA =
                        {
                            Value = this.PERSNOME_NOM != null? (object)this.PERSNOME_NOM : DBNull.Value
                        },
                        INPUT_CODICE_FISCALE =
                        {
                            Value = this.CODFISC_CFS != null? (object)this.CODFISC_CFS : DBNull.Value
                        },
                        INPUT_PARTITA_IVA =
                        {
                            Value = this.IVAPART_IVA != null? (object)this.IVAPART_IVA : DBNull.Value
                        },
                        INPUT_CODICE_CLIENTE =
                        {
                            Value = this.CODCLIEN_TXG != null? (object)this.CODCLIEN_TXG : DBNull.Value
                        }
                    }, out myDataTable, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }

                    if (myDataTable.Rows.Count > 0)
                    {
                        theListaIdOmonimi = new System.Collections.Generic.List<string>();

                        foreach (DataRow myRow in myDataTable.Rows)
                        {
                            theListaIdOmonimi.Add(myRow["ID_______RGD"].ToString());
                        }

                        // Person rules in order: surname and name together, tax code, VAT number,
                        // client code; the first match sets the message and breaks out.
                        foreach (DataRow myRow in myDataTable.Rows)
                        {
                            // This contact's surname and name must both be non-null or ToLower
                            // throws and the method returns false; a DBNull column reads as an
                            // empty string through ToString.
                            if (myRow["PERSCOGN_COG"].ToString().ToLower() == this.PERSCOGN_COG.ToLower()
                                && myRow["PERSNOME_NOM"].ToString().ToLower() == this.PERSNOME_NOM.ToLower())
                            {
                                theErrorMessage = new ErrorMessage("ATTENZIONE! Il Nome ed il Cognome inseriti corrispondono ad un contatto già presente.");
                                break;
                            }
                            else
                            if (myRow["CODFISC__CFS"] != DBNull.Value && this.CODFISC_CFS != null && myRow["CODFISC__CFS"].ToString().ToLower() == this.CODFISC_CFS.ToLower())
                            {
                                theErrorMessage = new ErrorMessage("ATTENZIONE! Il Codice Fiscale inserito corrisponde a quello di un contatto già presente.");
                                break;
                            }
                            else
                            if (myRow["IVAPART__IVA"] != DBNull.Value && this.IVAPART_IVA != null && myRow["IVAPART__IVA"].ToString().ToLower() == this.IVAPART_IVA.ToLower())
                            {
                                theErrorMessage = new ErrorMessage("ATTENZIONE! La Partita IVA inserita corrisponde a quella di un contatto già presente.");
                                break;
                            }
                            else
                            if (myRow["CODCLIEN_TXG"] != DBNull.Value && this.CODCLIEN_TXG != null && myRow["CODCLIEN_TXG"].ToString().ToLower() == this.CODCLIEN_TXG.ToLower())
                            {
                                theErrorMessage = new ErrorMessage("ATTENZIONE! Il Codice inserito corrisponde a quella di un contatto già presente.");
                                break;
                            }
                        }
                    }
                }

                // Reached with or without a warning; a non-null theErrorMessage here signals a
                // duplicate, not a failure.
                return true;
            }
            catch (Exception myException)
            {
                // Exceptions, unlike duplicate findings, give false with a null list.
                theErrorMessage = new ErrorMessage(myException);

                theListaIdOmonimi = null;

                return false;
            }
        }
    }
}
