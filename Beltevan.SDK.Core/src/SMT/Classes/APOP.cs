/*
 * Stores the settings of one POP3 mailbox as a row of SYS_SMT_APOP and copies new mail from that
 * mailbox into local mail records. DownloadMessaggiAccountPOP3Attivi reads the rows returned by
 * LISTACCOUNTPOP3ATTIVI, loads each row into a fresh APOP and calls TELNEREX_Download on it.
 * TELNEREX_Download gets a connected client from GetClient, lists the server's message identifiers
 * and asks the database which of them are already stored. Each message not yet stored becomes a
 * MESE with FILE and FPTR rows, written in its own SQL transaction. The first failure stops all
 * remaining work and comes back as false with an ErrorMessage, while messages already committed
 * stay saved.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Net;
using System.Net.Security;
using System.Threading;
using System.Web;
using OpenPop.Mime;
using OpenPop.Mime.Header;
using OpenPop.Pop3;
using Beltevan.SDK.Core.Modules.DMS.Classes;
using Beltevan.SDK.Core.Modules.SMT.Queries;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.SMT.Classes
{
    /// <summary>
    /// Each public field maps to the column named in its FieldBinding, which is the field name
    /// padded with underscores, so NOME_TXG maps to NOME_____TXG.
    /// </summary>
    [TableBinding("SYS_SMT_APOP", false, true, false)]
    [ModelNumber("MSTSYS-PRJ-ERP-SMT-APOP")]
    public class APOP : BoundEntity
    {
        [FieldBinding("ATTIVO___SNG", null, true, true, "Attivo"), FieldRuleBoolean("SNG", false), PartNumber("WN2396CD")]
        public bool ATTIVO_SNG;
        [FieldBinding("NOME_____TXG", null, true, true, "Nome"), FieldRuleString("TXG", true, null), PartNumber("WN3396CD")]
        public string NOME_TXG;
        /// <summary>
        /// Passed unchanged to Authenticate in GetClient, together with USERNAME_TXG.
        /// </summary>
        [FieldBinding("PASSWORD_TXE", null, true, true, "Password"), FieldRuleString("TXE", 0, 255, null, true, null), PartNumber("WN4396CD")]
        public string PASSWORD_TXE;
        /// <summary>
        /// Cast to int when passed to Connect in GetClient.
        /// </summary>
        [FieldBinding("PORTA____ING", null, true, true, "Parametro Porta"), FieldRuleNumeric("ING", 0d), PartNumber("WN5396CD")]
        public long PORTA_ING;
        [FieldBinding("SERVER___TXG", null, true, true, "Parametro Server"), FieldRuleString("TXG", true, null), PartNumber("WN6396CD")]
        public string SERVER_TXG;
        [FieldBinding("SSL______SNG", null, true, true, "Usa SSL"), FieldRuleBoolean("SNG", false), PartNumber("WN7396CD")]
        public bool SSL_SNG;
        [FieldBinding("USERNAME_TXG", null, true, true, "Username"), FieldRuleString("TXG", true, null), PartNumber("WN8396CD")]
        public string USERNAME_TXG;
        [FieldBinding("LASMSSRV_SNG", null, true, true, "Lascia Messagi sul Server"), FieldRuleBoolean("SNG", false), PartNumber("XN0396CD")]
        public bool LASMSSRV_SNG;
        /// <summary>
        /// When true, the raw message is also stored as a FILE named "Messaggio.eml" and linked to
        /// the mail through MESSORIG_UID.
        /// </summary>
        [FieldBinding("ALLMESSA_SNG", null, true, true, "Allega messaggio originale"), FieldRuleBoolean("SNG", false), PartNumber("YN9396CD")]
        public bool ALLMESSA_SNG;
        /// <summary>
        /// Copied into MAILDEST_EML of every mail downloaded for this account.
        /// </summary>
        [FieldBinding("EMAILADD_EML", null, true, true, "Indirizzo Email"), FieldRuleString("EML", true, null), PartNumber("ZN0396CD")]
        public string EMAILADD_EML;

        /// <summary>
        /// The summary is just the account name, so the catch branch only matters if reading the
        /// field throws.
        /// </summary>
        public override bool GetSummary(SqlTransaction theSqlTransaction, out String theSummaryText, out ErrorMessage theErrorMessage)
        {
            try
            {
                theSummaryText = NOME_TXG;
                theErrorMessage = null;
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
        /// Uses none of this instance's fields: every account comes from the query, and each row is
        /// loaded into a new APOP. A failure on one account skips all later accounts in the table.
        /// </summary>
        public bool DownloadMessaggiAccountPOP3Attivi(out ErrorMessage theErrorMessage)
        {
            try
            {
                DataTable theDataTable = null;
                if (!GetAccountPOP3Attivi(out theDataTable, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);
                foreach (DataRow theDataRow in theDataTable.Rows)
                {
                    APOP theAccount = new APOP();
                    theAccount.LoadFromDataRow(theDataRow);
                    if (!theAccount.TELNEREX_Download(out theErrorMessage))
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
        /// Wraps the LISTACCOUNTPOP3ATTIVI read so that a failure leaves theDataTable null and
        /// returns false instead of throwing.
        /// </summary>
        private bool GetAccountPOP3Attivi(out DataTable theDataTable, out ErrorMessage theErrorMessage)
        {
            try
            {
                DataTable theResultding = null;
                if (!SqlServerDriver.ReadCustomTable(new LISTACCOUNTPOP3ATTIVI(), out theResultding, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);
                theDataTable = theResultding;
                return true;
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                theDataTable = null;
                return false;
            }
        }

        /// <summary>
        /// Downloads every message on the server that has no local row with the same server
        /// identifier for this account, so running it again does not create duplicates. The
        /// connection is closed in the finally block whether or not the download succeeds.
        /// </summary>
        public bool TELNEREX_Download(out ErrorMessage theErrorMessage)
        {
            Pop3Client theClient = null;

            try
            {
                // GetClient throws if it cannot connect, and the exception is turned into the
                // returned ErrorMessage. theClient then stays null, so the finally block skips
                // Disconnect.
                theClient = GetClient();

                // An empty mailbox skips everything below and returns true with no database
                // access.
                if (theClient.GetMessageCount() > 0)
                {
                    MessageHeader theLastMessageDate = theClient.GetMessageHeaders(1);

                    var theCodDate = theLastMessageDate.Received.Count > 0 ? theLastMessageDate.Received[0].Date : theLastMessageDate.DateSent;

                    String theLowID = null;
                    String theHighID = null;

                    /* Estraggo i messaggi presenti nel server POP3 */
                    List<MessageInfo> theMessages = theClient.GetMessageInfos();

                    if (theMessages.Count == 0)
                    {
                        theErrorMessage = null;

                        return true;
                    }

                    // One pass finds the smallest and largest identifier by string CompareTo. For
                    // example, identifiers "b", "a" and "c" give low "a" and high "c". The range
                    // limits the local query to stored messages that could match.
                    foreach (MessageInfo theMessageInfo in theMessages)
                    {
                        if (theLowID == null)
                        {
                            theLowID = theMessageInfo.Identifier;
                            theHighID = theMessageInfo.Identifier;
                        }
                        else
                        {
                            if (theMessageInfo.Identifier.CompareTo(theLowID) < 0)
                                theLowID = theMessageInfo.Identifier;
                            if (theMessageInfo.Identifier.CompareTo(theHighID) > 0)
                                theHighID = theMessageInfo.Identifier;
                        }
                    }

                    /* Estraggo i messaggi nel nostro server */
                    DataTable theLocalMessages = null;
                    // Returns the local messages of this account whose identifiers fall between
                    // theLowID and theHighID. The loop below checks these rows to decide which
                    // server messages are new.
                    if (!SqlServerDriver.ReadCustomTable(new GETMESSAGGIENTRATAPRESENTI() { INPUT_HIGHID = { Value = theHighID }, INPUT_LOWID = { Value = theLowID }, INPUT_IDACCOUNT = { Value = this.ID_RGD } }, out theLocalMessages, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);

                    foreach (MessageInfo theMessageInfo in theMessages)
                    {
                        // DataTable.Select takes a filter expression, so single quotes inside the
                        // identifier are doubled to keep the string literal intact. For example,
                        // a'b becomes 'a''b'.
                        if (theLocalMessages.Select("IDMESSRV_TXG = '" + theMessageInfo.Identifier.Replace("'", "''") + "'").Length == 0)
                        {
                            /* Scarico il messaggio */
                            Message theMessage = theClient.GetMessage(theMessageInfo.Number);

                            DateTime? theMessageDate;
                            theMessageDate = null;
                            // Takes the date from the last Received header in list order. Only
                            // when there is no Received header does it fall back to DateSent,
                            // which can itself be null.
                            if (theMessage.Headers.Received.Count > 0)
                                theMessageDate = theMessage.Headers.Received[theMessage.Headers.Received.Count - 1].Date;
                            else
                                theMessageDate = theMessage.Headers.DateSent;

                            MESE theMail = new MESE();
                            theMail.OGGETTO_TXG = theMessage.Headers.Subject;
                            theMail.MAILMITT_EML = theMessage.Headers.From.Address;
                            theMail.DATARICE_DTC = theMessageDate;
                            theMail.MAILDEST_EML = EMAILADD_EML;
                            // A multipart message whose top part counts as text keeps the first
                            // plain text version. Otherwise the HTML version is preferred, then
                            // plain text, and with neither the body is empty and flagged as HTML.
                            if (theMessage.MessagePart.IsMultiPart)
                            {
                                if (theMessage.MessagePart.IsText)
                                {
                                    theMail.TESTO_TXX = theMessage.FindFirstPlainTextVersion().GetBodyAsText();
                                    theMail.HTML_SNG = false;
                                }
                                else
                                {
                                    if (theMessage.FindFirstHtmlVersion() != null)
                                    {
                                        theMail.TESTO_TXX = theMessage.FindFirstHtmlVersion().GetBodyAsText();
                                        theMail.HTML_SNG = true;
                                    }
                                    else if (theMessage.FindFirstPlainTextVersion() != null)
                                    {
                                        theMail.TESTO_TXX = theMessage.FindFirstPlainTextVersion().GetBodyAsText();
                                        theMail.HTML_SNG = false;
                                    }
                                    else
                                    {
                                        theMail.TESTO_TXX = "";
                                        theMail.HTML_SNG = true;
                                    }
                                }
                            }
                            else
                            {
                                // A single-part body is stored as is. It is flagged HTML unless it
                                // is text of a type other than text/html, so text/plain gives
                                // false while text/html or an image part gives true.
                                theMail.TESTO_TXX = theMessage.MessagePart.GetBodyAsText();
                                theMail.HTML_SNG = !theMessage.MessagePart.IsText || theMessage.MessagePart.ContentType.MediaType.ToLower() == "text/html";
                            }
                            theMail.IDMESSMT_TXC = theMessage.Headers.MessageId;
                            theMail.IDAPOP_UID = this.ID_RGD;
                            // The SHA1 hash of the raw message bytes is stored with the mail.
                            theMail.HASH_TXG = Utility.GetFileHashSHA1(theMessage.RawMessage);
                            theMail.IDMESSRV_TXG = theMessageInfo.Identifier;
                            // Only High importance marks the mail as urgent; normal and low both
                            // give false.
                            theMail.URGENTE_SNG = theMessage.Headers.Importance == System.Net.Mail.MailPriority.High;

                            // FILE.Create takes no transaction here, so the original message file
                            // and the attachment files below are created before the message's
                            // transaction opens.
                            FILE theFileOriginal = null;

                            if (this.ALLMESSA_SNG)
                            {
                                theFileOriginal = new FILE();
                                if (!theFileOriginal.Create(theMessage.RawMessage, "Messaggio.eml", theMessageDate.Value, out theErrorMessage))
                                    throw new ErrorMessageException(theErrorMessage);
                            }

                            List<FPTR> theFPTRs = new List<FPTR>();

                            // Each attachment becomes a FILE dated with the message's DateSent,
                            // plus an FPTR that is kept in memory until the mail row exists.
                            foreach (MessagePart theAttachment in theMessage.FindAllAttachments())
                            {
                                FILE theFile = new FILE();
                                if (!theFile.Create(theAttachment.Body, theAttachment.FileName, theMessage.Headers.DateSent, out theErrorMessage))
                                    throw new ErrorMessageException(theErrorMessage);
                                FPTR theFPTR = new FPTR();
                                theFPTR.IDFILE_UID = theFile.ID_RGD;
                                // && binds tighter than ||, so the role is "RMSU" when the
                                // attachment is marked inline or when its file name appears in the
                                // body text, and "AMSU" otherwise. For example, a non-inline
                                // "logo.png" whose name appears in the HTML body gets "RMSU".
                                theFPTR.RUOLO_TXC = theAttachment.ContentDisposition != null && theAttachment.ContentDisposition.Inline || theMail.TESTO_TXX.Contains(theAttachment.FileName) ? "RMSU" : "AMSU";
                                theFPTRs.Add(theFPTR);
                            }


                            // Each message gets its own transaction, so a failure rolls back only
                            // the rows of that message.
                            SqlTransaction theSqlTransaction = SqlServerDriver.GetTransaction();

                            try
                            {
                                // The link to the original message is prepared before the mail is
                                // created because the mail row needs MESSORIG_UID. Complete then
                                // runs after Create so the link can refer to the saved mail.
                                FPTR fullmime = null;

                                if (theFileOriginal != null)
                                {
                                    if (!FPTR.Prepare(theSqlTransaction, theMail, "MESSORIG_UID", theFileOriginal.ID_RGD, out fullmime, out theErrorMessage))
                                        throw new ErrorMessageException(theErrorMessage);

                                    theMail.MESSORIG_UID = fullmime.ID_RGD;
                                }

                                if (theMail.Create(theSqlTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success)
                                    throw new ErrorMessageException(theErrorMessage);

                                if (fullmime != null)
                                {
                                    if (!fullmime.Complete(theSqlTransaction, theMail, out theErrorMessage))
                                        throw new ErrorMessageException(theErrorMessage);
                                }

                                // The attachment links can only be saved now, because IDENTITY_UID
                                // needs the ID_RGD that Create assigned to the mail.
                                foreach (FPTR theFPTR in theFPTRs)
                                {
                                    theFPTR.IDENTITY_UID = theMail.ID_RGD;

                                    if (theFPTR.Create(theSqlTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success)
                                        throw new ErrorMessageException(theErrorMessage);
                                }


                                // The "DLEGG" status is set inside the same transaction, so the
                                // mail is committed already carrying it.
                                if (theMail.SetNativeStatus("DLEGG", theSqlTransaction, null, null, out theErrorMessage) != BoundEntity.SetNativeStatusResult.Success)
                                    throw new ErrorMessageException(theErrorMessage);

                                SqlServerDriver.CommitTransaction(theSqlTransaction);
                            }
                            catch (Exception ex)
                            {
                                // The exception is thrown again after the rollback, so the outer
                                // catch ends the whole download and skips the remaining messages.
                                SqlServerDriver.RollbackTransaction(theSqlTransaction);
                                throw ex;
                            }
                        }
                    }
                }

                theErrorMessage = null;
                return true;
            }
            catch (Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                return false;
            }
            finally
            {
                if (theClient != null)
                    theClient.Disconnect();
            }
        }

        /// <summary>
        /// Tries to connect and authenticate up to eleven times (i from 0 to 10) on the same
        /// Pop3Client. A retry happens only when the exception's stack trace contains
        /// "StartReadFrame", with a 10 second wait in between. Any other error is thrown at once.
        /// </summary>
        private Pop3Client GetClient()
        {
            try
            {
                Pop3Client theClient = new Pop3Client();
                // ServicePointManager.SecurityProtocol is static, so this TLS 1.0/1.1/1.2 setting
                // applies to the whole process, not only this client.
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
                for (int i = 0; i <= 10; i++)
                {
                    try
                    {
                        // Both the receive and send timeouts are 60000 ms, and the server
                        // certificate is checked by ValidateServerCertificate.
                        theClient.Connect(SERVER_TXG, (int)PORTA_ING, SSL_SNG, 60000, 60000, new RemoteCertificateValidationCallback(ValidateServerCertificate));
                        theClient.Authenticate(USERNAME_TXG, PASSWORD_TXE, AuthenticationMethod.UsernameAndPassword);
                        return theClient;
                    }
                    catch (Exception ex)
                    {
                        if (ex.StackTrace.Contains("StartReadFrame"))
                        {
                            // On the last attempt the error is thrown instead of waiting, so in
                            // the worst case about 100 seconds of sleeping come before the final
                            // failure.
                            if (i == 10)
                                throw ex;
                            else
                            {
                                Thread.Sleep(10000);
                            }
                        }
                        else
                            throw ex;
                    }
                }
                throw new Exception("Unable to create Pop3Client");
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Accepts the server certificate only when SSL reports no policy errors of any kind.
        /// </summary>
        public static bool ValidateServerCertificate(object sender, System.Security.Cryptography.X509Certificates.X509Certificate certificate, System.Security.Cryptography.X509Certificates.X509Chain chain, System.Net.Security.SslPolicyErrors sslPolicyErrors)
        {
            return sslPolicyErrors == System.Net.Security.SslPolicyErrors.None;
        }
    }
}
