/*
 * Persists user accounts and handles their authentication: password and token login, password
 * change, lock and unlock, and a phone flow of OTP activation, PIN setup, PIN login, PIN change
 * and PIN reset. The API* methods call the matching core method and return the result enum's name
 * in resultType. They fill other outputs only on the success value, rethrow API exceptions and
 * turn any other exception into theErrorMessage with a false return. Core methods work inside one
 * SQL transaction and roll back on most rejections. A wrong password or PIN is committed so the
 * shared FAILSNUM_ING counter grows, and the third failure locks the account. On success they
 * create a 60-minute ACSS session. PIN change and reset keep the hashed new PIN on an OTPT
 * transaction until TELNEREX_OTPVerificationSucceed applies it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using Beltevan.SDK.Core;
using Beltevan.SDK.Core.Modules;
using Beltevan.SDK.Core.Modules.SEG.Classes;
using Beltevan.SDK.Core.Modules.SEG.Queries;
using Beltevan.SDK.Core.Modules.SEC.Classes;
using Beltevan.SDK.Core.Modules.PRI.Classes;
using Beltevan.SDK.Core.Modules.DDB.Classes;
using Beltevan.SDK.Core.Modules.DMS.Classes;
using Beltevan.SDK.Core.Modules.CMS.Queries;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using MobileApi = Beltevan.SDK.Core.Platform.API;

namespace Beltevan.SDK.Core.Modules.CMS.Classes
{
    /// <summary>
    /// Binds the class to table MDL_CMS_ACCN. Each public field below maps to a column through its
    /// FieldBinding, and the inherited ID_RGD is the row key used by Read, Exists, Update and the
    /// ParentReference lookups. The login, PIN and activation methods report in two layers. The
    /// bool return is false only when an exception was caught and wrapped in theErrorMessage. A
    /// business rejection, such as a wrong password, returns true with the reason in a result enum.
    /// </summary>
    [Beltevan.SDK.Core.Platform.Data.ModelNumber("MSTMDL-PRJ-ERP-CMS-ACCN")]
    [Beltevan.SDK.Core.Platform.Data.TableBinding("MDL_CMS_ACCN", false, true, false)]
    public class ACCN : Beltevan.SDK.Core.Platform.Data.BoundEntity
    {
        #region Inner classes
        /// <summary>
        /// Body of the username and password login call. APILogin passes ipAddress and userAgent
        /// through to Login, which stores them on the ACSS session row it creates when
        /// authentication succeeds.
        /// </summary>
        [Serializable]
        public class loginInputParams
        {
            public string username { get; set; }
            public string password { get; set; }
            public string userAgent { get; set; }
            public string ipAddress { get; set; }
        }

        /// <summary>
        /// Body of the login call that also sets a new password. newPassword is rejected as
        /// WeakPassword when it equals password ignoring case, or when USER.ValidatePassword
        /// refuses it for the given username. Both checks run before any database access.
        /// </summary>
        [Serializable]
        public class loginAndChangePasswordInputParams
        {
            public string username { get; set; }
            public string password { get; set; }
            public string newPassword { get; set; }
            public string userAgent { get; set; }
            public string ipAddress { get; set; }
        }

        /// <summary>
        /// Body of the password change call. It carries no account id: APIChangePassword takes the
        /// account from the request context's accountId, so the caller must already be logged in.
        /// </summary>
        [Serializable]
        public class changePasswordInputParams
        {
            public string password { get; set; }
            public string newPassword { get; set; }
        }

        /// <summary>
        /// Body of the phone activation call. phoneNumber is validated and normalized with the IT
        /// national prefix before the account lookup. deviceId, deviceOS and appVersion are written
        /// onto the new device row of type M that the activation creates.
        /// </summary>
        [Serializable]
        public class activatePhoneDeviceInputParams
        {
            public string phoneNumber { get; set; }
            public string deviceId { get; set; }
            public string deviceOS { get; set; }
            public string appVersion { get; set; }
        }

        /// <summary>
        /// Body of the first OTP check in phone activation; verificationTransactionId is the
        /// firstVerificationTransactionId returned by the activation call.
        /// </summary>
        [Serializable]
        public class verifyFirstOTPForPhoneDeviceActivationInputParams
        {
            public string verificationTransactionId { get; set; }
            public string otpCode { get; set; }
        }

        /// <summary>
        /// Body of the second OTP check in phone activation; verificationTransactionId is the
        /// secondVerificationTransactionId returned by the first check.
        /// </summary>
        [Serializable]
        public class verifySecondOTPForPhoneDeviceActivationInputParams
        {
            public string verificationTransactionId { get; set; }
            public string otpCode { get; set; }
        }

        /// <summary>
        /// Body of the PIN setup call. accountId selects the account to read, and deviceId must
        /// match, ignoring case, the single active device registered for that account.
        /// </summary>
        [Serializable]
        public class setPINInputParams
        {
            public string accountId { get; set; }
            public string deviceId { get; set; }
            public string pinCode { get; set; }
        }

        /// <summary>
        /// Body of the PIN login call. appVersion is stored on the session as the text
        /// appVersion=&lt;value&gt;, and deviceOS is passed where the password login passes the
        /// user agent.
        /// </summary>
        [Serializable]
        public class loginByPINInputParams
        {
            public string accountId { get; set; }
            public string pinCode { get; set; }
            public string deviceOS { get; set; }
            public string ipAddress { get; set; }
            public string deviceId { get; set; }
            public string appVersion { get; set; }
        }

        /// <summary>
        /// Body of the PIN change request. oldPINCode is checked against the stored PIN and counts
        /// toward the lockout on a mismatch. newPINCode is held, hashed, on an OTP transaction
        /// until that OTP is confirmed.
        /// </summary>
        [Serializable]
        public class changePINInputParams
        {
            public string accountId { get; set; }
            public string oldPINCode { get; set; }
            public string newPINCode { get; set; }
            public string deviceId { get; set; }
        }

        /// <summary>
        /// Body of the PIN reset request. Unlike a change it needs no old PIN, and the hashed
        /// newPINCode travels through two OTP transactions before it is stored.
        /// </summary>
        [Serializable]
        public class resetPINInputParams
        {
            public string accountId { get; set; }
            public string newPINCode { get; set; }
            public string deviceId { get; set; }
        }

        /// <summary>
        /// Body of the first OTP check in a PIN reset; verificationTransactionId is the
        /// firstVerificationTransactionId from the reset request.
        /// </summary>
        [Serializable]
        public class verifyFirstOTPForResetPINInputParams
        {
            public string verificationTransactionId { get; set; }
            public string otpCode { get; set; }
        }

        /// <summary>
        /// Body of the second OTP check in a PIN reset; verificationTransactionId is the
        /// secondVerificationTransactionId returned by the first check.
        /// </summary>
        [Serializable]
        public class verifySecondOTPForResetPINInputParams
        {
            public string verificationTransactionId { get; set; }
            public string otpCode { get; set; }
        }

        /// <summary>
        /// Body of the OTP check that completes a PIN change; verificationTransactionId is the
        /// changePINVerificationTransactionId from the change request.
        /// </summary>
        [Serializable]
        public class verifyOTPForChangePINInputParams
        {
            public string verificationTransactionId { get; set; }
            public string otpCode { get; set; }
        }

        /// <summary>
        /// Body of the call that returns the company name and logo for a device. deviceId must
        /// match the account's single active device.
        /// </summary>
        [Serializable]
        public class getActivationInfoInputParams
        {
            public string accountId { get; set; }
            public string deviceId { get; set; }
        }

        /// <summary>
        /// Body of the PIN check used during phone activation. verificationTransactionId names a
        /// PINT record, which carries the account and an expiry time.
        /// </summary>
        [Serializable]
        public class verifyPINForPhoneDeviceActivationInputParams
        {
            public string verificationTransactionId { get; set; }
            public string PINCode { get; set; }
        }

        /// <summary>
        /// Result of both login calls. resultType is the name of a LoginResultTypes value.
        /// sessionId and fullName are filled only when it is Authenticated, and sessionId is the
        /// ID_RGD of the ACSS row created for the session.
        /// </summary>
        [Serializable]
        public class loginOutput
        {
            public string sessionId { get; set; }
            public string fullName { get; set; }
            public string resultType { get; set; }
        }

        /// <summary>
        /// Result of the password change; resultType is the name of a ChangePaswordResultTypes
        /// value.
        /// </summary>
        [Serializable]
        public class changePasswordOutput
        {
            public string resultType { get; set; }
        }

        /// <summary>
        /// Result of phone activation; firstVerificationTransactionId is set only when resultType
        /// is ActivationSuccessfullyInitiated.
        /// </summary>
        [Serializable]
        public class activatePhoneDeviceOutput
        {
            public string firstVerificationTransactionId { get; set; }
            public string resultType {get;set;}
        }

        /// <summary>
        /// Result of the first activation OTP check. On Success, secondVerificationTransactionId is
        /// set and accountHavePINCode tells which kind of record it names. For any other outcome
        /// both keep their defaults, null and false.
        /// </summary>
        [Serializable]
        public class verifyFirstOTPForPhoneDeviceActivationOutput
        {
            public bool accountHavePINCode { get; set; }
            public string secondVerificationTransactionId { get; set; }
            public string resultType { get; set; }
        }

        /// <summary>
        /// Result of the second activation OTP check; accountId is filled only on Success, from the
        /// custom data of the verification.
        /// </summary>
        [Serializable]
        public class verifySecondOTPForPhoneDeviceActivationOutput
        {
            public string accountId { get; set; }
            public string resultType { get; set; }
        }

        /// <summary>
        /// Result of PIN setup; resultType is the name of a SetPinResultTypes value.
        /// </summary>
        [Serializable]
        public class setPINOutput
        {
            public string resultType { get; set; }
        }

        /// <summary>
        /// Result of PIN login. sessionId, fullName, email and userName are filled only when
        /// resultType is Authenticated, from a fresh read of the account.
        /// </summary>
        [Serializable]
        public class loginByPINOutput
        {
            public string sessionId { get; set; }
            public string fullName { get; set; }
            public string resultType { get; set; }
            public string email { get; set; }
            public string userName { get; set; }
        }

        /// <summary>
        /// Result of a PIN change request. changePINVerificationTransactionId is set only when
        /// resultType is ChangePINSuccessfullyInitiated, and it is the id of the OTP transaction to
        /// confirm.
        /// </summary>
        [Serializable]
        public class changePINOutput
        {
            public string changePINVerificationTransactionId { get; set; }
            public string resultType { get; set; }
        }

        /// <summary>
        /// Result of the OTP check that completes a PIN change; only the verification outcome is
        /// returned.
        /// </summary>
        [Serializable]
        public class verifyOTPForChangePINOutput
        {
            public string resultType { get; set; }
        }

        /// <summary>
        /// Result of a PIN reset request; firstVerificationTransactionId is set only when
        /// resultType is ResetPINSuccessfullyInitiated.
        /// </summary>
        [Serializable]
        public class resetPINOutput
        {
            public string firstVerificationTransactionId { get; set; }
            public string resultType { get; set; }
        }

        /// <summary>
        /// Result of the first reset OTP check; secondVerificationTransactionId is set only on
        /// Success.
        /// </summary>
        [Serializable]
        public class verifyFirstOTPForResetPINOutput
        {
            public string secondVerificationTransactionId { get; set; }
            public string resultType { get; set; }
        }

        /// <summary>
        /// Result of the second reset OTP check; only the verification outcome is returned.
        /// </summary>
        [Serializable]
        public class verifySecondOTPForResetPINOutput
        {
            public string resultType { get; set; }
        }

        /// <summary>
        /// Result of the activation info call. companyName and companyLogoFilePointer are copied
        /// only on Success. Even then they stay null when the account's contact is missing, is not
        /// of type A, or has no logo.
        /// </summary>
        [Serializable]
        public class getActivationInfoOutput
        {
            public string resultType { get; set; }
            public string companyName { get; set; }
            public FPTR.filePointer companyLogoFilePointer { get; set; }
        }

        /// <summary>
        /// Result of the activation PIN check; accountId is filled only when resultType is
        /// PINVerified.
        /// </summary>
        [Serializable]
        public class verifyPINForPhoneDeviceActivationOutput
        {
            public string accountId { get; set; }
            public string resultType { get; set; }
        }

        /// <summary>
        /// Outcome of the three login methods. UsernameOrPasswordWrong also covers a missing or
        /// canceled account and an invalid token, so callers cannot tell these cases apart.
        /// PasswordExpired comes only from the username and password Login, and WeakPassword only
        /// from LoginAndChangePassword. Error accompanies a false return, and None is the value the
        /// API wrappers start from.
        /// </summary>
        public enum LoginResultTypes
        {
            UsernameOrPasswordWrong,
            PasswordExpired,
            UserLocked,
            WeakPassword,
            Authenticated,
            None,
            Error,
            UserNotVerified
        }

        /// <summary>
        /// Outcome of ChangePassword. WeakPassword covers both a new password equal to the current
        /// one ignoring case and one refused by USER.ValidatePassword. Error accompanies a false
        /// return.
        /// </summary>
        public enum ChangePaswordResultTypes
        {
            PasswordWrong,
            WeakPassword,
            Changed,
            None,
            Error
        }

        /// <summary>
        /// Outcome of phone activation. DeviceAlreadyActivated and DeviceLocked come from the
        /// status of an existing device row for the same account, device id and OS.
        /// UnknownMobilePhoneNumber means the normalized number did not match exactly one account.
        /// </summary>
        public enum PhoneActivationResultTypes
        {
            InvalidMobilePhoneNumber,
            UnknownMobilePhoneNumber,
            DeviceAlreadyActivated,
            DeviceLocked,
            ActivationSuccessfullyInitiated,
            None,
            Error
        }

        /// <summary>
        /// Outcome of TELNEREX_VerifyPIN. AccountNotExists here means the account linked to the PIN
        /// transaction is canceled. VerificationTransactionExpired means the transaction's expiry
        /// time is before the server time.
        /// </summary>
        public enum verifyPINResultTypes
        {
            AccountNotExists,
            UserLocked,
            PINWrong,
            PINNotSet,
            PINVerified,
            VerificationTransactionNotFound,
            VerificationTransactionExpired,
            None,
            Error
        }

        /// <summary>
        /// Outcome of TELNEREX_SetPin. PINAlreadySet stops a stored PIN from being overwritten
        /// here; in this class a stored PIN is replaced through the change or reset flows instead.
        /// DeviceNotYetConfigured means no active device was found.
        /// </summary>
        public enum SetPinResultTypes
        {
            InvalidPin,
            Success,
            None,
            Error,
            AccountIsLocked,
            PINAlreadySet,
            DeviceNotYetConfigured,
            WrongDeviceId,
            AccountIsCanceled
        }

        /// <summary>
        /// Outcome of PIN login. AccountNotExists covers both an unknown id and a canceled account.
        /// DeviceNotYetConfiguredOrIsLocked means the account has no active device row.
        /// </summary>
        public enum LoginByPINResultTypes
        {
            AccountNotExists,
            PINWrong,
            WrongDeviceId,
            PINNotSet,
            UserLocked,
            Authenticated,
            DeviceNotYetConfiguredOrIsLocked,
            None,
            Error
        }

        /// <summary>
        /// Outcome of a PIN change request. ChangePINSuccessfullyInitiated means only that the OTP
        /// transaction was created; the PIN itself changes when that OTP succeeds.
        /// </summary>
        public enum changePINResultTypes
        {
            AccountNotExists,
            AccountIsLocked,
            AccountIsCanceled,
            DeviceNotYetConfiguredOrIsLocked,
            WrongDeviceId,
            PINNotSet,
            InvalidNewPIN,
            WrongPIN,
            ChangePINSuccessfullyInitiated,
            None,
            Error
        }

        /// <summary>
        /// Outcome of a PIN reset request. ResetPINSuccessfullyInitiated means the first OTP
        /// transaction was created; the PIN is not yet replaced.
        /// </summary>
        public enum resetPINResultTypes
        {
            AccountNotExists,
            AccountIsLocked,
            AccountIsCanceled,
            DeviceNotYetConfiguredOrIsLocked,
            WrongDeviceId,
            PINNotSet,
            InvalidNewPIN,
            ResetPINSuccessfullyInitiated,
            None,
            Error
        }

        /// <summary>
        /// Outcome of TELNEREX_GetActivationInfo. The account checks run in the order locked,
        /// canceled, PIN not set, and the device checks follow them.
        /// </summary>
        public enum GetActivationInfoResultTypes
        {
            Success,
            None,
            Error,
            PINNotSet,
            AccountIsLocked,
            DeviceNotYetConfigured,
            WrongDeviceId,
            AccountIsCanceled
        }
        #endregion
        #region Constructors
        /// <summary>
        /// Parameterless constructor. Callers set ID_RGD and call Read, or use LoadFromDataRow, to
        /// populate the instance.
        /// </summary>
        public ACCN()
        {
        }
        #endregion

        #region Virtual properties
        /// <summary>
        /// Responsible contact. OnBeforeCreate fills it from the owner entity when that owner is a
        /// CONT and the field is empty. TELNEREX_GetActivationInfo reads this contact for the
        /// company name and logo.
        /// </summary>
        [PartNumber("XN0366UD")]
        [FieldBinding("IDCONTAT_UID", null, true, true, "Id Contatto Responsabile")]
        [FieldRuleString("UID", false, null)]
        [ParentBinding(typeof(Beltevan.SDK.Core.Modules.SEG.Classes.CONT))]
        public string IDCONTAT_UID;

        /// <summary>
        /// Culture of the account, required. OnBeforeCreate and OnBeforeUpdate read this CULT and
        /// use its IDINFO_UID and IDGRUP_UID to drive privacy subscriptions and group membership. A
        /// culture that cannot be read aborts the save.
        /// </summary>
        [PartNumber("KN7366ID")]
        [FieldBinding("IDCULTUR_UID", null, true, true, "Id Culture")]
        [FieldRuleString("UID", true, null)]
        [ParentBinding(typeof(Beltevan.SDK.Core.Modules.CMS.Classes.CULT))]
        public string IDCULTUR_UID;

        /// <summary>
        /// User contact. AssociaContattoUtilizzatore sets it to an existing person contact that
        /// matches surname, name and e-mail, or to a newly created one. The privacy and group steps
        /// act on this contact only when it is set.
        /// </summary>
        [PartNumber("AN5376ID")]
        [FieldBinding("IDCONTUT_UID", null, true, true, "Id Contatto Utilizzatore")]
        [FieldRuleString("UID", false, null)]
        [ParentBinding(typeof(Beltevan.SDK.Core.Modules.SEG.Classes.CONT))]
        public string IDCONTUT_UID;

        /// <summary>
        /// Hash of the password. New passwords are stored through CreatePassword (SHA-256), while
        /// the password checks also accept the CreatePassword2 (SHA-1) form, so a row holding
        /// either hash can log in.
        /// </summary>
        [PartNumber("KN4366ID")]
        [FieldBinding("PASSWORD_TXG", null, true, true, "Password")]
        [FieldRuleString("TXG", true, null)]
        public string PASSWORD_TXG;

        /// <summary>
        /// Login name. OnBeforeCreate and OnBeforeUpdate refuse the save when GETUSERNAMEACCOUNT
        /// returns any row for it. Login throws when FINDACCOUNTBYUSERNAME returns more than one
        /// account for it.
        /// </summary>
        [PartNumber("KN6366ID")]
        [FieldBinding("USERNAME_TXG", null, true, true, "UserName")]
        [FieldRuleString("TXG", true, null)]
        public string USERNAME_TXG;

        [PartNumber("KN2366ID")]
        [FieldBinding("IDUNLTOK_UID", null, true, false, "Id Token Cambio Password")]
        [FieldRuleString("UID", false, null)]
        public string IDUNLTOK_UID;

        [PartNumber("WN9366UD")]
        [FieldBinding("NOTE_____TXX", null, true, true, "Note")]
        [FieldRuleString("TXX", false, null)]
        public string NOTE_TXX;

        [PartNumber("EN8376DD")]
        [FieldBinding("IDPASSRN_UID", null, true, true, "Id Rinnovo Password")]
        [FieldRuleString("UID", false, null)]
        public string IDPASSRN_UID;

        /// <summary>
        /// Last successful login, set to server time by each successful login. In the username
        /// logins a null value before that update is what makes theFirstLogin true.
        /// </summary>
        [PartNumber("JN9366ID")]
        [FieldBinding("DATAULLG_DTC", null, true, false, "Data Ultimo Login")]
        [FieldRuleDate(0, 3155378112000000000, true, false, 0L)]
        public DateTime? DATAULLG_DTC;

        /// <summary>
        /// E-mail. It is copied onto the OTP transactions, required by the PIN reset and its second
        /// phase, and used when matching or creating the user contact.
        /// </summary>
        [PartNumber("KN0366ID")]
        [FieldBinding("EMAIL____EML", null, true, false, "E-mail")]
        [FieldRuleString("EML", false, null)]
        public string EMAIL_EML;

        /// <summary>
        /// Identification date, set to server time on create. The username logins return
        /// UserNotVerified while it is null, and new privacy subscriptions take it as their date.
        /// </summary>
        [PartNumber("JN7366ID")]
        [FieldBinding("DATAIDEN_DTC", null, true, false, "Data di Identificazione")]
        [FieldRuleDate(0, 3155378112000000000, true, false, 0L)]
        public DateTime? DATAIDEN_DTC;

        /// <summary>
        /// Cancellation date. A non-null value makes logins answer as if the account did not exist,
        /// and makes the PIN operations return their canceled or not-exists result.
        /// </summary>
        [PartNumber("JN6366ID")]
        [FieldBinding("DATACANC_DTC", null, true, false, "Data di Cancellazione")]
        [FieldRuleDate(0, 3155378112000000000, true, false, 0L)]
        public DateTime? DATACANC_DTC;

        [PartNumber("KN3366ID")]
        [FieldBinding("NOME_____TXG", null, true, false, "Nome")]
        [FieldRuleString("TXG", false, null)]
        public string NOME_TXG;

        [PartNumber("JN4366ID")]
        [FieldBinding("COGNOME__TXG", null, true, false, "Cognome")]
        [FieldRuleString("TXG", false, null)]
        public string COGNOME_TXG;

        /// <summary>
        /// Date the password was set. It defaults to server time on create and is reset by
        /// LoginAndChangePassword. Login reports PasswordExpired once 180 days have passed since
        /// this date by server time.
        /// </summary>
        [PartNumber("JN8366ID")]
        [FieldBinding("DATAPASS_DTC", null, true, false, "Data inserimento Password")]
        [FieldRuleDate(0, 3155378112000000000, true, false, 0L)]
        public DateTime? DATAPASS_DTC;

        /// <summary>
        /// Creation timestamp, filled by the database default GETDATE().
        /// </summary>
        [PartNumber("KN5366ID")]
        [FieldBinding("REGDATA__DTR", "GETDATE()", false, false, "Data Creazione Record")]
        [FieldRuleDate("DTR", true, 0L)]
        public DateTime? REGDATA_DTR;

        /// <summary>
        /// Lock date. A non-null value blocks login and the PIN operations. It is set on the third
        /// consecutive failed check and cleared by SbloccaAccount.
        /// </summary>
        [PartNumber("JN5366ID")]
        [FieldBinding("DATABLOC_DTC", null, true, false, "Data di Blocco")]
        [FieldRuleDate(0, 3155378112000000000, true, false, 0L)]
        public DateTime? DATABLOC_DTC;

        [PartNumber("CN0396BD")]
        [FieldBinding("SECTOKEN_TXX", null, true, false, "Security Token")]
        [FieldRuleString("TXX", false, null)]
        public string SECTOKEN_TXX;

        /// <summary>
        /// PIN in the form produced by USER.CreatePIN. Null means no PIN has been set, which
        /// several methods report as PINNotSet. The PIN checks also accept a stored value equal to
        /// the entered PIN.
        /// </summary>
        [PartNumber("GN0396RD")]
        [FieldBinding("PIN______TXG", null, true, true, "PIN numerico a 6 caratteri")]
        [FieldRuleString("TXG", false, null)]
        public string PIN_TXG;

        /// <summary>
        /// Mobile number, looked up by GETACCOUNTBYCELNUMBER with the normalized input number. The
        /// change and reset PIN methods throw when it is null.
        /// </summary>
        [PartNumber("EN7396RD")]
        [FieldBinding("NUMCELL__CEL", null, true, true, "Numero di cellulare")]
        [FieldRuleString("CEL", false, null)]
        public string NUMCELL_CEL;

        /// <summary>
        /// Count of consecutive failed checks, shared by the password logins and the PIN login,
        /// change and verification. Each failure adds one and is committed; reaching 3 also sets
        /// DATABLOC_DTC. Successful logins and PIN verifications, a correct old PIN, password
        /// changes and unlocking reset it to 0.
        /// </summary>
        [PartNumber("HN4396RD")]
        [FieldBinding("FAILSNUM_ING", null, false, false, "Numero fallimenti autenticazione")]
        [FieldRuleNumeric("ING", 0)]
        public long FAILSNUM_ING;
        #endregion
        
        #region Public methods

        #region UserFunctions Web API Mappings to CORE
        /// <summary>
        /// Adapts the API login request to Login on this instance, which loads the account row into
        /// this object. It returns true whenever Login completes, with the outcome name in
        /// theLoginOutput.resultType. Account id, e-mail and role strings are returned only on
        /// Authenticated and are null otherwise.
        /// </summary>
        public bool APILogin
            (
                MobileApi.APIRequestContext theAPIRequestContext,
                loginInputParams theLoginInputParams,
                out loginOutput theLoginOutput,
                out string theRoleCodes,
                out string theRoleIds,
                out string theAccountId,
                out string theEmail,
                out ErrorMessage theErrorMessage
            )
        {
            try
            {
                theLoginOutput = new loginOutput();
                LoginResultTypes theLoginResultType = LoginResultTypes.None;
                ACSS theACSS = null;
                bool theFirstLogin = false;

                // Login returns false only after catching an exception. Turning its message back
                // into an exception sends it to the generic catch below, which reports it through
                // theErrorMessage and a false return.
                if (!this.Login
                        (
                            theLoginInputParams.username,
                            theLoginInputParams.password,
                            theLoginInputParams.ipAddress,
                            theLoginInputParams.userAgent,
                            null,
                            out theLoginResultType,
                            out theFirstLogin,
                            out theACSS,
                            out theRoleCodes,
                            out theRoleIds,
                            out theErrorMessage
                        )
                    )
                    throw new ErrorMessageException(theErrorMessage);

                theLoginOutput.resultType = theLoginResultType.ToString();
                // The enum is compared by its name because resultType holds the string that goes
                // back to the client.
                if (theLoginOutput.resultType == LoginResultTypes.Authenticated.ToString())
                {
                    // theACSS is non-null only on Authenticated, so this read must stay inside the
                    // check. FullName and EMAIL_EML are available because Login loaded the row
                    // into this instance.
                    theLoginOutput.sessionId = theACSS.ID_RGD;
                    theLoginOutput.fullName = this.FullName;
                    theAccountId = this.ID_RGD;
                    theEmail = this.EMAIL_EML;
                }
                else
                {
                    // Login already nulls the role strings on its rejection paths; clearing them
                    // again keeps every out value null for any outcome other than Authenticated.
                    theAccountId = null;
                    theEmail = null;
                    theRoleCodes = null;
                    theRoleIds = null;
                }

                return true;
            }
            catch (MobileApi.APIExceptionBase apiException)
            {
                // API exceptions are rethrown unchanged instead of being turned into an
                // ErrorMessage, so they reach the caller as thrown exceptions.
                throw apiException;
            }
            catch (Exception exception)
            {
                // Any other exception becomes theErrorMessage and all outputs are nulled; in this
                // case the false return is the only failure signal.
                theErrorMessage = new ErrorMessage(exception);
                theLoginOutput = null;
                theAccountId = null;
                theEmail = null;
                theRoleCodes = null;
                theRoleIds = null;
                return false;;
            }
            
        }

        /// <summary>
        /// Same adaptation as APILogin, delegating to LoginAndChangePassword so the password is
        /// replaced in the same step as the login. The new-password checks there run before the
        /// account lookup, so a WeakPassword result says nothing about whether the username exists.
        /// </summary>
        public bool APILoginAndChangePassword
            (
                MobileApi.APIRequestContext theAPIRequestContext,
                loginAndChangePasswordInputParams theLoginAndChangePasswordInputParams,
                out loginOutput theLoginOutput,
                out string theRoleCodes,
                out string theRoleIds,
                out string theAccountId,
                out string theEmail,
                out ErrorMessage theErrorMessage
            )
        {
            try
            {
                theLoginOutput = new loginOutput();
                LoginResultTypes theLoginResultType = LoginResultTypes.None;
                ACSS theACSS = null;
                bool theFirstLogin = false;

                // A false return from the core call means an exception was caught there. It is
                // rethrown here so the generic catch builds the error output.
                if (!this.LoginAndChangePassword
                        (
                            theLoginAndChangePasswordInputParams.username,
                            theLoginAndChangePasswordInputParams.password,
                            theLoginAndChangePasswordInputParams.newPassword,
                            theLoginAndChangePasswordInputParams.ipAddress,
                            theLoginAndChangePasswordInputParams.userAgent,
                            null,
                            out theLoginResultType,
                            out theFirstLogin,
                            out theACSS,
                            out theRoleCodes,
                            out theRoleIds,
                            out theErrorMessage
                        )
                    )
                    throw new ErrorMessageException(theErrorMessage);

                theLoginOutput.resultType = theLoginResultType.ToString();
                // As in APILogin, the session id and profile data are exposed only for
                // Authenticated; theACSS is null on every other path.
                if (theLoginOutput.resultType == LoginResultTypes.Authenticated.ToString())
                {
                    theLoginOutput.sessionId = theACSS.ID_RGD;
                    theLoginOutput.fullName = this.FullName;
                    theAccountId = this.ID_RGD;
                    theEmail = this.EMAIL_EML;
                }
                else
                {
                    theAccountId = null;
                    theEmail = null;
                    theRoleCodes = null;
                    theRoleIds = null;
                }

                return true;
            }
            catch (MobileApi.APIExceptionBase apiException)
            {
                throw apiException;
            }
            catch (Exception exception)
            {
                theErrorMessage = new ErrorMessage(exception);
                theLoginOutput = null;
                theAccountId = null;
                theEmail = null;
                theRoleCodes = null;
                theRoleIds = null;
                return false; ;
            }

        }

        /// <summary>
        /// Changes the password of the logged-in account, identified by the request context rather
        /// than the request body. It loads that account into this instance before calling
        /// ChangePassword, which compares against the loaded PASSWORD_TXG.
        /// </summary>
        public bool APIChangePassword
            (
                MobileApi.APIRequestContext theAPIRequestContext,
                changePasswordInputParams theChangePasswordInputParams,
                out changePasswordOutput theChangePasswordOutput,
                out ErrorMessage theErrorMessage
            )
        {
            try
            {
                theChangePasswordOutput = new changePasswordOutput();
                ChangePaswordResultTypes theChangePaswordResultTypes = ChangePaswordResultTypes.None;
                string theLoggedAccountId = theAPIRequestContext.accountId;

                // A request without an account id surfaces as APINotFoundException, and so does an
                // id for which Exists fails. The first catch passes that exception through.
                if (theAPIRequestContext.accountId == null)
                    throw new MobileApi.APINotFoundException();
                    
                // ID_RGD must be set before Exists and Read, which look the row up by it.
                this.ID_RGD = theLoggedAccountId;

                if (!this.Exists(out theErrorMessage))
                    throw new MobileApi.APINotFoundException();

                if (!this.Read(out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                // ChangePassword reports rejections through its result enum and returns false only
                // on an exception.
                if (!this.ChangePassword
                            (
                                theChangePasswordInputParams.password, 
                                theChangePasswordInputParams.newPassword, 
                                out theChangePaswordResultTypes, 
                                out theErrorMessage
                            )
                    )
                    throw new ErrorMessageException(theErrorMessage);

                theChangePasswordOutput.resultType = theChangePaswordResultTypes.ToString();
                return true;
            }
            catch (MobileApi.APIExceptionBase apiException)
            {
                throw apiException;
            }
            catch (Exception exception)
            {
                theErrorMessage = new ErrorMessage(exception);
                theChangePasswordOutput = null;
                return false; ;
            }
        }

        /// <summary>
        /// Starts phone activation through TELNEREX_ActivatePhoneDevice. The first OTP transaction
        /// id is returned only when the activation was actually initiated; every other result comes
        /// back with a null id.
        /// </summary>
        public bool APIActivatePhoneDevice
            (
                MobileApi.APIRequestContext theAPIRequestContext,
                activatePhoneDeviceInputParams theActivatePhoneDeviceInputParams,
                out activatePhoneDeviceOutput theActivatePhoneDeviceOutput,
                out ErrorMessage theErrorMessage
            )
        {
            try
            {
                theActivatePhoneDeviceOutput = new activatePhoneDeviceOutput();
                PhoneActivationResultTypes thePhoneActivationResultTypes = PhoneActivationResultTypes.None;
                string theOTPVerification1TransactionId = null;

                if (!this.TELNEREX_ActivatePhoneDevice(
                                                    theActivatePhoneDeviceInputParams.phoneNumber,
                                                    theActivatePhoneDeviceInputParams.deviceId,
                                                    theActivatePhoneDeviceInputParams.deviceOS,
                                                    theActivatePhoneDeviceInputParams.appVersion,
                                                    out theOTPVerification1TransactionId, 
                                                    out thePhoneActivationResultTypes, 
                                                    out theErrorMessage
                                                  )
                    )
                    throw new ErrorMessageException(theErrorMessage);

                theActivatePhoneDeviceOutput.resultType = thePhoneActivationResultTypes.ToString();
                // On rejections the core method already sets the transaction id to null; this
                // check keeps the output field tied to the success value.
                if (theActivatePhoneDeviceOutput.resultType ==
                    PhoneActivationResultTypes.ActivationSuccessfullyInitiated.ToString())
                    theActivatePhoneDeviceOutput.firstVerificationTransactionId = theOTPVerification1TransactionId;

                return true;

            }
            catch (MobileApi.APIExceptionBase apiException)
            {
                throw apiException;
            }
            catch (Exception exception)
            {
                theErrorMessage = new ErrorMessage(exception);
                theActivatePhoneDeviceOutput = null;
                return false;
            }
        }

        /// <summary>
        /// Checks the first activation OTP. On Success it reads the record whose id came back in
        /// the custom data, to decide which kind of second step that id belongs to.
        /// </summary>
        public bool APIVerifyFirstOTPForPhoneDeviceActivation
            (
                MobileApi.APIRequestContext theAPIRequestContext,
                verifyFirstOTPForPhoneDeviceActivationInputParams theVerifyFirstOTPForPhoneDeviceActivationInputParams,
                out verifyFirstOTPForPhoneDeviceActivationOutput theVerifyFirstOTPForPhoneDeviceActivationOutput,
                out ErrorMessage theErrorMessage
            )
        {

            try
            {
                theVerifyFirstOTPForPhoneDeviceActivationOutput = new verifyFirstOTPForPhoneDeviceActivationOutput();
                OTPC.TELNEREX_OTPVerificationResultTypes theOTPVerificationResultType = OTPC.TELNEREX_OTPVerificationResultTypes.None;
                OTPC theOTPC = new OTPC();
                // The verification receives a one-element string array as custom data. After
                // Success its first element is cast back and read, so the object passed must stay
                // a string array.
                object theCustomData = new string[] {""};

                if (
                    !theOTPC.TELNEREX_VerifyOTP
                            (
                                theVerifyFirstOTPForPhoneDeviceActivationInputParams.verificationTransactionId,
                                theVerifyFirstOTPForPhoneDeviceActivationInputParams.otpCode,
                                theCustomData,
                                out theOTPVerificationResultType,
                                out theErrorMessage
                            )
                   ) throw new ErrorMessageException(theErrorMessage);

                theVerifyFirstOTPForPhoneDeviceActivationOutput.resultType = theOTPVerificationResultType.ToString();
                if (theVerifyFirstOTPForPhoneDeviceActivationOutput.resultType == 
                        OTPC.TELNEREX_OTPVerificationResultTypes.Success.ToString())
                {
                    // The id taken from the array is read as a RECO only to learn the schema name
                    // of the record it belongs to.
                    string theOTPVerification2TransactionId = ((string[])theCustomData)[0];
                    RECO theRECO = new RECO();
                    theRECO.ID_RGD = theOTPVerification2TransactionId;

                    if(!theRECO.Read(out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);

                    // The record's SCHDNOME_TXG picks the flag. For example, SYS_SEC_OTPT sets
                    // accountHavePINCode false and MDL_CMS_PINT sets it true, and both forward the
                    // same id. Any other name leaves both fields at their defaults even though
                    // resultType is Success.
                    if (theRECO.SCHDNOME_TXG == "SYS_SEC_OTPT")
                    {
                        theVerifyFirstOTPForPhoneDeviceActivationOutput.secondVerificationTransactionId = theOTPVerification2TransactionId;
                        theVerifyFirstOTPForPhoneDeviceActivationOutput.accountHavePINCode = false;
                    }
                    else if (theRECO.SCHDNOME_TXG == "MDL_CMS_PINT")
                    {
                        theVerifyFirstOTPForPhoneDeviceActivationOutput.secondVerificationTransactionId = theOTPVerification2TransactionId;
                        theVerifyFirstOTPForPhoneDeviceActivationOutput.accountHavePINCode = true;
                    }
                }

                return true;

            }
            catch (MobileApi.APIExceptionBase apiException)
            {
                throw apiException;
            }
            catch (Exception exception)
            {
                theErrorMessage = new ErrorMessage(exception);
                theVerifyFirstOTPForPhoneDeviceActivationOutput = null;
                return false;
            }
        }

        /// <summary>
        /// Checks the second activation OTP. On Success the account id is taken from the first
        /// element of the custom data array, the same mechanism used in the first check.
        /// </summary>
        public bool APIVerifySecondOTPForPhoneDeviceActivation
            (
                MobileApi.APIRequestContext theAPIRequestContext,
                verifySecondOTPForPhoneDeviceActivationInputParams theVerifySecondOTPForPhoneDeviceActivationInputParams,
                out verifySecondOTPForPhoneDeviceActivationOutput theVerifySecondOTPForPhoneDeviceActivationOutput,
                out ErrorMessage theErrorMessage
            )
        {
            try
            {
                theVerifySecondOTPForPhoneDeviceActivationOutput = new verifySecondOTPForPhoneDeviceActivationOutput();
                OTPC.TELNEREX_OTPVerificationResultTypes theOTPVerificationResultType = OTPC.TELNEREX_OTPVerificationResultTypes.None;
                OTPC theOTPC = new OTPC();
                object theCustomData = new string[] { "" };

                if (
                    !theOTPC.TELNEREX_VerifyOTP
                            (
                                theVerifySecondOTPForPhoneDeviceActivationInputParams.verificationTransactionId,
                                theVerifySecondOTPForPhoneDeviceActivationInputParams.otpCode,
                                theCustomData,
                                out theOTPVerificationResultType,
                                out theErrorMessage
                            )
                   ) throw new ErrorMessageException(theErrorMessage);

                theVerifySecondOTPForPhoneDeviceActivationOutput.resultType = theOTPVerificationResultType.ToString();
                if (theVerifySecondOTPForPhoneDeviceActivationOutput.resultType ==
                        OTPC.TELNEREX_OTPVerificationResultTypes.Success.ToString())
                {
                    theVerifySecondOTPForPhoneDeviceActivationOutput.accountId = ((string[])theCustomData)[0];
                }

                return true;

            }
            catch (MobileApi.APIExceptionBase apiException)
            {
                throw apiException;
            }
            catch (Exception exception)
            {
                theErrorMessage = new ErrorMessage(exception);
                theVerifySecondOTPForPhoneDeviceActivationOutput = null;
                return false;
            }
        }

        /// <summary>
        /// Sets the first PIN of the account named in the request. It works on a separate ACCN read
        /// by accountId rather than on this instance. Internal errors go to theErrorMessage2, so
        /// theErrorMessage is assigned only once: null on success, or from the caught exception.
        /// </summary>
        public bool APISetPIN
            (
                MobileApi.APIRequestContext theAPIRequestContext,
                setPINInputParams theSetPINInputParams,
                out setPINOutput theSetPINOutput,
                out ErrorMessage theErrorMessage
            )
        {
            try
            {
                theSetPINOutput = new setPINOutput();
                ErrorMessage theErrorMessage2 = null;
                SetPinResultTypes theSetPinResultTypes = SetPinResultTypes.None;

                ACCN theAccn = new ACCN();
                theAccn.ID_RGD = theSetPINInputParams.accountId;

                // A failed Read is turned into an exception and ends in a false return with
                // theErrorMessage set.
                if (!theAccn.Read(out theErrorMessage2))
                    throw new ErrorMessageException(theErrorMessage2);

                // TELNEREX_SetPin needs the account loaded, since it checks DATABLOC_DTC,
                // DATACANC_DTC and PIN_TXG before opening its transaction.
                if (!theAccn.TELNEREX_SetPin(
                                            theSetPINInputParams.pinCode,
                                            theSetPINInputParams.deviceId,
                                            out theSetPinResultTypes,
                                            out theErrorMessage2
                                           )
                   ) throw new ErrorMessageException(theErrorMessage2);

                theSetPINOutput.resultType = theSetPinResultTypes.ToString();
                theErrorMessage = null;
                return true;
            }
            catch (MobileApi.APIExceptionBase apiException)
            {
                throw apiException;
            }
            catch (Exception exception)
            {
                theErrorMessage = new ErrorMessage(exception);
                theSetPINOutput = null;
                return false;
            }
        }

        /// <summary>
        /// Logs in with account id, PIN and device id through TELNEREX_LogingByPIN. On
        /// Authenticated it re-reads the account to fill the profile fields of the output. The role
        /// strings come straight from the core call on success and are nulled otherwise.
        /// </summary>
        public bool APILoginByPIN
            (
                MobileApi.APIRequestContext theAPIRequestContext,
                loginByPINInputParams theLoginByPINInputParams,
                out loginByPINOutput theLoginByPINOutput,
                out string theRoleCodes,
                out string theRoleIds,
                out ErrorMessage theErrorMessage
            )
        {
            try
            {
                theLoginByPINOutput = new loginByPINOutput();
                ErrorMessage theErrorMessage2 = null;
                LoginByPINResultTypes theLoginByPINResultType = LoginByPINResultTypes.None;

                ACCN theAccn = new ACCN();
                ACSS theACSS = null;

                // Extra session data is built as text. For example, appVersion 3.2 gives
                // appVersion=3.2, which the core method stores in the session's DATI_TXX. A null
                // appVersion gives appVersion= because string concatenation treats null as empty.
                string theData = "appVersion=" + theLoginByPINInputParams.appVersion;

                // deviceOS is passed in the user-agent position, so for PIN logins the session's
                // USERAGEN_TXG holds the operating system.
                if (!theAccn.TELNEREX_LogingByPIN(theLoginByPINInputParams.accountId,
                                             theLoginByPINInputParams.pinCode,
                                             theLoginByPINInputParams.deviceId,
                                             theLoginByPINInputParams.ipAddress,
                                             theLoginByPINInputParams.deviceOS,
                                             theData,
                                             out theLoginByPINResultType,
                                             out theACSS,
                                             out theRoleCodes,
                                             out theRoleIds,
                                             out theErrorMessage2
                                            )
                   ) throw new ErrorMessageException(theErrorMessage2);

                theLoginByPINOutput.resultType = theLoginByPINResultType.ToString();
                if (theLoginByPINOutput.resultType == LoginByPINResultTypes.Authenticated.ToString())
                {
                    // TELNEREX_LogingByPIN reads and updates its own ACCN instance, not theAccn. A
                    // new instance is therefore read by id here to get the name, e-mail and
                    // username.
                    theAccn = new ACCN();
                    theAccn.ID_RGD = theLoginByPINInputParams.accountId;

                    if (!theAccn.Read(out theErrorMessage2))
                        throw new ErrorMessageException(theErrorMessage2);

                    theLoginByPINOutput.sessionId = theACSS.ID_RGD;
                    theLoginByPINOutput.fullName = theAccn.FullName;
                    theLoginByPINOutput.email = theAccn.EMAIL_EML;
                    theLoginByPINOutput.userName = theAccn.USERNAME_TXG;
                }
                else
                {
                    theRoleCodes = null;
                    theRoleIds = null;
                }

                theErrorMessage = null;
                return true;
            }
            catch (MobileApi.APIExceptionBase apiException)
            {
                throw apiException;
            }
            catch (Exception exception)
            {
                theErrorMessage = new ErrorMessage(exception);
                theLoginByPINOutput = null;
                theRoleIds = null;
                theRoleCodes = null;
                return false;
            }
        }

        /// <summary>
        /// Starts a PIN change through TELNEREX_ChangePIN. The new PIN is not stored yet:
        /// TELNEREX_OTPVerificationSucceed copies it into PIN_TXG when an OTP transaction with code
        /// ACCOUNT_CHANGE_PIN_VERIFICATION succeeds.
        /// </summary>
        public bool APIChangePIN
            (
                MobileApi.APIRequestContext theAPIRequestContext,
                changePINInputParams theChangePINInputParams,
                out changePINOutput theChangePINOutput,
                out ErrorMessage theErrorMessage
            )
        {
            try
            {
                theChangePINOutput = new changePINOutput();
                changePINResultTypes theChangePINResultType = changePINResultTypes.None;
                string theOTPVerificationTransactionId = null;

                if (!this.TELNEREX_ChangePIN(
                                        theChangePINInputParams.accountId,
                                        theChangePINInputParams.oldPINCode,
                                        theChangePINInputParams.newPINCode,
                                        theChangePINInputParams.deviceId,
                                        out theOTPVerificationTransactionId,
                                        out theChangePINResultType,
                                        out theErrorMessage
                                       )
                   )
                    throw new ErrorMessageException(theErrorMessage);

                theChangePINOutput.resultType = theChangePINResultType.ToString();
                if (theChangePINOutput.resultType == changePINResultTypes.ChangePINSuccessfullyInitiated.ToString())
                {
                    theChangePINOutput.changePINVerificationTransactionId = theOTPVerificationTransactionId;
                }
                
                return true;
            }
            catch (MobileApi.APIExceptionBase apiException)
            {
                throw apiException;
            }
            catch (Exception exception)
            {
                theErrorMessage = new ErrorMessage(exception);
                theChangePINOutput = null;
                return false;
            }
        }

        /// <summary>
        /// Checks the OTP of a PIN change request. No custom data is passed, since the change
        /// branch of TELNEREX_OTPVerificationSucceed yields none, and only the outcome name is
        /// returned.
        /// </summary>
        public bool APIVerifyOTPForChangePIN
            (
                MobileApi.APIRequestContext theAPIRequestContext,
                verifyOTPForChangePINInputParams theVerifyOTPForChangePINInputParams,
                out verifyOTPForChangePINOutput theVerifyOTPForChangePINOutput,
                out ErrorMessage theErrorMessage
            )
        {

            try
            {
                theVerifyOTPForChangePINOutput = new verifyOTPForChangePINOutput();
                OTPC.TELNEREX_OTPVerificationResultTypes theOTPVerificationResultType = OTPC.TELNEREX_OTPVerificationResultTypes.None;
                OTPC theOTPC = new OTPC();

                if (
                    !theOTPC.TELNEREX_VerifyOTP
                            (
                                theVerifyOTPForChangePINInputParams.verificationTransactionId,
                                theVerifyOTPForChangePINInputParams.otpCode,
                                null,
                                out theOTPVerificationResultType,
                                out theErrorMessage
                            )
                   ) throw new ErrorMessageException(theErrorMessage);

                theVerifyOTPForChangePINOutput.resultType = theOTPVerificationResultType.ToString();

                return true;

            }
            catch (MobileApi.APIExceptionBase apiException)
            {
                throw apiException;
            }
            catch (Exception exception)
            {
                theErrorMessage = new ErrorMessage(exception);
                theVerifyOTPForChangePINOutput = null;
                return false;
            }
        }

        /// <summary>
        /// Starts a PIN reset through TELNEREX_ResetPIN and returns the first OTP transaction id
        /// only when the reset was initiated.
        /// </summary>
        public bool APIResetPIN
            (
                MobileApi.APIRequestContext theAPIRequestContext,
                resetPINInputParams theResetPINInputParams,
                out resetPINOutput theResetPINOutput,
                out ErrorMessage theErrorMessage
            )
        {
            try
            {
                theResetPINOutput = new resetPINOutput();
                resetPINResultTypes theResetPINResultType = resetPINResultTypes.None;
                string theOTPVerification1TransactionId = null;

                if (!this.TELNEREX_ResetPIN(
                                        theResetPINInputParams.accountId,
                                        theResetPINInputParams.newPINCode,
                                        theResetPINInputParams.deviceId,
                                        out theOTPVerification1TransactionId,
                                        out theResetPINResultType,
                                        out theErrorMessage
                                       )
                   )
                    throw new ErrorMessageException(theErrorMessage);

                theResetPINOutput.resultType = theResetPINResultType.ToString();
                if (theResetPINOutput.resultType == resetPINResultTypes.ResetPINSuccessfullyInitiated.ToString())
                {
                    theResetPINOutput.firstVerificationTransactionId = theOTPVerification1TransactionId;
                }

                return true;
            }
            catch (MobileApi.APIExceptionBase apiException)
            {
                throw apiException;
            }
            catch (Exception exception)
            {
                theErrorMessage = new ErrorMessage(exception);
                theResetPINOutput = null;
                return false;
            }
        }

        /// <summary>
        /// Checks the first reset OTP. On Success the first element of the custom data array is
        /// returned as the id of the second OTP transaction, which belongs to phase 2 of the reset.
        /// </summary>
        public bool APIVerifyFirstOTPForResetPIN
            (
                MobileApi.APIRequestContext theAPIRequestContext,
                verifyFirstOTPForResetPINInputParams theVerifyFirstOTPForResetPINInputParams,
                out verifyFirstOTPForResetPINOutput theVerifyFirstOTPForResetPINOutput,
                out ErrorMessage theErrorMessage
            )
        {

            try
            {
                theVerifyFirstOTPForResetPINOutput = new verifyFirstOTPForResetPINOutput();
                OTPC.TELNEREX_OTPVerificationResultTypes theOTPVerificationResultType = OTPC.TELNEREX_OTPVerificationResultTypes.None;
                OTPC theOTPC = new OTPC();
                object theCustomData = new string[] { "" };

                if (
                    !theOTPC.TELNEREX_VerifyOTP
                            (
                                theVerifyFirstOTPForResetPINInputParams.verificationTransactionId,
                                theVerifyFirstOTPForResetPINInputParams.otpCode,
                                theCustomData,
                                out theOTPVerificationResultType,
                                out theErrorMessage
                            )
                   ) throw new ErrorMessageException(theErrorMessage);

                theVerifyFirstOTPForResetPINOutput.resultType = theOTPVerificationResultType.ToString();
                if (theVerifyFirstOTPForResetPINOutput.resultType ==
                        OTPC.TELNEREX_OTPVerificationResultTypes.Success.ToString())
                {
                    theVerifyFirstOTPForResetPINOutput.secondVerificationTransactionId = ((string[])theCustomData)[0];
                }

                return true;

            }
            catch (MobileApi.APIExceptionBase apiException)
            {
                throw apiException;
            }
            catch (Exception exception)
            {
                theErrorMessage = new ErrorMessage(exception);
                theVerifyFirstOTPForResetPINOutput = null;
                return false;
            }
        }

        /// <summary>
        /// Checks the second reset OTP, the step whose success stores the new PIN in
        /// TELNEREX_OTPVerificationSucceed; only the outcome name is returned.
        /// </summary>
        public bool APIVerifySecondOTPForResetPIN
            (
                MobileApi.APIRequestContext theAPIRequestContext,
                verifySecondOTPForResetPINInputParams theVerifySecondOTPForResetPINInputParams,
                out verifySecondOTPForResetPINOutput theVerifySecondOTPForResetPINOutput,
                out ErrorMessage theErrorMessage
            )
        {
            try
            {
                theVerifySecondOTPForResetPINOutput = new verifySecondOTPForResetPINOutput();
                OTPC.TELNEREX_OTPVerificationResultTypes theOTPVerificationResultType = OTPC.TELNEREX_OTPVerificationResultTypes.None;
                OTPC theOTPC = new OTPC();
                object theCustomData = new string[] { "" };

                if (
                    !theOTPC.TELNEREX_VerifyOTP
                            (
                                theVerifySecondOTPForResetPINInputParams.verificationTransactionId,
                                theVerifySecondOTPForResetPINInputParams.otpCode,
                                theCustomData,
                                out theOTPVerificationResultType,
                                out theErrorMessage
                            )
                   ) throw new ErrorMessageException(theErrorMessage);

                theVerifySecondOTPForResetPINOutput.resultType = theOTPVerificationResultType.ToString();

                return true;

            }
            catch (MobileApi.APIExceptionBase apiException)
            {
                throw apiException;
            }
            catch (Exception exception)
            {
                theErrorMessage = new ErrorMessage(exception);
                theVerifySecondOTPForResetPINOutput = null;
                return false;
            }
        }

        /// <summary>
        /// Returns the company name and logo for the account named in the request.
        /// TELNEREX_GetActivationInfo first checks the account state and that deviceId matches the
        /// account's single active device.
        /// </summary>
        public bool APIGetActivationInfo
            (
                MobileApi.APIRequestContext theAPIRequestContext,
                getActivationInfoInputParams theGetActivationInfoInputParams,
                out getActivationInfoOutput theGetActivationInfoOutput,
                out ErrorMessage theErrorMessage
            )
        {
            try
            {
                theGetActivationInfoOutput = new getActivationInfoOutput();

                ACCN theAccn = new ACCN();

                theAccn.ID_RGD = theGetActivationInfoInputParams.accountId;
                ErrorMessage theErrorMessage2 = null;

                if(!theAccn.Read(out theErrorMessage2))
                     throw new ErrorMessageException(theErrorMessage2); 

                string theCompanyName = null;
                FPTR.filePointer theCompanyLogoFilePointer = null;
                GetActivationInfoResultTypes theGetActivationInfoResultTypes = GetActivationInfoResultTypes.None;

                if(!theAccn.TELNEREX_GetActivationInfo(
                                                    theGetActivationInfoInputParams.deviceId,
                                                    out theGetActivationInfoResultTypes,
                                                    out theCompanyName,
                                                    out theCompanyLogoFilePointer,
                                                    out theErrorMessage2
                                                 )
                  )
                     throw new ErrorMessageException(theErrorMessage2);

                // Name and logo are copied only on Success; on any other result the core method
                // has left them null.
                if (theGetActivationInfoResultTypes == GetActivationInfoResultTypes.Success)
                {
                    theGetActivationInfoOutput.companyName = theCompanyName;
                    theGetActivationInfoOutput.companyLogoFilePointer = theCompanyLogoFilePointer;
                }

                theGetActivationInfoOutput.resultType = theGetActivationInfoResultTypes.ToString();
                theErrorMessage = null;
                return true;
            }
            catch (MobileApi.APIExceptionBase apiException)
            {
                throw apiException;
            }
            catch (Exception exception)
            {
                theErrorMessage = new ErrorMessage(exception);
                theGetActivationInfoOutput = null;
                return false;
            }
        }

        /// <summary>
        /// Checks a PIN during phone activation through TELNEREX_VerifyPIN on a new ACCN instance,
        /// which reads the account named by the PIN transaction. On PINVerified the account id is
        /// read from the first element of the custom data array.
        /// </summary>
        public bool APIVerifyPINForPhoneDeviceActivation
            (
                MobileApi.APIRequestContext theAPIRequestContext,
                verifyPINForPhoneDeviceActivationInputParams theVerifyPINForPhoneDeviceActivationInputParams,
                out verifyPINForPhoneDeviceActivationOutput theVerifyPINForPhoneDeviceActivationOutput,
                out ErrorMessage theErrorMessage
            )
        {

            try
            {
                theVerifyPINForPhoneDeviceActivationOutput = new verifyPINForPhoneDeviceActivationOutput();
                verifyPINResultTypes theVerifyPINResultTypes = verifyPINResultTypes.None;
                ACCN theACCN = new ACCN();
                object theCustomData = new string[] {""};

                if (!theACCN.TELNEREX_VerifyPIN(
                                            theVerifyPINForPhoneDeviceActivationInputParams.verificationTransactionId,
                                            theVerifyPINForPhoneDeviceActivationInputParams.PINCode,
                                            theCustomData,
                                            out theVerifyPINResultTypes,
                                            out theErrorMessage
                                            )
                    ) throw new ErrorMessageException(theErrorMessage);

                theVerifyPINForPhoneDeviceActivationOutput.resultType = theVerifyPINResultTypes.ToString();
                if (theVerifyPINForPhoneDeviceActivationOutput.resultType == verifyPINResultTypes.PINVerified.ToString())
                {
                    theVerifyPINForPhoneDeviceActivationOutput.accountId = ((string[])theCustomData)[0];
                }

                return true;

            }
            catch (MobileApi.APIExceptionBase apiException)
            {
                throw apiException;
            }
            catch (Exception exception)
            {
                theErrorMessage = new ErrorMessage(exception);
                theVerifyPINForPhoneDeviceActivationOutput = null;
                return false;
            }
        }
        #endregion

        #region Classe ACCN - Override On
        /// <summary>
        /// Joins surname and name with a space, skipping null parts, and trims the result. For
        /// example, COGNOME_TXG Lane and NOME_TXG Kim give Lane Kim. Only NOME_TXG Kim gives "
        /// Kim", which is trimmed to Kim. Both null give an empty string.
        /// </summary>
        public string FullName
        {
            get
            {
                string theOutputName = "";
                if (this.COGNOME_TXG != null) { theOutputName = theOutputName + this.COGNOME_TXG; }
                if (this.NOME_TXG != null) { theOutputName = theOutputName + " " + this.NOME_TXG; }
                return theOutputName.Trim();
            }
        }

        /// <summary>
        /// Uses surname and name only when both are set. Otherwise it falls back to the username,
        /// so an account with only one of the two shows its login name.
        /// </summary>
        public override bool GetSummary
            (
                System.Data.SqlClient.SqlTransaction theSqlTransaction,
                out string theSummaryText,
                out ErrorMessage theErrorMessage
            )
        {

            theSummaryText = "";
            if ((this.COGNOME_TXG != null) && (this.NOME_TXG != null))
            {
                theSummaryText = theSummaryText + this.COGNOME_TXG + " " + this.NOME_TXG;
            }
            else
            {
                theSummaryText = theSummaryText + this.USERNAME_TXG;
            }
            theErrorMessage = null;
            return true;
        }

        /// <summary>
        /// Validation and linking run before the row is inserted, all within theSqlTransaction so
        /// they commit or roll back with it. The culture must be readable, and the identification
        /// and password dates come from server time. The username must be unused, and the
        /// responsible contact is taken from a CONT owner. When surname, name and e-mail are all
        /// given, the user contact, privacy subscriptions and groups are set up.
        /// </summary>
        protected override bool OnBeforeCreate
            (
                System.Data.SqlClient.SqlTransaction theSqlTransaction,
                out ErrorMessage theErrorMessage
            )
        {
            try
            {

                theErrorMessage = null;

                //controllo culture
                CULT theCult = new CULT();
                theCult.ID_RGD = this.IDCULTUR_UID;
                // Reading the culture checks that IDCULTUR_UID can be read and loads the
                // IDINFO_UID and IDGRUP_UID used further down.
                if (!theCult.Read(theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                DateTime? theServerDatetime = null;
                // The date comes from the database server rather than the local clock, so every
                // date written here agrees with the timestamps written by the login methods.
                if (!SqlServerDriver.GetServerDate(out theServerDatetime, theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                //inserimento data di registrazione
                this.DATAIDEN_DTC = theServerDatetime;

                // A password date supplied by the caller is kept. Only a missing one defaults to
                // now, which starts the 180-day expiry window checked by Login.
                if (this.DATAPASS_DTC == null)
                    this.DATAPASS_DTC = theServerDatetime;


                //controlli sulla userName: verifico se ne esiste già un'altra uguale
                GETUSERNAMEACCOUNT theusernameexistquery = new GETUSERNAMEACCOUNT();
                // The check query gets the account's own id alongside the username. A record with
                // no id yet gets a freshly generated GUID in its place instead of null.
                theusernameexistquery.INPUT_ID_ACCOUNT.Value = (this.ID_RGD == null) ? Guid.NewGuid().ToString() : this.ID_RGD;
                theusernameexistquery.INPUT_USERNAME.Value = this.USERNAME_TXG;

                DataTable theQueryResultDataTable = null;
                if (!SqlServerDriver.ReadCustomTable(
                    theusernameexistquery,
                    theSqlTransaction,
                    out theQueryResultDataTable, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                // Any returned row counts as a clash. The method returns false with a message
                // instead of throwing, so the caller receives that text as theErrorMessage rather
                // than an exception wrapper.
                if (theQueryResultDataTable.Rows.Count > 0)
                {
                    //userName già usata
                    theErrorMessage = new ErrorMessage("Il nome utente inserito è già presente nel sistema.");
                    return false;
                }

                //Associo il contatto alla creazione dell'account
                if ((OwnerEntity != null) && this.OwnerEntity is CONT && this.IDCONTAT_UID == null)
                {
                    // When the account is created under a CONT owner and no responsible contact
                    // was given, the owner contact is read to confirm it can be loaded, and its id
                    // is copied into IDCONTAT_UID.
                    CONT cont = new CONT();
                    cont.ID_RGD = ((CONT)this.OwnerEntity).ID_RGD;
                    if (!cont.Read(theSqlTransaction, out theErrorMessage))
                        throw new Core.Platform.ErrorMessageException(theErrorMessage);
                    this.IDCONTAT_UID = cont.ID_RGD;
                }

                //Se sono valorizzati i campi per l'utilizzatore, quindi se è un utente non asscoiato ad un contatto
                if (this.COGNOME_TXG != null && this.NOME_TXG != null && this.EMAIL_EML != null)
                {

                    //Associo contatto utilizzatore presente in anagrafica o genero uno nuovo
                    if (!this.AssociaContattoUtilizzatore(theSqlTransaction, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);

                    //Verifico adesioni privacy utilizzatore e completo le lasuine mancanti
                    if (theCult.IDINFO_UID != null)
                    {
                        // The privacy and group steps run only when the culture configures an
                        // informativa or a group. They come after AssociaContattoUtilizzatore
                        // because both act on IDCONTUT_UID.
                        if (!this.VerificaPrivacyUtilizatore(theSqlTransaction, theCult.IDINFO_UID, out theErrorMessage))
                            throw new ErrorMessageException(theErrorMessage);
                    }

                    //Associo utilizzatore ai gruppi preconfigurati
                    if (theCult.IDGRUP_UID != null)
                    {
                        if (!this.AssociaUtilizatoreAiGruppi(theSqlTransaction, theCult.IDGRUP_UID, out theErrorMessage))
                            throw new ErrorMessageException(theErrorMessage);
                    }

                }   

                // The base checks run last, after this class's own validation and linking have
                // succeeded.
                return base.OnBeforeCreate(theSqlTransaction, out theErrorMessage);
            }
            catch (Exception exc)
            {
                theErrorMessage = new ErrorMessage(exc);
                return false;
            }
        }

        /// <summary>
        /// Repeats the culture and username checks of OnBeforeCreate. It runs the contact, privacy
        /// and group linking in one case only: when the stored row had surname, name and e-mail all
        /// null and the new values have all three. The stored row is read first so that this
        /// before-and-after comparison is possible.
        /// </summary>
        protected override bool OnBeforeUpdate
            (
                System.Data.SqlClient.SqlTransaction theSqlTransaction,
                out ErrorMessage theErrorMessage
            )
        {
            try
            {
                //Ottengo i Valori Vecchi piu le data di Update
                ACCN theAccnOldData = new ACCN();
                theAccnOldData.ID_RGD = this.ID_RGD;

                // theAccnOldData holds the values currently in the database, since this instance
                // already carries the edited ones.
                if (!theAccnOldData.Read(theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                //controllo culture
                CULT theCult = new CULT();
                theCult.ID_RGD = this.IDCULTUR_UID;
                if (!theCult.Read(theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                DateTime? theServerDatetime = null;
                if (!SqlServerDriver.GetServerDate(out theServerDatetime, theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);


                //controlli sulla userName: verifico se ne esiste già un'altra uguale
                GETUSERNAMEACCOUNT theUserNameExistQuery = new GETUSERNAMEACCOUNT();
                // As on create, any row returned for this username and id refuses the update, with
                // a message rather than an exception.
                theUserNameExistQuery.INPUT_ID_ACCOUNT.Value = (this.ID_RGD == null) ? Guid.NewGuid().ToString() : this.ID_RGD;
                theUserNameExistQuery.INPUT_USERNAME.Value = this.USERNAME_TXG;

                DataTable theQueryResultDataTable = null;
                if (!SqlServerDriver.ReadCustomTable(
                    theUserNameExistQuery,
                    theSqlTransaction,
                    out theQueryResultDataTable, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                if (theQueryResultDataTable.Rows.Count > 0)
                {
                    //userName già usata
                    theErrorMessage = new ErrorMessage("ATTENZIONE! Impossibile aggiornare l'Account perché la UserName inserita è già presente nel sistema");
                    return false;
                }


                //Se una volta che l'account o un utente è in Ditta 360 e si vuole assegnare a questo account un utilizzatore del comparto web o velocizzazioni, di controlla se il cliente ha già situaioni presenti di utilizzatori associati al utente di 360 e effettua le stesse associazioni di gruppi e privacy
                //Per gli utenti di Ditta 360 devono essere compilati Cognome, Nome, Email
                //Se il cliente non ha anagrafiche che associati a non hanno privacy e gruppi, non verrano assegnati

                //Il primo IF viene utilizzato per effettuare verifiche dle caso e soli se si crea un accounta associato ad un utente del comparto o velocizzazione dopo la creazione del utente di Ditta 360
                if (theAccnOldData.COGNOME_TXG == null && theAccnOldData.NOME_TXG == null && theAccnOldData.EMAIL_EML == null)
                { 
                    //Se sono valorizzati i campi per l'utilizzatore, quindi se è un utente non asscoiato ad un contatto
                    if (this.COGNOME_TXG != null && this.NOME_TXG != null && this.EMAIL_EML != null)
                    {

                        //Associo contatto utilizzatore presente in anagrafica o genero uno nuovo
                        if (!this.AssociaContattoUtilizzatore(theSqlTransaction, out theErrorMessage))
                            throw new ErrorMessageException(theErrorMessage);

                        //Verifico adesioni privacy utilizzatore e completo le lasuine mancanti
                        if (theCult.IDINFO_UID != null)
                        {
                            // For example, an account saved first with no surname, name or e-mail
                            // and then updated with all three gets its user contact, privacy and
                            // group links here. A later update that changes only the e-mail does
                            // not, because the stored row is no longer all null.
                            if (!this.VerificaPrivacyUtilizatore(theSqlTransaction, theCult.IDINFO_UID, out theErrorMessage))
                                throw new ErrorMessageException(theErrorMessage);
                        }

                        //Associo utilizzatore ai gruppi preconfigurati
                        if (theCult.IDGRUP_UID != null)
                        {
                            if (!this.AssociaUtilizatoreAiGruppi(theSqlTransaction, theCult.IDGRUP_UID, out theErrorMessage))
                                throw new ErrorMessageException(theErrorMessage);
                        }

                    }  
                }

                return true;
            }
            catch (Exception exc)
            {
                theErrorMessage = new ErrorMessage(exc);
                return false;
            }
        }

        /// <summary>
        /// Removes dependent rows before the account row goes: RUAC role links referencing it
        /// through IDACCOUN_UID and ACSS sessions referencing it through IDACCCMS_UID. Both deletes
        /// share the transaction of the account delete, and the base checks run after them.
        /// </summary>
        protected override bool OnBeforeDelete
            (
                System.Data.SqlClient.SqlTransaction theSqlTransaction,
                string theCausal,
                out ErrorMessage theErrorMessage
            )
        {
            try
            {
                RUAC thePopulatedRUAC = new RUAC();
                if (!thePopulatedRUAC.Delete(theSqlTransaction, new ParentReference(this, "IDACCOUN_UID"), out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                ACSS thePopulatedACSS = new ACSS();
                if (!thePopulatedACSS.Delete(theSqlTransaction, new ParentReference(this, "IDACCCMS_UID"), out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);
            
                return base.OnBeforeDelete(theSqlTransaction, theCausal, out theErrorMessage);
            }
            catch (Exception exc)
            {
                theErrorMessage = new ErrorMessage(exc);
                return false;
            }
        }
        #endregion

        #region Classe ACCN - Metodi Esterni
        /// <summary>
        /// Supplies the options for a culture picker: one pair of culture id and code for each CULT
        /// row read with a null parent reference. The default value is the id of the it-IT culture,
        /// offered only while the record is still to be created and has no culture; otherwise
        /// theDefaultValue stays null.
        /// </summary>
        public bool UIGetListaCulture
            (
                object theCustomData,
                SortedList theParentKeys,
                out List<KeyValuePair<object, string>> theListaCulture,
                out object theDefaultValue,
                out ErrorMessage theErrorMessage
            )
        {
            try //Lista dei codici di identificazione
            {
                theErrorMessage = null;
                theDefaultValue = null;
                theListaCulture = new List<KeyValuePair<object, string>>();

                //Carico la lista delle culture configurate
                CULT theGenericCULT = new CULT();
                DataTable theDataTable = new DataTable();

                if (!theGenericCULT.Read(new ParentReference(null, null), theDataTable, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                //Preparo la lista
                foreach (DataRow theDataRow in theDataTable.Rows)
                {
                    theGenericCULT = new CULT();
                    theGenericCULT.LoadFromDataRow(theDataRow);
                    theListaCulture.Add(new KeyValuePair<object, string>(theGenericCULT.ID_RGD, theGenericCULT.CODICE_TXG));
                    // RequireCreate limits the default to a record not yet stored. If several rows
                    // have code it-IT, the last one read wins.
                    if (this.RequireCreate() && this.IDCULTUR_UID == null && theGenericCULT.CODICE_TXG == "it-IT")
                        theDefaultValue = theGenericCULT.ID_RGD;
                }

                return true;
            }
            catch (Exception exc)
            {
                theErrorMessage = new ErrorMessage(exc);
                theListaCulture = null;
                theDefaultValue = null;
                return false;
            }
        }

        /// <summary>
        /// Links the account to a person contact that matches its surname, name and e-mail,
        /// creating one when none exists. It does nothing when IDCONTUT_UID is already set or any
        /// of the three fields is null. Two or more matches, or a match with DATOBLIO_DTC set, stop
        /// it with a message and a false return, and the create and update hooks turn that false
        /// into an exception.
        /// </summary>
        public bool AssociaContattoUtilizzatore(System.Data.SqlClient.SqlTransaction theSqlTransaction, out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;

                //Se non è valorizzato il contatto utilizzatore ma sono valorizzati i campi per l'utilizzatore
                if (this.IDCONTUT_UID == null && this.COGNOME_TXG != null && this.NOME_TXG != null && this.EMAIL_EML != null)
                {

                    string theIdContatto = null;
                    DataTable theListaQuery = null;

                    if (!SqlServerDriver.ReadCustomTable(
                        new GETCONTATTOPERSONABYDATI {
                            INPUT_PERSONA_COGNOME = { Value = this.COGNOME_TXG },
                            INPUT_PERSONA_NOME = { Value = this.NOME_TXG },
                            INPUT_PERSONA_EMAIL = { Value = this.EMAIL_EML }
                        },
                        theSqlTransaction,
                        out theListaQuery,
                        out theErrorMessage
                    )) throw new ErrorMessageException(theErrorMessage);

                    //Se esiste già un contatto della tipologia persona con gli stessi valori
                    if (theListaQuery.Rows.Count > 1)
                    {
                        theErrorMessage = new ErrorMessage("Attenzione! Impossibile procedere con la verifica dei dati. Contattare il fornitore del Servizio.");
                        return false;
                    }
                    // With exactly one match, its ID_RGD column is used. With none, theIdContatto
                    // stays null and the else branch creates a contact.
                    if (theListaQuery.Rows.Count == 1)
                        theIdContatto = theListaQuery.Rows[0]["ID_______RGD"].ToString();

                    if (theIdContatto != null)
                    {
                        this.IDCONTUT_UID = theIdContatto;

                        CONT theCONT = new CONT();
                        theCONT.ID_RGD = theIdContatto;

                        if (!theCONT.Read(theSqlTransaction, out theErrorMessage))
                            throw new ErrorMessageException(theErrorMessage);

                        //Se il contatto trovato non è bloccato, procedo con l'associazione
                        if (theCONT.DATOBLIO_DTC != null)
                        {
                            theErrorMessage = new ErrorMessage("Attenzione! Impossibile procedere con la verifica dei dati. Contattare il fornitore del Servizio.");
                            return false;
                        } 
                    }
                    else //Se non esiste genero un contatto della tipologia persona  e associo
                    {
                        CONT theNewCONT = new CONT();
                        theNewCONT.ID_RGD = null;
                        // The new contact is created as type P with the account's surname, name
                        // and e-mail, in the caller's transaction, and its generated id becomes
                        // IDCONTUT_UID.
                        theNewCONT.TIPO_TXC = "P";
                        theNewCONT.PERSCOGN_COG = this.COGNOME_TXG;
                        theNewCONT.PERSNOME_NOM = this.NOME_TXG;
                        theNewCONT.EMAIL1_EML = this.EMAIL_EML;

                        if (theNewCONT.Create(theSqlTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success)
                            throw new ErrorMessageException(theErrorMessage);

                        this.IDCONTUT_UID = theNewCONT.ID_RGD;
                    }
                }

                return true;
            }
            catch (Exception exc)
            {
                theErrorMessage = new ErrorMessage(exc);
                return false;
            }
        }

        /// <summary>
        /// Makes sure the user contact holds a subscription to the given informativa. The
        /// informativa is read first so its category and priority can be passed to
        /// GETSOTTOSCRIZIONIVALIDE. With no rows, a SOTT through channel WEB dated DATAIDEN_DTC is
        /// created and its consents generated. Otherwise consents are regenerated for each row
        /// whose informativa id matches. Without IDCONTUT_UID only the informativa read happens.
        /// </summary>
        public bool VerificaPrivacyUtilizatore(System.Data.SqlClient.SqlTransaction theSqlTransaction, string theIdInformativa,  out ErrorMessage theErrorMessage)
        {
            try
            {
                INFO theInformativa = new INFO();
                theInformativa.ID_RGD = theIdInformativa;
                if (!theInformativa.Read(theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                if (IDCONTUT_UID != null)
                {

                    //Leggo contatto
                    CONT theContatto = new CONT();
                    theContatto.ID_RGD = IDCONTUT_UID;
                    if (!theContatto.Read(theSqlTransaction, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);
                    //Se non esistono adesioni all'informativa, ne inserisco una nuova
                    DataTable thelistaQuery = null;
                    if (!SqlServerDriver.ReadCustomTable(
                        new Beltevan.SDK.Core.Modules.CMS.Queries.GETSOTTOSCRIZIONIVALIDE
                        {
                            INPUT_ID_INFORMATIVA = { Value = theInformativa.ID_RGD },
                            INPUT_ID_CATEG_INFORMATIVA = { Value = theInformativa.IDICAT_UID },
                            INPUT_PRIORITA_INFORMATIVA = { Value = theInformativa.PRIORITA_ING },
                            INPUT_ID_CONTATTO = { Value = theContatto.ID_RGD }
                        },
                        theSqlTransaction,
                        out thelistaQuery,
                        out theErrorMessage
                    )) throw new ErrorMessageException(theErrorMessage);
                    
                    if(thelistaQuery.Rows.Count == 0)
                    {
                        SOTT theSottoscizione = new SOTT();
                        theSottoscizione.ID_RGD = null;
                        theSottoscizione.DATASOTT_DTC = DATAIDEN_DTC;
                        theSottoscizione.MEZZO_TXG = "WEB";
                        theSottoscizione.DATITRAN_TXG = null;
                        theSottoscizione.IDCONTAT_UID = theContatto.ID_RGD;
                        theSottoscizione.IDINFO_UID = theInformativa.ID_RGD;
                        theSottoscizione.IDFPTR_UID = null;
                        if (theSottoscizione.Create(theSqlTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success)
                            throw new ErrorMessageException(theErrorMessage);
                        if (!theSottoscizione.CreaConsensi(theSqlTransaction, null, out theErrorMessage))
                            throw new ErrorMessageException(theErrorMessage);
                    }
                    else
                    {
                        foreach (DataRow theDataRow in thelistaQuery.Rows)
                        {
                            // Rows for other informative are skipped. Both ids are lowercased, so
                            // GUID text that differs only in letter case still matches.
                            if(theDataRow["IDINFO___UID"].ToString().ToLower() == theInformativa.ID_RGD.ToLower())
                            {
                                SOTT theSottoscizione = new SOTT();
                                theSottoscizione.ID_RGD = theDataRow["ID_______RGD"].ToString();
                                if (!theSottoscizione.Read(theSqlTransaction, out theErrorMessage))
                                    throw new ErrorMessageException(theErrorMessage);
                                if (!theSottoscizione.CreaConsensi(theSqlTransaction, null, out theErrorMessage))
                                    throw new ErrorMessageException(theErrorMessage);
                            }
                        }
                    }
                }

                return true;
            }
            catch (Exception exc)
            {
                theErrorMessage = new ErrorMessage(exc);
                return false;
            }
        }

        /// <summary>
        /// Adds the user contact to the given group unless VERIFICACONTATTOINGRUPPO already finds
        /// the pair, so repeated saves do not duplicate the CNGR link. The group and contact are
        /// read first, and a failed read stops the method before anything is written.
        /// </summary>
        public bool AssociaUtilizatoreAiGruppi(System.Data.SqlClient.SqlTransaction theSqlTransaction, string theIdGruppo, out ErrorMessage theErrorMessage)
        {
            try
            {

                Beltevan.SDK.Core.Modules.SEG.Classes.GRUP theGroup = new Beltevan.SDK.Core.Modules.SEG.Classes.GRUP();
                theGroup.ID_RGD = theIdGruppo;
                if (!theGroup.Read(theSqlTransaction, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                if (IDCONTUT_UID != null)
                {
                    CONT theContatto = new CONT();
                    theContatto.ID_RGD = IDCONTUT_UID;
                    if (!theContatto.Read(theSqlTransaction, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);

                    DataTable thelistaQuery = new DataTable();
                    VERIFICACONTATTOINGRUPPO theVerificacontattoingruppo = new VERIFICACONTATTOINGRUPPO();
                    theVerificacontattoingruppo.INPUT_ID_CONTATTO.Value = theContatto.ID_RGD;
                    theVerificacontattoingruppo.INPUT_ID_GRUPPO.Value = theIdGruppo;
                    if (!SqlServerDriver.ReadCustomTable(
                        theVerificacontattoingruppo,
                        theSqlTransaction,
                        out thelistaQuery,
                        out theErrorMessage
                    )) throw new ErrorMessageException(theErrorMessage);

                    //Se non esistono relazioni contatto/gruppi, ne inserisco una
                    if (thelistaQuery.Rows.Count == 0)
                    {
                        CNGR theContattoInGruppo = new CNGR();
                        theContattoInGruppo.ID_RGD = null;
                        theContattoInGruppo.CONTID_UID = theContatto.ID_RGD;
                        theContattoInGruppo.GRUPID_UID = theIdGruppo;
                        if (theContattoInGruppo.Create(theSqlTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success)
                            throw new ErrorMessageException(theErrorMessage);
                    }

                }

                return true;
            }
            catch (Exception exc)
            {
                theErrorMessage = new ErrorMessage(exc);
                return false;
            }
        }

        /// <summary>
        /// Creates the account and one RUAC role link for each entry in theRoles, committing only
        /// after every link is created. Any exception rolls the transaction back, is rethrown to
        /// the outer catch, and ends as a false return with theErrorMessage. An empty list creates
        /// just the account.
        /// </summary>
        public bool CreateWithRoles
            (
                List<string> theRoles,
                out ErrorMessage theErrorMessage
            )
        {
            try
            {
                System.Data.SqlClient.SqlTransaction theSqlTransaction = SqlServerDriver.GetTransaction();

                try
                {
                    if (Create(out theErrorMessage) != BoundEntity.CreateResult.Success)
                        throw new ErrorMessageException(theErrorMessage);

                    foreach (string theRole in theRoles)
                    {
                        RUAC theRUAC = new RUAC();
                        theRUAC.IDACCOUN_UID = this.ID_RGD;
                        theRUAC.IDRUOLO_UID = theRole;
                        if (theRUAC.Create(theSqlTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success)
                            throw new ErrorMessageException(theErrorMessage);
                    }

                    SqlServerDriver.CommitTransaction(theSqlTransaction);

                    return true;
                }
                catch (Exception exception)
                {
                    SqlServerDriver.RollbackTransaction(theSqlTransaction);
                    throw exception;
                }
            }
            catch (Exception exc)
            {
                theErrorMessage = new ErrorMessage(exc);
                return false;
            }
        }

        /// <summary>
        /// Authenticates by username and password, loading the account row into this instance.
        /// Rejections return true with a result type and a message. A wrong password commits the
        /// raised failure count, while other rejections roll back. On success it stamps the last
        /// login, resets the count, creates a 60-minute ACSS session and builds comma-separated
        /// role codes and ids.
        /// </summary>
        public bool Login(
                            string theUsername,
                            string thePassword,
                            string theIPAddress,
                            string theUserAgent,
                            string theData,
                            out LoginResultTypes theLoginResultTypes,
                            out bool theFirstLogin,
                            out ACSS theACCS,
                            out string theRoleCodes,
                            out string theRoleIds,
                            out ErrorMessage theErrorMessage
                         )
        {
            try
            {
                ErrorMessage theErrorMessage2 = null;

                System.Data.SqlClient.SqlTransaction theSqlTransaction = SqlServerDriver.GetTransaction();

                try
                {
                    DataTable theQueryResultDataTable = null;

                    // FINDACCOUNTBYUSERNAME returns the candidate rows. Zero rows is an ordinary
                    // wrong-credentials answer, while more than one is thrown as an exception and
                    // ends in Error.
                    if (!SqlServerDriver.ReadCustomTable(
                        new FINDACCOUNTBYUSERNAME
                        {
                            INPUT_USERNAME = { Value = theUsername }
                        },
                        theSqlTransaction,
                        out theQueryResultDataTable,
                        out theErrorMessage2))
                        throw new ErrorMessageException(theErrorMessage2);

                    if (theQueryResultDataTable.Rows.Count == 0)
                    {
                        theErrorMessage = new ErrorMessage("Nome utente o password errati");
                        theFirstLogin = false;
                        theLoginResultTypes = LoginResultTypes.UsernameOrPasswordWrong;
                        SqlServerDriver.RollbackTransaction(theSqlTransaction);
                        theACCS = null;
                        theRoleCodes = null;
                        theRoleIds = null;
                        return true;
                    }

                    if (theQueryResultDataTable.Rows.Count > 1)
                        throw new ErrorMessageException(new ErrorMessage("Risultano più account con stesso username", Core.Platform.ErrorMessage.ErrorMessageTypes.Exception));

                    // Loading the row into this instance is what later lets callers such as
                    // APILogin read FullName, ID_RGD and EMAIL_EML from it.
                    this.LoadFromDataRow(theQueryResultDataTable.Rows[0]);

                    // A canceled account gets the same result and message as an unknown username,
                    // so the response does not reveal that the account exists.
                    if (this.DATACANC_DTC != null)
                    {
                        theErrorMessage = new ErrorMessage("Nome utente o password errati");
                        theFirstLogin = false;
                        theLoginResultTypes = LoginResultTypes.UsernameOrPasswordWrong;
                        SqlServerDriver.RollbackTransaction(theSqlTransaction);
                        theACCS = null;
                        theRoleCodes = null;
                        theRoleIds = null;
                        return true;
                    }

                    // The lock is checked before the password, so a locked account reports
                    // UserLocked even with the right password, and its failure count does not
                    // grow.
                    if (this.DATABLOC_DTC != null)
                    {
                        theErrorMessage = new ErrorMessage("Utente disabilitato");
                        theFirstLogin = false;
                        theLoginResultTypes = LoginResultTypes.UserLocked;
                        SqlServerDriver.RollbackTransaction(theSqlTransaction);
                        theACCS = null;
                        theRoleCodes = null;
                        theRoleIds = null;
                        return true;
                    }

                    DateTime? theServerDatetime = null;
                    // Server time is fetched once and reused for the lock date, the expiry check,
                    // the last login and the session expiry.
                    if (!SqlServerDriver.GetServerDate(out theServerDatetime, theSqlTransaction, out theErrorMessage2))
                        throw new ErrorMessageException(theErrorMessage2);

                    // The stored value may be in the SHA-256 form from CreatePassword or the SHA-1
                    // form from CreatePassword2; the password is wrong only when it matches
                    // neither.
                    if (this.PASSWORD_TXG != ACCN.CreatePassword(thePassword) && this.PASSWORD_TXG != ACCN.CreatePassword2(thePassword))
                    {
                        // The raised count is saved with UpdateRaw and committed, unlike the other
                        // rejections, so failures add up across calls. For example, FAILSNUM_ING 2
                        // plus a wrong password becomes 3, which meets the limit, sets
                        // DATABLOC_DTC and returns UserLocked. Starting from 0 or 1, the answer is
                        // UsernameOrPasswordWrong.
                        this.FAILSNUM_ING++;
                        if (this.UpdateRaw(theSqlTransaction, out theErrorMessage2) != BoundEntity.UpdateResult.Success)
                            throw new ErrorMessageException(theErrorMessage2);

                        if (this.FAILSNUM_ING >= 3)
                        {
                            this.DATABLOC_DTC = theServerDatetime;
                            if (this.UpdateRaw(theSqlTransaction, out theErrorMessage) != BoundEntity.UpdateResult.Success)
                                throw new ErrorMessageException(theErrorMessage);

                            theErrorMessage = new ErrorMessage("Utente disabilitato");
                            theFirstLogin = false;
                            theLoginResultTypes = LoginResultTypes.UserLocked;
                            SqlServerDriver.CommitTransaction(theSqlTransaction);
                            theACCS = null;
                            theRoleCodes = null;
                            theRoleIds = null;
                            return true;
                        }

                        theErrorMessage = new ErrorMessage("Nome utente o password errati");
                        theFirstLogin = false;
                        theLoginResultTypes = LoginResultTypes.UsernameOrPasswordWrong;
                        SqlServerDriver.CommitTransaction(theSqlTransaction);
                        theACCS = null;
                        theRoleCodes = null;
                        theRoleIds = null;
                        return true;
                    }

                    DateTime? thePasswordDate = this.DATAPASS_DTC;
                    // Expiry is checked only after the password proves correct. For example, a
                    // password date 181 days before server time plus 180 days is still one day in
                    // the past, so the result is PasswordExpired and nothing is written.
                    if (((DateTime)thePasswordDate).AddDays(180) < (DateTime)theServerDatetime)
                    {
                        theErrorMessage = new ErrorMessage("Password scaduta");
                        theFirstLogin = false;
                        theLoginResultTypes = LoginResultTypes.PasswordExpired;
                        SqlServerDriver.RollbackTransaction(theSqlTransaction);
                        theACCS = null;
                        theRoleCodes = null;
                        theRoleIds = null;
                        return true;
                    }

                    // UserNotVerified is checked after the password, so it is reported only to a
                    // caller who knows the password.
                    if (this.DATAIDEN_DTC == null)
                    {
                        theErrorMessage = new ErrorMessage("Utente non ancora attivato");
                        theFirstLogin = false;
                        theLoginResultTypes = LoginResultTypes.UserNotVerified;
                        SqlServerDriver.RollbackTransaction(theSqlTransaction);
                        theACCS = null;
                        theRoleCodes = null;
                        theRoleIds = null;
                        return true;
                    }

                    DateTime? theDATAULLG_DTC = this.DATAULLG_DTC;
                    // First login means no earlier successful login was recorded. The stored date
                    // is kept in a local because the next line overwrites it.
                    theFirstLogin = (theDATAULLG_DTC == null);

                    this.DATAULLG_DTC = theServerDatetime;
                    // A successful login clears earlier failures, so only failures since the last
                    // success count toward the limit of three.
                    this.FAILSNUM_ING = 0;
                    if (this.UpdateRaw(theSqlTransaction, out theErrorMessage) != BoundEntity.UpdateResult.Success)
                        throw new ErrorMessageException(theErrorMessage);

                    theACCS = new ACSS();
                    theACCS.IDACCCMS_UID = this.ID_RGD;
                    theACCS.IPADDRES_TXG = theIPAddress;
                    theACCS.USERAGEN_TXG = theUserAgent;
                    theACCS.DATI_TXX = theData;
                    // The session expires 60 minutes after server time; its ID_RGD is what the API
                    // wrappers return as sessionId.
                    theACCS.DTSCADEN_DTC = ((DateTime)theServerDatetime).AddMinutes(60);
                    if (theACCS.Create(theSqlTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success)
                        throw new ErrorMessageException(theErrorMessage);

                    theRoleCodes = null;
                    theRoleIds = null;
                    RUAC theRUAC = new RUAC();
                    DataTable theDataTable = new DataTable();
                    // Role links are read through RUAC by IDACCOUN_UID, and each linked role is
                    // read to get its code and id.
                    if (!theRUAC.Read(new ParentReference(this, "IDACCOUN_UID"),
                                theDataTable, theSqlTransaction, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);
                    if (theDataTable.Rows.Count > 0)
                    {
                        theRoleCodes = "";
                        theRoleIds = "";
                        foreach (DataRow theDataRow in theDataTable.Rows)
                        {
                            theRUAC = new RUAC();
                            theRUAC.LoadFromDataRow(theDataRow);
                            RUOL theRuolo = new RUOL();
                            theRuolo.ID_RGD = theRUAC.IDRUOLO_UID;
                            if (!theRuolo.Read(theSqlTransaction, out theErrorMessage))
                                throw new ErrorMessageException(theErrorMessage);
                            // For example, roles with codes ADM and empty and ids AB12 and CD34
                            // give codes ADM and ids ab12,cd34. A role without a code still adds
                            // its id. Links whose roles all lack a code leave codes as an empty
                            // string, and no links at all leave both strings null.
                            if (theRuolo.CODICE_TXG != null && theRuolo.CODICE_TXG != "") theRoleCodes = theRoleCodes + theRuolo.CODICE_TXG + ",";
                            theRoleIds = theRoleIds + theRuolo.ID_RGD.ToLower() + ",";
                        }
                        // Remove drops the trailing comma. The empty check avoids calling Remove
                        // with -1 on an empty string, which would throw.
                        if (theRoleCodes != "") theRoleCodes = theRoleCodes.Remove(theRoleCodes.Length - 1);
                        if (theRoleIds != "") theRoleIds = theRoleIds.Remove(theRoleIds.Length - 1);
                        
                    }

                    SqlServerDriver.CommitTransaction(theSqlTransaction);

                    theErrorMessage = null;
                    theLoginResultTypes = LoginResultTypes.Authenticated;
                    return true;
                }
                catch (Exception exception)
                {
                    // Any exception rolls back the whole transaction, including a failure count
                    // raised earlier, and continues to the outer catch, which sets Error and
                    // returns false.
                    SqlServerDriver.RollbackTransaction(theSqlTransaction);
                    throw exception;
                }
            }
            catch (Exception exc)
            {
                theErrorMessage = new ErrorMessage(exc);
                theFirstLogin = false;
                theLoginResultTypes = LoginResultTypes.Error;
                theACCS = null;
                theRoleCodes = null;
                theRoleIds = null;
                return false;
            }
        }

        //Click Mail
        public bool Login
            (
                string theTokenId,
                string theIPAddress,
                string theUserAgent,
                string theData,
                out LoginResultTypes theLoginResultTypes,
                out bool theFirstLogin,
                out ACSS theACCS,
                out string theRoleCodes,
                out ErrorMessage theErrorMessage
            )
        {
            // Logs in with a token instead of credentials. LOGINBYTOKEN runs as a custom statement
            // and returns a result code and, on success, the user id and a first-login flag. Codes
            // 1, 3 and 4 map to invalid token, locked and not yet activated; any other code
            // continues to the success path. Unlike the password logins it saves with Update
            // instead of UpdateRaw and returns no role ids.
            try
            {
                System.Data.SqlClient.SqlTransaction theSqlTransaction = SqlServerDriver.GetTransaction();

                try
                {

                    LOGINBYTOKEN theData1 = new LOGINBYTOKEN();

                    theData1.INPUT_TOKEN.Value = theTokenId;

                    // The statement is executed rather than read as a table; its outcome comes
                    // back through its OUTPUT_ parameters.
                    if (!SqlServerDriver.ExecuteCustomStatement(
                                                   theData1,
                                                   theSqlTransaction,
                                                   out theErrorMessage
                                               ))
                        throw new ErrorMessageException(theErrorMessage);

                    switch ((int)theData1.OUTPUT_RESULT.Value)
                    {
                        case 1:

                            theErrorMessage = new ErrorMessage("Token di sicurezza non valido");
                            theFirstLogin = false;
                            theLoginResultTypes = LoginResultTypes.UsernameOrPasswordWrong;
                            SqlServerDriver.RollbackTransaction(theSqlTransaction);
                            theACCS = null;
                            theRoleCodes = null;
                            return true;

                        case 3:

                            theErrorMessage = new ErrorMessage("Utente disabilitato");
                            theFirstLogin = false;
                            theLoginResultTypes = LoginResultTypes.UserLocked;
                            SqlServerDriver.RollbackTransaction(theSqlTransaction);
                            theACCS = null;
                            theRoleCodes = null;
                            return true;

                        case 4:

                            theErrorMessage = new ErrorMessage("Utente non ancora attivato");
                            theFirstLogin = false;
                            theLoginResultTypes = LoginResultTypes.UserNotVerified;
                            SqlServerDriver.RollbackTransaction(theSqlTransaction);
                            theACCS = null;
                            theRoleCodes = null;
                            return true;

                        default:

                            // The first-login flag comes from the statement rather than from
                            // DATAULLG_DTC. The account is then read by the returned user id
                            // inside the same transaction.
                            theFirstLogin = (bool)theData1.OUTPUT_FIRSTLOG_SNG.Value;
                            this.ID_RGD = theData1.OUTPUT_USERID.Value.ToString();

                            if (!this.Read(theSqlTransaction, out theErrorMessage))
                                throw new ErrorMessageException(theErrorMessage);

                            DateTime? theServerDatetime = null;
                            if (!SqlServerDriver.GetServerDate(out theServerDatetime, theSqlTransaction, out theErrorMessage))
                                throw new ErrorMessageException(theErrorMessage);

                            this.DATAULLG_DTC = theServerDatetime;
                            this.FAILSNUM_ING = 0;
                            if (this.Update(theSqlTransaction, out theErrorMessage) != BoundEntity.UpdateResult.Success)
                                throw new ErrorMessageException(theErrorMessage);

                            theACCS = new ACSS();
                            theACCS.IDACCCMS_UID = this.ID_RGD;
                            theACCS.IPADDRES_TXG = theIPAddress;
                            theACCS.USERAGEN_TXG = theUserAgent;
                            theACCS.DATI_TXX = theData;
                            theACCS.DTSCADEN_DTC = ((DateTime)theServerDatetime).AddMinutes(60);
                            if (theACCS.Create(theSqlTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success)
                                throw new ErrorMessageException(theErrorMessage);

                            // Only role codes are built here, with the same skipping of empty
                            // codes and trailing-comma removal as the password login.
                            theRoleCodes = null;
                            RUAC theRUAC = new RUAC();
                            DataTable theDataTable = new DataTable();
                            if (!theRUAC.Read(new ParentReference(this, "IDACCOUN_UID"),
                                        theDataTable, theSqlTransaction, out theErrorMessage))
                                throw new ErrorMessageException(theErrorMessage);
                            if (theDataTable.Rows.Count > 0)
                            {
                                theRoleCodes = "";
                                foreach (DataRow theDataRow in theDataTable.Rows)
                                {
                                    theRUAC = new RUAC();
                                    theRUAC.LoadFromDataRow(theDataRow);
                                    RUOL theRuolo = new RUOL();
                                    theRuolo.ID_RGD = theRUAC.IDRUOLO_UID;
                                    if (!theRuolo.Read(theSqlTransaction, out theErrorMessage))
                                        throw new ErrorMessageException(theErrorMessage);
                                    if (theRuolo.CODICE_TXG != null && theRuolo.CODICE_TXG != "") theRoleCodes = theRoleCodes + theRuolo.CODICE_TXG + ",";
                                }
                                if (theRoleCodes != "") theRoleCodes = theRoleCodes.Remove(theRoleCodes.Length - 1);
                            }

                            SqlServerDriver.CommitTransaction(theSqlTransaction);

                            theErrorMessage = null;
                            theLoginResultTypes = LoginResultTypes.Authenticated;

                            return true;
                    }
                }
                catch (Exception exception)
                {
                    SqlServerDriver.RollbackTransaction(theSqlTransaction);
                    throw exception;
                }
            }
            catch (Exception exc)
            {
                theErrorMessage = new ErrorMessage(exc);
                theFirstLogin = false;
                theLoginResultTypes = LoginResultTypes.Error;
                theACCS = null;
                theRoleCodes = null;
                return false;
            }
        }

        /// <summary>
        /// Logs in by username and password and replaces the password in the same transaction. The
        /// new password is checked before the transaction opens. After that the flow follows Login,
        /// except that there is no expiry check. An account that Login reports as PasswordExpired
        /// can therefore get in here while setting a new password.
        /// </summary>
        public bool LoginAndChangePassword
                (
                    string theUsername,
                    string thePassword,
                    string theNewPassword,
                    string theIPAddress,
                    string theUserAgent,
                    string theData,
                    out LoginResultTypes theLoginResultTypes,
                    out bool theFirstLogin,
                    out ACSS theACCS,
                    out string theRoleCodes,
                    out string theRoleIds,
                    out ErrorMessage theErrorMessage
                )
        {
            try
            {
                ErrorMessage theErrorMessage2 = null;

                // For example, old Secret1 and new SECRET1 lower to the same text and are rejected
                // as WeakPassword. A null password or new password throws here and ends in the
                // Error path.
                if (theNewPassword.ToLower() == thePassword.ToLower())
                {
                    theErrorMessage = new ErrorMessage("La nuova password deve essere diversa dalla precedente");
                    theFirstLogin = false;
                    theLoginResultTypes = LoginResultTypes.WeakPassword;
                    theACCS = null;
                    theRoleCodes = null;
                    theRoleIds = null;
                    return true;
                }

                // The full name is passed empty because no account row has been read yet at this
                // point.
                if (!USER.ValidatePassword(theNewPassword, "", theUsername))
                {
                    theErrorMessage = new ErrorMessage("La nuova password non soddisfa i requisiti di sicurezza");
                    theFirstLogin = false;
                    theLoginResultTypes = LoginResultTypes.WeakPassword;
                    theACCS = null;
                    theRoleCodes = null;
                    theRoleIds = null;
                    return true;
                }

                System.Data.SqlClient.SqlTransaction theSqlTransaction = SqlServerDriver.GetTransaction();

                try
                {
                    DataTable theQueryResultDataTable = null;

                    if (!SqlServerDriver.ReadCustomTable(
                        new FINDACCOUNTBYUSERNAME
                        {
                            INPUT_USERNAME = { Value = theUsername }
                        },
                        theSqlTransaction,
                        out theQueryResultDataTable,
                        out theErrorMessage2))
                        throw new ErrorMessageException(theErrorMessage2);

                    // From here the lookup, cancel, lock and password checks repeat Login,
                    // including the commit of a raised failure count on a wrong password.
                    if (theQueryResultDataTable.Rows.Count == 0)
                    {
                        theErrorMessage = new ErrorMessage("Nome utente o password errati");
                        theFirstLogin = false;
                        theLoginResultTypes = LoginResultTypes.UsernameOrPasswordWrong;
                        SqlServerDriver.RollbackTransaction(theSqlTransaction);
                        theACCS = null;
                        theRoleCodes = null;
                        theRoleIds = null;
                        return true;
                    }

                    if (theQueryResultDataTable.Rows.Count > 1)
                        throw new ErrorMessageException(new ErrorMessage("Risultano più account con stesso username", Core.Platform.ErrorMessage.ErrorMessageTypes.Exception));

                    this.LoadFromDataRow(theQueryResultDataTable.Rows[0]);

                    if (this.DATACANC_DTC != null)
                    {
                        theErrorMessage = new ErrorMessage("Nome utente o password errati");
                        theFirstLogin = false;
                        theLoginResultTypes = LoginResultTypes.UsernameOrPasswordWrong;
                        SqlServerDriver.RollbackTransaction(theSqlTransaction);
                        theACCS = null;
                        theRoleCodes = null;
                        theRoleIds = null;
                        return true;
                    }

                    if (this.DATABLOC_DTC != null)
                    {
                        theErrorMessage = new ErrorMessage("Utente disabilitato");
                        theFirstLogin = false;
                        theLoginResultTypes = LoginResultTypes.UserLocked;
                        SqlServerDriver.RollbackTransaction(theSqlTransaction);
                        theACCS = null;
                        theRoleCodes = null;
                        theRoleIds = null;
                        return true;
                    }

                    DateTime? theServerDatetime = null;
                    if (!SqlServerDriver.GetServerDate(out theServerDatetime, theSqlTransaction, out theErrorMessage2))
                        throw new ErrorMessageException(theErrorMessage2);

                    if (this.PASSWORD_TXG != ACCN.CreatePassword(thePassword) && this.PASSWORD_TXG != ACCN.CreatePassword2(thePassword))
                    {
                        this.FAILSNUM_ING++;
                        if (this.UpdateRaw(theSqlTransaction, out theErrorMessage2) != BoundEntity.UpdateResult.Success)
                            throw new ErrorMessageException(theErrorMessage2);

                        if (this.FAILSNUM_ING >= 3)
                        {
                            this.DATABLOC_DTC = theServerDatetime;
                            if (this.UpdateRaw(theSqlTransaction, out theErrorMessage) != BoundEntity.UpdateResult.Success)
                                throw new ErrorMessageException(theErrorMessage);

                            theErrorMessage = new ErrorMessage("Utente disabilitato");
                            theFirstLogin = false;
                            theLoginResultTypes = LoginResultTypes.UserLocked;
                            SqlServerDriver.CommitTransaction(theSqlTransaction);
                            theACCS = null;
                            theRoleCodes = null;
                            theRoleIds = null;
                            return true;
                        }

                        theErrorMessage = new ErrorMessage("Nome utente o password errati");
                        theFirstLogin = false;
                        theLoginResultTypes = LoginResultTypes.UsernameOrPasswordWrong;
                        SqlServerDriver.CommitTransaction(theSqlTransaction);
                        theACCS = null;
                        theRoleCodes = null;
                        theRoleIds = null;
                        return true;
                    }

                    if (this.DATAIDEN_DTC == null)
                    {
                        theErrorMessage = new ErrorMessage("Utente non ancora attivato");
                        theFirstLogin = false;
                        theLoginResultTypes = LoginResultTypes.UserNotVerified;
                        SqlServerDriver.RollbackTransaction(theSqlTransaction);
                        theACCS = null;
                        theRoleCodes = null;
                        theRoleIds = null;
                        return true;
                    }

                    DateTime? theDATAULLG_DTC = this.DATAULLG_DTC;
                    theFirstLogin = (theDATAULLG_DTC == null);

                    this.DATAULLG_DTC = theServerDatetime;

                    this.FAILSNUM_ING = 0;
                    // The new password is stored in the SHA-256 form and its date is reset to
                    // server time, which restarts the 180-day expiry window. Update, not
                    // UpdateRaw, saves these changes.
                    this.PASSWORD_TXG = CreatePassword(theNewPassword);
                    this.DATAPASS_DTC = theServerDatetime;
                    if (this.Update(theSqlTransaction, out theErrorMessage) != BoundEntity.UpdateResult.Success)
                        throw new ErrorMessageException(theErrorMessage);

                    theACCS = new ACSS();
                    theACCS.IDACCCMS_UID = this.ID_RGD;
                    theACCS.IPADDRES_TXG = theIPAddress;
                    theACCS.USERAGEN_TXG = theUserAgent;
                    theACCS.DATI_TXX = theData;
                    theACCS.DTSCADEN_DTC = ((DateTime)theServerDatetime).AddMinutes(60);
                    if (theACCS.Create(theSqlTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success)
                        throw new ErrorMessageException(theErrorMessage);

                    theRoleCodes = null;
                    theRoleIds = null;
                    RUAC theRUAC = new RUAC();
                    DataTable theDataTable = new DataTable();
                    if (!theRUAC.Read(new ParentReference(this, "IDACCOUN_UID"),
                                theDataTable, theSqlTransaction, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);
                    if (theDataTable.Rows.Count > 0)
                    {
                        theRoleCodes = "";
                        theRoleIds = "";
                        foreach (DataRow theDataRow in theDataTable.Rows)
                        {
                            theRUAC = new RUAC();
                            theRUAC.LoadFromDataRow(theDataRow);
                            RUOL theRuolo = new RUOL();
                            theRuolo.ID_RGD = theRUAC.IDRUOLO_UID;
                            if (!theRuolo.Read(theSqlTransaction, out theErrorMessage))
                                throw new ErrorMessageException(theErrorMessage);
                            if (theRuolo.CODICE_TXG != null && theRuolo.CODICE_TXG != "") theRoleCodes = theRoleCodes + theRuolo.CODICE_TXG + ",";
                            theRoleIds = theRoleIds + theRuolo.ID_RGD.ToLower() + ",";
                        }
                        if (theRoleCodes != "") theRoleCodes = theRoleCodes.Remove(theRoleCodes.Length - 1);
                        if (theRoleIds != "") theRoleIds = theRoleIds.Remove(theRoleIds.Length - 1);
                    }

                    SqlServerDriver.CommitTransaction(theSqlTransaction);


                    theErrorMessage = null;
                    theLoginResultTypes = LoginResultTypes.Authenticated;
                    return true;
                }
                catch (Exception exception)
                {
                    SqlServerDriver.RollbackTransaction(theSqlTransaction);
                    throw exception;
                }
            }
            catch (Exception exc)
            {
                theErrorMessage = new ErrorMessage(exc);
                theFirstLogin = false;
                theLoginResultTypes = LoginResultTypes.Error;
                theACCS = null;
                theRoleCodes = null;
                theRoleIds = null;
                return false;
            }
        }

        /// <summary>
        /// Changes the password of the account already loaded into this instance. Checks run in
        /// order: new equal to current ignoring case, current password matching neither stored hash
        /// form, then USER.ValidatePassword with full name and username. Rejections return true
        /// with a message, and a wrong current password does not raise FAILSNUM_ING. It runs
        /// without an explicit transaction.
        /// </summary>
        public bool ChangePassword
           (
               string thePassword,
               string theNewPassword,
               out ChangePaswordResultTypes theChangePaswordResultTypes,
               out ErrorMessage theErrorMessage)
        {
            try
            {
                // Because this check comes first, a new password equal to the supplied current one
                // reports WeakPassword even when that current password is wrong.
                if (theNewPassword.ToLower() == thePassword.ToLower())
                {
                    theErrorMessage = new ErrorMessage("La nuova password deve essere diversa dalla precedente");
                    theChangePaswordResultTypes = ChangePaswordResultTypes.WeakPassword;
                    return true;
                }

                if (ACCN.CreatePassword(thePassword) != this.PASSWORD_TXG
                    &&
                    ACCN.CreatePassword2(thePassword) != this.PASSWORD_TXG)
                {
                    theErrorMessage = new ErrorMessage("Password attuale errata");
                    theChangePaswordResultTypes = ChangePaswordResultTypes.PasswordWrong;
                    return true;
                }

                if (!USER.ValidatePassword(theNewPassword, this.FullName, this.USERNAME_TXG))
                {
                    theErrorMessage = new ErrorMessage("La nuova password non soddisfa i requisiti di sicurezza");
                    theChangePaswordResultTypes = ChangePaswordResultTypes.WeakPassword;
                    return true;
                }

                this.FAILSNUM_ING = 0;
                // The new hash replaces the stored one, and the failure count is cleared along
                // with it.
                this.PASSWORD_TXG = CreatePassword(theNewPassword);
                if (this.Update(out theErrorMessage) != BoundEntity.UpdateResult.Success)
                    throw new ErrorMessageException(theErrorMessage);

                theChangePaswordResultTypes = ChangePaswordResultTypes.Changed;

                return true;
            }
            catch (Exception exc)
            {
                theErrorMessage = new ErrorMessage(exc);
                theChangePaswordResultTypes = ChangePaswordResultTypes.Error;
                return false;
            }
        }

        /// <summary>
        /// Locks the loaded account by setting DATABLOC_DTC to server time. An account that is
        /// already locked is refused with a message carrying the existing lock date, and false is
        /// returned as it is for an error.
        /// </summary>
        public bool BloccaAccount(out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;

                if (this.DATABLOC_DTC != null)
                {
                    theErrorMessage = new ErrorMessage("Account già bloccato in data " + ((DateTime)this.DATABLOC_DTC).ToShortDateString());
                    return false;
                }

                DateTime? theServerDatetime = null;
                if (!SqlServerDriver.GetServerDate(out theServerDatetime, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                this.DATABLOC_DTC = theServerDatetime;

                if (this.Update(out theErrorMessage) != BoundEntity.UpdateResult.Success)
                    throw new ErrorMessageException(theErrorMessage);

                return true;
            }
            catch (Exception exc)
            {
                theErrorMessage = new ErrorMessage(exc);
                return false;
            }
        }

        /// <summary>
        /// Unlocks the loaded account by clearing DATABLOC_DTC and the failure count together, so
        /// the next failed check starts again from zero. An account that is not locked is refused
        /// with false and a message.
        /// </summary>
        public bool SbloccaAccount(out ErrorMessage theErrorMessage)
        {
            try
            {
                theErrorMessage = null;

                if (this.DATABLOC_DTC == null)
                {
                    theErrorMessage = new ErrorMessage("Account già sbloccato.");
                    return false;
                }

                this.FAILSNUM_ING = 0;
                this.DATABLOC_DTC = null;

                if (this.Update(out theErrorMessage) != BoundEntity.UpdateResult.Success)
                    throw new ErrorMessageException(theErrorMessage);

                return true;
            }
            catch (Exception exc)
            {
                theErrorMessage = new ErrorMessage(exc);
                return false;
            }
        }

        /// <summary>
        /// Builds the comma-separated codes of the roles linked to this account through RUAC,
        /// outside any transaction. Roles with a null or empty code are skipped. With no links the
        /// result is null, and with links but no codes it is an empty string.
        /// </summary>
        public bool GetRoleCodes(out string theRoleCodes, out ErrorMessage theErrorMessage)
        {
            try
            {
                theRoleCodes = null;
                RUAC theRUAC = new RUAC();
                DataTable theDataTable = new DataTable();
                if (!theRUAC.Read(new ParentReference(this, "IDACCOUN_UID"),
                            theDataTable, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                if (theDataTable.Rows.Count > 0)
                {
                    theRoleCodes = "";
                    foreach (DataRow theDataRow in theDataTable.Rows)
                    {
                        theRUAC = new RUAC();
                        theRUAC.LoadFromDataRow(theDataRow);
                        RUOL theRuolo = new RUOL();
                        theRuolo.ID_RGD = theRUAC.IDRUOLO_UID;
                        if (!theRuolo.Read(out theErrorMessage))
                            throw new ErrorMessageException(theErrorMessage);
                        if (theRuolo.CODICE_TXG != null && theRuolo.CODICE_TXG != "") theRoleCodes = theRoleCodes + theRuolo.CODICE_TXG + ",";
                    }
                    if (theRoleCodes != "") theRoleCodes = theRoleCodes.Remove(theRoleCodes.Length - 1);
                }


                return true;
            }
            catch (Exception exc)
            {
                theErrorMessage = new ErrorMessage(exc);
                theRoleCodes = null;
                return false;
            }
        }

        /// <summary>
        /// Collects the RUTC rows of each role linked to this account, reading each role and then
        /// its RUTC rows by IDRUOL___UID. The list stays null when no role has any RUTC row, so
        /// callers must treat null as empty.
        /// </summary>
        public bool GetRuoliTipiContatto(out List<RUTC> theListaRuoliTipiContatto, out ErrorMessage theErrorMessage)
        {
            try
            {
                theListaRuoliTipiContatto = null;

                DataTable theDataTable = new DataTable();
                RUAC theRUAC = new RUAC();
                if (!theRUAC.Read(new ParentReference(this, "IDACCOUN_UID"), theDataTable, out theErrorMessage))
                    throw new ErrorMessageException(theErrorMessage);

                foreach (DataRow theDataRow in theDataTable.Rows)
                {
                    theRUAC = new RUAC();
                    theRUAC.LoadFromDataRow(theDataRow);
                    RUOL theRuolo = new RUOL();
                    theRuolo.ID_RGD = theRUAC.IDRUOLO_UID;

                    if (!theRuolo.Read(out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);


                    DataTable theGetRuoloTipiContatto = new DataTable();
                    RUTC theRUTC = new RUTC();

                    if (!theRUTC.Read(new ParentReference(theRuolo, "IDRUOL___UID"), theGetRuoloTipiContatto, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);

                    if (theGetRuoloTipiContatto.Rows.Count > 0)
                    {
                        if (theListaRuoliTipiContatto == null) theListaRuoliTipiContatto = new List<RUTC>();
                        foreach (DataRow theDataRow2 in theGetRuoloTipiContatto.Rows)
                        {
                            theRUTC = new RUTC();
                            theRUTC.LoadFromDataRow(theDataRow2);
                            theListaRuoliTipiContatto.Add(theRUTC);
                        }
                    }
                }

                return true;
            }
            catch (Exception exc)
            {
                theErrorMessage = new ErrorMessage(exc);
                theListaRuoliTipiContatto = null;
                return false;
            }
        }

        /// <summary>
        /// Answers whether GETRUOLOMANAGER finds any row for this account id. The return value is
        /// the answer itself, so false means either no such role or a caught exception; in the
        /// exception case theErrorMessage wraps it.
        /// </summary>
        public bool GetRuoloManager(out ErrorMessage theErrorMessage)
        {
            try
            {
                DataTable thelistaQuery = null;
                if (!SqlServerDriver.ReadCustomTable(
                    new GETRUOLOMANAGER
                    {
                        INPUT_ID_ACCOUNT_CMS = { Value = this.ID_RGD }
                    },
                    out thelistaQuery,
                    out theErrorMessage
                )) throw new ErrorMessageException(theErrorMessage);

                //Ho trovato una riga all'interno dell'associazione di account con ruolo di tipo Manager
                if (thelistaQuery.Rows.Count > 0)
                    return true;
                return false;
            }
            catch (Exception exc)
            {
                theErrorMessage = new ErrorMessage(exc);
                return false;
            }
        }

        /// <summary>
        /// Same pattern as GetRuoloManager with GETRUOLOCONTABILITA: true when any row is found,
        /// false for no row or for a caught exception.
        /// </summary>
        public bool GetRuoloContabilita(out ErrorMessage theErrorMessage)
        {
            try
            {
                DataTable thelistaQuery = null;
                if (!SqlServerDriver.ReadCustomTable(
                    new GETRUOLOCONTABILITA
                    {
                        INPUT_ID_ACCOUNT_CMS = { Value = this.ID_RGD }
                    },
                    out thelistaQuery,
                    out theErrorMessage
                )) throw new ErrorMessageException(theErrorMessage);

                //Ho trovato una riga all'interno dell'associazione di account con ruolo di tipo Contabile
                if (thelistaQuery.Rows.Count > 0)
                    return true;
                return false;
            }
            catch (Exception exc)
            {
                theErrorMessage = new ErrorMessage(exc);
                return false;
            }
        }

        /// <summary>
        /// Same pattern as GetRuoloManager with GETRUOLOCOMMERCIALE: true when any row is found,
        /// false for no row or for a caught exception.
        /// </summary>
        public bool GetRuoloCommerciale(out ErrorMessage theErrorMessage)
        {
            try
            {
                DataTable thelistaQuery = null;
                if (!SqlServerDriver.ReadCustomTable(
                    new GETRUOLOCOMMERCIALE
                    {
                        INPUT_ID_ACCOUNT_CMS = { Value = this.ID_RGD }
                    },
                    out thelistaQuery,
                    out theErrorMessage
                )) throw new ErrorMessageException(theErrorMessage);

                //Ho trovato una riga all'interno dell'associazione di account con ruolo di tipo Commerciale
                if (thelistaQuery.Rows.Count > 0)
                    return true;
                return false;
            }
            catch (Exception exc)
            {
                theErrorMessage = new ErrorMessage(exc);
                return false;
            }
        }

        /// <summary>
        /// SHA-256 hash from Utility.GetTextHashSHA256; every password this class writes goes
        /// through it.
        /// </summary>
        public static string CreatePassword(string thePassword)
        {
            return Utility.GetTextHashSHA256(thePassword);
        }

        /// <summary>
        /// SHA-1 hash from Utility.GetTextHashSHA1. In this class it is used only for comparison:
        /// the login and change checks and TELNEREX_FindAccountByCredentials accept a stored value
        /// in this form.
        /// </summary>
        public static string CreatePassword2(string thePassword)
        {
            return Utility.GetTextHashSHA1(thePassword);
        }
        #endregion

        #region Classe ACCN - Metodi sdi utilità
        /// <summary>
        /// Finds an account through FINDACCOUNTBYCREDENTIALS by username, both hash forms of the
        /// password and a contact id. Exactly one row yields a loaded ACCN. Zero or several rows
        /// yield null with a true return, so null means no unique match rather than an error. It
        /// changes no failure counter.
        /// </summary>
        public bool TELNEREX_FindAccountByCredentials
            (
                string theUsername, 
                string thePassword, 
                string theIdContatto, 
                out ACCN theACCN, 
                out ErrorMessage theErrorMessage
            )
        {
            try
            {
                DataTable theDataTable = null;

                if (!SqlServerDriver.ReadCustomTable
                        (
                            new FINDACCOUNTBYCREDENTIALS {
                                INPUT_USERNAME = { Value = theUsername },
                                INPUT_PASSWORD = { Value = ACCN.CreatePassword(thePassword) },
                                INPUT_PASSWORD2 = { Value = ACCN.CreatePassword2(thePassword) },
                                INPUT_IDCONTATTO = { Value = theIdContatto }
                            },
                            out theDataTable,
                            out theErrorMessage
                        )
                   ) throw new ErrorMessageException(theErrorMessage);

                if (theDataTable.Rows.Count == 1)
                {
                    theACCN = new ACCN();
                    theACCN.LoadFromDataRow(theDataTable.Rows[0]);
                }
                else
                {
                    theACCN = null;
                }

                return true;
            }
            catch (Exception exc)
            {
                theErrorMessage = new ErrorMessage(exc);
                theACCN = null;
                return false;
            }
        }

        /// <summary>
        /// Starts activation of a phone for the account owning the given mobile number. The account
        /// must match exactly once. An existing device row for the same account, device id, OS and
        /// type M then decides the outcome: ATTIV and BLOCC refuse, and CREAZ is set to ANNUL and
        /// replaced. A new device row and its first verification transaction are created in the
        /// same transaction.
        /// </summary>
        public bool TELNEREX_ActivatePhoneDevice
            (
                string thePhoneNumber,
                string theDeviceId,
                string theDeviceOS,
                string theAppVersion,
                out string theOTPVerification1TransactionId,
                out PhoneActivationResultTypes thePhoneActivationResultTypes,
                out ErrorMessage theErrorMessage
            )
        {
            try
            {
                string theMobilePhoneNumber = thePhoneNumber;

                //validazione
                if(!Utility.TELNEREX_ValidateMobilePhoneNumber(theMobilePhoneNumber))
                {
                    thePhoneActivationResultTypes = PhoneActivationResultTypes.InvalidMobilePhoneNumber;
                    theOTPVerification1TransactionId = null;
                    theErrorMessage = null;
                    return true;
                }

                //normalizzazione
                theMobilePhoneNumber =
                    Utility.TELNEREX_NormalizeMobilePhoneNumber(
                                                            theMobilePhoneNumber,
                                                            Utility.PhoneNumberNationalPrefixes.IT,
                                                            false
                                                          );

                // Validation and normalization run before the transaction opens, so an invalid
                // number returns InvalidMobilePhoneNumber without database work; the lookup below
                // uses the normalized number.
                System.Data.SqlClient.SqlTransaction theSqlTransaction = SqlServerDriver.GetTransaction();
 
                try
                {
                    ErrorMessage theErrorMessage2 = null;

                    //determinazione account
                    ACCN theAccn = null;
                    DataTable theDataTable = null;
                    if (!SqlServerDriver.ReadCustomTable(
                                                new GETACCOUNTBYCELNUMBER{
                                                            INPUT_NUMCELL = {Value = theMobilePhoneNumber}
                                                         },
                                                theSqlTransaction,
                                                out theDataTable,
                                                out theErrorMessage2
                                                )
                        )
                        throw new ErrorMessageException(theErrorMessage2);

                    // Only a single match loads the account. Zero or several matching rows both
                    // leave theAccn null and give UnknownMobilePhoneNumber.
                    if(theDataTable.Rows.Count == 1)
                    {
                        theAccn = new ACCN();
                        theAccn.LoadFromDataRow(theDataTable.Rows[0]);
                    }

                    //account non esistente
                    if(theAccn == null)
                    {
                        SqlServerDriver.RollbackTransaction(theSqlTransaction);
                        thePhoneActivationResultTypes = PhoneActivationResultTypes.UnknownMobilePhoneNumber;
                        theOTPVerification1TransactionId = null;
                        theErrorMessage = null;
                        return true;
                    }

                    //determinazione dispositivo
                    DVCE theDvce = null;
                    theDataTable = null;
                    if (!SqlServerDriver.ReadCustomTable(
                                                new GETDEVICEBYACCOUNT{
                                                        INPUT_DEVICEID = {Value = theDeviceId},
                                                        INPUT_IDACCN = {Value = theAccn.ID_RGD},
                                                        INPUT_OS = {Value = theDeviceOS},
                                                        INPUT_TYPE = {Value = "M"}
                                                        },
                                                theSqlTransaction,
                                                out theDataTable,
                                                out theErrorMessage2
                                                )
                        )
                        throw new ErrorMessageException(theErrorMessage2);

                    // A device row is loaded only when exactly one matches; otherwise activation
                    // proceeds as for a new device.
                    if (theDataTable.Rows.Count == 1)
                    {
                        theDvce = new DVCE();
                        theDvce.LoadFromDataRow(theDataTable.Rows[0]);
                    }

                    if(theDvce != null)
                    {
                        
                        //dispositivo già attivato
                        if(theDvce.GetNativeStatusCode() == "ATTIV")
                        {
                            SqlServerDriver.RollbackTransaction(theSqlTransaction);
                            thePhoneActivationResultTypes = PhoneActivationResultTypes.DeviceAlreadyActivated;
                            theOTPVerification1TransactionId = null;
                            theErrorMessage = null;
                            return true;
                        }

                        //dispositivo bloccato
                        if(theDvce.GetNativeStatusCode() == "BLOCC")
                        {
                            SqlServerDriver.RollbackTransaction(theSqlTransaction);
                            thePhoneActivationResultTypes = PhoneActivationResultTypes.DeviceLocked;
                            theOTPVerification1TransactionId = null;
                            theErrorMessage = null;
                            return true;
                        }

                        //dispositivo in creazione
                        if(theDvce.GetNativeStatusCode() == "CREAZ")
                        {
                            // A device still being created is cancelled before a fresh one is
                            // made, so repeating the activation replaces an unfinished attempt.
                            // Any status other than ATTIV, BLOCC or CREAZ leaves the old row as it
                            // is.
                            if(theDvce.SetNativeStatus("ANNUL", null, null, out theErrorMessage2) != BoundEntity.SetNativeStatusResult.Success)
                                throw new ErrorMessageException(theErrorMessage2);
                        }
                    }

                    //generazione di un nuovo dispositivo per il numero di cellulare
                    theDvce = new DVCE();
                    theDvce.IDACCN_UID = theAccn.ID_RGD;
                    theDvce.APPVERS_TXG = theAppVersion;
                    theDvce.OS_TXG = theDeviceOS;
                    theDvce.DEVICEID_TXG = theDeviceId;
                    theDvce.TYPE_TXC = "M";
                    if(theDvce.Create(theSqlTransaction, out theErrorMessage2) != BoundEntity.CreateResult.Success)
                        throw new ErrorMessageException(theErrorMessage2);

                    //inizializzazione transazione di verifica
                    if(!theDvce.TELNEREX_CreatePhoneVerification1Transaction(
                                                                        theSqlTransaction,
                                                                        "W",
                                                                        theAccn.EMAIL_EML,
                                                                        out theOTPVerification1TransactionId, 
                                                                        out theErrorMessage2)
                      )
                        throw new ErrorMessageException(theErrorMessage2);
                    
                    // The verification transaction is opened on the new device with channel W and
                    // the account e-mail. Everything is committed only after it succeeds, so a
                    // failure also undoes the new device and the ANNUL change.
                    SqlServerDriver.CommitTransaction(theSqlTransaction);

                    thePhoneActivationResultTypes = PhoneActivationResultTypes.ActivationSuccessfullyInitiated;
                    theErrorMessage = null;
                    return true;
                }
                catch (Exception exception)
                {
                    SqlServerDriver.RollbackTransaction(theSqlTransaction);
                    throw exception;
                }

            }
            catch (Exception exc)
            {
                theErrorMessage = new ErrorMessage(exc);
                theOTPVerification1TransactionId = null;
                thePhoneActivationResultTypes = PhoneActivationResultTypes.Error;
                return false;
            }

        }

        /// <summary>
        /// Sets the first PIN of this loaded account. PIN format, locked, canceled and PIN already
        /// set are checked on the loaded values before any transaction. Inside the transaction
        /// exactly one active device must exist and its device id must match, ignoring case. The
        /// PIN is stored through USER.CreatePIN.
        /// </summary>
        public bool TELNEREX_SetPin
            (
                string thePin,
                string theDeviceId,
                out SetPinResultTypes theSetPinResultTypes,
                out ErrorMessage theErrorMessage
            )
        {
            try
            {
                ErrorMessage theErrorMessage2;
                //validazione
                if (!Utility.TELNEREX_ValidatePIN(thePin))
                {
                    theSetPinResultTypes = SetPinResultTypes.InvalidPin;
                    theErrorMessage = null;
                    return true;
                }

                //account bloccato
                if(this.DATABLOC_DTC != null)
                {
                    theSetPinResultTypes = SetPinResultTypes.AccountIsLocked;
                    theErrorMessage = null;
                    return true;
                }
                
                //account annullato
                if(this.DATACANC_DTC != null)
                {
                    theSetPinResultTypes = SetPinResultTypes.AccountIsCanceled;
                    theErrorMessage = null;
                    return true;
                }

                //pin già impostato
                if(this.PIN_TXG != null)
                {
                    theSetPinResultTypes = SetPinResultTypes.PINAlreadySet;
                    theErrorMessage = null;
                    return true;
                }

                System.Data.SqlClient.SqlTransaction theSqlTransaction = SqlServerDriver.GetTransaction();

                try
                {
                    //verifico che esista un solo dispositivo attivo associato all'account. Impadisco che un medesimo account sia impostato con più dispositivi attivi
                    DataTable theDataTable = null;
                    // GETACTIVEACCOUNTDEVICE lists the account's active devices inside the
                    // transaction; the PIN methods below apply the same single-device rule.
                    if (!SqlServerDriver.ReadCustomTable
                        (
                            new GETACTIVEACCOUNTDEVICE
                            {
                                INPUT_IDACCN = { Value = this.ID_RGD },
                            },
                            theSqlTransaction,
                            out theDataTable,
                            out theErrorMessage2
                        )
                       ) throw new ErrorMessageException(theErrorMessage2);

                    // No active device returns DeviceNotYetConfigured, while more than one is
                    // thrown as an exception and ends in Error.
                    if (theDataTable.Rows.Count == 0)
                    {
                        SqlServerDriver.RollbackTransaction(theSqlTransaction);
                        theSetPinResultTypes = SetPinResultTypes.DeviceNotYetConfigured;
                        theErrorMessage = null;
                        return true;
                    }

                    if (theDataTable.Rows.Count > 1)
                        throw new ErrorMessageException(new ErrorMessage("Risultano attivi più dispositivi per l'account indicato", Core.Platform.ErrorMessage.ErrorMessageTypes.Exception));

                    DVCE theDvce = new DVCE();
                    theDvce.LoadFromDataRow(theDataTable.Rows[0]);


                    //verifica che il campo deviceId del dispositivo corrisponda al deviceid in input
                    if (theDvce.DEVICEID_TXG.ToLower() != theDeviceId.ToLower())
                    {
                        SqlServerDriver.RollbackTransaction(theSqlTransaction);
                        theSetPinResultTypes = SetPinResultTypes.WrongDeviceId;
                        theErrorMessage = null;
                        return true;
                    }
                    
                    // The device id check before this line lowercases both sides. For example,
                    // stored AbC and input abc match. A null DEVICEID_TXG or null input throws and
                    // ends in Error.
                    this.PIN_TXG = USER.CreatePIN(thePin);

                    if (this.Update(theSqlTransaction, out theErrorMessage2) != BoundEntity.UpdateResult.Success)
                        throw new ErrorMessageException(theErrorMessage2);

                    SqlServerDriver.CommitTransaction(theSqlTransaction);
                }
                catch (Exception exception)
                {
                    SqlServerDriver.RollbackTransaction(theSqlTransaction);
                    throw exception;
                }

                // Success is set only after the commit, outside the inner try, so a failed commit
                // still ends in Error.
                theSetPinResultTypes = SetPinResultTypes.Success;
                theErrorMessage = null;
                return true;
            }
            catch (Exception exc)
            {
                theErrorMessage = new ErrorMessage(exc);
                theSetPinResultTypes = SetPinResultTypes.Error;
                return false;
            }
        }

        /// <summary>
        /// Returns the company name and logo for this loaded account's device. After the
        /// account-state checks and the same device checks as TELNEREX_SetPin, it reads the
        /// responsible contact. Only when that contact's type is A does it copy the company name
        /// and build a file pointer from the logo FPTR and the FILE it points to.
        /// </summary>
        public bool TELNEREX_GetActivationInfo
            (
                string theDeviceId,
                out GetActivationInfoResultTypes theGetActivationInfoResultTypes,
                out string theCompanyName,
                out FPTR.filePointer theLogoFilePointer,
                out ErrorMessage theErrorMessage
            )
        {
            try
            {
                ErrorMessage theErrorMessage2;
                theCompanyName = null;
                theLogoFilePointer = null;

                //account bloccato
                if (this.DATABLOC_DTC != null)
                {
                    theGetActivationInfoResultTypes = GetActivationInfoResultTypes.AccountIsLocked;
                    theErrorMessage = null;
                    return true;
                }

                //account annullato
                if (this.DATACANC_DTC != null)
                {
                    theGetActivationInfoResultTypes = GetActivationInfoResultTypes.AccountIsCanceled;
                    theErrorMessage = null;
                    return true;
                }

                //pin non impostato
                if (this.PIN_TXG == null)
                {
                    theGetActivationInfoResultTypes = GetActivationInfoResultTypes.PINNotSet;
                    theErrorMessage = null;
                    return true;
                }

                System.Data.SqlClient.SqlTransaction theSqlTransaction = SqlServerDriver.GetTransaction();

                try
                {
                    //verifico che esista un solo dispositivo attivo associato all'account. Impadisco che un medesimo account sia impostato con più dispositivi attivi
                    DataTable theDataTable = null;
                    if (!SqlServerDriver.ReadCustomTable
                        (
                            new GETACTIVEACCOUNTDEVICE
                            {
                                INPUT_IDACCN = { Value = this.ID_RGD },
                            },
                            theSqlTransaction,
                            out theDataTable,
                            out theErrorMessage2
                        )
                       ) throw new ErrorMessageException(theErrorMessage2);

                    if (theDataTable.Rows.Count == 0)
                    {
                        SqlServerDriver.RollbackTransaction(theSqlTransaction);
                        theGetActivationInfoResultTypes = GetActivationInfoResultTypes.DeviceNotYetConfigured;
                        theErrorMessage = null;
                        return true;
                    }

                    if (theDataTable.Rows.Count > 1)
                        throw new ErrorMessageException(new ErrorMessage("Risultano attivi più dispositivi per l'account indicato", Core.Platform.ErrorMessage.ErrorMessageTypes.Exception));

                    DVCE theDvce = new DVCE();
                    theDvce.LoadFromDataRow(theDataTable.Rows[0]);


                    //verifica che il campo deviceId del dispositivo corrisponda al deviceid in input
                    if (theDvce.DEVICEID_TXG.ToLower() != theDeviceId.ToLower())
                    {
                        SqlServerDriver.RollbackTransaction(theSqlTransaction);
                        theGetActivationInfoResultTypes = GetActivationInfoResultTypes.WrongDeviceId;
                        theErrorMessage = null;
                        return true;
                    }

                    // Without a responsible contact, or with one that is not of type A, the call
                    // still ends in Success with name and logo null. The contact, logo pointer and
                    // file are read outside theSqlTransaction.
                    if(this.IDCONTAT_UID != null)
                    {
                        CONT theContatto = new CONT();
                        theContatto.ID_RGD = this.IDCONTAT_UID;

                        if(!theContatto.Read(out theErrorMessage2))
                            throw new ErrorMessageException(theErrorMessage2);

                        if(theContatto.TIPO_TXC == "A")
                        {
                            theCompanyName = theContatto.AZNDNOME_DNM;

                            if(theContatto.IDLOGO_UID != null)
                            {
                                FPTR theLogoPointer = new FPTR();
                                theLogoPointer.ID_RGD = theContatto.IDLOGO_UID;

                                if(!theLogoPointer.Read(out theErrorMessage2))
                                    throw new ErrorMessageException(theErrorMessage2);

                                FILE theLogoFile = new FILE();
                                theLogoFile.ID_RGD = theLogoPointer.IDFILE_UID;

                                if(!theLogoFile.Read(out theErrorMessage2))
                                    throw new ErrorMessageException(theErrorMessage2);

                                // The output file pointer is built by hand. FILE supplies name,
                                // size and id, while FPTR supplies its own id, its note text as
                                // description, and its index.
                                theLogoFilePointer = new FPTR.filePointer();
                                theLogoFilePointer.file = new FILE.file();

                                theLogoFilePointer.file.name = theLogoFile.NOME_TXG;
                                theLogoFilePointer.file.size = theLogoFile.DIMENS_ING;
                                theLogoFilePointer.file.id = theLogoFile.ID_RGD;

                                theLogoFilePointer.id = theLogoPointer.ID_RGD;
                                theLogoFilePointer.description = theLogoPointer.NOTE_TXG;
                                theLogoFilePointer.index = theLogoPointer.INDEX_ING;

                            }
                        }
                    }

                    SqlServerDriver.CommitTransaction(theSqlTransaction);
                }
                catch (Exception exception)
                {
                    SqlServerDriver.RollbackTransaction(theSqlTransaction);
                    throw exception;
                }

                theGetActivationInfoResultTypes = GetActivationInfoResultTypes.Success;
                theErrorMessage = null;
                return true;
            }
            catch (Exception exc)
            {
                theErrorMessage = new ErrorMessage(exc);
                theGetActivationInfoResultTypes = GetActivationInfoResultTypes.Error;
                theCompanyName = null;
                theLogoFilePointer = null;
                return false;
            }
        }

        /// <summary>
        /// Authenticates by account id, PIN and device id, working on its own ACCN instance rather
        /// than on this one. Existence, cancellation, lock, PIN set, a single active device and the
        /// device id are checked before the PIN. Failures share FAILSNUM_ING with the password
        /// logins and lock at 3. Success records the login, creates a 60-minute ACSS session and
        /// returns role codes and ids as Login does.
        /// </summary>
        public bool TELNEREX_LogingByPIN
            (
                string theAccountId,
                string thePIN,
                string theDeviceId,
                string theIPAddress,
                string theUserAgent,
                string theData,
                out LoginByPINResultTypes theLoginByPINResultType,
                out ACSS theACCS,
                out string theRoleCodes,
                out string theRoleIds,
                out ErrorMessage theErrorMessage
            )
        {
            try
            {
                ErrorMessage theErrorMessage2;

                System.Data.SqlClient.SqlTransaction theSqlTransaction = SqlServerDriver.GetTransaction();

                try
                {
                    ACCN theAccn = new ACCN();
                    theAccn.ID_RGD = theAccountId;
                    if (!theAccn.Exists(theSqlTransaction, out theErrorMessage2))
                    {
                        // Exists returning false with no error message means the id is unknown,
                        // while a message means a read failure. Because the throw leaves the
                        // method, the rollback and return that follow run only in the unknown-id
                        // case.
                        if (theErrorMessage2 != null)
                            throw new ErrorMessageException(theErrorMessage2);
                        else
                            theLoginByPINResultType = LoginByPINResultTypes.AccountNotExists;
                            SqlServerDriver.RollbackTransaction(theSqlTransaction);
                            theACCS = null;
                            theRoleCodes = null;
                            theRoleIds = null;
                            theErrorMessage = null;
                            return true;
                    }

                    if (!theAccn.Read(theSqlTransaction, out theErrorMessage2))
                        throw new ErrorMessageException(theErrorMessage2);

                    // A canceled account answers AccountNotExists, the same as an unknown id.
                    if (theAccn.DATACANC_DTC != null)
                    {
                        theLoginByPINResultType = LoginByPINResultTypes.AccountNotExists;
                        SqlServerDriver.RollbackTransaction(theSqlTransaction);
                        theACCS = null;
                        theRoleCodes = null;
                        theRoleIds = null;
                        theErrorMessage = null;
                        return true;
                    }

                    if (theAccn.DATABLOC_DTC != null)
                    {
                        theLoginByPINResultType = LoginByPINResultTypes.UserLocked;
                        SqlServerDriver.RollbackTransaction(theSqlTransaction);
                        theACCS = null;
                        theRoleCodes = null;
                        theRoleIds = null;
                        theErrorMessage = null;
                        return true;
                    }

                    if(theAccn.PIN_TXG == null)
                    {
                        theLoginByPINResultType = LoginByPINResultTypes.PINNotSet;
                        SqlServerDriver.RollbackTransaction(theSqlTransaction);
                        theACCS = null;
                        theRoleCodes = null;
                        theRoleIds = null;
                        theErrorMessage = null;
                        return true;
                    }

                    DataTable theDataTable = null;
                    if (!SqlServerDriver.ReadCustomTable
                        (
                            new GETACTIVEACCOUNTDEVICE
                            {
                                INPUT_IDACCN = { Value = theAccn.ID_RGD },
                            },
                            theSqlTransaction,
                            out theDataTable,
                            out theErrorMessage2
                        )
                       ) throw new ErrorMessageException(theErrorMessage2);

                    if (theDataTable.Rows.Count == 0)
                    {
                        SqlServerDriver.RollbackTransaction(theSqlTransaction);
                        theLoginByPINResultType = LoginByPINResultTypes.DeviceNotYetConfiguredOrIsLocked;
                        theACCS = null;
                        theRoleCodes = null;
                        theRoleIds = null;
                        theErrorMessage = null;
                        return true;
                    }

                    if (theDataTable.Rows.Count > 1)
                        throw new ErrorMessageException(new ErrorMessage("Risultano attivi più dispositivi per l'account indicato", Core.Platform.ErrorMessage.ErrorMessageTypes.Exception));

                    DVCE theDvce = new DVCE();
                    theDvce.LoadFromDataRow(theDataTable.Rows[0]);


                    //verifica che il campo deviceId del dispositivo corrisponda al deviceid in input
                    if (theDvce.DEVICEID_TXG.ToLower() != theDeviceId.ToLower())
                    {
                        SqlServerDriver.RollbackTransaction(theSqlTransaction);
                        theLoginByPINResultType = LoginByPINResultTypes.WrongDeviceId;
                        theACCS = null;
                        theRoleCodes = null;
                        theRoleIds = null;
                        theErrorMessage = null;
                        return true;
                    }

                    DateTime? theServerDatetime = null;
                    if (!SqlServerDriver.GetServerDate(out theServerDatetime, theSqlTransaction, out theErrorMessage2))
                        throw new ErrorMessageException(theErrorMessage2);

                    // the PIN is stored hashed; one set before that is still plain
                    if (theAccn.PIN_TXG != USER.CreatePIN(thePIN) && theAccn.PIN_TXG != thePIN)
                    {
                        // For example, with FAILSNUM_ING at 2 from earlier wrong passwords, one
                        // wrong PIN makes 3 and locks the account, because password and PIN
                        // failures add to the same counter. Each failure is committed before
                        // returning.
                        theAccn.FAILSNUM_ING++;
                        if (theAccn.UpdateRaw(theSqlTransaction, out theErrorMessage2) != BoundEntity.UpdateResult.Success)
                            throw new ErrorMessageException(theErrorMessage2);

                        if (theAccn.FAILSNUM_ING >= 3)
                        {
                            theAccn.DATABLOC_DTC = theServerDatetime;
                            if (theAccn.UpdateRaw(theSqlTransaction, out theErrorMessage) != BoundEntity.UpdateResult.Success)
                                throw new ErrorMessageException(theErrorMessage);

                            theLoginByPINResultType = LoginByPINResultTypes.UserLocked;
                            SqlServerDriver.CommitTransaction(theSqlTransaction);
                            theACCS = null;
                            theRoleCodes = null;
                            theRoleIds = null;
                            theErrorMessage = null;
                            return true;
                        }

                        theLoginByPINResultType = LoginByPINResultTypes.PINWrong;
                        SqlServerDriver.CommitTransaction(theSqlTransaction);
                        theACCS = null;
                        theRoleCodes = null;
                        theRoleIds = null;
                        theErrorMessage = null;
                        return true;
                    }

                    // Success clears the failure count and records the login on the local account
                    // instance. Role strings are then built from that instance exactly as in
                    // Login.
                    theAccn.DATAULLG_DTC = theServerDatetime;
                    theAccn.FAILSNUM_ING = 0;
                    if (theAccn.UpdateRaw(theSqlTransaction, out theErrorMessage) != BoundEntity.UpdateResult.Success)
                        throw new ErrorMessageException(theErrorMessage);

                    theACCS = new ACSS();
                    theACCS.IDACCCMS_UID = theAccn.ID_RGD;
                    theACCS.IPADDRES_TXG = theIPAddress;
                    theACCS.USERAGEN_TXG = theUserAgent;
                    theACCS.DTSCADEN_DTC = ((DateTime)theServerDatetime).AddMinutes(60);
                    theACCS.DATI_TXX = theData;
                    if (theACCS.Create(theSqlTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success)
                        throw new ErrorMessageException(theErrorMessage);

                    theRoleCodes = null;
                    theRoleIds = null;
                    RUAC theRUAC = new RUAC();
                    DataTable theDataTable2 = new DataTable();
                    if (!theRUAC.Read(new ParentReference(theAccn, "IDACCOUN_UID"),
                                theDataTable2, theSqlTransaction, out theErrorMessage))
                        throw new ErrorMessageException(theErrorMessage);
                    if (theDataTable2.Rows.Count > 0)
                    {
                        theRoleCodes = "";
                        theRoleIds = "";
                        foreach (DataRow theDataRow in theDataTable2.Rows)
                        {
                            theRUAC = new RUAC();
                            theRUAC.LoadFromDataRow(theDataRow);
                            RUOL theRuolo = new RUOL();
                            theRuolo.ID_RGD = theRUAC.IDRUOLO_UID;
                            if (!theRuolo.Read(theSqlTransaction, out theErrorMessage))
                                throw new ErrorMessageException(theErrorMessage);
                            if (theRuolo.CODICE_TXG != null && theRuolo.CODICE_TXG != "") theRoleCodes = theRoleCodes + theRuolo.CODICE_TXG + ",";
                            theRoleIds = theRoleIds + theRuolo.ID_RGD.ToLower() + ",";
                        }
                        if (theRoleCodes != "") theRoleCodes = theRoleCodes.Remove(theRoleCodes.Length - 1);
                        if (theRoleIds != "") theRoleIds = theRoleIds.Remove(theRoleIds.Length - 1);
                    }

                    SqlServerDriver.CommitTransaction(theSqlTransaction);

                    theErrorMessage = null;
                    theLoginByPINResultType = LoginByPINResultTypes.Authenticated;
                    return true;
                }
                catch (Exception exception)
                {
                    SqlServerDriver.RollbackTransaction(theSqlTransaction);
                    throw exception;
                }
            }
            catch (Exception exc)
            {
                theErrorMessage = new ErrorMessage(exc);
                theLoginByPINResultType = LoginByPINResultTypes.Error;
                theACCS = null;
                theRoleCodes = null;
                theRoleIds = null;
                return false;
            }
        }

        /// <summary>
        /// Validates a PIN change and, if the old PIN is right, creates an OTP transaction that
        /// carries the hashed new PIN; the stored PIN is not touched here. Checks run in order:
        /// account exists, locked, canceled, single active device, device id, PIN set, new PIN
        /// format, old PIN. Only the old-PIN failure commits, to keep the raised count.
        /// </summary>
        public bool TELNEREX_ChangePIN
        (
                string theAccountId,
                string theOldPIN,
                string theNewPIN,
                string theDeviceId,
                out string theOTPVerificationTransactionId,
                out changePINResultTypes theChangePINResultType,
                out ErrorMessage theErrorMessage
        )
        {
            try
            {
                ErrorMessage theErrorMessage2;

                System.Data.SqlClient.SqlTransaction theSqlTransaction = SqlServerDriver.GetTransaction();

                try
                {
                    ACCN theAccn = new ACCN();
                    theAccn.ID_RGD = theAccountId;
                    if (!theAccn.Exists(theSqlTransaction, out theErrorMessage2))
                    {
                        if (theErrorMessage2 != null)
                            throw new ErrorMessageException(theErrorMessage2);
                        else
                        {
                            SqlServerDriver.RollbackTransaction(theSqlTransaction);
                            theChangePINResultType = changePINResultTypes.AccountNotExists;
                            theOTPVerificationTransactionId = null;
                            theErrorMessage = null;
                            return true;
                        }

                    }

                    if (!theAccn.Read(theSqlTransaction, out theErrorMessage2))
                        throw new ErrorMessageException(theErrorMessage2);

                    //account bloccato
                    if (theAccn.DATABLOC_DTC != null)
                    {
                        SqlServerDriver.RollbackTransaction(theSqlTransaction);
                        theChangePINResultType = changePINResultTypes.AccountIsLocked;
                        theOTPVerificationTransactionId = null;
                        theErrorMessage = null;
                        return true;
                    }

                    //account annullato
                    if (theAccn.DATACANC_DTC != null)
                    {
                        SqlServerDriver.RollbackTransaction(theSqlTransaction);
                        theChangePINResultType = changePINResultTypes.AccountIsCanceled;
                        theOTPVerificationTransactionId = null;
                        theErrorMessage = null;
                        return true;
                    }

                    //verifico che esista un solo dispositivo attivo associato all'account. Impadisco che un medesimo account sia impostato con più dispositivi attivi
                    DataTable theDataTable = null;
                    if (!SqlServerDriver.ReadCustomTable
                        (
                            new GETACTIVEACCOUNTDEVICE
                            {
                                INPUT_IDACCN = { Value = theAccn.ID_RGD },
                            },
                            theSqlTransaction,
                            out theDataTable,
                            out theErrorMessage2
                        )
                       ) throw new ErrorMessageException(theErrorMessage2);

                    if (theDataTable.Rows.Count == 0)
                    {
                        SqlServerDriver.RollbackTransaction(theSqlTransaction);
                        theChangePINResultType = changePINResultTypes.DeviceNotYetConfiguredOrIsLocked;
                        theOTPVerificationTransactionId = null;
                        theErrorMessage = null;
                        return true;
                    }

                    if (theDataTable.Rows.Count > 1)
                        throw new ErrorMessageException(new ErrorMessage("Risultano attivi più dispositivi per l'account indicato", Core.Platform.ErrorMessage.ErrorMessageTypes.Exception));

                    DVCE theDvce = new DVCE();
                    theDvce.LoadFromDataRow(theDataTable.Rows[0]);


                    //verifica che il campo deviceId del dispositivo corrisponda al deviceid in input
                    if (theDvce.DEVICEID_TXG.ToLower() != theDeviceId.ToLower())
                    {
                        SqlServerDriver.RollbackTransaction(theSqlTransaction);
                        theChangePINResultType = changePINResultTypes.WrongDeviceId;
                        theOTPVerificationTransactionId = null;
                        theErrorMessage = null;
                        return true;
                    }

                    //pin non impostato
                    if(theAccn.PIN_TXG == null)
                    {
                        SqlServerDriver.RollbackTransaction(theSqlTransaction);
                        theChangePINResultType = changePINResultTypes.PINNotSet;
                        theOTPVerificationTransactionId = null;
                        theErrorMessage = null;
                        return true;
                    }

                    //validazione del nuovo pin
                    if (!Utility.TELNEREX_ValidatePIN(theNewPIN))
                    {
                        SqlServerDriver.RollbackTransaction(theSqlTransaction);
                        theChangePINResultType = changePINResultTypes.InvalidNewPIN;
                        theOTPVerificationTransactionId = null;
                        theErrorMessage = null;
                        return true;
                    }

                     
                    // the PIN is stored hashed; one set before that is still plain
                    if (theAccn.PIN_TXG != USER.CreatePIN(theOldPIN) && theAccn.PIN_TXG != theOldPIN)
                    {
                        // For example, FAILSNUM_ING 1 and a wrong old PIN give 2 and WrongPIN. At
                        // 2, a wrong old PIN gives 3, reads server time just for the lock date,
                        // sets DATABLOC_DTC and returns AccountIsLocked.
                        theAccn.FAILSNUM_ING++;
                        if (theAccn.UpdateRaw(theSqlTransaction, out theErrorMessage2) != BoundEntity.UpdateResult.Success)
                            throw new ErrorMessageException(theErrorMessage2);

                        if (theAccn.FAILSNUM_ING >= 3)
                        {
                            DateTime? theServerDatetime = null;
                            if (!SqlServerDriver.GetServerDate(out theServerDatetime, theSqlTransaction, out theErrorMessage))
                                throw new ErrorMessageException(theErrorMessage);
                            theAccn.DATABLOC_DTC = theServerDatetime;
                            if (theAccn.UpdateRaw(theSqlTransaction, out theErrorMessage) != BoundEntity.UpdateResult.Success)
                                throw new ErrorMessageException(theErrorMessage);

                            SqlServerDriver.CommitTransaction(theSqlTransaction);
                            theChangePINResultType = changePINResultTypes.AccountIsLocked;
                            theOTPVerificationTransactionId = null;
                            theErrorMessage = null;
                            return true;
                        }
                        else
                        {
                            SqlServerDriver.CommitTransaction(theSqlTransaction);
                            theChangePINResultType = changePINResultTypes.WrongPIN;
                            theOTPVerificationTransactionId = null;
                            theErrorMessage = null;
                            return true;
                        }
                    }

                    // A correct old PIN clears the failure count before the OTP step. This reset
                    // is committed with the rest, or rolled back if a later step throws.
                    theAccn.FAILSNUM_ING = 0;
                    if (theAccn.UpdateRaw(theSqlTransaction, out theErrorMessage2) != BoundEntity.UpdateResult.Success)
                        throw new ErrorMessageException(theErrorMessage2);

                    // A missing mobile number is thrown as a logical violation and ends in Error
                    // rather than a result value; the count reset above is rolled back with it.
                    if (theAccn.NUMCELL_CEL == null)
                        throw new Core.Platform.ErrorMessageException(new ErrorMessage("Numero cellulare non configurato per l'account", Core.Platform.ErrorMessage.ErrorMessageTypes.LogicalViolation));

                    // The OTP transaction links back to this account through IDRECO_UID and holds
                    // the new PIN, already passed through USER.CreatePIN, in TEMPDATA_TXE. Its
                    // ID_RGD is returned as the verification transaction id.
                    OTPT theOTPT = new OTPT();
                    theOTPT.CODICE_TXG = "ACCOUNT_CHANGE_PIN_VERIFICATION";
                    theOTPT.NOME_TXG = "Cambio PIN App Beltevan";
                    theOTPT.IDRECO_UID = theAccn.ID_RGD;
                    theOTPT.CANALE_TXC = "W";
                    theOTPT.EMAIL_EML = theAccn.EMAIL_EML;
                    theOTPT.TEMPDATA_TXE = USER.CreatePIN(theNewPIN);
                    if (theOTPT.Create(theSqlTransaction, out theErrorMessage2) != BoundEntity.CreateResult.Success)
                        throw new ErrorMessageException(theErrorMessage2);

                    theOTPVerificationTransactionId = theOTPT.ID_RGD;

                    SqlServerDriver.CommitTransaction(theSqlTransaction);
                    theErrorMessage = null;
                    theChangePINResultType = changePINResultTypes.ChangePINSuccessfullyInitiated;
                    return true;
                }
                catch (Exception exception)
                {
                    SqlServerDriver.RollbackTransaction(theSqlTransaction);
                    throw exception;
                }

            }
            catch (Exception exc)
            {
                theErrorMessage = new ErrorMessage(exc);
                theOTPVerificationTransactionId = null;
                theChangePINResultType = changePINResultTypes.Error;
                return false;
            }
        }

        /// <summary>
        /// Starts a PIN reset without the old PIN. Apart from skipping the old-PIN check and the
        /// failure counter, it runs the same checks as TELNEREX_ChangePIN and also requires an
        /// e-mail. It creates the first of two OTP transactions, code
        /// ACCOUNT_RESET_PIN_VERIFICATION1, which carries the hashed new PIN.
        /// </summary>
        public bool TELNEREX_ResetPIN
            (
                string theAccountId,
                string theNewPIN,
                string theDeviceId,
                out string theOTPVerification1TransactionId,
                out resetPINResultTypes theResetPINResultType,
                out ErrorMessage theErrorMessage
            )
        {
            try
            {
                ErrorMessage theErrorMessage2;

                System.Data.SqlClient.SqlTransaction theSqlTransaction = SqlServerDriver.GetTransaction();

                try
                {
                    ACCN theAccn = new ACCN();
                    theAccn.ID_RGD = theAccountId;
                    if (!theAccn.Exists(theSqlTransaction, out theErrorMessage2))
                    {
                        if (theErrorMessage2 != null)
                            throw new ErrorMessageException(theErrorMessage2);
                        else
                        {
                            SqlServerDriver.RollbackTransaction(theSqlTransaction);
                            theResetPINResultType = resetPINResultTypes.AccountNotExists;
                            theOTPVerification1TransactionId = null;
                            theErrorMessage = null;
                            return true;
                        }
                            
                    }

                    if (!theAccn.Read(theSqlTransaction, out theErrorMessage2))
                        throw new ErrorMessageException(theErrorMessage2);

                    //account bloccato
                    if (theAccn.DATABLOC_DTC != null)
                    {
                        SqlServerDriver.RollbackTransaction(theSqlTransaction);
                        theResetPINResultType = resetPINResultTypes.AccountIsLocked;
                        theOTPVerification1TransactionId = null;
                        theErrorMessage = null;
                        return true;
                    }

                    //account annullato
                    if (theAccn.DATACANC_DTC != null)
                    {
                        SqlServerDriver.RollbackTransaction(theSqlTransaction);
                        theResetPINResultType = resetPINResultTypes.AccountIsCanceled;
                        theOTPVerification1TransactionId = null;
                        theErrorMessage = null;
                        return true;
                    }

                    //verifico che esista un solo dispositivo attivo associato all'account. Impadisco che un medesimo account sia impostato con più dispositivi attivi
                    DataTable theDataTable = null;
                    if (!SqlServerDriver.ReadCustomTable
                        (
                            new GETACTIVEACCOUNTDEVICE
                            {
                                INPUT_IDACCN = { Value = theAccn.ID_RGD },
                            },
                            theSqlTransaction,
                            out theDataTable,
                            out theErrorMessage2
                        )
                       ) throw new ErrorMessageException(theErrorMessage2);

                    if (theDataTable.Rows.Count == 0)
                    {
                        SqlServerDriver.RollbackTransaction(theSqlTransaction);
                        theResetPINResultType = resetPINResultTypes.DeviceNotYetConfiguredOrIsLocked;
                        theOTPVerification1TransactionId = null;
                        theErrorMessage = null;
                        return true;
                    }

                    if (theDataTable.Rows.Count > 1)
                        throw new ErrorMessageException(new ErrorMessage("Risultano attivi più dispositivi per l'account indicato", Core.Platform.ErrorMessage.ErrorMessageTypes.Exception));

                    DVCE theDvce = new DVCE();
                    theDvce.LoadFromDataRow(theDataTable.Rows[0]);


                    //verifica che il campo deviceId del dispositivo corrisponda al deviceid in input
                    if (theDvce.DEVICEID_TXG.ToLower() != theDeviceId.ToLower())
                    {
                        SqlServerDriver.RollbackTransaction(theSqlTransaction);
                        theResetPINResultType = resetPINResultTypes.WrongDeviceId;
                        theOTPVerification1TransactionId = null;
                        theErrorMessage = null;
                        return true;
                    }

                    //pin non impostato
                    if (theAccn.PIN_TXG == null)
                    {
                        SqlServerDriver.RollbackTransaction(theSqlTransaction);
                        theResetPINResultType = resetPINResultTypes.PINNotSet;
                        theOTPVerification1TransactionId = null;
                        theErrorMessage = null;
                        return true;
                    }

                    //validazione del nuovo pin
                    if (!Utility.TELNEREX_ValidatePIN(theNewPIN))
                    {
                        SqlServerDriver.RollbackTransaction(theSqlTransaction);
                        theResetPINResultType = resetPINResultTypes.InvalidNewPIN;
                        theOTPVerification1TransactionId = null;
                        theErrorMessage = null;
                        return true;
                    }

                    // Phone and e-mail are both required, since the second reset phase created on
                    // success of the first also uses the e-mail. A missing value is thrown and
                    // ends in Error.
                    if (theAccn.NUMCELL_CEL == null)
                        throw new Core.Platform.ErrorMessageException(new ErrorMessage("Numero cellulare non configurato per l'account", Core.Platform.ErrorMessage.ErrorMessageTypes.LogicalViolation));

                    if (theAccn.EMAIL_EML == null)
                        throw new Core.Platform.ErrorMessageException(new ErrorMessage("Indirzzo email non configurato per l'account", Core.Platform.ErrorMessage.ErrorMessageTypes.LogicalViolation));

                    // The phase-1 code makes TELNEREX_OTPVerificationSucceed answer by creating
                    // the phase-2 transaction rather than by storing the PIN.
                    OTPT theOTPT = new OTPT();
                    theOTPT.CODICE_TXG = "ACCOUNT_RESET_PIN_VERIFICATION1";
                    theOTPT.NOME_TXG = "Reimpostazione PIN App Beltevan - Fase 1";
                    theOTPT.IDRECO_UID = theAccn.ID_RGD;
                    theOTPT.CANALE_TXC = "W";
                    theOTPT.EMAIL_EML = theAccn.EMAIL_EML;
                    theOTPT.TEMPDATA_TXE = USER.CreatePIN(theNewPIN);
                    if (theOTPT.Create(theSqlTransaction, out theErrorMessage2) != BoundEntity.CreateResult.Success)
                        throw new ErrorMessageException(theErrorMessage2);

                    theOTPVerification1TransactionId = theOTPT.ID_RGD;

                    SqlServerDriver.CommitTransaction(theSqlTransaction);
                    theErrorMessage = null;
                    theResetPINResultType = resetPINResultTypes.ResetPINSuccessfullyInitiated;
                    return true;
                }
                catch (Exception exception)
                {
                    SqlServerDriver.RollbackTransaction(theSqlTransaction);
                    throw exception;
                }
            }
            catch (Exception exc)
            {
                theErrorMessage = new ErrorMessage(exc);
                theOTPVerification1TransactionId = null;
                theResetPINResultType = resetPINResultTypes.Error;
                return false;
            }
        }

        /// <summary>
        /// Verifies a PIN against the account named by a PINT transaction, not by this instance.
        /// Existence, account state and expiry are checked before the PIN. A wrong PIN raises the
        /// shared failure count, and the third failure also locks the account and sets the
        /// transaction to ANNUL. A right PIN records the login, clears the count and sets the
        /// transaction to COMPL, passing theCustomData to that status change.
        /// </summary>
        public bool TELNEREX_VerifyPIN
            (
                string theVerificationTransactionId,
                string thePIN,
                object theCustomData,
                out verifyPINResultTypes theVerifyPINResultType,
                out ErrorMessage theErrorMessage
            )
        {
            try
            {
                ErrorMessage theErrorMessage2;

                System.Data.SqlClient.SqlTransaction theSqlTransaction = SqlServerDriver.GetTransaction();

                try
                {

                    PINT thePinTransaction = new PINT();
                    thePinTransaction.ID_RGD = theVerificationTransactionId;


                    // Exists with no error message means the transaction id is unknown and gives
                    // VerificationTransactionNotFound; an error message is thrown instead.
                    if (!thePinTransaction.Exists(theSqlTransaction, out theErrorMessage2))
                    {
                        if (theErrorMessage2 != null)
                            throw new ErrorMessageException(theErrorMessage2);
                        else
                        {
                            theVerifyPINResultType = verifyPINResultTypes.VerificationTransactionNotFound;
                            SqlServerDriver.RollbackTransaction(theSqlTransaction);
                            theErrorMessage = null;
                            return true;
                        }
                    }

                    //ottiene transazione
                    if (!thePinTransaction.Read(theSqlTransaction, out theErrorMessage2))
                        throw new ErrorMessageException(theErrorMessage2);

                    //ottiene account associato alla transazione
                    ACCN theAccn = new ACCN();
                    theAccn.ID_RGD = thePinTransaction.IDACCN_UID;
                    if (!theAccn.Read(theSqlTransaction, out theErrorMessage2))
                        throw new ErrorMessageException(theErrorMessage2);

                    if (theAccn.DATACANC_DTC != null)
                    {
                        theVerifyPINResultType = verifyPINResultTypes.AccountNotExists;
                        SqlServerDriver.RollbackTransaction(theSqlTransaction);
                        theErrorMessage = null;
                        return true;
                    }

                    if (theAccn.DATABLOC_DTC != null)
                    {
                        theVerifyPINResultType = verifyPINResultTypes.UserLocked;
                        SqlServerDriver.RollbackTransaction(theSqlTransaction);
                        theErrorMessage = null;
                        return true;
                    }

                    if (theAccn.PIN_TXG == null)
                    {
                        theVerifyPINResultType = verifyPINResultTypes.PINNotSet;
                        SqlServerDriver.RollbackTransaction(theSqlTransaction);
                        theErrorMessage = null;
                        return true;
                    }

                    DateTime? theServerDatetime = null;
                    if (!SqlServerDriver.GetServerDate(out theServerDatetime, theSqlTransaction, out theErrorMessage2))
                        throw new ErrorMessageException(theErrorMessage2);

                    // Expiry is compared against database time. For example, a DTSCAD_DTC one
                    // minute before server time gives VerificationTransactionExpired and writes
                    // nothing. Expiry is checked after the account checks, so a canceled or locked
                    // account is reported first.
                    if ((DateTime)thePinTransaction.DTSCAD_DTC < (DateTime)theServerDatetime)
                    {
                        theVerifyPINResultType = verifyPINResultTypes.VerificationTransactionExpired;
                        SqlServerDriver.RollbackTransaction(theSqlTransaction);
                        theErrorMessage = null;
                        return true;
                    }

                    // the PIN is stored hashed; one set before that is still plain
                    if (theAccn.PIN_TXG != USER.CreatePIN(thePIN) && theAccn.PIN_TXG != thePIN)
                    {
                        theAccn.FAILSNUM_ING++;
                        if (theAccn.UpdateRaw(theSqlTransaction, out theErrorMessage2) != BoundEntity.UpdateResult.Success)
                            throw new ErrorMessageException(theErrorMessage2);

                        if (theAccn.FAILSNUM_ING >= 3)
                        {
                            theAccn.DATABLOC_DTC = theServerDatetime;
                            if (theAccn.UpdateRaw(theSqlTransaction, out theErrorMessage) != BoundEntity.UpdateResult.Success)
                                throw new ErrorMessageException(theErrorMessage);

                            // On lockout the PIN transaction is set to ANNUL in the same database
                            // transaction as the lock.
                            if (thePinTransaction.SetNativeStatus("ANNUL", theSqlTransaction, null, theCustomData, out theErrorMessage2) != BoundEntity.SetNativeStatusResult.Success)
                                throw new ErrorMessageException(theErrorMessage2);

                            theVerifyPINResultType = verifyPINResultTypes.UserLocked;
                            SqlServerDriver.CommitTransaction(theSqlTransaction);
                            theErrorMessage = null;
                            return true;
                        }

                        theVerifyPINResultType = verifyPINResultTypes.PINWrong;
                        SqlServerDriver.CommitTransaction(theSqlTransaction);
                        theErrorMessage = null;
                        return true;
                    }

                    theAccn.DATAULLG_DTC = theServerDatetime;
                    theAccn.FAILSNUM_ING = 0;
                    if (theAccn.UpdateRaw(theSqlTransaction, out theErrorMessage) != BoundEntity.UpdateResult.Success)
                        throw new ErrorMessageException(theErrorMessage);


                    // The status change to COMPL receives theCustomData, and
                    // APIVerifyPINForPhoneDeviceActivation reads the account id from that object
                    // after PINVerified.
                    if (thePinTransaction.SetNativeStatus("COMPL", theSqlTransaction, null, theCustomData, out theErrorMessage2) != BoundEntity.SetNativeStatusResult.Success)
                        throw new ErrorMessageException(theErrorMessage2);


                    SqlServerDriver.CommitTransaction(theSqlTransaction);
                    theErrorMessage = null;
                    theVerifyPINResultType = verifyPINResultTypes.PINVerified;
                    return true;
                }
                catch (Exception exception)
                {
                    SqlServerDriver.RollbackTransaction(theSqlTransaction);
                    throw exception;
                }
            }
            catch (Exception exc)
            {
                theErrorMessage = new ErrorMessage(exc);
                theVerifyPINResultType = verifyPINResultTypes.Error;
                return false;
            }
        }

        /// <summary>
        /// Applies a confirmed OTP transaction to this account, chosen by its CODICE_TXG. A PIN
        /// change copies the stored hashed PIN into PIN_TXG. The first reset phase creates a second
        /// OTP transaction, code ACCOUNT_RESET_PIN_VERIFICATION2, channel E, carrying the same
        /// hashed PIN, and returns its id as custom data. The second reset phase copies the hashed
        /// PIN into PIN_TXG.
        /// </summary>
        internal override bool TELNEREX_OTPVerificationSucceed
            (
                System.Data.SqlClient.SqlTransaction theSqlTransaction,
                OTPT theOTPTransaction,
                out object theCustomData,
                out ErrorMessage theErrorMessage
            )
        {
            try
            {
                ErrorMessage theErrorMessage2;

                switch (theOTPTransaction.CODICE_TXG)
                {
                    case "ACCOUNT_CHANGE_PIN_VERIFICATION":

                        // TEMPDATA_TXE already holds the USER.CreatePIN form, so it is stored
                        // without hashing again.
                        string newPIN = theOTPTransaction.TEMPDATA_TXE;
                        this.PIN_TXG = newPIN;
                        if (this.Update(theSqlTransaction, out theErrorMessage2) != BoundEntity.UpdateResult.Success)
                            throw new ErrorMessageException(theErrorMessage2);

                        theCustomData = null;
                        break;
                    case "ACCOUNT_RESET_PIN_VERIFICATION1":

                        string newPIN2 = theOTPTransaction.TEMPDATA_TXE;
                        if (this.Update(theSqlTransaction, out theErrorMessage2) != BoundEntity.UpdateResult.Success)
                            throw new ErrorMessageException(theErrorMessage2);

                        // The account for the second phase is read by the IDRECO_UID of the first
                        // OTP transaction, and its e-mail is required before the next transaction
                        // is created.
                        ACCN theAccn = new ACCN();
                        theAccn.ID_RGD = theOTPTransaction.IDRECO_UID;
                        if (!theAccn.Read(theSqlTransaction, out theErrorMessage2))
                            throw new ErrorMessageException(theErrorMessage2);

                        if (theAccn.EMAIL_EML == null)
                            throw new Core.Platform.ErrorMessageException(new ErrorMessage("E-mail non configurata per l'account del dispositivo", Core.Platform.ErrorMessage.ErrorMessageTypes.LogicalViolation));

                        OTPT theOTPT = new OTPT();
                        theOTPT.CODICE_TXG = "ACCOUNT_RESET_PIN_VERIFICATION2";
                        theOTPT.NOME_TXG = "Reimpostazione PIN App Beltevan - Fase 2";
                        theOTPT.IDRECO_UID = theAccn.ID_RGD;
                        theOTPT.CANALE_TXC = "E";
                        theOTPT.EMAIL_EML = theAccn.EMAIL_EML;
                        theOTPT.TEMPDATA_TXE = newPIN2;
                        if (theOTPT.Create(theSqlTransaction, out theErrorMessage2) != BoundEntity.CreateResult.Success)
                            throw new ErrorMessageException(theErrorMessage2);

                        // The second transaction's id is handed back through theCustomData.
                        theCustomData = theOTPT.ID_RGD;
                        break;

                    case "ACCOUNT_RESET_PIN_VERIFICATION2":

                        string newPIN3 = theOTPTransaction.TEMPDATA_TXE;
                        // Only this phase stores the PIN, so a reset takes effect after both OTP
                        // transactions have succeeded.
                        this.PIN_TXG = newPIN3;
                        if (this.Update(theSqlTransaction, out theErrorMessage2) != BoundEntity.UpdateResult.Success)
                            throw new ErrorMessageException(theErrorMessage2);

                        theCustomData = null;
                        break;

                    default:
                        // Unknown codes are not ignored. The exception is caught below, so the
                        // caller sees false with theErrorMessage set and null custom data.
                        throw new NotImplementedException("Codice transazione di verifica non implementato");
                }

                theErrorMessage = null;
                return true;
            }
            catch (Exception exc)
            {
                theErrorMessage = new ErrorMessage(exc);
                theCustomData = null;
                return false;
            }
        }
        #endregion

        #endregion
        
    }
}
