/*
 * Holds one-time numeric codes, each row tied to a parent OTP transaction record (OTPT), and
 * handles creating, delivering and verifying them. When a code is created, the pre-insert hook
 * sets an expiry five minutes after the database server's clock and draws a six-digit random
 * number. The post-insert hook then queues an HTML e-mail carrying the code to the address stored
 * on the parent transaction. TELNEREX_VerifyOTP later finds the code by transaction id inside its
 * own SQL transaction and compares the submitted text with the zero-padded stored number.
 * Depending on the result, it moves the code and its transaction to verified/completed or
 * cancelled states, or raises the attempt counter. Status codes CREAT, VERIF and ANNUL come from
 * the date-field attributes, while COMPL is a state of the parent transaction.
 */
using System;
using System.Data.SqlClient;
using System.Security.Cryptography;

using Beltevan.SDK.Core.Modules.APP.Classes;
using Beltevan.SDK.Core.Modules.SEC.Queries;
using Beltevan.SDK.Core.Modules.SMT.Classes;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Core.Modules.SEC.Classes
{
    /// <summary>
    /// Classe che rappresenta gli OTP (One Time Password)
    /// </summary>
    [TableBinding(@"SYS_SEC_OTPC", false, true, false)]
    [ModelNumber(@"MSTSYS-PRJ-ERP-SEC-OTPC")]
    public class OTPC : BoundEntity
    {
        #region Tipologie enumerative

        /// <summary>
        /// Risultati delle prove di verifica di un OTP
        /// </summary>
        public enum TELNEREX_OTPVerificationResultTypes
        {
            /// <summary>
            /// Codice errato e ancora verificabile
            /// </summary>
            OTPWrong = 0,
            /// <summary>
            /// Codice corretto
            /// </summary>
            Success = 1,
            /// <summary>
            /// Codice insesistente o scaduto
            /// </summary>
            SecretCodeNotFoundOrExpired = 2,
            /// <summary>
            /// Numero di tentativi esauriti
            /// </summary>
            TooMuchFailure = 3,
            /// <summary>
            /// Errore di verifica non riconducibile ad un esito di prova
            /// </summary>
            Unverified = 4,
            /// <summary>
            /// Nessun esito di prova
            /// </summary>
            None = 5
        }

        #endregion

        #region Dati

        /// <summary>
        /// Id transazione OTP
        /// </summary>
        [FieldBinding(@"IDOTPT___UID", null, false, false, "Id transazione OTP")]
        [FieldRuleString(@"UID", true, null)]
        [ParentBinding(typeof(OTPT))]
        [PartNumber(@"CN1396RD")]
        public string IDOTPT_UID;

        /// <summary>
        /// Numero OTP
        /// </summary>
        [FieldBinding(@"OTPNUM___NMC", null, false, false, "Numero OTP")]
        [FieldRuleNumeric(1, 999999, 0, 0)]
        [PartNumber(@"CN2396RD")]
        public decimal OTPNUM_NMC;

        /// <summary>
        /// Data scadenza
        /// </summary>
        [FieldBinding(@"DTSCADEN_DTC", null, true, false, "Data scadenza")]
        [FieldRuleDate]
        [PartNumber(@"CN3396RD")]
        public DateTime? DTSCADEN_DTC;

        /// <summary>
        /// Data creazione
        /// </summary>
        [FieldBinding(@"DTCREAZ__DTR", "GETDATE()", false, false, "Data creazione")]
        [FieldRuleDate(@"DTR", true, 0)]
        [PartNumber(@"CN4396RD")]
        [FieldStatusBinding(@"OTP creato", @"CREAT")]
        [FieldStatusTransition(null, 10, @"Crea OTP")]
        public DateTime? DTCREAZ_DTR;

        /// <summary>
        /// Data annullamento
        /// </summary>
        [FieldBinding(@"DTANNUL__DTC", null, true, false, "Data annullamento")]
        [FieldRuleDate]
        [PartNumber(@"CN5396RD")]
        [FieldStatusBinding(@"Annullato", @"ANNUL")]
        [FieldStatusTransition("CREAT", 20, @"Annulla OTP")]
        public DateTime? DTANNUL_DTC;

        /// <summary>
        /// Data verifica
        /// </summary>
        [FieldBinding(@"DTVERIF__DTC", null, true, false, "Data verifica")]
        [FieldRuleDate]
        [PartNumber(@"CN6396RD")]
        [FieldStatusBinding(@"Verificato", @"VERIF")]
        [FieldStatusTransition("CREAT", 10, @"Verifica OTP")]
        public DateTime? DTVERIF_DTC;

        /// <summary>
        /// Numero di tentativi di verifica
        /// </summary>
        [FieldBinding(@"TRYCOUNT_ING", null, true, false, "Numero di tentativi di verifica")]
        [FieldRuleNumeric(@"ING", 0)]
        [PartNumber(@"CN7396RD")]
        public long TRYCOUNT_ING;

        /// <summary>
        /// Canale di invio
        /// </summary>
        [FieldBinding(@"CANALE___TXC", null, false, false, "Canale di invio")]
        [FieldRuleString(1, 1, null, true, null)]
        [PartNumber(@"CN8396RD")]
        public string CANALE_TXC;

        #endregion

        #region Motore

        /// <summary>
        /// OnBeforeCreate
        /// </summary>
        protected override bool OnBeforeCreate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                // 5 minuti di durata della veridicità dell'OTP
                ErrorMessage myErrorMessage = null;
                DateTime? myServerDate = null;
                // The expiry is based on the database server's clock, read through the same
                // transaction, rather than on the local machine's clock. This keeps it consistent
                // with any time comparison done on the server side.
                if (!SqlServerDriver.GetServerDate(out myServerDate, theSqlTransaction, out myErrorMessage))
                {
                    throw new ErrorMessageException(myErrorMessage);
                }

                // For example, a server time of 10:00:00 gives an expiry of 10:05:00. The five
                // minutes must stay in step with the "5 minuti" text in the e-mail body built by
                // CreateEmailOTPMessage.
                DTSCADEN_DTC = myServerDate.Value.AddMinutes(5);

                // Estrai casualmente un codice da 6 cifre
                OTPNUM_NMC = GenerateOTP();

                theErrorMessage = null;
                return true;
            }
            catch (Exception myException)
            {
                // Any exception, including the wrapped failure from GetServerDate, is turned into
                // an ErrorMessage and a false return instead of being allowed to escape the hook.
                theErrorMessage = new ErrorMessage(myException);
                return false;
            }
        }

        /// <summary>
        /// OnAfterCreate
        /// </summary>
        protected override bool OnAfterCreate(SqlTransaction theSqlTransaction, ref bool theNeedReload, out ErrorMessage theErrorMessage)
        {
            try
            {
                ErrorMessage myErrorMessage = null;
                // The channel codes W, E and S all lead to the same e-mail message. Any other
                // value of CANALE_TXC sends nothing, but the hook still succeeds.
                switch (CANALE_TXC)
                {
                    // Invio E-Mail, WhatsApp o SMS
                    // (per il momento è prevista solo la logica di invio per e-mail)
                    case "W":
                    case "E":
                    case "S":

                        // This runs after the row is inserted and shares the insert's transaction,
                        // so OTPNUM_NMC and IDOTPT_UID already hold their final values. A failure
                        // is rethrown so that the hook returns false.
                        if (!CreateEmailOTPMessage(theSqlTransaction, out myErrorMessage))
                        {
                            throw new ErrorMessageException(myErrorMessage);
                        }
                        break;
                }

                // theNeedReload is left as the caller passed it, because the hook changes nothing
                // on this entity after the insert.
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
        /// Generazione codice OPT
        /// </summary>
        private int GenerateOTP()
        {
            string myNumber = "";

            // A cryptographic generator is used so the code cannot be predicted from earlier
            // codes. The using block disposes it after the six draws.
            using (RandomNumberGenerator myRandomGenerator = RandomNumberGenerator.Create())
            {
                byte[] myBytes = new byte[4];
                for (int i = 0; i < 6; i++)
                {
                    myRandomGenerator.GetBytes(myBytes);
                    // Each draw reads 4 random bytes as an unsigned 32-bit value and keeps the
                    // remainder modulo 10. This always yields a single digit from 0 to 9.
                    int myRandom = (int)(BitConverter.ToUInt32(myBytes, 0) % 10);
                    myNumber += myRandom.ToString();
                }
            }

            // The conversion drops leading zeros, so the string "004217" becomes 4217, and any
            // result lies between 0 and 999999. Callers restore the six characters with
            // ToString("000000").
            int myOTP = Convert.ToInt32(myNumber);
            return myOTP;
        }

        #endregion

        #region Richieste esterne

        /// <summary>
        /// Verifica OTP
        /// </summary>
        public bool TELNEREX_VerifyOTP(string theTransactionId, string theOTP, object theCustomData,
                                  out TELNEREX_OTPVerificationResultTypes theOTPVerificationResultType, out ErrorMessage theErrorMessage)
        {
            try
            {
                ErrorMessage myErrorMessage = null;
                // One transaction covers the lookup, the reads and every status or counter change
                // below. The outcome is therefore committed as a whole or rolled back as a whole.
                SqlTransaction mySqlTransaction = SqlServerDriver.GetTransaction();
                try
                {
                    // Verifica se la richiesta di verifica ID transazione OTP corrisponde ad un ID transazione OTP registrato
                    GETOTPBYTRANSACTION myGETOTPBYTRANSACTION = new GETOTPBYTRANSACTION() { INPUT_IDOTPT = { Value = theTransactionId } };
                    System.Data.DataTable myDataTable = null;
                    // The query selects code rows for the given transaction id, and the result
                    // must contain exactly one row to continue.
                    if (!SqlServerDriver.ReadCustomTable(myGETOTPBYTRANSACTION, mySqlTransaction, out myDataTable, out myErrorMessage))
                    {
                        throw new ErrorMessageException(myErrorMessage);
                    }

                    // L'ID transazione OTP non concide con l'ID transazione OTP registrato sul DB nei tempi stabiliti (segreto non trovato o scaduto)
                    if (myDataTable.Rows.Count != 1)
                    {
                        // Both zero rows and several rows are reported as not found or expired.
                        // The method returns true because the lookup itself ran without error, so
                        // callers must read the outcome from theOTPVerificationResultType rather
                        // than from the return value.
                        SqlServerDriver.CommitTransaction(mySqlTransaction);
                        theOTPVerificationResultType = TELNEREX_OTPVerificationResultTypes.SecretCodeNotFoundOrExpired;
                        theErrorMessage = null;
                        theCustomData = null;
                        return true;
                    }

                    // Creazione oggetto OTPC
                    OTPC myOTPC = new OTPC();
                    // Loading the row gives this fresh OTPC instance the stored key and values.
                    // Its later SetNativeStatus or Update calls therefore act on that same
                    // database record.
                    myOTPC.LoadFromDataRow(myDataTable.Rows[0]);

                    // Creazione oggetto OTPT
                    OTPT myOTPT = new OTPT();
                    // The parent transaction is read by the caller-supplied id, because its state
                    // is changed alongside the code's state.
                    myOTPT.ID_RGD = theTransactionId;
                    if (!myOTPT.Read(mySqlTransaction, out myErrorMessage))
                    {
                        throw new ErrorMessageException(myErrorMessage);
                    }

                    // Verifica corrispondenza OTP
                    decimal myOTPDB = myOTPC.OTPNUM_NMC;
                    // The submitted text must equal the six-character zero-padded form exactly. A
                    // stored 4217 matches only "004217"; "4217", an input with spaces, or null
                    // counts as a wrong attempt.
                    if (myOTPDB.ToString("000000") == theOTP)
                    {
                        // On a match, the code moves to VERIF first and then the transaction moves
                        // to COMPL, which receives theCustomData. If either change fails, the
                        // exception triggers the rollback below, so neither state change is kept.
                        theOTPVerificationResultType = TELNEREX_OTPVerificationResultTypes.Success;

                        // Imposta lo stato VERIFICA su OTPC
                        if (myOTPC.SetNativeStatus("VERIF", mySqlTransaction, null, null, out myErrorMessage) != BoundEntity.SetNativeStatusResult.Success)
                        {
                            throw new ErrorMessageException(myErrorMessage);
                        }

                        // Imposta lo stato COMPLETO su OTPT
                        if (myOTPT.SetNativeStatus("COMPL", mySqlTransaction, null, theCustomData, out myErrorMessage) != BoundEntity.SetNativeStatusResult.Success)
                        {
                            throw new ErrorMessageException(myErrorMessage);
                        }
                    }
                    else
                    {
                        // The counter is checked before it is increased. Starting from 0, wrong
                        // attempts one to five store counts 1 to 5 and report OTPWrong. The sixth
                        // wrong attempt finds 5 and cancels both the code and the transaction.
                        long myTryCount = myOTPC.TRYCOUNT_ING;

                        // Incremento esauritio -> Imposto stato ANNULLATO su OTPC e OTPT
                        if (myTryCount == 5) 
                        {
                            // Imposta lo stato ANNULLATO su OTPC
                            if (myOTPC.SetNativeStatus("ANNUL",mySqlTransaction, null, null, out myErrorMessage) != BoundEntity.SetNativeStatusResult.Success)
                            {
                                throw new ErrorMessageException(myErrorMessage);
                            }

                            // Imposta lo stato ANNULLATO su OTPT
                            if (myOTPT.SetNativeStatus("ANNUL", mySqlTransaction, null, null, out myErrorMessage) != BoundEntity.SetNativeStatusResult.Success)
                            {
                                throw new ErrorMessageException(myErrorMessage);
                            }

                            // After both records are cancelled, a later call can still find the
                            // same row, depending on what GETOTPBYTRANSACTION filters.
                            theOTPVerificationResultType = TELNEREX_OTPVerificationResultTypes.TooMuchFailure;
                        }
                        else
                        {
                            // Incremento numero di tentativi a DB
                            myTryCount++;
                            // The new count is saved through Update inside the shared transaction,
                            // so it persists only when the commit below succeeds.
                            myOTPC.TRYCOUNT_ING = myTryCount;
                            if (myOTPC.Update(mySqlTransaction, out myErrorMessage) != BoundEntity.UpdateResult.Success)
                            {
                                throw new ErrorMessageException(myErrorMessage);
                            }
                            theOTPVerificationResultType = TELNEREX_OTPVerificationResultTypes.OTPWrong;
                        }
                    }

                    // A single commit applies whichever status changes or counter update the
                    // chosen branch made.
                    SqlServerDriver.CommitTransaction(mySqlTransaction);
                    theErrorMessage = null;
                    theCustomData = null;
                    return true;
                }
                catch (Exception myException)
                {
                    // The rollback discards every partial write, and the exception is rethrown so
                    // the outer handler can report it.
                    SqlServerDriver.RollbackTransaction(mySqlTransaction);
                    throw myException;
                }
            }
            catch (Exception myException)
            {
                // Any failure, whether in reading, comparing, updating or committing, ends as
                // Unverified with a false return and an ErrorMessage. This separates a technical
                // error from a wrong code.
                theErrorMessage = new ErrorMessage(myException);
                theOTPVerificationResultType = TELNEREX_OTPVerificationResultTypes.Unverified;
                theCustomData = null;
                return false;
            }
        }


        /// <summary>
        /// Creazione del messaggio di posta elettronica con il codice OTP
        /// </summary>
        private bool CreateEmailOTPMessage(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                ErrorMessage myErrorMessage = null;

                // Legge la transazione OTP
                OTPT myOTPT = new OTPT();
                // The parent transaction supplies the recipient address and the name used in the
                // subject. It is read through the insert's transaction, so it must already exist
                // within that transaction's view.
                myOTPT.ID_RGD = IDOTPT_UID;
                if (!myOTPT.Read(theSqlTransaction, out myErrorMessage))
                {
                    throw new ErrorMessageException(myErrorMessage);
                }

                // Legge i parametri del mittente di posta elettronica dalla tabella di configurazione di Beltevan
                string myMAILMITT_EML = null;
                // The sender address comes from the configuration parameter SEC_OTPCODE_EMAILMITT.
                // A lookup error is rethrown, and a missing value (null) is reported below as a
                // logical violation.
                if (!PARM.StaticGetValore(theSqlTransaction, @"SEC_OTPCODE_EMAILMITT", out myMAILMITT_EML, out theErrorMessage))
                {
                    throw new ErrorMessageException(theErrorMessage);
                }

                if (myMAILMITT_EML == null)
                {
                    throw new ErrorMessageException(new ErrorMessage("Configurare l'indirizzo e-mail mittente (Parametro SEC_OTPCODE_EMAILMITT)", ErrorMessage.ErrorMessageTypes.LogicalViolation));
                }

                // Messaggio in HTML
                string myStringOTP1 = OTPNUM_NMC.ToString("000000").Substring(0, 1);
                string myStringOTP2 = OTPNUM_NMC.ToString("000000").Substring(1, 1);
                string myStringOTP3 = OTPNUM_NMC.ToString("000000").Substring(2, 1);
                string myStringOTP4 = OTPNUM_NMC.ToString("000000").Substring(3, 1);
                string myStringOTP5 = OTPNUM_NMC.ToString("000000").Substring(4, 1);
                string myStringOTP6 = OTPNUM_NMC.ToString("000000").Substring(5, 1);
                // The six single-character strings hold the digits of the zero-padded code, one
                // each. For example, 4217 is padded to "004217" and split into 0, 0, 4, 2, 1, 7.
                string myHTMLMessageBody1 = "";

                // Intestazione
                myHTMLMessageBody1 += @"<div align=center>" + Environment.NewLine;

                // C.T.A. 1
                myHTMLMessageBody1 += @"<p style='font-family:arial; font-size:12.0pt'>&nbsp;</p>" + Environment.NewLine;

                myHTMLMessageBody1 += @"<table cellspacing=0 cellpadding=0 style='background:#DBE5F1;border-collapse:collapse;border:none'>" + Environment.NewLine;
                myHTMLMessageBody1 += @"<tr>" + Environment.NewLine;
                myHTMLMessageBody1 += @"<td width=100% valign=top style='border:solid 1.0pt;background:#F3F7FB;padding:5.4pt 5.4pt 5.4pt 5.4pt;'>" + Environment.NewLine;
                myHTMLMessageBody1 += @"<p style='font-family:arial'><span style='font-size:16.0pt;color:#595959;'>Codice di conferma</span></p>" + Environment.NewLine;
                myHTMLMessageBody1 += @"<p style='font-family:arial; font-size:12.0pt'>per procedere con l'operazione in oggetto inserisci, ove richiesto, il seguente codice temporaneo:</p>" + Environment.NewLine;
                myHTMLMessageBody1 += @"<p style='font-family:arial; font-size:24.0pt; text-align:center'>" + Environment.NewLine;
                // Each digit is drawn in its own bordered box. All boxes except the last have a
                // 20px margin, which spaces the six boxes evenly without trailing space after the
                // final one.
                myHTMLMessageBody1 += @"<span style='margin:20px; padding:10px; border:solid 1px #bbbbbb'>" + myStringOTP1 + "</span>";
                myHTMLMessageBody1 += @"<span style='margin:20px; padding:10px; border:solid 1px #bbbbbb'>" + myStringOTP2 + "</span>";
                myHTMLMessageBody1 += @"<span style='margin:20px; padding:10px; border:solid 1px #bbbbbb'>" + myStringOTP3 + "</span>";
                myHTMLMessageBody1 += @"<span style='margin:20px; padding:10px; border:solid 1px #bbbbbb'>" + myStringOTP4 + "</span>";
                myHTMLMessageBody1 += @"<span style='margin:20px; padding:10px; border:solid 1px #bbbbbb'>" + myStringOTP5 + "</span>";
                myHTMLMessageBody1 += @"<span style='padding:10px; border:solid 1px #bbbbbb'>" + myStringOTP6 + "</span>" + Environment.NewLine;
                myHTMLMessageBody1 += @"</p>" + Environment.NewLine;
                // The stated expiry duplicates the AddMinutes(5) in OnBeforeCreate, and the two
                // values must be changed together.
                myHTMLMessageBody1 += @"<p style='font-family:arial; font-size:12.0pt'>Questo codice scadrà tra 5 minuti.</p>" + Environment.NewLine;
                myHTMLMessageBody1 += @"</td>" + Environment.NewLine;
                myHTMLMessageBody1 += @"</tr>" + Environment.NewLine;
                myHTMLMessageBody1 += @"</table>" + Environment.NewLine;

                // C.T.A. 2
                myHTMLMessageBody1 += @"<p style='font-family:arial; font-size:12.0pt'>&nbsp;</p>" + Environment.NewLine;

                myHTMLMessageBody1 += @"<table cellspacing=0 cellpadding=0 style='border-collapse:collapse;border:none'>" + Environment.NewLine;
                myHTMLMessageBody1 += @"<tr>" + Environment.NewLine;
                myHTMLMessageBody1 += @"<td width=397 valign=top style='width:297.7pt;border:none;border-top:solid #A6A6A6 1.0pt;padding:0cm 5.4pt 0cm 5.4pt'>" + Environment.NewLine;
                myHTMLMessageBody1 += @"<p align=center style='font-family:arial; text-align:center'><span style='font-size:10.0pt;color:#7F7F7F;'>Messaggio generato ed inviato da </span><span style='font-size:10.0pt;color:#558ED5;'><a href=""https://www.software-vendor.example/software/target/aziende""><span style='color:#558ED5;'>Beltevan</span></a></span><span style='font-size:10.0pt;color:#7F7F7F;'></span></p>" + Environment.NewLine;
                myHTMLMessageBody1 += @"</td>" + Environment.NewLine;
                myHTMLMessageBody1 += @"</tr>" + Environment.NewLine;
                myHTMLMessageBody1 += @"</table>" + Environment.NewLine;

                myHTMLMessageBody1 += @"</div>" + Environment.NewLine;

                // This only creates a message record in state READY, with priority 5 and the HTML
                // flag set. Nothing in this method sends the e-mail itself.
                MESS myMESS = new MESS()
                {
                    PRIORITA_NMC = 5,
                    MAILDEST_EML = myOTPT.EMAIL_EML,
                    MAILMITT_EML = myMAILMITT_EML,
                    HTML_SNG = true,
                    OGGETTO_TXG = myOTPT.NOME_TXG + " - Codice di conferma",
                    TESTO_TXX = myHTMLMessageBody1,
                    STATO_TXC = "READY"
                };

                // The message is created in the same transaction as the code row, so it shares
                // that transaction's commit or rollback.
                if (myMESS.Create(theSqlTransaction, out myErrorMessage) != BoundEntity.CreateResult.Success)
                {
                    throw new ErrorMessageException(myErrorMessage);
                }

                theErrorMessage = null;
                return true;
            }
            catch (Exception myException)
            {
                // Failures are returned as an ErrorMessage. OnAfterCreate then rethrows them, so
                // the creation hook as a whole reports false.
                theErrorMessage = new ErrorMessage(myException);
                return false;
            }
        }

        #endregion
    }
}
