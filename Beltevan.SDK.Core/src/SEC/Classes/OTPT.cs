/*
 * Manages an OTP verification transaction stored in SYS_SEC_OTPT. Each transaction is tied to a
 * RECO record and owns OTPC codes, each sent over the channel in CANALE_TXC. Before insert,
 * creating the row sets a 30-minute expiry and a try count of 1. Once the row has its ID_RGD, it
 * issues the first OTPC inside the same SqlTransaction. APIRequestNewOTP and
 * TELNEREX_RequestNewOTP resend a code: they cancel pending OTPCs, create a new one and raise the
 * count, and they cancel the whole transaction once the count reaches 5. When the status becomes
 * COMPL or ANNUL, OnAfterSetNativeStatus reports the outcome to the entity behind RECO and clears
 * TEMPDATA_TXE.
 */
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.API;
using Beltevan.SDK.Core.Platform.Data;
using System;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Xml.Serialization;

namespace Beltevan.SDK.Core.Modules.SEC.Classes
{
        [TableBinding("SYS_SEC_OTPT", false, true)]
        [ModelNumber("MSTSYS-PRJ-ERP-SEC-OTPT")]
        public class OTPT : BoundEntity
        {
                /// <summary>
                /// Links the transaction to the RECO row whose bound entity is notified in
                /// OnAfterSetNativeStatus once the transaction completes or is cancelled.
                /// </summary>
                [FieldBinding("IDRECO___UID", null, false, false, "Id Entità")]
                [PartNumber("BN9396RD")]
                [ParentBinding(typeof(RECO))]
                [FieldRuleString("UID", true, null)]
                public string IDRECO_UID = null;

                [FieldBinding("CODICE___TXG", null, false, false, "Codice")]
                [PartNumber("BN4396RD")]
                [FieldRuleString("TXG", true, null)]
                public string CODICE_TXG = null;

                /// <summary>
                /// The column default GETDATE() fills the creation date on the server. The status
                /// attributes tie this field to status CREAT, which is declared with no source
                /// status, so CREAT marks the starting state.
                /// </summary>
                [FieldBinding("DTCREAZ__DTR", "GETDATE()", false, false, "Data creazione")]
                [PartNumber("BN5396RD")]
                [FieldRuleDate("DTR", true, 0)]
                [FieldStatusBinding("Transazione creata", "CREAT")]
                [FieldStatusTransition(null, 10, "Crea transazione")]
                public DateTime? DTCREAZ_DTR = null;

                /// <summary>
                /// OnBeforeCreate sets this to the server time plus 30 minutes, so any value given
                /// before Create is overwritten.
                /// </summary>
                [FieldBinding("DTSCAD___DTC", null, false, false, "Data scadenza")]
                [PartNumber("BN6396RD")]
                [FieldRuleDate(0, 3155378112000000000, true, true, 0)]
                public DateTime? DTSCAD_DTC = null;

                /// <summary>
                /// Tied to status ANNUL, whose transition names CREAT as its source.
                /// TELNEREX_RequestNewOTP sets this status once the try count reaches 5.
                /// </summary>
                [FieldBinding("DTANNULL_DTC", null, true, true, "Data annullamento")]
                [PartNumber("BN7396RD")]
                [FieldRuleDate(0, 3155378112000000000, true, false, 0)]
                [FieldStatusBinding("Annullata", "ANNUL")]
                [FieldStatusTransition("CREAT", 20, "Annulla transazione")]
                public DateTime? DTANNULL_DTC = null;

                /// <summary>
                /// Tied to status COMPL, also reached from CREAT. When COMPL is reached,
                /// OnAfterSetNativeStatus calls TELNEREX_OTPVerificationSucceed on the RECO entity.
                /// </summary>
                [FieldBinding("DTCOMPL__DTC", null, true, false, "Data completamento")]
                [PartNumber("BN8396RD")]
                [FieldRuleDate(0, 3155378112000000000, true, false, 0)]
                [FieldStatusBinding("Transazione completata", "COMPL")]
                [FieldStatusTransition("CREAT", 10, "Completa transazione")]
                public DateTime? DTCOMPL_DTC = null;

                [FieldBinding("NUMCELL__CEL", null, false, false, "Numero cellulare")]
                [PartNumber("EN2396RD")]
                [FieldRuleString("CEL", false, null)]
                public string NUMCELL_CEL = null;

                [FieldBinding("EMAIL____EML", null, false, false, "Indirizzo email")]
                [PartNumber("EN3396RD")]
                [FieldRuleString("EML", false, null)]
                public string EMAIL_EML = null;

                /// <summary>
                /// Counts the OTPs issued, including the first. OnBeforeCreate sets it to 1 and
                /// TELNEREX_RequestNewOTP caps it.
                /// </summary>
                [FieldBinding("TRYCOUNT_ING", null, true, false, "Numero di OTP inviati")]
                [PartNumber("EN4396RD")]
                [FieldRuleNumeric("ING", 0)]
                public long TRYCOUNT_ING = 0;

                /// <summary>
                /// Exactly one character long. It holds one of the CANALE_ constants below and is
                /// copied to every OTPC this transaction creates, both the first and each resend.
                /// </summary>
                [FieldBinding("CANALE___TXC", null, false, false, "Canale di trasmissione dell'OTP")]
                [PartNumber("EN5396RD")]
                [FieldRuleString(1, 1, null, true, null)]
                public string CANALE_TXC = null;
                /// <summary>
                /// Values allowed in CANALE_TXC, one letter per channel, which each OTPC receives
                /// unchanged.
                /// </summary>
                public const string CANALE_EMAIL = "E";
                public const string CANALE_WHATSAPP = "W";
                public const string CANALE_SMS = "S";

                [FieldBinding("NOME_____TXG", null, false, false, "NOME")]
                [PartNumber("HN0396RD")]
                [FieldRuleString("TXG", true, null)]
                public string NOME_TXG = null;

                /// <summary>
                /// Up to 1000 characters of scratch data for the transaction.
                /// OnAfterSetNativeStatus clears it and saves the row once the transaction is
                /// completed or cancelled.
                /// </summary>
                [FieldBinding("TEMPDATA_TXE", null, true, false, "Repository temporaneo della transazione")]
                [PartNumber("HN3396RD")]
                [FieldRuleString("TXE", 0, 1000, null, false, null)]
                public string TEMPDATA_TXE = null;

                /// <summary>
                /// Request body for APIRequestNewOTP; verificationTransactionId is the ID_RGD of
                /// the OTPT row to resend a code for.
                /// </summary>
                [Serializable()]
                public class requestNewOTPInputParams
                {
                        public string verificationTransactionId { get; set; }
                }
                /// <summary>
                /// API output. resultType holds the name of an TELNEREX_RequestNewOTPResultTypes value.
                /// </summary>
                [Serializable()]
                public class requestNewOTPOutput
                {
                        public string resultType { get; set; }
                }

                /// <summary>
                /// Outcome codes of TELNEREX_RequestNewOTP. Success and the four refusal values
                /// come with a true return, Error with false. The API passes the chosen name
                /// through as a string.
                /// </summary>
                public enum TELNEREX_RequestNewOTPResultTypes
                {
                        Success,
                        TransactionNotFound,
                        TransactionCanceled,
                        TransactionAlreadyCompleted,
                        TooMuchRequests,
                        None,
                        Error
                }

                /// <summary>
                /// API entry point. Refusals such as a canceled, completed or exhausted transaction
                /// come back as resultType with true. Only a failure inside TELNEREX_RequestNewOTP
                /// produces an error.
                /// </summary>
                public bool APIRequestNewOTP(APIRequestContext theAPIRequestContext, requestNewOTPInputParams theRequestNewOTPInputParams, out requestNewOTPOutput theRequestNewOTPOutput, out ErrorMessage theErrorMessage)
                {
                        // Any exception other than APIExceptionBase ends in the last catch,
                        // including a NullReferenceException from a null
                        // theRequestNewOTPInputParams. That catch sets the output to null, sets
                        // the error and returns false.
                        try
                        {
                                theRequestNewOTPOutput = new requestNewOTPOutput();

                                TELNEREX_RequestNewOTPResultTypes aResultType = TELNEREX_RequestNewOTPResultTypes.None;
                                // Used only as a call target. TELNEREX_RequestNewOTP loads the real
                                // transaction by id.
                                var aOTPT = new OTPT();

                                // A false return means TELNEREX_RequestNewOTP hit an exception and
                                // reported Error. Throwing here moves that error into the catch
                                // blocks below instead of returning a result.
                                if (!aOTPT.TELNEREX_RequestNewOTP(theRequestNewOTPInputParams.verificationTransactionId, out aResultType, out theErrorMessage))
                                {
                                        throw new ErrorMessageException(theErrorMessage);
                                }

                                // The enum name becomes the string, for example TooMuchRequests
                                // when the fifth resend request cancels the transaction.
                                theRequestNewOTPOutput.resultType = aResultType.ToString();
                                return true;
                        }
                        catch (APIExceptionBase theException)
                        {
                                // API exceptions go to the caller unchanged instead of being
                                // folded into theErrorMessage.
                                throw theException;
                        }
                        catch (Exception theException)
                        {
                                theErrorMessage = new ErrorMessage(theException);
                                theRequestNewOTPOutput = null;
                                return false;
                        }
                }

                /// <summary>
                /// Runs before the row is inserted and fixes the expiry and the counter regardless
                /// of what the caller set.
                /// </summary>
                protected override bool OnBeforeCreate(SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
                {
                        try
                        {
                                ErrorMessage aErrorMessage = null;

                                DateTime? aDateTime = null;

                                // Takes the time from the database server, not the local clock, so
                                // the expiry matches the GETDATE() default used for DTCREAZ_DTR.
                                if (!SqlServerDriver.GetServerDate(out aDateTime, theSqlTransaction, out aErrorMessage))
                                {
                                        throw new ErrorMessageException(aErrorMessage);
                                }

                                // Example: a server time of 10:00 gives an expiry of 10:30. A null
                                // server date makes .Value throw, and the catch turns that into a
                                // false return.
                                DTSCAD_DTC = aDateTime.Value.AddMinutes(30);
                                // Assigned after the expiry and overwriting any caller value; the
                                // first code counts as try number one.
                                TRYCOUNT_ING = 1;

                                theErrorMessage = null;
                                return true;
                        }
                        catch (Exception theException)
                        {
                                theErrorMessage = new ErrorMessage(theException);
                                return false;
                        }
                }
                /// <summary>
                /// Runs after insert, when ID_RGD is known, and issues the first OTPC on the same
                /// SqlTransaction, so the transaction and its first code are committed together.
                /// </summary>
                protected override bool OnAfterCreate(SqlTransaction theSqlTransaction, ref bool theNeedReload, out ErrorMessage theErrorMessage)
                {
                        try
                        {
                                ErrorMessage aErrorMessage = null;

                                // The child copies the channel and points back to this row through
                                // IDOTPT_UID; nothing else is set here.
                                var aOTPC = new OTPC
                                {
                                        CANALE_TXC = CANALE_TXC,
                                        IDOTPT_UID = this.ID_RGD
                                };

                                if (aOTPC.Create(theSqlTransaction, out aErrorMessage) != CreateResult.Success)
                                {
                                        throw new ErrorMessageException(aErrorMessage);
                                }

                                theErrorMessage = null;
                                return true;
                        }
                        catch (Exception theException)
                        {
                                theErrorMessage = new ErrorMessage(theException);
                                return false;
                        }
                }

                /// <summary>
                /// Only the terminal statuses COMPL and ANNUL do anything; every other status
                /// change returns true with nothing done.
                /// </summary>
                protected override bool OnAfterSetNativeStatus(SqlTransaction theSqlTransaction, string theCurrentNativeStatusCode, string thePreviousNativeStatusCode, object theCustomData, out ErrorMessage theErrorMessage)
                {
                        try
                        {
                                ErrorMessage aErrorMessage = null;

                                if (theCurrentNativeStatusCode == "COMPL" || theCurrentNativeStatusCode == "ANNUL")
                                {
                                        // Loads the RECO row named by IDRECO_UID and asks it for
                                        // the BoundEntity it stands for, so the outcome is
                                        // reported to that entity rather than to RECO itself.
                                        var aRECO = new RECO
                                        {
                                                ID_RGD = this.IDRECO_UID
                                        };

                                        if (!aRECO.Read(theSqlTransaction, out aErrorMessage))
                                        {
                                                throw new ErrorMessageException(aErrorMessage);
                                        }

                                        BoundEntity aEntity = null;

                                        if (!aRECO.GetBoundEntityInstance(theSqlTransaction, out aEntity, out aErrorMessage))
                                        {
                                                throw new ErrorMessageException(aErrorMessage);
                                        }

                                        object pRes = null;

                                        switch (theCurrentNativeStatusCode)
                                        {
                                                // On success the entity may return a value, which is
                                                // written into slot 0 of theCustomData. A caller
                                                // reaching COMPL must therefore pass a string array
                                                // with at least one element whenever such a value
                                                // can come back. Otherwise the cast or the index
                                                // throws and the method returns false.
                                                case "COMPL":
                                                        if (!aEntity.TELNEREX_OTPVerificationSucceed(theSqlTransaction, this, out pRes, out aErrorMessage))
                                                        {
                                                                throw new ErrorMessageException(aErrorMessage);
                                                        }
                                                        if (pRes != null)
                                                        {
                                                                ((string[])theCustomData)[0] = pRes.ToString();
                                                        }
                                                        break;

                                                // On cancellation the entity's return value is
                                                // ignored and theCustomData is never touched, which
                                                // lets TELNEREX_RequestNewOTP pass null for it.
                                                case "ANNUL":
                                                        if (!aEntity.TELNEREX_OTPVerificationFails(theSqlTransaction, this, out pRes, out aErrorMessage))
                                                        {
                                                                throw new ErrorMessageException(aErrorMessage);
                                                        }
                                                        break;

                                                default:
                                                        break;
                                        }


                                        // Both outcomes discard the temporary data and save the
                                        // row on the same SqlTransaction through UpdateRaw.
                                        TEMPDATA_TXE = null;

                                        if (this.UpdateRaw(theSqlTransaction, out aErrorMessage) != UpdateResult.Success)
                                        {
                                                throw new ErrorMessageException(aErrorMessage);
                                        }
                                }

                                theErrorMessage = null;
                                return true;
                        }
                        catch (Exception theException)
                        {
                                theErrorMessage = new ErrorMessage(theException);
                                return false;
                        }
                }

                /// <summary>
                /// Resends an OTP inside a SqlTransaction it opens itself. Refusals roll back, or
                /// commit when they have changed data, and return true with a refusal code. Any
                /// exception rolls back and returns false with Error.
                /// </summary>
                public bool TELNEREX_RequestNewOTP(string theTransactionId, out TELNEREX_RequestNewOTPResultTypes theRequestNewOTPResultType, out ErrorMessage theErrorMessage)
                {
                        try
                        {
                                ErrorMessage aErrorMessage = null;

                                var aSqlTransaction = SqlServerDriver.GetTransaction();

                                try
                                {
                                        var aOTPT = new OTPT();
                                        aOTPT.ID_RGD = theTransactionId;

                                        // When Exists returns false with no error, the row is
                                        // simply missing. With an error message, the exception
                                        // path replaces the TransactionNotFound set just before
                                        // with Error.
                                        if (!aOTPT.Exists(aSqlTransaction, out aErrorMessage))
                                        {
                                                theRequestNewOTPResultType = TELNEREX_RequestNewOTPResultTypes.TransactionNotFound;

                                                if (aErrorMessage != null)
                                                {
                                                        throw new ErrorMessageException(aErrorMessage);
                                                }

                                                SqlServerDriver.RollbackTransaction(aSqlTransaction);

                                                theErrorMessage = null;
                                                return true;
                                        }

                                        if (!aOTPT.Read(aSqlTransaction, out aErrorMessage))
                                        {
                                                throw new ErrorMessageException(aErrorMessage);
                                        }

                                        // Terminal statuses refuse the request. Nothing has been
                                        // written yet, so rolling back only releases the
                                        // transaction.
                                        if (aOTPT.GetNativeStatusCode() == "ANNUL")
                                        {
                                                SqlServerDriver.RollbackTransaction(aSqlTransaction);
                                                theRequestNewOTPResultType = TELNEREX_RequestNewOTPResultTypes.TransactionCanceled;
                                                theErrorMessage = null;
                                                return true;
                                        }

                                        if (aOTPT.GetNativeStatusCode() == "COMPL")
                                        {
                                                SqlServerDriver.RollbackTransaction(aSqlTransaction);
                                                theRequestNewOTPResultType = TELNEREX_RequestNewOTPResultTypes.TransactionAlreadyCompleted;
                                                theErrorMessage = null;
                                                return true;
                                        }

                                        // Worked count: creation sets 1 and each successful resend
                                        // adds 1, so four resends raise it to 2, 3, 4 and 5. The
                                        // fifth request finds 5 and cancels instead, which caps
                                        // the total at five codes.
                                        if (aOTPT.TRYCOUNT_ING >= 5)
                                        {
                                                // Unlike the other refusals, this cancellation is
                                                // committed, so later calls see ANNUL and return
                                                // TransactionCanceled.
                                                if (aOTPT.SetNativeStatus("ANNUL", aSqlTransaction, null, null, out aErrorMessage) != SetNativeStatusResult.Success)
                                                {
                                                        throw new ErrorMessageException(aErrorMessage);
                                                }

                                                SqlServerDriver.CommitTransaction(aSqlTransaction);

                                                theRequestNewOTPResultType = TELNEREX_RequestNewOTPResultTypes.TooMuchRequests;
                                                theErrorMessage = null;
                                                return true;
                                        }

                                        var aOTPC = new OTPC();
                                        var aOTPCDataTable = new DataTable();

                                        // Loads every OTPC whose IDOTPT___UID column points to
                                        // this transaction into a DataTable, then rebuilds each
                                        // row as an OTPC object.
                                        if (!aOTPC.Read(new BoundEntity.ParentReference(aOTPT, "IDOTPT___UID"), aOTPCDataTable, aSqlTransaction, out aErrorMessage))
                                        {
                                                throw new ErrorMessageException(aErrorMessage);
                                        }

                                        foreach (DataRow aOTPCDataRow in aOTPCDataTable.Rows)
                                        {
                                                aOTPC = new OTPC();
                                                aOTPC.LoadFromDataRow(aOTPCDataRow);

                                                // Any still-pending code is cancelled, so only the
                                                // code created below stays usable.
                                                if (aOTPC.GetNativeStatusCode() == "CREAT")
                                                {
                                                        if (aOTPC.SetNativeStatus("ANNUL", aSqlTransaction, null, null, out aErrorMessage) != SetNativeStatusResult.Success)
                                                        {
                                                                throw new ErrorMessageException(aErrorMessage);
                                                        }
                                                }

                                                // A verified code means the transaction already
                                                // succeeded. Rolling back here also undoes any
                                                // cancellations made on earlier rows of this loop.
                                                if (aOTPC.GetNativeStatusCode() == "VERIF")
                                                {
                                                        SqlServerDriver.RollbackTransaction(aSqlTransaction);
                                                        theRequestNewOTPResultType = TELNEREX_RequestNewOTPResultTypes.TransactionAlreadyCompleted;
                                                        theErrorMessage = null;
                                                        return true;
                                                }
                                        }

                                        // The new code copies the channel from the transaction, so
                                        // a resend always uses the channel chosen at creation.
                                        aOTPC = new OTPC();
                                        aOTPC.CANALE_TXC = aOTPT.CANALE_TXC;
                                        aOTPC.IDOTPT_UID = aOTPT.ID_RGD;

                                        if (aOTPC.Create(aSqlTransaction, out aErrorMessage) != CreateResult.Success)
                                        {
                                                throw new ErrorMessageException(aErrorMessage);
                                        }

                                        // The counter and the new code are committed together; if
                                        // Update fails, the inner catch rolls back the new OTPC as
                                        // well.
                                        aOTPT.TRYCOUNT_ING++;

                                        if (aOTPT.Update(aSqlTransaction, out aErrorMessage) != UpdateResult.Success)
                                        {
                                                throw new ErrorMessageException(aErrorMessage);
                                        }

                                        SqlServerDriver.CommitTransaction(aSqlTransaction);

                                        theRequestNewOTPResultType = TELNEREX_RequestNewOTPResultTypes.Success;
                                        theErrorMessage = null;
                                        return true;
                                }
                                catch (Exception theInnerException)
                                {
                                        // Every failure after the transaction is opened rolls back
                                        // here, so a partial resend, such as codes cancelled
                                        // without a new one issued, is never committed.
                                        SqlServerDriver.RollbackTransaction(aSqlTransaction);
                                        throw theInnerException;
                                }


                        }
                        catch (Exception theException)
                        {
                                // Error is the only result paired with false; theErrorMessage
                                // carries the exception.
                                theErrorMessage = new ErrorMessage(theException);
                                theRequestNewOTPResultType = TELNEREX_RequestNewOTPResultTypes.Error;
                                return false;
                        }
                }
        }
}
