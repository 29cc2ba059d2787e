/*
 * Models a team row bound to ERP_WKS_TEAM, with its name, code, active flag and two optional POP3
 * account links, and adds queries and batch jobs that run through SqlServerDriver. The membership
 * checks send the session user's id, plus this team's id where needed, to named stored reads and
 * take a boolean from the first cell of the result. The mail job turns pending messages from the
 * team's two accounts into tasks or marks them discarded. The queue job runs automatic assignment
 * task by task. Every method reports failure by returning false with an ErrorMessage, and inner
 * failures are thrown as ErrorMessageException to reach that catch.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Text.RegularExpressions;

using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

using Beltevan.SDK.Core.Modules.SEC.Classes;
using Beltevan.SDK.Core.Modules.SMT.Classes;
using Beltevan.SDK.Core.Modules.DMS.Classes;


namespace Beltevan.SDK.Core.Modules.WKS.Classes
{
    /// <summary>
    /// SDK Beltevan - Modulo Gestione Chiamate - Classe TEAM - Team.
    /// </summary>
    [TableBinding("ERP_WKS_TEAM", false, true, false)]
    [ModelNumber("TELNEREX-PRJ-ERP-WKS-TEAM")]
    public class TEAM : BoundEntity
    {
        /// <summary>
        /// Identificativo Account POP3 per assegnazioni automatiche.
        /// </summary>
        [FieldBinding("IDAPOPAU_UID", null, true, true, "Id Account POP3 per assegnazioni automatiche")]
        [FieldRuleString("UID", false, null)]
        [ParentBinding(typeof(APOP))]
        [PartNumber("XN1396CD")]
        public string IDAPOPAU_UID;

        /// <summary>
        /// Identificativo Account POP3 per assegnazioni manuali.
        /// </summary>
        [FieldBinding("IDAPOPMA_UID", null, true, true, "Id Account POP3 per assegnazioni manuali")]
        [FieldRuleString("UID", false, null)]
        [ParentBinding(typeof(APOP))]
        [PartNumber("XN2396CD")]
        public string IDAPOPMA_UID;

        /// <summary>
        /// Nome del team.
        /// </summary>
        [FieldBinding("NOME_____TXG", null, true, true, "Nome")]
        [FieldRuleString("TXG", true, null)]
        [PartNumber("GN6396CD")]
        public string NOME_TXG;

        /// <summary>
        /// Codice di identificazione del team.
        /// </summary>
        [FieldBinding("CODICE___TXC", null, true, true, "Codice")]
        [FieldRuleString(0, 50, null, false, null)]
        [PartNumber("GN7396CD")]
        public string CODICE_TXC;
        
        /// <summary>
        /// Stato di abilitazione del Team.
        /// </summary>
        [FieldBinding("ATTIVO___SNG", null, true, true, "Attivo")]
        [FieldRuleBoolean("SNG", false)]
        [PartNumber("GN8396CD")]
        public bool ATTIVO_SNG;
        
        /// <summary>
        /// Recupera i dettagli riepilogativi del record.
        /// </summary>
        /// <param name="theSqlTransaction">Transazione relativa al contesto.</param>
        /// <param name="theSummaryText">Testo riepilogativo restituito in output.</param>
        /// <param name="theErrorMessage">Eventuale errore restituito in output.</param>
        /// <returns>True se l'operazione ha successo, false altrimenti.</returns>
        public override bool GetSummary(SqlTransaction theSqlTransaction, out string theSummaryText, out ErrorMessage theErrorMessage)
        {
            // Only the team name is used as summary text, so a null name gives a null summary
            // while the call still reports success.
            try
            {
                theSummaryText = this.NOME_TXG;
                theErrorMessage = null;
                return true;
            }
            catch (Exception e)
            {
                // Any exception becomes the returned ErrorMessage, and the summary is set to null
                // so a false return never carries text.
                theErrorMessage = new ErrorMessage(e);
                theSummaryText = null;
                return false;
            }
        }
        
        /// <summary>
        /// Metodo per ricavare elementi TEAM attivi.
        /// </summary>
        /// <param name="theDataTable">DataTable contenente gli elementi TEAM individuati.</param>
        /// <param name="theErrorMessage">Eventuale errore restituito in output.</param>
        /// <returns>True se l'operazione ha successo, false altrimenti.</returns>
        public bool GetTeamAttivi(out DataTable theDataTable, out ErrorMessage theErrorMessage)
        {
            // Runs the stored read WKS_GETTEAMATTIVI and hands its table back as it comes. Which
            // teams count as active is decided by that read, not by the ATTIVO_SNG field of this
            // instance.
            try
            {
                theDataTable = null;
                // The read takes no arguments, so an empty parameter list is passed.
                List<SqlParameter> parameters = new List<SqlParameter>();
                if (!SqlServerDriver.ReadCustomTable("WKS_GETTEAMATTIVI", parameters, out theDataTable, out theErrorMessage))
                {
                    // A failed read is rethrown so the single catch below builds the error result.
                    throw new ErrorMessageException(theErrorMessage);
                }

                theErrorMessage = null;
                return true;
            }
            catch (Exception e)
            {
                // On failure the table output is reset to null, so a false return never comes with
                // data.
                theErrorMessage = new ErrorMessage(e);
                theDataTable = null;
                return false;
            }
        }

        /// <summary>
        /// Metodo per verificare se l'utente attivo sia componente di un team.
        /// </summary>
        /// <param name="theUserIsTeamsComponent">True qualora l'utente attivo sia componente di un team.</param>
        /// <param name="theErrorMessage">Eventuale errore restituito in output.</param>
        /// <returns>True se l'operazione ha successo, false altrimenti.</returns>
        public bool GetUserIsTeamsComponent(out bool theUserIsTeamsComponent, out ErrorMessage theErrorMessage)
        {
            // Checks whether the session user belongs to any team. No team id is sent, so the
            // answer does not depend on this instance's fields.
            try
            {
                DataTable userComponent = new DataTable();
                List<SqlParameter> parameters = new List<SqlParameter>();
                // The user id comes from SESS.ActiveSession, so a session must be active before
                // this is called.
                parameters.Add(new SqlParameter("@ID_USER", SESS.ActiveSession.IDUSER_UID));
                // The null argument runs the read outside any transaction.
                if (!SqlServerDriver.ReadCustomTable("WKS_GETUSERISTEAMSCOMPONENT", parameters, null, out userComponent, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                // The answer is the first column of the first row cast to bool. An empty result or
                // a non-boolean cell throws here and ends in the catch as a false return with the
                // flag false.
                theUserIsTeamsComponent = (bool)userComponent.Rows[0][0];
                return true;
            }
            catch (Exception e)
            {
                theErrorMessage = new ErrorMessage(e);
                theUserIsTeamsComponent = false;
                return false;
            }
        }

        /// <summary>
        /// Metodo per determinare se l'utente attivo appartenga ai supervisori del team. 
        /// </summary>
        /// <param name="theUserIsTeamSupervisor">True qualora l'utente attivo sia supervisore del team.</param>
        /// <param name="theErrorMessage">Eventuale errore restituito in output.</param>
        /// <returns>True se l'operazione ha successo, false altrimenti.</returns>
        public bool GetUserIsTeamSupervisor(out bool theUserIsTeamSupervisor, out ErrorMessage theErrorMessage)
        {
            // Unlike the membership check, this one is scoped to one team, so ID_RGD must already
            // hold this team's identifier.
            try
            {
                DataTable userTeamSupervisor = new DataTable();
                List<SqlParameter> parameters = new List<SqlParameter>();
                parameters.Add(new SqlParameter("@ID_USER", SESS.ActiveSession.IDUSER_UID));
                parameters.Add(new SqlParameter("@ID_TEAM", this.ID_RGD));
                if (!SqlServerDriver.ReadCustomTable("WKS_GETUSERISTEAMSUPERVISOR", parameters, null, out userTeamSupervisor, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                // Same contract as the membership check: one row with a boolean in column zero is
                // expected, and anything else ends as a false return.
                theUserIsTeamSupervisor = (bool)userTeamSupervisor.Rows[0][0];
                return true;
            }
            catch (Exception e)
            {
                theErrorMessage = new ErrorMessage(e);
                theUserIsTeamSupervisor = false;
                return false;
            }
        }

        /// <summary>
        /// Metodo per creare le task a partire da email in entrata attraverso un account Pop3.
        /// </summary>
        /// <param name="theWarningMessageDetails">Dettagli dei messaggi scartati restituiti in output.</param>
        /// <param name="theErrorMessage">Eventuale errore restituito in output.</param>
        /// <returns>True se l'operazione ha successo, false altrimenti.</returns>
        public bool TELNEREX_CreaTaskDaPostaInEntrata(out string theWarningMessageDetails, out ErrorMessage theErrorMessage)
        {
            // Handles each pending message of the team's two POP3 accounts in turn. Each message
            // is either discarded with a note and SCART status, or turned into a TASK with its
            // attachments inside its own transaction. A failure on one message stops the loop and
            // returns false, and messages handled before it keep the state already written.
            try
            {
                // Warnings start as null and stay null when no message is discarded, so a null
                // warning text tells the caller nothing was skipped.
                theErrorMessage = null;
                theWarningMessageDetails = null;

                // Ottengo tutti i messaggi da leggere e convertire in task.
                DataTable messaggiDaElaborare = null;

                List<SqlParameter> parameters = new List<SqlParameter>();
                // A missing account id is replaced by a newly generated GUID string, so each
                // parameter always carries a value instead of null.
                parameters.Add(new SqlParameter("@ID_POP3ASSAUTO", this.IDAPOPAU_UID != null ? this.IDAPOPAU_UID : Guid.NewGuid().ToString()));
                parameters.Add(new SqlParameter("@ID_POP3ASSMANUALE", this.IDAPOPMA_UID != null ? this.IDAPOPMA_UID : Guid.NewGuid().ToString()));
                // Which messages are pending for the two accounts is decided by this stored read;
                // this overload takes no transaction argument.
                if (!SqlServerDriver.ReadCustomTable("WKS_GETMESSAGGIDALEGGEREBYACCOUNTPOP3", parameters, out messaggiDaElaborare, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                // Messages are processed one at a time, in the order the read returns them.
                foreach (DataRow messaggioDaElaborareInput in messaggiDaElaborare.Rows)
                {
                    // Convalida del messaggio in input.
                    MESE messaggioDaElaborare = new MESE();
                    // Each row is loaded into a MESE so its fields can be read and its status
                    // changed later.
                    messaggioDaElaborare.LoadFromDataRow(messaggioDaElaborareInput);

                    // Ottengo l'utente che ha inviato il messaggio.
                    List<USER> users = null;
                    // Senders are matched by email address. The number of matches decides the
                    // path, since only exactly one match gives a sender id.
                    if (!USER.GetUsersByEmail(null, messaggioDaElaborare.MAILMITT_EML, out users, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }

                    // Ottengo il cliente del mittente se presente all'interno del team.
                    string idUserMittente = null;
                    TECL cliente = null;
                    // With zero or several matching users, both the sender id and the client stay
                    // null, and the message is later discarded.
                    if (users.Count == 1)
                    {
                        // This single user's id is later stored as the task's IDUSER_UID.
                        idUserMittente = users[0].ID_RGD;

                        DataTable userClienteTeam = null;
                        List<SqlParameter> parameters2 = new List<SqlParameter>();
                        parameters2.Add(new SqlParameter("@ID_USER", idUserMittente));
                        parameters2.Add(new SqlParameter("@ID_TEAM", this.ID_RGD));
                        // Looks up the sender as a client of this team. A TECL is built only when
                        // exactly one row comes back, so zero or several rows both leave the
                        // client null.
                        if (!SqlServerDriver.ReadCustomTable("WKS_GETCLIENTETEAMBYUSER", parameters2, out userClienteTeam, out theErrorMessage))
                        {
                            throw new ErrorMessageException(theErrorMessage);
                        }

                        if (userClienteTeam.Rows.Count == 1)
                        {
                            cliente = new TECL();
                            cliente.LoadFromDataRow(userClienteTeam.Rows[0]);
                        }
                    }

                    // Creo la task a partire dal messaggio da elaborare e la metto in coda per la presa in carico da parte della persona di riferimento.
                    string testoContenutoMessaggioDaElaborare = messaggioDaElaborare.HTML_SNG ? Utility.GetPlainTextFromHtml(messaggioDaElaborare.TESTO_TXX) : messaggioDaElaborare.TESTO_TXX;
                    // The body is first reduced to plain text when the message is HTML. Trimming
                    // and the stop-word cut are applied only when the resulting text is not null.
                    if (testoContenutoMessaggioDaElaborare != null)
                    {
                        testoContenutoMessaggioDaElaborare = testoContenutoMessaggioDaElaborare.Trim();

                        // Individuo se nel testo abbia una parola STOP e la rimuovo e pulisco ulteriormente il contenuto.
                        Match stopWordMatch = Regex.Match(testoContenutoMessaggioDaElaborare.ToLower(), @"\bstop\b");
                        // The stop word is searched in a lowercased copy, and its index then cuts
                        // the original text. For example, "Printer down\r\nStop\r\nOld thread"
                        // keeps "Printer down\r\n", because Remove drops everything from the match
                        // onward and no trim follows. A body starting with "stop" becomes empty
                        // and is discarded. The \b boundaries keep words such as "stopped" or
                        // "nonstop" from matching.
                        if (stopWordMatch.Success)
                        {
                            testoContenutoMessaggioDaElaborare = testoContenutoMessaggioDaElaborare.Remove(stopWordMatch.Index);
                        }
                    }

                    // Ottengo informazioni sul significato del messaggio.
                    bool possibileRispostaMessaggioGiaTrattato = false;
                    // A reply is recognised only by a leading "r: " or "re: " in any letter case,
                    // space included. "Re:Printer", with no space, is not treated as a reply.
                    if (messaggioDaElaborare.OGGETTO_TXG != null)
                    {
                        if (messaggioDaElaborare.OGGETTO_TXG.ToLower().StartsWith("r: ") || messaggioDaElaborare.OGGETTO_TXG.ToLower().StartsWith("re: "))
                        {
                            DataTable altriTask = new DataTable();
                            List<SqlParameter> parameters3 = new List<SqlParameter>();
                            // The prefix is stripped by its length of 3 or 4 characters, so "RE:
                            // Printer down" is looked up as "Printer down".
                            if (messaggioDaElaborare.OGGETTO_TXG.ToLower().StartsWith("r: "))
                            {
                                parameters3.Add(new SqlParameter("@OGGETTO", messaggioDaElaborare.OGGETTO_TXG.Substring(3)));
                            }
                            else
                            {
                                parameters3.Add(new SqlParameter("@OGGETTO", messaggioDaElaborare.OGGETTO_TXG.Substring(4)));
                            }

                            // Any row returned for the stripped subject marks the message as a
                            // probable reply to something already handled.
                            if (!SqlServerDriver.ReadCustomTable("WKS_GETMAILENTRATAVERIFICASCARTO", parameters3, out altriTask, out theErrorMessage))
                            {
                                throw new ErrorMessageException(theErrorMessage);
                            }

                            if (altriTask.Rows.Count > 0)
                            {
                                possibileRispostaMessaggioGiaTrattato = true;
                            }
                        }
                    }

                    // A message is discarded when any of these holds: the sender does not match
                    // exactly one user, the subject is missing or blank, it looks like a reply,
                    // the cleaned text is null or empty, or no team client was found. A
                    // whitespace-only body counts as empty because it was trimmed above.
                    if ((users.Count != 1) || (messaggioDaElaborare.OGGETTO_TXG == null || messaggioDaElaborare.OGGETTO_TXG.Trim() == "") ||
                        possibileRispostaMessaggioGiaTrattato || testoContenutoMessaggioDaElaborare == null || testoContenutoMessaggioDaElaborare == "" || cliente == null)
                    {
                        // Scarto il messaggio e aggiorno le note.
                        if (theWarningMessageDetails == null)
                        {
                            // The warning text is started only here, so it becomes non-null only
                            // once a message is discarded.
                            theWarningMessageDetails = "";
                        }

                        DateTime? mailrecv = messaggioDaElaborare.DATARICE_DTC;

                        // Each failed check appends its own warning line, but NOTE_TXX is
                        // overwritten, so the note keeps only the last matching reason. A message
                        // with no subject and no matching user gets two warning lines and the
                        // no-user note.
                        if (messaggioDaElaborare.OGGETTO_TXG == null || messaggioDaElaborare.OGGETTO_TXG.Trim() == "")
                        {
                            theWarningMessageDetails += "Mittente: " + messaggioDaElaborare.MAILMITT_EML + " - Data ricezione: " + mailrecv.Value.ToString() + " - Warning: Messaggio senza un Oggetto specificato." + Environment.NewLine;
                            messaggioDaElaborare.NOTE_TXX = "Il Messaggio non contiene un Oggetto.";
                        }

                        if (possibileRispostaMessaggioGiaTrattato)
                        {
                            theWarningMessageDetails += "Mittente: " + messaggioDaElaborare.MAILMITT_EML + " - Data ricezione: " + mailrecv.Value.ToString() + " - Warning: Probabile risposta a recente messaggio." + Environment.NewLine;
                            messaggioDaElaborare.NOTE_TXX = "Probabile risposta a recente messaggio.";
                        }

                        if (testoContenutoMessaggioDaElaborare == null || testoContenutoMessaggioDaElaborare == "")
                        {
                            theWarningMessageDetails += "Mittente: " + messaggioDaElaborare.MAILMITT_EML + " - Data ricezione: " + mailrecv.Value.ToString() + " - Warning: Messaggio senza un Testo specificato." + Environment.NewLine;
                            messaggioDaElaborare.NOTE_TXX = "Il Messaggio non contiene un Testo.";
                        }

                        if (users.Count == 0)
                        {
                            theWarningMessageDetails += "Mittente: " + messaggioDaElaborare.MAILMITT_EML + " - Data ricezione: " + mailrecv.Value.ToString() + " - Warning: Nessun Utente trovato in base all'email." + Environment.NewLine;
                            messaggioDaElaborare.NOTE_TXX = "Nessun Utente trovato in base all'email del mittente.";
                        }

                        if (users.Count > 1)
                        {
                            theWarningMessageDetails += "Mittente: " + messaggioDaElaborare.MAILMITT_EML + " - Data ricezione: " + mailrecv.Value.ToString() + " - Warning: Trovato più di un Utente corrispondente alla stessa email." + Environment.NewLine;
                            messaggioDaElaborare.NOTE_TXX = "Trovato più di un Utente corrispondente alla stessa email del mittente.";
                        }

                        // This check applies only with a single user, because with zero or several
                        // users the client lookup never ran.
                        if (users.Count == 1 && cliente == null)
                        {
                            theWarningMessageDetails += "Mittente: " + messaggioDaElaborare.MAILMITT_EML + " - Data ricezione: " + mailrecv.Value.ToString() + " - Warning: Nessun Cliente del Team trovato in base all'Utente (Username Utente: " + users[0].USERNAME_TXG + ")" + Environment.NewLine;
                            messaggioDaElaborare.NOTE_TXX = "Nessun Cliente del Team trovato in base all'Utente.";
                        }

                        // The discard status is set with no transaction, so the rollback in the
                        // task branch below does not cover it.
                        if (messaggioDaElaborare.SetNativeStatus("SCART", null, null, out theErrorMessage) != BoundEntity.SetNativeStatusResult.Success)
                        {
                            throw new ErrorMessageException(theErrorMessage);
                        }

                        // Moves on to the next message, because a discarded message creates no
                        // task.
                        continue;
                    }
                    else
                    {
                        // Converto il contenuto del messaggio in task.
                        bool urgenteDaOggetto = false;

                        // A task is urgent when the message flag is set or when its subject
                        // contains "urgente" in any letter case.
                        if (messaggioDaElaborare.URGENTE_SNG || messaggioDaElaborare.OGGETTO_TXG.ToLower().Contains("urgente"))
                        {
                            urgenteDaOggetto = true;
                        }

                        bool ricevutoAssegnazioneManuale = false;
                        // The task is flagged as received through the manual-assignment account
                        // when the message's account id equals IDAPOPMA_UID, ignoring case. With
                        // no manual account set, the flag stays false.
                        if (this.IDAPOPMA_UID != null && this.IDAPOPMA_UID.ToLower() == messaggioDaElaborare.IDAPOP_UID.ToLower())
                        {
                            ricevutoAssegnazioneManuale = true;
                        }

                        // The task takes the subject, the cleaned text, the sender user id, the
                        // message id and this team's id. All workflow dates are left null, and
                        // ID_RGD starts null.
                        TASK task = new TASK
                        {
                            ID_RGD = null,
                            OGGETTO_TXG = messaggioDaElaborare.OGGETTO_TXG,
                            TESTO_TXX = testoContenutoMessaggioDaElaborare,
                            URGENTE_SNG = urgenteDaOggetto,
                            DTBOZZA_DTC = null,
                            DTPRECAR_DTC = null,
                            DTASSEGN_DTC = null,
                            DTACCODA_DTC = null,
                            DTTERM_DTC = null,
                            NUMERO_ING = 0,
                            DTANNULL_DTC = null,
                            NOTANNUL_TXX = null,
                            RICASSMN_SNG = ricevutoAssegnazioneManuale,
                            IDUSER_UID = idUserMittente,
                            IDMESE_UID = messaggioDaElaborare.ID_RGD,
                            IDTEAM_UID = this.ID_RGD
                        };

                        // Task creation, attachment links and both status changes share one
                        // transaction, so a message is marked LETTO only if its task was fully
                        // built.
                        SqlTransaction transaction = SqlServerDriver.GetTransaction();
                        try
                        {
                            // Create runs first because the attachment links below read
                            // task.ID_RGD, which the initializer leaves null.
                            if (task.Create(transaction, out theErrorMessage) != BoundEntity.CreateResult.Success)
                            {
                                throw new ErrorMessageException(theErrorMessage);
                            }

                            // Collego alla task gli allegati inclusi nel messaggio da elaborare.
                            List<FPTR> filesAllegati = null;
                            // Attachments are read within the same transaction as the task just
                            // created.
                            if (!messaggioDaElaborare.GetFilesAllegati(transaction, out filesAllegati, out theErrorMessage))
                            {
                                throw new ErrorMessageException(theErrorMessage);
                            }

                            foreach (FPTR fileAllegato in filesAllegati)
                            {
                                FPTR preparedFPTR = null;
                                // Each attached file is linked to the new task by its file id, and
                                // any failed link aborts the whole message.
                                if (!FPTR.Prepare(transaction, task.ID_RGD, "ALTS", fileAllegato.IDFILE_UID, out preparedFPTR, out theErrorMessage))
                                {
                                    throw new ErrorMessageException(theErrorMessage);
                                }
                            }

                            // Aggiorno lo stato della task.
                            if (task.SetNativeStatus("ATTES", transaction, null, null, out theErrorMessage) != BoundEntity.SetNativeStatusResult.Success)
                            {
                                throw new ErrorMessageException(theErrorMessage);
                            }

                            // Aggiorno lo stato del messaggio come letto.
                            if (messaggioDaElaborare.SetNativeStatus("LETTO", transaction, null, null, out theErrorMessage) != BoundEntity.SetNativeStatusResult.Success)
                            {
                                throw new ErrorMessageException(theErrorMessage);
                            }

                            // The work is committed only after the task has ATTES status and the
                            // message has LETTO status.
                            SqlServerDriver.CommitTransaction(transaction);
                        }
                        catch (Exception)
                        {
                            // Rolls back this message's task work and rethrows, so the outer catch
                            // ends the whole run with false and any later messages stay
                            // unprocessed.
                            SqlServerDriver.RollbackTransaction(transaction);
                            // The caught exception is rethrown as it came.
                            throw;
                        }
                    }
                }

                // Reached only when every pending message was either discarded or converted.
                return true;
            }
            catch (Exception e)
            {
                // On failure, the warnings gathered so far are dropped and only the error is
                // returned.
                theErrorMessage = new ErrorMessage(e);
                theWarningMessageDetails = null;
                return false;
            }
        }
        
        /// <summary>
        /// Metodo per valutare la pertinenza di un'azione in relazione al contesto specificato.
        /// </summary>
        /// <param name="theSqlTransaction">Transazione relativa al comando.</param>
        /// <param name="theContext">Contesto da verificare.</param>
        /// <param name="theIsContextRelevant">True qualora il contesto risulti pertinente alla specifica azione.</param>
        /// <param name="theErrorMessage">Eventuale errore restituito in output.</param>
        /// <returns>True se l'operazione ha successo, false altrimenti.</returns>
        public override bool TELNEREX_CORE_EvaluateContextRelevance(SqlTransaction theSqlTransaction, string theContext, out bool theIsContextRelevant, out ErrorMessage theErrorMessage)
        {
            // Only the CLIENT_MENU context is evaluated. Any other context returns success with
            // relevance false.
            try
            {
                theErrorMessage = null;
                theIsContextRelevant = false;

                if (theContext == "CLIENT_MENU")
                {
                    // Verifica delle condizioni eventualmente necessarie alla corretta abilitazione contestuale dell'azione.
                    if (!this.ATTIVO_SNG)
                    {
                        // An inactive team is not relevant, and this still counts as a successful
                        // evaluation, not an error.
                        return true;
                    }

                    // Verifico se l'elemento in oggetto fra i team attivi sia quello facente riferimento all'utente attivo.
                    DataTable actorTeam = new DataTable();
                    List<SqlParameter> parameters = new List<SqlParameter>();
                    parameters.Add(new SqlParameter("@ID_USER", SESS.ActiveSession.IDUSER_UID));
                    parameters.Add(new SqlParameter("@ID_TEAM", this.ID_RGD));
                    // Unlike the membership checks, this read runs inside the caller's
                    // transaction, which may be null.
                    if (!SqlServerDriver.ReadCustomTable("WKS_GETUSERISTEAMACTOR", parameters, theSqlTransaction, out actorTeam, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }

                    // The relevance is the boolean in the first cell, so the read must return at
                    // least one row.
                    theIsContextRelevant = (bool)actorTeam.Rows[0][0];
                }

                return true;
            }
            catch (Exception e)
            {
                theErrorMessage = new ErrorMessage(e);
                theIsContextRelevant = false;
                return false;
            }
        }


        /// <summary>
        /// Metodo per individuare gli elementi TASK da mettere in assegnazione del team identificato da elemento corrente.
        /// Viene effettuata un'assegnazione automatica di tutte le task di pertinenza.
        /// </summary>
        /// <param name="theSqlTransaction">Transazione relativa all'operazione.</param>
        /// <param name="theTaskIndividuati">Task individuati.</param>
        /// <param name="theTaskAssegnati">Task assegnati alle code.</param>
        /// <param name="theErrorMessage">Eventuale errore restituito in output.</param>
        /// <returns>True se l'operazione ha successo, false altrimenti.</returns>
        public bool IndividuaCodaTaskEdAssegna(SqlTransaction theSqlTransaction, out long theTaskIndividuati, out long theTaskAssegnati, out ErrorMessage theErrorMessage)
        {
            // Finds the team's tasks due for automatic assignment and tries each one, counting
            // found and assigned tasks. For example, 5 rows with 3 non-null assignments give
            // counts of 5 and 3.
            try
            {
                theErrorMessage = null;
                theTaskIndividuati = 0;
                theTaskAssegnati = 0;

                SqlTransaction transaction = theSqlTransaction;
                // When the caller passes no transaction, the method opens its own and is then the
                // one to commit or roll it back. A transaction passed in by the caller is left
                // open for the caller to finish.
                if (theSqlTransaction == null)
                {
                    transaction = SqlServerDriver.GetTransaction();
                }

                try
                {
                    // Ottengo i task da mettere nella coda di assegnazione a seconda della produzione.
                    DataTable taskIndividuati = null;
                    List<SqlParameter> parameters = new List<SqlParameter>();
                    parameters.Add(new SqlParameter("@ID_TEAM", this.ID_RGD));
                    if (!SqlServerDriver.ReadCustomTable("WKS_GETTASKPERASSEGNAZIONEAUTOMATICA", parameters, transaction, out taskIndividuati, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }

                    // Processo l'assegnazione da task a task.
                    theTaskIndividuati = taskIndividuati.Rows.Count;
                    // The found count is taken before any assignment, so it includes tasks that
                    // end up unassigned.
                    foreach (DataRow taskDaAssegnareRows in taskIndividuati.Rows)
                    {
                        // Only the ID_______RGD column is used, and each task is reloaded by id
                        // inside the same transaction.
                        string taskDaAss = taskDaAssegnareRows["ID_______RGD"].ToString();
                        TASK taskInteressato = new TASK { ID_RGD = taskDaAss };
                        if (!taskInteressato.Read(transaction, out theErrorMessage))
                        {
                            throw new ErrorMessageException(theErrorMessage);
                        }

                        ASGN asgn = null;
                        // A null assignment is not an error; it only leaves the assigned count
                        // unchanged.
                        if (!taskInteressato.GetAssegnazioneAutomaticaByIndiceProduzione(transaction, out asgn, out theErrorMessage))
                        {
                            throw new ErrorMessageException(theErrorMessage);
                        }

                        if (asgn != null)
                        {
                            theTaskAssegnati += 1;
                        }
                    }

                    // Commits only a transaction this method opened itself.
                    if (theSqlTransaction == null)
                    {
                        SqlServerDriver.CommitTransaction(transaction);
                    }
                }
                catch (Exception)
                {
                    // A transaction opened here is rolled back, a caller's transaction is left to
                    // the caller, and the exception is rethrown either way.
                    if (theSqlTransaction == null)
                    {
                        SqlServerDriver.RollbackTransaction(transaction);
                    }

                    throw;
                }

                return true;
            }
            catch (Exception e)
            {
                // Both counters are reset to 0 on failure, even if some tasks were handled before
                // the error.
                theErrorMessage = new ErrorMessage(e);
                theTaskIndividuati = 0;
                theTaskAssegnati = 0;
                return false;
            }
        }
    }
}
