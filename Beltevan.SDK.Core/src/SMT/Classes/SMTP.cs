/*
 * Maps an SMTP server record with its connection settings, credentials, retry limit, ordinal,
 * priority bounds and preferred sender. It also exposes lookups that each fill a DataTable from a
 * typed query in the SMT.Queries namespace. These lookups find a server compatible with a
 * message's priority and sender, the time band usable for a server and priority, and a backup
 * server or retry rule for a given retry count. A test method sends one fixed message through this
 * record's settings and times it. All methods return false with an ErrorMessage instead of
 * throwing.
 */
namespace Beltevan.SDK.Core.Modules.SMT.Classes
{
    using System;
    using Beltevan.SDK.Core.Platform;
    using Beltevan.SDK.Core.Platform.Data;
    using Beltevan.SDK.Core.Modules.SMT.Queries;
    
    [TableBinding("SYS_SMT_SMTP")]
    [ModelNumber("MSTSYS-PRJ-ERP-SMT-SMTP")]
    public class SMTP : BoundEntity
    {
        /// <summary>
        /// Passes the message priority and sender as the INPUT_PRIORITA_MESSAGGIO and
        /// INPUT_MITTENTE_MESSAGGIO inputs of GETSMTPCOMPATIBILE. Which servers count as compatible
        /// is decided by that query.
        /// </summary>
        public bool GetSMTPcompatibile(int thePriorityMessage, string theSenderMessage, out System.Data.DataTable theDataTable, out ErrorMessage theErrorMessage)
        {
            try
            {
                theDataTable = null;
                if (!SqlServerDriver.ReadCustomTable(new Beltevan.SDK.Core.Modules.SMT.Queries.GETSMTPCOMPATIBILE() { INPUT_PRIORITA_MESSAGGIO = { Value = thePriorityMessage }, INPUT_MITTENTE_MESSAGGIO = { Value = theSenderMessage } }, out theDataTable, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);
                return true;
            }
            catch (System.Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                theDataTable = null;
                return false;
            }
        }

        /// <summary>
        /// Looks up time bands for the given server id and message priority through
        /// GETFASCIAORARIACOMPATIBILE.
        /// </summary>
        public bool GetFasciaOrariaCompatibile(string theIdSMTP, int thePriorityMessage, out System.Data.DataTable theDataTable, out ErrorMessage theErrorMessage)
        {
            try
            {
                theDataTable = null;
                if (!SqlServerDriver.ReadCustomTable(new Beltevan.SDK.Core.Modules.SMT.Queries.GETFASCIAORARIACOMPATIBILE() { INPUT_PRIORITA_MESSAGGIO = { Value = thePriorityMessage }, INPUT_ID_SMTP = { Value = theIdSMTP } }, out theDataTable, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);
                return true;
            }
            catch (System.Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                theDataTable = null;
                return false;
            }
        }

        /// <summary>
        /// Takes the server id and the current retry count, so the backup server chosen can depend
        /// on how many attempts have already been made.
        /// </summary>
        public bool GetSMTPbackupCompatibile(string theIdSMTP, int theRetryJob, out System.Data.DataTable theDataTable, out ErrorMessage theErrorMessage)
        {
            try
            {
                theDataTable = null;
                if (!SqlServerDriver.ReadCustomTable(new Beltevan.SDK.Core.Modules.SMT.Queries.GETSMTPBACKUPCOMPATIBILE() { INPUT_RETRY_JOB = { Value = theRetryJob }, INPUT_ID_SMTP = { Value = theIdSMTP } }, out theDataTable, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);
                return true;
            }
            catch (System.Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                theDataTable = null;
                return false;
            }
        }

        /// <summary>
        /// Same inputs as the backup lookup, sent to GETREGOLARETRYSMTPCOMPATIBILE to get the retry
        /// rule instead of a server.
        /// </summary>
        public bool GetRegolaRetrySMTPcompatibile(string theIdSMTP, int theRetryJob, out System.Data.DataTable theDataTable, out ErrorMessage theErrorMessage)
        {
            try
            {
                theDataTable = null;
                if (!SqlServerDriver.ReadCustomTable(new Beltevan.SDK.Core.Modules.SMT.Queries.GETREGOLARETRYSMTPCOMPATIBILE() { INPUT_RETRY_JOB = { Value = theRetryJob }, INPUT_ID_SMTP = { Value = theIdSMTP } }, out theDataTable, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);
                return true;
            }
            catch (System.Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                theDataTable = null;
                return false;
            }
        }

        [FieldBinding("NOME_____TXG", null, true, true, "Nome")]
        [FieldRuleString("TXG", true)]
        [PartNumber("DN0366SD")]
        public string NOME_TXG;
        [FieldBinding("SERVER___TXG", null, true, true, "Parametro Server")]
        [FieldRuleString("TXG", true)]
        [PartNumber("DN1366SD")]
        public string SERVER_TXG;
        [FieldBinding("PORTA____ING", null, true, true, "Parametro Porta")]
        [FieldRuleNumeric("ING", 0)]
        [PartNumber("DN2366SD")]
        public long PORTA_ING;
        [FieldBinding("USERNAME_TXG", null, true, true, "Username")]
        [FieldRuleString("TXG", false)]
        [PartNumber("DN3366SD")]
        public string USERNAME_TXG;
        [FieldBinding("PASSWORD_TXE", null, true, true, "Password")]
        [FieldRuleString("TXE", 0, 255, null, false, null)]
        [PartNumber("DN4366SD")]
        public string PASSWORD_TXE;

        [FieldBinding("ATTIVO___SNG", null, true, true, "Attivo")]
        [FieldRuleBoolean("SNG", false)]
        [PartNumber("DN5366SD")]
        public bool ATTIVO_SNG;

        [FieldBinding("RETRYMAX_ING", null, true, true, "Massimo di tentativi di Retry ")]
        [FieldRuleNumeric("ING", 0)]
        [PartNumber("DN8366SD")]
        public long RETRYMAX_ING;
        [FieldBinding("ORDINALE_ING", null, true, true, "Ordinale")]
        [FieldRuleNumeric("ING", 0)]
        [PartNumber("HN1366SD")]
        public long ORDINALE_ING;
        [FieldBinding("SSL______SNG", null, true, true, "Usa SSL")]
        [FieldRuleBoolean("SNG", false)]
        [PartNumber("NN8376LD")]
        public bool SSL_SNG;
        /// <summary>
        /// Both priority bounds start at 1 on a new instance, so an unset record has the band 1 to
        /// 1.
        /// </summary>
        [FieldBinding("PRIOFROM_NMC", null, true, true, "Priorità da")]
        [FieldRuleNumeric(1, 5, 0, (double)1)]
        [PartNumber("DN6366SD")]
        public decimal PRIOFROM_NMC = 1;
        [FieldBinding("PRIOTO___NMC", null, true, true, "Priorità a")]
        [FieldRuleNumeric(1, 5, 0, (double)1)]
        [PartNumber("DN7366SD")]
        public decimal PRIOTO_NMC = 1;
        [FieldBinding("MITTPREF_TXG", null, true, true, "Mittente preferenziale")]
        [FieldRuleString("TXG", false)]
        [PartNumber("HN2396OD")]
        public string MITTPREF_TXG;

        /// <summary>
        /// Sends a test message from theEmailMittente to theEmailDestinazione using this record's
        /// server, port, SSL flag and credentials. On success theDurata is the send time in
        /// milliseconds; on any failure it is 0 and the method returns false.
        /// </summary>
        public bool TELNEREX_TestSMTP(string theEmailMittente, string theEmailDestinazione, out double theDurata, out ErrorMessage theErrorMessage)
        {
            try
            {
                string msg = "";

                msg += "Ciao";

                System.Net.Mail.SmtpClient clientEmail = new System.Net.Mail.SmtpClient();
                clientEmail.Host = this.SERVER_TXG;
                // The long port is cast to int; SmtpClient rejects a port of 0 or below, and that
                // error ends up in the catch.
                clientEmail.Port = (int)this.PORTA_ING;
                clientEmail.EnableSsl = this.SSL_SNG;
                // The username and password are used as given, including when null.
                clientEmail.Credentials = (global::System.Net.ICredentialsByHost)(new global::System.Net.NetworkCredential(this.USERNAME_TXG, this.PASSWORD_TXE));

                System.Net.Mail.MailMessage email = null;

                email = new System.Net.Mail.MailMessage();
                // MailAddress throws on a malformed address, which makes the test fail before any
                // connection is attempted.
                email.From = new System.Net.Mail.MailAddress(theEmailMittente);
                email.To.Add(new System.Net.Mail.MailAddress(theEmailDestinazione));
                email.IsBodyHtml = true;
                email.Subject = "Messaggio di prova da Taldaro Beltevan";
                email.BodyEncoding = global::System.Text.Encoding.UTF8;
                email.Body = msg;

                // Only the Send call is timed, so building the client and message is excluded from
                // the duration.
                DateTime start = DateTime.Now;

                clientEmail.Send(email);

                DateTime end = DateTime.Now;


                // For example, a start at 10:00:00.000 and an end at 10:00:01.250 give 1250.
                theDurata = end.Subtract(start).TotalMilliseconds;

                theErrorMessage = null;

                return true;
            }
            catch (System.Exception ex)
            {
                theErrorMessage = new ErrorMessage(ex);
                theDurata = 0;

                return false;
            }
        }
    }	// Class definition
}		// Namespace declaration
