/*
 * Manages a per-record TOTP enrollment stored as one bound entity row linked to a RECO: a random
 * shared secret, a one-time join token, and the dates that limit both. Generate sets a new secret,
 * token and generation date, and also runs on create. Send mails the join link for that token.
 * Join turns the token, once and within 24 hours, into a QR image of an otpauth URI. VerifyOTP
 * computes the current six-digit code from the stored secret and records it to refuse reuse, and
 * Renew chains Generate and Send in one transaction. Methods that take a transaction join it when
 * one is given and otherwise own one; Join, VerifyOTP and Renew always open their own, and every
 * public method reports failure as an ErrorMessage with a false return.
 */
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Drawing;
using System.Security.Cryptography;

using Beltevan.SDK.Core.Modules.APP.Classes;
using Beltevan.SDK.Core.Modules.CMS.Classes;
using Beltevan.SDK.Core.Modules.SEC.Classes;
using Beltevan.SDK.Core.Modules.SMT.Classes;
using System.Text;

namespace Beltevan.SDK.Core.Modules.SEC.Classes
{
    /// <summary>
    /// Rappresenta one time password (OTP) associato a un utente o un'accentatura. 
    /// </summary>
    [TableBinding("SYS_SEC_OTPA", false, true, false)]
    [ModelNumber("MSTSYS-PRJ-ERP-SEC-OTPA")]
    public class OTPA : BoundEntity
    {

        /// <summary>
        /// Id of the owning RECO record. Send, Join, VerifyOTP and Renew read that RECO, and its
        /// type string decides whether the owner is a user or an account, which parameters are read
        /// and where name and email come from.
        /// </summary>
        [FieldBinding("IDRECO___UID", null, false, false, "Id Record")]
        [FieldRuleString("UID", true, null)]
        [PartNumber("GN7396DD")]
        [ParentBinding(typeof(RECO))]
        public string IDRECO_UID; //REQUIRED

        /// <summary>
        /// Server time of the last Generate. Join measures its 24-hour window from it and VerifyOTP
        /// measures its expiry in days from it, so both windows start over whenever Generate runs
        /// again, as it does in Renew.
        /// </summary>
        [FieldBinding("DTGENER__DTC", null, true, false, "Data Generazione")]
        [FieldRuleDate(0L, 3155378112000000000L, true, true, 0L)]
        [PartNumber("GN8396DD")]
        public DateTime? DTGENER_DTC; //REQUIRED

        /// <summary>
        /// Base32 text of the 20 random bytes produced by Generate. VerifyOTP decodes it into the
        /// HMAC-SHA1 key, and Join puts it unchanged into the otpauth URI, so the device and the
        /// server derive codes from the same bytes.
        /// </summary>
        [FieldBinding("CODSEGRT_TXG", null, true, false, "Codice Segreto")]
        [FieldRuleString("TXG", true, null)]
        [PartNumber("GN9396DD")]
        public string CODSEGRT_TXG;

        /// <summary>
        /// Last code accepted by VerifyOTP, exactly six characters by its rule. Submitting the same
        /// code again is answered with OTPUsed, and Generate clears it to null because it belongs
        /// to the old secret.
        /// </summary>
        [FieldBinding("ULTIMPIN_TXC", null, true, false, "Ultimo PIN")]
        [FieldRuleString(6, 6)]
        [PartNumber("HN0396DD")]
        public string ULTIMPIN_TXC;

        /// <summary>
        /// Random GUID that Send appends, lowercased, to the join link and that FindByJoinToken
        /// searches by. Each Generate replaces it, so links in earlier mails no longer find this
        /// row and Join answers TokenNotFound for them.
        /// </summary>
        [FieldBinding("JOINTOKN_UID", null, true, false, "Join Token")]
        [FieldRuleString("UID", true, null)]
        [PartNumber("HN2396DD")]
        public string JOINTOKN_UID;

        /// <summary>
        /// Null until a device is enrolled. Join sets it, and afterwards answers TokenUsed for the
        /// same token. VerifyOTP sets it on the first accepted code if it is still null, and
        /// Generate resets it to null.
        /// </summary>
        [FieldBinding("JOINDATA_DTC", null, true, false, "Data Join")]
        [FieldRuleDate(0L, 3155378112000000000L, true, false, 0L)]
        [PartNumber("HN3396DD")]
        public DateTime? JOINDATA_DTC;

        /// <summary>
        /// Fills the secret, token and dates on the instance before the row is created, passing the
        /// caller's transaction through. A false return carries Generate's error message and stops
        /// the create.
        /// </summary>
        protected override bool OnBeforeCreate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            return TELNEREX_Generate(theSqlTransaction, out theErrorMessage);
        }

        #region Metodi pubblici

        /// <summary>
        /// Genera e salva nuovo OTPA per l'attivazione su dispositivo dell'account.
        /// </summary>
        /// <param name="theSqlTransaction">Eventuale transazione da associare all'operazione</param>
        /// <param name="theErrorMessage">Eventuale errore restituito dalla procedura</param>
        /// <returns>True se è avvenuto senza errori, altrimenti False</returns>
        public bool TELNEREX_Generate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            // The outer try turns any exception into an ErrorMessage and a false return. The inner
            // try only undoes a transaction that this method opened itself, then rethrows to the
            // outer one.
            try
            {
                theErrorMessage = null;

                SqlTransaction m_SqlTransaction = theSqlTransaction;

                // With no transaction from the caller, the method owns one: it commits at the end
                // and rolls back on failure. A caller's transaction is used but never committed or
                // rolled back here, which is what lets Renew put Generate and Send in one unit.
                if (theSqlTransaction == null)
                {
                    m_SqlTransaction = SqlServerDriver.GetTransaction();
                }

                try
                {
                    DateTime? m_Now = null;

                    // The date comes from SqlServerDriver.GetServerDate, the same source that Join
                    // and VerifyOTP use for their age checks, so start and end of each window are
                    // read from one clock.
                    if (!SqlServerDriver.GetServerDate(out m_Now, m_SqlTransaction, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }

                    // 20 random bytes (160 bits) from the cryptographic generator become the
                    // shared secret. VerifyOTP later uses the decoded bytes as the HMAC-SHA1 key.
                    byte[] l_Data = new byte[20];
                    new RNGCryptoServiceProvider().GetBytes(l_Data);
                    string m_Secret = Utility.TELNEREX_Base32Encode(l_Data);

                    // Clearing ULTIMPIN_TXC and JOINDATA_DTC makes the fresh token joinable again
                    // and forgets the last code, which was computed from the old secret.
                    this.DTGENER_DTC = m_Now;
                    this.CODSEGRT_TXG = m_Secret;
                    this.ULTIMPIN_TXC = null;
                    this.JOINDATA_DTC = null;

                    this.JOINTOKN_UID = Guid.NewGuid().ToString();

                    // When RequireCreate() is true, nothing is written here and the values stay on
                    // the instance; that is how the OnBeforeCreate path hands them to the create.
                    // Otherwise the existing row is updated in place with the new values.
                    if (!RequireCreate())
                    {
                        if (Update(m_SqlTransaction, out theErrorMessage) != UpdateResult.Success)
                        {
                            throw new ErrorMessageException(theErrorMessage);
                        }
                    }

                    if (theSqlTransaction == null)
                    {
                        SqlServerDriver.CommitTransaction(m_SqlTransaction);
                    }
                }
                catch (Exception ex)
                {
                    if (theSqlTransaction == null)
                    {
                        SqlServerDriver.RollbackTransaction(m_SqlTransaction);
                    }

                    throw ex;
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
        /// Inserisce in coda il messaggio di posta elettrone contenente le istruzioni per abilitare uno dispositivo per la generazione di OTP
        /// </summary>
        /// <param name="theSqlTransaction">Eventuale transazione da associare all'operazione</param>
        /// <param name="theErrorMessage">Eventuale errore restituito dalla procedura</param>
        /// <returns>True se è avvenuto senza errori, altrimenti False</returns>
        public bool TELNEREX_Send(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            // Same transaction rule as Generate: a transaction opened here is committed or rolled
            // back here, and a caller's transaction is left to the caller.
            try
            {
                theErrorMessage = null;

                SqlTransaction m_SqlTransaction = theSqlTransaction;

                if (theSqlTransaction == null)
                {
                    m_SqlTransaction = SqlServerDriver.GetTransaction();
                }

                try
                {
                    // The owner RECO decides which parameter set, sender, recipient and display
                    // name the mail uses.
                    RECO m_RECO = new RECO();
                    m_RECO.ID_RGD = this.IDRECO_UID;

                    if (!m_RECO.Read(m_SqlTransaction, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }

                    string m_OTPTitle = null;
                    string m_OTPUrl = null;
                    string m_EmailMitt = null;
                    string m_EmailDest = null;
                    string m_FullName = null;


                    // Only the user and account type strings are handled. For any other type the
                    // five locals stay null and the title check below throws. Its message then
                    // names the CMS parameter, because the ternary picks the SEC name only for the
                    // user type.
                    switch (m_RECO.SCHDMODN_TXG)
                    {
                        #region USER

                        case "MSTSYS-PRJ-ERP-SEC-USER":

                            if (!PARM.StaticGetValore(m_SqlTransaction, "SEC_OTP_TITLE", out m_OTPTitle, out theErrorMessage))
                            {
                                throw new ErrorMessageException(theErrorMessage);
                            }

                            if (!PARM.StaticGetValore(m_SqlTransaction, "SEC_OTP_URL", out m_OTPUrl, out theErrorMessage))
                            {
                                throw new ErrorMessageException(theErrorMessage);
                            }

                            if (!PARM.StaticGetValore(m_SqlTransaction, "SEC_OTP_EMAILMITT", out m_EmailMitt, out theErrorMessage))
                            {
                                throw new ErrorMessageException(theErrorMessage);
                            }

                            // For a user, the recipient address and display name are read from the
                            // USER record that has the same id as the RECO.
                            USER m_USER = new USER();
                            m_USER.ID_RGD = m_RECO.ID_RGD;

                            if (!m_USER.Read(m_SqlTransaction, out theErrorMessage))
                            {
                                throw new ErrorMessageException(theErrorMessage);
                            }

                            m_EmailDest = m_USER.EMAIL_EML;
                            m_FullName = m_USER.FULLNAME_TXG;

                            break;

                        #endregion

                        #region ACCN

                        case "MSTMDL-PRJ-ERP-CMS-ACCN":

                            if (!PARM.StaticGetValore(m_SqlTransaction, "CMS_OTP_TITLE", out m_OTPTitle, out theErrorMessage))
                            {
                                throw new ErrorMessageException(theErrorMessage);
                            }

                            if (!PARM.StaticGetValore(m_SqlTransaction, "CMS_OTP_URL", out m_OTPUrl, out theErrorMessage))
                            {
                                throw new ErrorMessageException(theErrorMessage);
                            }

                            if (!PARM.StaticGetValore(m_SqlTransaction, "CMS_OTP_EMAILMITT", out m_EmailMitt, out theErrorMessage))
                            {
                                throw new ErrorMessageException(theErrorMessage);
                            }

                            // For an account, the ACCN record with the same id as the RECO gives
                            // the recipient address and the name.
                            ACCN m_ACCN = new ACCN();
                            m_ACCN.ID_RGD = m_RECO.ID_RGD;

                            if (!m_ACCN.Read(m_SqlTransaction, out theErrorMessage))
                            {
                                throw new ErrorMessageException(theErrorMessage);
                            }

                            m_EmailDest = m_ACCN.EMAIL_EML;
                            // Here the name is written surname first. TELNEREX_Join and TELNEREX_Renew build
                            // it name first.
                            m_FullName = m_ACCN.COGNOME_TXG + " " + m_ACCN.NOME_TXG;

                            break;

                            #endregion
                    }

                    // The checks run in title, URL, sender order, so each call reports only the
                    // first missing setting. The recipient address is not checked here.
                    if (m_OTPTitle == null)
                    {
                        throw new ErrorMessageException(new ErrorMessage("Configurare il titolo OTP (Parametro " + (m_RECO.SCHDMODN_TXG == "MSTSYS-PRJ-ERP-SEC-USER" ? "SEC_OTP_TITLE" : "CMS_OTP_TITLE") + ")", ErrorMessage.ErrorMessageTypes.LogicalViolation));
                    }

                    if (m_OTPUrl == null)
                    {
                        throw new ErrorMessageException(new ErrorMessage("Configurare la URL per il join dei dispositivi (Parametro " + (m_RECO.SCHDMODN_TXG == "MSTSYS-PRJ-ERP-SEC-USER" ? "SEC_OTP_URL" : "CMS_OTP_URL") + ")", ErrorMessage.ErrorMessageTypes.LogicalViolation));
                    }

                    if (m_EmailMitt == null)
                    {
                        throw new ErrorMessageException(new ErrorMessage("Configurare l'indirizzo e-mail mittente (Parametro " + (m_RECO.SCHDMODN_TXG == "MSTSYS-PRJ-ERP-SEC-USER" ? "SEC_OTP_EMAILMITT" : "CMS_OTP_EMAILMITT") + ")", ErrorMessage.ErrorMessageTypes.LogicalViolation));
                    }

                    //Costruisco URL di join
                    m_OTPUrl = m_OTPUrl + (m_OTPUrl.EndsWith("/") ? "" : "/") + "SEC_OTPA/Join/" + this.JOINTOKN_UID.ToLower();

                    // The link built above gets a slash only when the configured base lacks one:
                    // bases 'app' and 'app/' both give 'app/SEC_OTPA/Join/' followed by the
                    // lowercased token. The body is HTML, matching HTML_SNG = true below, and the
                    // name and title are inserted as given.
                    string m_TestoMail = "";
                    m_TestoMail += "<p style='font-family:arial; font-size:12.0pt'>Gentile <b>" + m_FullName + "</b>,</p>" + Environment.NewLine;
                    m_TestoMail += "<p style='font-family:arial; font-size:12.0pt'>questa e-mail contiene le istruzioni per attivare sul tuo dispositivo personale l’account OTP <b>" + m_OTPTitle + "</b>.</p>" + Environment.NewLine;
                    m_TestoMail += "<p style='font-family:arial; font-size:12.0pt'>Prima di tutto verifica che sul tuo dispositivo sia installata l’applicazione <b>Google Authenticator</b>. Se non è presente puoi scaricarla da Google Play (per Android) oppure da App Store (per Apple).</p>" + Environment.NewLine;
                    m_TestoMail += "<table cellspacing=0 cellpadding=0 style='background:#DBE5F1;border-collapse:collapse;border:none'>" + Environment.NewLine;
                    m_TestoMail += "<tr>" + Environment.NewLine;
                    m_TestoMail += "<td width=100% valign=top style='border:solid 1.0pt;background:#F3F7FB;padding:5.4pt 5.4pt 5.4pt 5.4pt;'>" + Environment.NewLine;
                    m_TestoMail += "<p style='font-family:arial'><span style='font-size:16.0pt;color:#595959;'>Quando sei pronto,</span></p>" + Environment.NewLine;
                    m_TestoMail += "<p style='font-family:arial; font-size:12.0pt'><b>clicca</b> sul link che segue per aprire la pagina di attivazione del tuo account OTP " + m_OTPTitle + ": <a href=\"" + m_OTPUrl + "\">" + m_OTPUrl + "</a></p>" + Environment.NewLine;
                    m_TestoMail += "<p style='font-family:arial; font-size:12.0pt'>nella pagina verrà mostrato un codice QR</p>" + Environment.NewLine;
                    m_TestoMail += "<p style='font-family:arial; font-size:12.0pt'><b>apri</b> l’applicazione Google Authenticator sul tuo dispositivo, <b>tocca</b> l’icona <i>Più</i> e <b>scegli</b> <i>Scansiona un codice QR</i></p>" + Environment.NewLine;
                    m_TestoMail += "<p style='font-family:arial; font-size:12.0pt'><b>inquadra</b> il codice QR presenta nella pagina web e <b>attendi</b> che il codice sia riconosciuto</p>" + Environment.NewLine;
                    m_TestoMail += "<p style='font-family:arial; font-size:12.0pt'>ora il tuo dispositivo è pronto per generare, tramite Google Authenticator, i codici OTP che ti verranno richiesti quando utilizzerai le tue credenziali " + m_OTPTitle + ".</p>" + Environment.NewLine;
                    m_TestoMail += "</td>" + Environment.NewLine;
                    m_TestoMail += "</tr>" + Environment.NewLine;
                    m_TestoMail += "</table>" + Environment.NewLine;
                    m_TestoMail += "<p style='font-family:arial; font-size:12.0pt'>Grazie della collaborazione.</p>" + Environment.NewLine;
                    m_TestoMail += "<p style='font-family:arial; font-size:12.0pt'>&nbsp;</p>" + Environment.NewLine;
                    m_TestoMail += "<div align=center>" + Environment.NewLine;
                    m_TestoMail += "<table cellspacing=0 cellpadding=0 style='border-collapse:collapse;border:none'>" + Environment.NewLine;
                    m_TestoMail += "<tr>" + Environment.NewLine;
                    m_TestoMail += "<td width=397 valign=top style='width:297.7pt;border:none;border-top:solid #A6A6A6 1.0pt;padding:0cm 5.4pt 0cm 5.4pt'>" + Environment.NewLine;
                    m_TestoMail += "<p align=center style='font-family:arial; text-align:center'><span style='font-size:10.0pt;color:#7F7F7F;'>Messaggio generato ed inviato da </span><span style='font-size:10.0pt;color:#558ED5;'><a href=\"https://www.taldaro.it/software/target/aziende\"><span style='color:#558ED5;'>Beltevan</span></a></span><span style='font-size:10.0pt;color:#7F7F7F;'></span></p>" + Environment.NewLine;
                    m_TestoMail += "</td>" + Environment.NewLine;
                    m_TestoMail += "</tr>" + Environment.NewLine;
                    m_TestoMail += "</table>" + Environment.NewLine;
                    m_TestoMail += "</div>" + Environment.NewLine;

                    // IDENTITY_UID ties the queued message to this OTPA row. It is created with a
                    // null state and priority 5, and the OTP title goes into the subject.
                    MESS m_MESS = new MESS()
                    {
                        IDENTITY_UID = this.ID_RGD,
                        STATO_TXC = null,
                        MAILMITT_EML = m_EmailMitt,
                        MAILDEST_EML = m_EmailDest,
                        HTML_SNG = true,
                        PRIORITA_NMC = 5M,
                        OGGETTO_TXG = "Attivazione Account OTP " + m_OTPTitle,
                        TESTO_TXX = m_TestoMail
                    };

                    // A failed create or state update aborts the whole send. If this method owns
                    // the transaction, the rollback then removes the message row as well.
                    if (m_MESS.Create(m_SqlTransaction, out theErrorMessage) != CreateResult.Success)
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }

                    //Metto il messaggio di posta immediatamente in elaborazione
                    m_MESS.STATO_TXC = "READY";

                    // The READY state is written in a second update inside the same transaction,
                    // so once it commits the stored message already carries it.
                    if (m_MESS.Update(m_SqlTransaction, out theErrorMessage) != UpdateResult.Success)
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }

                    if (theSqlTransaction == null)
                    {
                        SqlServerDriver.CommitTransaction(m_SqlTransaction);
                    }
                }
                catch (Exception ex)
                {
                    if (theSqlTransaction == null)
                    {
                        SqlServerDriver.RollbackTransaction(m_SqlTransaction);
                    }

                    throw ex;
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
        /// Restituisce il primo OTPObject associato all'id del record RECO
        /// </summary>
        /// <param name="theSqlTransaction">Eventuale transazione da associare all'operazione</param>
        /// <param name="theIdRecord">ID del record RECO utilizzato come filtro</param>
        /// <param name="theOTPA">Risultato dell'operazione</param>
        /// <param name="theErrorMessage">Eventuale errore restituito dalla procedura</param>
        /// <returns>True se è avvenuto senza errori, altrimenti False</returns>
        public bool TELNEREX_FindByRecord(SqlTransaction theSqlTransaction, string theIdRecord, out OTPA theOTPA, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                theOTPA = null;

                SqlTransaction m_SqlTransaction = theSqlTransaction;

                // Same ownership rule as Generate: only a transaction opened here is committed or
                // rolled back here.
                if (theSqlTransaction == null)
                {
                    m_SqlTransaction = SqlServerDriver.GetTransaction();
                }

                try
                {
                    DataTable m_DataTable = null;

                    List<SqlParameter> m_Parameters = new List<SqlParameter>();
                    // The id is passed as the @ID parameter of the SEC_FINDOTPA custom read, so
                    // which rows match is decided by that read.
                    m_Parameters.Add(SqlServerDriver.GetTypedParameter("@ID", theIdRecord));

                    if (!SqlServerDriver.ReadCustomTable("SEC_FINDOTPA", m_Parameters, m_SqlTransaction, out m_DataTable, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }

                    // A successful call can still yield null. Only a result of exactly one row is
                    // loaded, so zero rows and several rows both give a null OTPA with a true
                    // return.
                    if (m_DataTable.Rows.Count == 1)
                    {
                        theOTPA = new OTPA();
                        theOTPA.LoadFromDataRow(m_DataTable.Rows[0]);
                    }

                    if (theSqlTransaction == null)
                    {
                        SqlServerDriver.CommitTransaction(m_SqlTransaction);
                    }
                }
                catch (Exception ex)
                {
                    if (theSqlTransaction == null)
                    {
                        SqlServerDriver.RollbackTransaction(m_SqlTransaction);
                    }

                    throw ex;
                }
               
                return true;
            }
            catch (Exception ex)
            {
                // The out value is forced back to null, so a failure after the entity was created,
                // for example while loading the row, never hands out a half-loaded entity.
                theErrorMessage = new ErrorMessage(ex);
                theOTPA = null;

                return false;
            }
        }

        /// <summary>
        /// Restituisce il primo OTPA associato all'ID del join token
        /// </summary>
        /// <param name="theSqlTransaction">Eventuale transazione da associare all'operazione</param>
        /// <param name="theJoinToken">Join token utilizzato come filtro</param>
        /// <param name="theOTPA">Risultato dell'operazione</param>
        /// <param name="theErrorMessage">Eventuale errore restituito dalla procedura</param>
        /// <returns>True se è avvenuto senza errori, altrimenti False</returns>
        public bool TELNEREX_FindByJoinToken(SqlTransaction theSqlTransaction, string theJoinToken, out OTPA theOTPA, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                theOTPA = null;

                SqlTransaction m_SqlTransaction = theSqlTransaction;

                if (theSqlTransaction == null)
                {
                    m_SqlTransaction = SqlServerDriver.GetTransaction();
                }

                try
                {
                    DataTable m_DataTable = null;

                    List<SqlParameter> m_Parameters = new List<SqlParameter>();
                    // The token is passed as @TOKEN to the SEC_FINDOTPABYTOKEN read.
                    m_Parameters.Add(SqlServerDriver.GetTypedParameter("@TOKEN", theJoinToken));

                    if (!SqlServerDriver.ReadCustomTable("SEC_FINDOTPABYTOKEN", m_Parameters, m_SqlTransaction, out m_DataTable, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }

                    // As in FindByRecord, only a result of exactly one row produces an OTPA, and
                    // any other count returns null with true.
                    if (m_DataTable.Rows.Count == 1)
                    {
                        theOTPA = new OTPA();
                        theOTPA.LoadFromDataRow(m_DataTable.Rows[0]);
                    }

                    if (theSqlTransaction == null)
                    {
                        SqlServerDriver.CommitTransaction(m_SqlTransaction);
                    }
                }
                catch (Exception ex)
                {
                    if (theSqlTransaction == null)
                    {
                        SqlServerDriver.RollbackTransaction(m_SqlTransaction);
                    }

                    throw ex;
                }

                return true;
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                theOTPA = null;

                return false;
            }
        }

        /// <summary>
        /// Outcome of Join. TokenNotFound, TokenUsed and TokenExpired come with a true return and a
        /// committed transaction. Unjoined is set only when an exception was caught and the method
        /// returns false.
        /// </summary>
        public enum TELNEREX_OTPJoinResultTypes
        {
            /// <summary>
            /// Token non reperito
            /// </summary>
            TokenNotFound,
            /// <summary>
            /// Token usato
            /// </summary>
            TokenUsed,
            /// <summary>
            /// Token scaduto
            /// </summary>
            TokenExpired,
            /// <summary>
            /// Operazione eseguita correttamente
            /// </summary>
            Success,
            /// <summary>
            /// Operazione eseguita con errori
            /// </summary>
            Unjoined
        }

        /// <summary>
        /// Always opens and owns its own transaction, so it cannot join a caller's unit. Every
        /// outcome that is not an error commits it, including the three refusals, which have made
        /// no writes.
        /// </summary>
        public bool TELNEREX_Join(string theJoinToken, out TELNEREX_OTPJoinResultTypes theOTPJoinResultType, out byte[] theQR, out string theFullName, out ErrorMessage theErrorMessage)
        {
            try
            {
                // theQR and theFullName stay null for every result other than Success.
                theErrorMessage = null;
                theQR = null;
                theFullName = null;

                //Eseguo l'operazione in transazione
                SqlTransaction m_SqlTransaction = SqlServerDriver.GetTransaction();

                try
                {
                    OTPA m_OTPA = null;

                    // Passing the transaction keeps the search inside this method's transaction,
                    // so TELNEREX_FindByJoinToken neither commits nor rolls it back.
                    if (!TELNEREX_FindByJoinToken(m_SqlTransaction, theJoinToken, out m_OTPA, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }

                    // The checks run in order: missing token, then token already used, then age. A
                    // used token is therefore reported as used even when it is also older than 24
                    // hours.
                    if (m_OTPA == null)
                    {
                        theOTPJoinResultType = TELNEREX_OTPJoinResultTypes.TokenNotFound;
                    }
                    else if (m_OTPA.JOINDATA_DTC != null)
                    {
                        //Il token è già stato usato per l'attivazione di un dispositivo
                        theOTPJoinResultType = TELNEREX_OTPJoinResultTypes.TokenUsed;
                    }
                    else
                    {
                        DateTime? m_Now = null;

                        if (!SqlServerDriver.GetServerDate(out m_Now, m_SqlTransaction, out theErrorMessage))
                        {
                            throw new ErrorMessageException(theErrorMessage);
                        }

                        // 1440 minutes is 24 hours after DTGENER_DTC. For a token generated at
                        // 10:00, opening it at 10:00 the next day is still valid (exactly 1440),
                        // while opening it at 10:01 is expired (1441 > 1440).
                        if (m_Now.Value.Subtract(m_OTPA.DTGENER_DTC.Value).TotalMinutes > 1440)
                        {
                            //Il token è scaduto
                            theOTPJoinResultType = TELNEREX_OTPJoinResultTypes.TokenExpired;
                        }
                        else
                        {
                            // The owner type picks the title parameter, which becomes the label in
                            // the authenticator URI, and the source of the full name.
                            RECO m_RECO = new RECO();
                            m_RECO.ID_RGD = m_OTPA.IDRECO_UID;

                            if (!m_RECO.Read(m_SqlTransaction, out theErrorMessage))
                            {
                                throw new ErrorMessageException(theErrorMessage);
                            }

                            string m_OTPTitle = null;

                            // For any type other than these two, m_OTPTitle stays null.
                            // Uri.EscapeDataString below then throws on it, so the whole join is
                            // rolled back and Unjoined is returned.
                            switch (m_RECO.SCHDMODN_TXG)
                            {
                                case "MSTSYS-PRJ-ERP-SEC-USER":
                                    {
                                        if (!PARM.StaticGetValore(m_SqlTransaction, "SEC_OTP_TITLE", out m_OTPTitle, out theErrorMessage))
                                        {
                                            throw new ErrorMessageException(theErrorMessage);
                                        }

                                        USER m_USER = new USER();
                                        m_USER.ID_RGD = m_RECO.ID_RGD;

                                        if (!m_USER.Read(m_SqlTransaction, out theErrorMessage))
                                        {
                                            throw new ErrorMessageException(theErrorMessage);
                                        }

                                        theFullName = m_USER.FULLNAME_TXG;
                                    }
                                    break;

                                case "MSTMDL-PRJ-ERP-CMS-ACCN":
                                    {
                                        if (!PARM.StaticGetValore(m_SqlTransaction, "CMS_OTP_TITLE", out m_OTPTitle, out theErrorMessage))
                                        {
                                            throw new ErrorMessageException(theErrorMessage);
                                        }

                                        ACCN m_ACCN = new ACCN();
                                        m_ACCN.ID_RGD = m_RECO.ID_RGD;

                                        if (!m_ACCN.Read(m_SqlTransaction, out theErrorMessage))
                                        {
                                            throw new ErrorMessageException(theErrorMessage);
                                        }

                                        theFullName = m_ACCN.NOME_TXG + " " + m_ACCN.COGNOME_TXG;
                                    }
                                    break;
                            }

                            //Segno il token come utilizzato
                            m_OTPA.JOINDATA_DTC = m_Now.Value;

                            // The token is marked used before the QR is built. Both steps share
                            // one transaction, so a failure while drawing the QR rolls back the
                            // mark and the same link can be opened again.
                            if (m_OTPA.Update(m_SqlTransaction, out theErrorMessage) != UpdateResult.Success)
                            {
                                throw new ErrorMessageException(theErrorMessage);
                            }

                            //Generazione dell'URL dell'app google authenticator, come da documentazione: https://github.com/google/google-authenticator/wiki/Key-Uri-Format
                            string m_GAUrl = "otpauth://totp/" + Uri.EscapeDataString(m_OTPTitle) + "?secret=" + m_OTPA.CODSEGRT_TXG + "&algorithm=SHA1&digits=6&period=30";

                            // The URI above fixes SHA1, six digits and a 30-second period, the
                            // same values VerifyOTP hard-codes; changing only one side makes
                            // device codes stop matching. The title is escaped and the Base32
                            // secret is inserted as stored.
                            Bitmap m_QrBitmap = null;

                            // The URI is drawn as a 400 by 400 QR bitmap, and ImageConverter turns
                            // that bitmap into the byte array returned to the caller.
                            if (!ZXingProcessor.GenerateBarCode(m_GAUrl, 400, 400, ZXingProcessor.BarcodeFormats.QRCode, out m_QrBitmap, out theErrorMessage))
                            {
                                throw new ErrorMessageException(theErrorMessage);
                            }

                            ImageConverter m_Converter = new ImageConverter();

                            theQR = (byte[])m_Converter.ConvertTo(m_QrBitmap, typeof(byte[]));

                            theOTPJoinResultType = TELNEREX_OTPJoinResultTypes.Success;
                        }
                    }

                    SqlServerDriver.CommitTransaction(m_SqlTransaction);
                }
                catch (Exception ex)
                {
                    //Rollback della transazione
                    SqlServerDriver.RollbackTransaction(m_SqlTransaction);

                    throw ex;
                }

                return true;
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                theQR = null;
                theFullName = null;
                theOTPJoinResultType = TELNEREX_OTPJoinResultTypes.Unjoined;

                return false;
            }
        }


        /// <summary>
        /// Outcome of VerifyOTP. Every value except Unverified comes with a true return. Unverified
        /// marks a caught exception, whose message is in theErrorMessage.
        /// </summary>
        public enum TELNEREX_OTPVerificationResultTypes
        {
            /// <summary>
            /// L'OTP indicato non è associato ad alcun utente
            /// </summary>
            UserNotFound,
            /// <summary>
            /// L'OTP indicato è errato
            /// </summary>
            OTPWrong,
            /// <summary>
            /// L'OTP indicato è stato già usato
            /// </summary>
            OTPUsed,
            /// <summary>
            /// Il codice indicato è valido
            /// </summary>
            Success,
            /// <summary>
            /// La verifica dell'OTP non è stata eseguita
            /// </summary>
            Unverified,
            /// <summary>
            /// Il codice segreto dell'utente è scaduto
            /// </summary>
            SecretCodeExpired
        }

        /// <summary>
        /// Esegue la verifica di un codice OTP
        /// </summary>
        /// <param name="theUserId">ID dell'utente oppure dell'accentatura associata al dispositivo</param>
        /// <param name="theOTP">Codice OTP di 6 caratteri da verificare</param>
        /// <param name="theOTPVerificationResultType">Esito dell'operazione</param>
        /// <param name="theErrorMessage">Eventuale errore restituito dalla procedura</param>
        /// <returns>True se è avvenuto senza errori, altrimenti False</returns>
        public bool TELNEREX_VerifyOTP(string theUserId, string theOTP, out TELNEREX_OTPVerificationResultTypes theOTPVerificationResultType, out ErrorMessage theErrorMessage)
        {
            // Always opens and owns its own transaction. Each early return commits it after only
            // reads, and a thrown error rolls it back.
            try
            {
                //Eseguo l'operazione in transazione
                SqlTransaction m_SqlTransaction = SqlServerDriver.GetTransaction();

                try
                {
                    OTPA m_OTPA = null;

                    // theUserId is passed to FindByRecord as the record id, so having no OTPA or
                    // more than one both end as UserNotFound.
                    if (!TELNEREX_FindByRecord(m_SqlTransaction, theUserId, out m_OTPA, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }

                    // The early return commits the transaction opened above, in which only reads
                    // have been made. The same is true of the returns for OTPWrong, OTPUsed and
                    // SecretCodeExpired.
                    if (m_OTPA == null)
                    {
                        SqlServerDriver.CommitTransaction(m_SqlTransaction);
                        theOTPVerificationResultType = TELNEREX_OTPVerificationResultTypes.UserNotFound;
                        return true;
                    }

                    // The stored Base32 text is decoded back into the secret bytes, which become
                    // the HMAC key.
                    byte[] l_Data = Utility.TELNEREX_Base32Decode(m_OTPA.CODSEGRT_TXG);

                    // The time step is whole seconds since the Unix epoch divided by 30, read from
                    // this host's UTC clock rather than the server date used for expiry. For
                    // example, 1,000,000,030 seconds gives step 33,333,334. Only the current step
                    // is computed, so a code is accepted only during its own 30 seconds.
                    TimeSpan l_UnixEpochDiff = DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
                    long i_OTPPatch = (long)Math.Floor(l_UnixEpochDiff.TotalSeconds) / 30;

                    HMACSHA1 l_HMAC = new HMACSHA1(l_Data);
                    l_HMAC.Initialize();

                    byte[] l_Value;
                    // BitConverter writes the 8-byte counter in host byte order. Reversing it
                    // gives the big-endian counter that TOTP hashes on little-endian hosts, and
                    // the HMAC is computed over those 8 bytes.
                    l_Value = BitConverter.GetBytes(i_OTPPatch);
                    Array.Reverse(l_Value);
                    l_HMAC.ComputeHash(l_Value);
                    byte[] l_Hash = l_HMAC.Hash;

                    // The low 4 bits of the last of the 20 hash bytes give an offset from 0 to 15.
                    // The four bytes read from it therefore end at index 18 at most and stay
                    // inside the hash.
                    int l_Offset = l_Hash[(l_Hash.Length - 1)] & 0xf;

                    byte[] l_Values = new byte[] { l_Hash[l_Offset + 0], l_Hash[l_Offset + 1], l_Hash[l_Offset + 2], l_Hash[l_Offset + 3] };
                    // The four bytes are reversed so that ToInt32 on a little-endian host reads
                    // them as big-endian. The mask then clears the top bit, leaving a value from 0
                    // to 2,147,483,647.
                    Array.Reverse(l_Values);

                    int l_Value2 = BitConverter.ToInt32(l_Values, 0) & 0x7fffffff;

                    // Taking the value modulo 10^6 keeps its last six digits, and PadLeft restores
                    // leading zeros: 1,234,000,042 gives 42, which is compared as '000042'.
                    int l_Modulo = (int)Math.Pow(10, 6);

                    int l_OTP = l_Value2 % l_Modulo;
                    string i_OTP = l_OTP.ToString().PadLeft(6, '0');

                    // The comparison is an exact string match, so input with spaces, or with other
                    // than six digits, is answered OTPWrong.
                    if (i_OTP != theOTP)
                    {
                        //Il codice OTP indicato non è valido
                        SqlServerDriver.CommitTransaction(m_SqlTransaction);
                        theOTPVerificationResultType = TELNEREX_OTPVerificationResultTypes.OTPWrong;
                        return true;
                    }

                    // Replay check: a correct code equal to the last accepted one, which happens
                    // when it is resubmitted within the same 30-second step, is refused as
                    // OTPUsed. It runs only after the code has matched.
                    if (m_OTPA.ULTIMPIN_TXC != null)
                    {
                        //Verifico se il pin è già stato usato
                        if (i_OTP == m_OTPA.ULTIMPIN_TXC)
                        {
                            SqlServerDriver.CommitTransaction(m_SqlTransaction);
                            theOTPVerificationResultType = TELNEREX_OTPVerificationResultTypes.OTPUsed;
                            return true;
                        }
                    }

                    // The owner RECO is read here only to choose which expiry parameter applies.
                    RECO m_RECO = new RECO();
                    m_RECO.ID_RGD = m_OTPA.IDRECO_UID;

                    if (!m_RECO.Read(m_SqlTransaction, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }

                    string m_ExpireDays = null;

                    // For any type other than these two, m_ExpireDays stays null, TryParse below
                    // fails, and the error names CMS_OTP_EXPIRE.
                    switch (m_RECO.SCHDMODN_TXG)
                    {
                        case "MSTSYS-PRJ-ERP-SEC-USER":
                            if (!PARM.StaticGetValore(m_SqlTransaction, "SEC_OTP_EXPIRE", out m_ExpireDays, out theErrorMessage))
                            {
                                throw new ErrorMessageException(theErrorMessage);
                            }
                            break;

                        case "MSTMDL-PRJ-ERP-CMS-ACCN":
                            if (!PARM.StaticGetValore(m_SqlTransaction, "CMS_OTP_EXPIRE", out m_ExpireDays, out theErrorMessage))
                            {
                                throw new ErrorMessageException(theErrorMessage);
                            }
                            break;
                    }

                    int m_ExpireDaysInt = -1;

                    if (!Int32.TryParse(m_ExpireDays, out m_ExpireDaysInt))
                    {
                        throw new ErrorMessageException(new ErrorMessage("Il periodo di validità OTP non è correttamente configurato (Parametro " + (m_RECO.SCHDMODN_TXG == "MSTSYS-PRJ-ERP-SEC-USER" ? "SEC_OTP_EXPIRE" : "CMS_OTP_EXPIRE") + ")"));
                    }

                    DateTime? m_Now = null;

                    if (!SqlServerDriver.GetServerDate(out m_Now, m_SqlTransaction, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }

                    // Expiry counts whole and partial days since DTGENER_DTC on the server clock.
                    // With the parameter at 30, 30.5 days is expired and exactly 30 is not. With
                    // 0, the secret expires as soon as any time has passed. A wrong code is still
                    // reported as OTPWrong, because this check comes later.
                    if (m_Now.Value.Subtract(m_OTPA.DTGENER_DTC.Value).TotalDays > m_ExpireDaysInt)
                    {
                        //Il codice segreto è scaduto
                        SqlServerDriver.CommitTransaction(m_SqlTransaction);
                        theOTPVerificationResultType = TELNEREX_OTPVerificationResultTypes.SecretCodeExpired;
                        return true;
                    }

                    //Associo all'OTP l'ultimo pin usato
                    m_OTPA.ULTIMPIN_TXC = i_OTP;

                    //Se è la prima verifica del codice per questo OTP, il che significa che il dispositivo è stato attivato
                    if (m_OTPA.JOINDATA_DTC == null)
                    {
                        // If Join never set the date, the first accepted code also counts as
                        // enrolment. A later Join with the same token then answers TokenUsed.
                        m_OTPA.JOINDATA_DTC = m_Now;
                    }

                    // This is the only path that writes. Once it commits, the stored code is the
                    // value that the next call's replay check compares against.
                    if (m_OTPA.Update(m_SqlTransaction, out theErrorMessage) != UpdateResult.Success)
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }

                    //Committo la transazione, rendendo quindi visibile il codice
                    SqlServerDriver.CommitTransaction(m_SqlTransaction);

                    //Il codice OTP indicato è valido
                    theOTPVerificationResultType = TELNEREX_OTPVerificationResultTypes.Success;
                    theErrorMessage = null;

                    return true;
                }
                catch (Exception ex)
                {
                    SqlServerDriver.RollbackTransaction(m_SqlTransaction);

                    throw ex;
                }
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                theOTPVerificationResultType = TELNEREX_OTPVerificationResultTypes.Unverified;

                return false;
            }
        }

        /// <summary>
        /// Outcome of Renew. TokenNotFound means no single OTPA was found for the given id.
        /// Unrenewed is set only in the catch, together with a false return.
        /// </summary>
        public enum TELNEREX_OTPRenewResultTypes
        {
            /// <summary>
            /// Token non reperito
            /// </summary>
            TokenNotFound,
            /// <summary>
            /// Operazione eseguita correttamente
            /// </summary>
            Success,
            /// <summary>
            /// Operazione eseguita con errori
            /// </summary>
            Unrenewed
        }

        /// <summary>
        /// Always opens its own transaction and passes it to FindByRecord, Generate and Send, so
        /// none of them commits on its own. The new secret, the new token and the queued mail are
        /// committed together at the end or all rolled back.
        /// </summary>
        public bool TELNEREX_Renew(string theUserId, out TELNEREX_OTPRenewResultTypes theOTPRenewResultType, out string theEmail, out string theFullName, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                theFullName = null;
                theEmail = null;

                //Eseguo l'operazione in transazione
                SqlTransaction m_SqlTransaction = SqlServerDriver.GetTransaction();

                try
                {
                    OTPA m_OTPA = null;

                    if (!TELNEREX_FindByRecord(m_SqlTransaction, theUserId, out m_OTPA, out theErrorMessage))
                    {
                        throw new ErrorMessageException(theErrorMessage);
                    }

                    // A missing OTPA is not an error: the result is TokenNotFound and the
                    // transaction, which holds only reads, is committed.
                    if (m_OTPA == null)
                    {
                        theOTPRenewResultType = TELNEREX_OTPRenewResultTypes.TokenNotFound;
                    }
                    else
                    {
                        RECO m_RECO = new RECO();
                        m_RECO.ID_RGD = m_OTPA.IDRECO_UID;

                        if (!m_RECO.Read(m_SqlTransaction, out theErrorMessage))
                        {
                            throw new ErrorMessageException(theErrorMessage);
                        }

                        string m_OTPTitle = null;

                        // The switch only fills theFullName and theEmail for the caller, and in
                        // the account branch a failed read of CMS_OTP_TITLE aborts the renew. For
                        // other types both stay null and Generate still runs, but Send then
                        // rejects the missing title and everything is rolled back.
                        switch (m_RECO.SCHDMODN_TXG)
                        {
                            // In this branch no title parameter is read. TELNEREX_Send reads it
                            // independently, so m_OTPTitle is not used afterwards.
                            case "MSTSYS-PRJ-ERP-SEC-USER":

                                USER m_USER = new USER();
                                m_USER.ID_RGD = m_RECO.ID_RGD;

                                if (!m_USER.Read(m_SqlTransaction, out theErrorMessage))
                                {
                                    throw new ErrorMessageException(theErrorMessage);
                                }

                                theFullName = m_USER.FULLNAME_TXG;
                                theEmail = m_USER.EMAIL_EML;

                                break;

                            case "MSTMDL-PRJ-ERP-CMS-ACCN":

                                if (!PARM.StaticGetValore(m_SqlTransaction, "CMS_OTP_TITLE", out m_OTPTitle, out theErrorMessage))
                                {
                                    throw new ErrorMessageException(theErrorMessage);
                                }

                                ACCN m_ACCN = new ACCN();
                                m_ACCN.ID_RGD = m_RECO.ID_RGD;

                                if (!m_ACCN.Read(m_SqlTransaction, out theErrorMessage))
                                {
                                    throw new ErrorMessageException(theErrorMessage);
                                }

                                theFullName = m_ACCN.NOME_TXG + " " + m_ACCN.COGNOME_TXG;
                                theEmail = m_ACCN.EMAIL_EML;

                                break;
                        }

                        // The order matters: TELNEREX_Send builds the link from the new JOINTOKN_UID
                        // that TELNEREX_Generate has just set on the same instance.
                        if (!m_OTPA.TELNEREX_Generate(m_SqlTransaction, out theErrorMessage))
                        {
                            throw new ErrorMessageException(theErrorMessage);
                        }

                        if (!m_OTPA.TELNEREX_Send(m_SqlTransaction, out theErrorMessage))
                        {
                            throw new ErrorMessageException(theErrorMessage);
                        }

                        // After success the old secret is gone, so a device enrolled earlier
                        // produces codes that VerifyOTP rejects until the new link is used. The
                        // new generation date also restarts both the 24-hour join window and the
                        // expiry period.
                        theOTPRenewResultType = TELNEREX_OTPRenewResultTypes.Success;
                    }

                    SqlServerDriver.CommitTransaction(m_SqlTransaction);
                }
                catch (Exception ex)
                {
                    //Rollback della transazione
                    SqlServerDriver.RollbackTransaction(m_SqlTransaction);

                    throw ex;
                }

                return true;
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                theEmail = null;
                theFullName = null;
                theOTPRenewResultType = TELNEREX_OTPRenewResultTypes.Unrenewed;

                return false;
            }
        }

        #endregion
    }
}
