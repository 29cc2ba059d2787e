/*
 * Exposes the provisioning service's WCF operations as static methods that return a bool with out
 * parameters, catching exceptions and reporting their message instead of throwing. OnConnect
 * stores the new channel and the instance in static fields, and OnDisconnect clears them. Every
 * operation reaches the service through the ProvisioningServer property, which first checks the
 * channel state and pings the service, reconnecting through Current when needed. After an
 * authenticated login, the session and workstation records returned by the server are read and
 * made active. GetDBConnectionData decrypts connection data unless it already reads as a plain
 * connection string, and ProbeServer estimates link speed.
 */
using System;
using System.ServiceModel;
using System.Xml;
using Beltevan.SDK.Core.Modules.APP.Classes;
using Beltevan.SDK.Core.Modules.SEC.Classes;

namespace Beltevan.SDK.Core.Platform
{
    /// <summary>
    /// ClientBase supplies connection handling; this subclass supplies the contract type and keeps
    /// the channel in static fields, so the most recently connected instance serves all the static
    /// calls.
    /// </summary>
    public class ProvisioningClient : ClientBase
    {
        /// <summary>
        /// Holds the channel created in OnConnect; it is null before connecting and after
        /// OnDisconnect, and in that state reading ProvisioningServer fails at the state check in
        /// Ping.
        /// </summary>
        private static IProvisioningServer ourProvisioningServer = null;
        /// <summary>
        /// Ping calls Reconnect on this instance when the channel must be restored.
        /// </summary>
        private static ProvisioningClient ourCurrent = null;

        /// <summary>
        /// Hides the base Current with the typed instance that OnConnect stores.
        /// </summary>
        public new static ProvisioningClient Current
        {
            get { return ourCurrent; }
        }

        private static IProvisioningServer ProvisioningServer
        {
            // Each read costs a state check and a Ping round trip to the service, and possibly a
            // reconnect, before the caller's own request is sent.
            get
            {
                Ping();
                return ourProvisioningServer;
            }
            set
            {
                ourProvisioningServer = value;
            }
        }

        /// <summary>
        /// Throws when the connection cannot be restored; a normal return means the service
        /// answered Ping or a reconnect succeeded.
        /// </summary>
        private static void Ping()
        {
            // Created and Opened channels are used as they are; any other state, such as Faulted
            // or Closed, leads to a reconnect before Ping is called.
            switch (((ICommunicationObject)ourProvisioningServer).State)
            {
                case CommunicationState.Created:
                case CommunicationState.Opened:
                    break;
                default:
                    ConnectionResultTypes aConnectonResultType = ConnectionResultTypes.NotConnected;
                    string aErrorMessage = null;
                    // Reconnect can return true while reporting a result type other than Success,
                    // so both values are checked.
                    if (!Current.Reconnect(out aConnectonResultType, out aErrorMessage))
                    {
                        throw new Exception("La connessione con il ProvisioningServer è stata interrotta e non è stato possibile ripristinarla" + (aErrorMessage == null ? "" : ":" + System.Environment.NewLine + aErrorMessage));
                    }
                    if (aConnectonResultType != ConnectionResultTypes.Success)
                    {
                        throw new Exception("La connessione con il ProvisioningServer è stata interrotta e non è stato possibile ripristinarla: " + System.Environment.NewLine + "ConnectionResultType=" + aConnectonResultType.ToString());
                    }
                    break;
            }
            // A false Ping result is thrown inside this try so that it reaches the same catch as a
            // communication failure and gets one reconnect attempt.
            try
            {
                if (!ourProvisioningServer.Ping())
                {
                    throw new Exception("Il ProvisioningServer non risponde correttamente al test di connessione");
                }
            }
            catch (Exception e)
            {
                try
                {
                    ConnectionResultTypes aConnectonResultType = ConnectionResultTypes.NotConnected;
                    string aErrorMessage = null;
                    if (!Current.Reconnect(out aConnectonResultType, out aErrorMessage))
                    {
                        throw new Exception("Il tentativo di riconnessione con il ProvisioningServer non è andato a buon fine" + (aErrorMessage == null ? "" : ":" + System.Environment.NewLine + aErrorMessage));
                    }
                    if (aConnectonResultType != ConnectionResultTypes.Success)
                    {
                        throw new Exception("Il tentativo di riconnessione con il ProvisioningServer non è andato a buon fine: " + System.Environment.NewLine + "ConnectionResultType=" + aConnectonResultType.ToString());
                    }
                }
                catch (Exception e1)
                {
                    // The text reports the original Ping failure from e, not the reconnect error
                    // held in e1.
                    throw new Exception("Errore durante il tentativo di riconnessione al ProvisioningServer: " + e.Message);
                }
            }
        }

        /// <summary>
        /// OnConnect casts ChannelFactory to ChannelFactory&lt;IProvisioningServer&gt;, so this
        /// contract type must match that cast.
        /// </summary>
        protected override Type GetContract()
        {
            return typeof(IProvisioningServer);
        }
        protected override void OnConnect()
        {
            // The channel is stored through the property setter, which does not ping; only the
            // getter does.
            ProvisioningServer = ((ChannelFactory<IProvisioningServer>)ChannelFactory).CreateChannel();
            ourCurrent = this;
        }

        protected override void OnDisconnect()
        {
            ProvisioningServer = null;
            ourCurrent = null;
        }


        /// <summary>
        /// Returns false only on a service error or an exception; a refused login still returns
        /// true, with the refusal in theLoginResultType. The password passes through
        /// USER.CreatePassword before it is sent. On Authenticated, the server-issued session and
        /// workstation ids are read locally and become active.
        /// </summary>
        public static bool LoginWithBeltevanAuthentication(string theUsername, string thePassword, out SESS.LoginResultTypes theLoginResultType, out string theUserFullName, out string theErrorMessage)
        {
            try
            {
                ClientInfo aClientInfo = new ClientInfo();

                string aSessionId = null;
                string aWorkstationId = null;
                ProvisioningServer.LoginWithBeltevanAuthentication(aClientInfo, theUsername, USER.CreatePassword(thePassword), out theLoginResultType, out theUserFullName, out aSessionId, out aWorkstationId, out theErrorMessage);
                // A non-null error message from the service is the failure signal; the full name
                // is then cleared.
                if (theErrorMessage != null)
                {
                    theUserFullName = null;
                    return false;
                }
                if (theLoginResultType == SESS.LoginResultTypes.Authenticated)
                {
                    SESS aSession = new SESS();
                    aSession.ID_RGD = aSessionId;
                    ErrorMessage aErrorMessage;
                    // The new session is placed in ourActiveSession before Read, so it is there
                    // while the record loads. It is cleared again if Read fails, so no unread
                    // session stays active.
                    SESS.ourActiveSession = aSession;
                    if (!aSession.Read(out aErrorMessage))
                    {
                        SESS.ourActiveSession = null;
                        if (aErrorMessage != null)
                        {
                            theErrorMessage = aErrorMessage.Message;
                        }
                        theUserFullName = null;
                        return false;
                    }
                    // SetActiveSession runs only after a successful Read. The workstation is read
                    // afterwards, and if that read fails the session activated here remains
                    // active.
                    SESS.SetActiveSession(aSession);

                    WKST aWorkstation = new WKST();
                    aWorkstation.ID_RGD = aWorkstationId;
                    if (!aWorkstation.Read(out aErrorMessage))
                    {
                        if (aErrorMessage != null)
                        {
                            theErrorMessage = aErrorMessage.Message;
                        }
                        theUserFullName = null;
                        return false;
                    }
                    WKST.SetActiveWorkstation(aWorkstation);
                }
                return true;
            }
            catch (ErrorMessageException e)
            {
                theErrorMessage = e.ErrorMessage.Message;
                theLoginResultType = SESS.LoginResultTypes.NotAuthenticated;
                theUserFullName = null;
                return false;
            }
            catch (Exception e)
            {
                theErrorMessage = e.Message;
                theLoginResultType = SESS.LoginResultTypes.NotAuthenticated;
                theUserFullName = null;
                return false;
            }
        }

        /// <summary>
        /// Follows the same flow as LoginWithBeltevanAuthentication, except the user is identified
        /// by theTokenId sent to the PIN login operation.
        /// </summary>
        public static bool LoginWithPINAuthentication(string theTokenId, string thePassword, out SESS.LoginResultTypes theLoginResultType, out string theUserFullName, out string theErrorMessage)
        {
            try
            {
                ClientInfo aClientInfo = new ClientInfo();

                string aSessionId = null;
                string aWorkstationId = null;
                ProvisioningServer.LoginWithPINAuthentication(aClientInfo, theTokenId, USER.CreatePassword(thePassword), out theLoginResultType, out theUserFullName, out aSessionId, out aWorkstationId, out theErrorMessage);
                if (theErrorMessage != null)
                {
                    theUserFullName = null;
                    return false;
                }
                if (theLoginResultType == SESS.LoginResultTypes.Authenticated)
                {
                    SESS aSession = new SESS();
                    aSession.ID_RGD = aSessionId;
                    ErrorMessage aErrorMessage;
                    SESS.ourActiveSession = aSession;
                    if (!aSession.Read(out aErrorMessage))
                    {
                        SESS.ourActiveSession = null;
                        if (aErrorMessage != null)
                        {
                            theErrorMessage = aErrorMessage.Message;
                        }
                        theUserFullName = null;
                        return false;
                    }
                    SESS.SetActiveSession(aSession);

                    WKST aWorkstation = new WKST();
                    aWorkstation.ID_RGD = aWorkstationId;
                    if (!aWorkstation.Read(out aErrorMessage))
                    {
                        if (aErrorMessage != null)
                        {
                            theErrorMessage = aErrorMessage.Message;
                        }
                        theUserFullName = null;
                        return false;
                    }
                    WKST.SetActiveWorkstation(aWorkstation);
                }
                return true;
            }
            catch (ErrorMessageException e)
            {
                theErrorMessage = e.ErrorMessage.Message;
                theLoginResultType = SESS.LoginResultTypes.NotAuthenticated;
                theUserFullName = null;
                return false;
            }
            catch (Exception e)
            {
                theErrorMessage = e.Message;
                theLoginResultType = SESS.LoginResultTypes.NotAuthenticated;
                theUserFullName = null;
                return false;
            }
        }

        /// <summary>
        /// Sends no username, only the password and client info. It returns no full name and has a
        /// single catch for all exceptions. A non-Authenticated result returns true before any
        /// session or workstation is loaded.
        /// </summary>
        public static bool LoginWithWindowsAuthentication(string thePassword, out SESS.LoginResultTypes theLoginResultType, out string theErrorMessage)
        {
            try
            {
                ClientInfo aClientInfo = new ClientInfo();

                string aSessionId = null;
                string aWorkstationId = null;
                ProvisioningServer.LoginWithWindowsAuthentication(USER.CreatePassword(thePassword), aClientInfo, out theLoginResultType, out aSessionId, out aWorkstationId, out theErrorMessage);
                if (theErrorMessage != null)
                {
                    return false;
                }
                if (theLoginResultType != SESS.LoginResultTypes.Authenticated)
                {
                    return true;
                }
                ErrorMessage aErrorMessage;

                SESS aSession = new SESS();
                aSession.ID_RGD = aSessionId;
                SESS.ourActiveSession = aSession;
                if (!aSession.Read(out aErrorMessage))
                {
                    SESS.ourActiveSession = null;
                    if (aErrorMessage != null)
                    {
                        theErrorMessage = aErrorMessage.Message;
                    }
                    return false;
                }
                SESS.SetActiveSession(aSession);

                WKST aWorkstation = new WKST();
                aWorkstation.ID_RGD = aWorkstationId;
                if (!aWorkstation.Read(out aErrorMessage))
                {
                    if (aErrorMessage != null)
                    {
                        theErrorMessage = aErrorMessage.Message;
                    }
                    return false;
                }
                WKST.SetActiveWorkstation(aWorkstation);

                return true;
            }
            catch (Exception e)
            {
                theErrorMessage = e.Message;
                theLoginResultType = SESS.LoginResultTypes.NotAuthenticated;
                return false;
            }
        }

        /// <summary>
        /// Also returns theRemainingDays from the service. Both exception paths set it to -1, while
        /// a service error message leaves it as the service returned it.
        /// </summary>
        public static bool LoginWithWindowsEmergencyAuthentication(string theUsername, string thePassword, out SESS.LoginResultTypes theLoginResultType, out int theRemainingDays, out string theUserFullName, out string theErrorMessage)
        {
            try
            {
                ClientInfo aClientInfo = new ClientInfo();

                string aSessionId = null;
                string aWorkstationId = null;
                ProvisioningServer.LoginWithWindowsEmergencyAuthentication(aClientInfo, theUsername, USER.CreatePassword(thePassword), out theLoginResultType, out theRemainingDays, out theUserFullName, out aSessionId, out aWorkstationId, out theErrorMessage);
                if (theErrorMessage != null)
                {
                    theUserFullName = null;
                    return false;
                }
                if (theLoginResultType == SESS.LoginResultTypes.Authenticated)
                {
                    SESS aSession = new SESS();
                    aSession.ID_RGD = aSessionId;
                    ErrorMessage aErrorMessage;
                    SESS.ourActiveSession = aSession;
                    if (!aSession.Read(out aErrorMessage))
                    {
                        SESS.ourActiveSession = null;
                        if (aErrorMessage != null)
                        {
                            theErrorMessage = aErrorMessage.Message;
                        }
                        theUserFullName = null;
                        return false;
                    }
                    SESS.SetActiveSession(aSession);

                    WKST aWorkstation = new WKST();
                    aWorkstation.ID_RGD = aWorkstationId;
                    if (!aWorkstation.Read(out aErrorMessage))
                    {
                        if (aErrorMessage != null)
                        {
                            theErrorMessage = aErrorMessage.Message;
                        }
                        theUserFullName = null;
                        return false;
                    }
                    WKST.SetActiveWorkstation(aWorkstation);
                }
                return true;
            }
            catch (ErrorMessageException e)
            {
                theErrorMessage = e.ErrorMessage.Message;
                theLoginResultType = SESS.LoginResultTypes.NotAuthenticated;
                theUserFullName = null;
                theRemainingDays = -1;
                return false;
            }
            catch (Exception e)
            {
                theErrorMessage = e.Message;
                theLoginResultType = SESS.LoginResultTypes.NotAuthenticated;
                theUserFullName = null;
                theRemainingDays = -1;
                return false;
            }
        }

        /// <summary>
        /// The new password is checked locally against the username and full name first; a weak
        /// password returns true with PasswordWeak, and nothing is sent to the service.
        /// </summary>
        public static bool LoginAndChangePasswordWithBeltevanAuthentication(string theUsername, string thePassword, string theNewPassword, string theUserFullName, out SESS.ChangePasswordAndLoginResultTypes theChangePasswordAndLoginResultType, out string theErrorMessage)
        {
            try
            {
                ClientInfo aClientInfo = new ClientInfo();

                string aSessionId = null;
                string aWorkstationId = null;

                if (!USER.ValidatePassword(theNewPassword, theUserFullName, theUsername))
                {
                    theChangePasswordAndLoginResultType = SESS.ChangePasswordAndLoginResultTypes.PasswordWeak;
                    theErrorMessage = null;
                    return true;


                }
                // Both the current and the new password pass through USER.CreatePassword before
                // being sent.
                ProvisioningServer.LoginAndChangePasswordWithBeltevanAuthentication(aClientInfo, theUsername, USER.CreatePassword(thePassword), USER.CreatePassword(theNewPassword), out theChangePasswordAndLoginResultType, out aSessionId, out aWorkstationId, out theErrorMessage);
                if (theErrorMessage != null)
                {
                    return false;
                }
                // Without a session id there is no session to load; the outcome is carried by the
                // result type, so the call still counts as completed and returns true.
                if (aSessionId == null)
                {
                    return true;
                }
                ErrorMessage aErrorMessage;

                SESS aSession = new SESS();
                aSession.ID_RGD = aSessionId;
                SESS.ourActiveSession = aSession;
                if (!aSession.Read(out aErrorMessage))
                {
                    SESS.ourActiveSession = null;
                    if (aErrorMessage != null)
                    {
                        theErrorMessage = aErrorMessage.Message;
                    }
                    return false;
                }
                SESS.SetActiveSession(aSession);

                WKST aWorkstation = new WKST();
                aWorkstation.ID_RGD = aWorkstationId;
                if (!aWorkstation.Read(out aErrorMessage))
                {
                    if (aErrorMessage != null)
                    {
                        theErrorMessage = aErrorMessage.Message;
                    }
                    return false;
                }
                WKST.SetActiveWorkstation(aWorkstation);

                return true;
            }
            catch (Exception e)
            {
                // Any exception, including an ErrorMessageException, yields NotAuthenticated with
                // that exception's Message.
                theErrorMessage = e.Message;
                theChangePasswordAndLoginResultType = SESS.ChangePasswordAndLoginResultTypes.NotAuthenticated;
                return false;
            }
        }

        /// <summary>
        /// Forwards the check to the service. true means the call completed; whether the code
        /// matched is in theOTPVerificationResultType, which is Unverified after an exception.
        /// </summary>
        public static bool VerifyOTP(string theUserId, string theOTP, out OTPA.TELNEREX_OTPVerificationResultTypes theOTPVerificationResultType, out string theErrorMessage)
        {
            try
            {
                ProvisioningServer.VerifyOTP(theUserId, theOTP, out theOTPVerificationResultType, out theErrorMessage);
                if (theErrorMessage != null)
                {
                    return false;
                }
               
                return true;
            }
            catch (ErrorMessageException e)
            {
                theErrorMessage = e.ErrorMessage.Message;
                theOTPVerificationResultType = OTPA.TELNEREX_OTPVerificationResultTypes.Unverified;
                return false;
            }
            catch (Exception e)
            {
                theErrorMessage = e.Message;
                theOTPVerificationResultType = OTPA.TELNEREX_OTPVerificationResultTypes.Unverified;
                return false;
            }
        }
        

        /// <summary>
        /// Authenticates in the chosen mode and, only on Authenticated, returns the connection
        /// string, key and initialization vector. true with a non-Authenticated result is a plain
        /// refusal; false means theErrorMessage is set.
        /// </summary>
        public static bool GetDBConnectionData(AuthenticationModes theAuthenticationMode, string theUsername, string thePassword, out SESS.AuthenticationResultTypes theAuthenticationResultType, out string theConnectionString, out string theSymmetricKey, out string theInitializationVector, out string theErrorMessage)
        {
            try
            {
                // These are cleared first so that the early error returns and the refusal return
                // leave them null.
                theConnectionString = null;
                theSymmetricKey = null;
                theInitializationVector = null;

                string aEncConnectionString = null;
                string aEncSymmetricKey = null;
                string aEncInitializationVector = null;
                switch (theAuthenticationMode)
                {
                    case AuthenticationModes.WindowsEmergency:
                        ProvisioningServer.GetDBConnectionDataWithWindowsEmergencyAuthentication(theUsername, USER.CreatePassword(thePassword), out theAuthenticationResultType, out aEncConnectionString, out aEncSymmetricKey, out aEncInitializationVector, out theErrorMessage);
                        if (theErrorMessage != null)
                        {
                            return false;
                        }
                        break;
                    case AuthenticationModes.PIN:
                        ProvisioningServer.GetDBConnectionDataWithPINAuthentication(theUsername, USER.CreatePassword(thePassword), out theAuthenticationResultType, out aEncConnectionString, out aEncSymmetricKey, out aEncInitializationVector, out theErrorMessage);
                        if (theErrorMessage != null)
                        {
                            return false;
                        }
                        break;
                    case AuthenticationModes.Beltevan:
                        ProvisioningServer.GetDBConnectionDataWithBeltevanAuthentication(theUsername, USER.CreatePassword(thePassword), out theAuthenticationResultType, out aEncConnectionString, out aEncSymmetricKey, out aEncInitializationVector, out theErrorMessage);
                        if (theErrorMessage != null)
                        {
                            return false;
                        }
                        break;
                    // Both Windows modes use one operation that takes no username or password.
                    case AuthenticationModes.WindowsSSO:
                    case AuthenticationModes.Windows:
                        ProvisioningServer.GetDBConnectionDataWithWindowsAuthentication(out theAuthenticationResultType, out aEncConnectionString, out aEncSymmetricKey, out aEncInitializationVector, out theErrorMessage);
                        if (theErrorMessage != null)
                        {
                            return false;
                        }
                        break;
                    default:
                        // The exception lands in the catch below, which reports NotAuthenticated
                        // with this message and returns false.
                        throw new Exception("Methodo di autenticazione non supportato!");
                }
                // No connection data comes with a refused authentication: the caller reports the result.
                if (theAuthenticationResultType != SESS.AuthenticationResultTypes.Authenticated)
                {
                    return true;
                }
                // A value containing "server" in any letter case is taken as an unencrypted
                // connection string, and all three values pass through unchanged; otherwise each
                // is Base64 text decrypted by DecryptConnectionData. For example,
                // "Server=db;Database=app" is returned as is. A null connection string throws here
                // and ends in the catch as an error.
                if (aEncConnectionString.ToLower().Contains("server"))
                {
                    theConnectionString = aEncConnectionString;
                    theSymmetricKey = aEncSymmetricKey;
                    theInitializationVector = aEncInitializationVector;
                }
                else
                {
                    theConnectionString = DecryptConnectionData(aEncConnectionString);
                    theSymmetricKey = DecryptConnectionData(aEncSymmetricKey);
                    theInitializationVector = DecryptConnectionData(aEncInitializationVector);
                }
                return true;
            }
            catch (Exception e)
            {
                // A WCF fault whose sub-code is FailedAuthentication means the service rejected
                // the credentials. It is reported as UnknownUsernameOrPassword, returning true
                // with no error message, like an ordinary refusal.
                if (e.InnerException != null &&
                    e.InnerException is FaultException)
                {
                    FaultException faultException = (FaultException)e.InnerException;
                    if (faultException.Code != null &&
                        faultException.Code.SubCode != null &&
                        faultException.Code.SubCode.Name == "FailedAuthentication")
                    {
                        theAuthenticationResultType = SESS.AuthenticationResultTypes.UnknownUsernameOrPassword;
                        theConnectionString = null;
                        theSymmetricKey = null;
                        theInitializationVector = null;
                        theErrorMessage = null;
                        return true;
                    }
                }
                theErrorMessage = e.Message;
                theAuthenticationResultType = SESS.AuthenticationResultTypes.NotAuthenticated;
                theConnectionString = null;
                theSymmetricKey = null;
                theInitializationVector = null;
                return false;
            }
        }




        /// <summary>
        /// The service returns the menu as XML text, which is parsed here; malformed XML makes
        /// LoadXml throw, and the method returns false with the parser's message.
        /// </summary>
        public static bool GetMenu(string theSessionId, MenuTypes theMenuType, out XmlDocument theMenu, out string theErrorMessage)
        {
            try
            {
                string aMenu = null;
                ProvisioningServer.GetMenu(theSessionId, theMenuType, out aMenu, out theErrorMessage);
                if (theErrorMessage != null)
                {
                    theMenu = null;
                    return false;
                }

                theMenu = new XmlDocument();
                theMenu.LoadXml(aMenu);
                return true;
            }
            catch (Exception e)
            {
                theErrorMessage = e.Message;
                theMenu = null;
                return false;
            }
        }

        /// <summary>
        /// On any failure, reported by the service or thrown, the name is null and all three
        /// version numbers are 0.
        /// </summary>
        public static bool GetCustomAssemblyInfo(string theSessionId, CustomAssemblyTypes theCustomAssemblyType, out string theName, out int theMajorVersion, out int theMinorVersion, out int theRevisonVersion, out string theErrorMessage)
        {
            try
            {
                ProvisioningServer.GetCustomAssemblyInfo(theSessionId, theCustomAssemblyType, out theName, out theMajorVersion, out theMinorVersion, out theRevisonVersion, out theErrorMessage);
                if (theErrorMessage != null)
                {
                    theName = null;
                    theMajorVersion = 0;
                    theMinorVersion = 0;
                    theRevisonVersion = 0;
                    return false;
                }
                return true;
            }
            catch (Exception e)
            {
                theErrorMessage = e.Message;
                theName = null;
                theMajorVersion = 0;
                theMinorVersion = 0;
                theRevisonVersion = 0;
                return false;
            }
        }

        /// <summary>
        /// theData holds the bytes returned by the service and is null whenever the method returns
        /// false.
        /// </summary>
        public static bool GetCustomAssemblyData(string theSessionId, CustomAssemblyTypes theCustomAssemblyType, out byte[] theData, out string theErrorMessage)
        {
            try
            {
                ProvisioningServer.GetCustomAssemblyData(theSessionId, theCustomAssemblyType, out theData, out theErrorMessage);
                if (theErrorMessage != null)
                {
                    theData = null;
                    return false;
                }
                return true;
            }
            catch (Exception e)
            {
                theErrorMessage = e.Message;
                theData = null;
                return false;
            }
        }

        /// <summary>
        /// Same shape as GetCustomAssemblyInfo without a name: all version numbers are 0 whenever
        /// the method returns false.
        /// </summary>
        public static bool GetInstallerInfo(string theSessionId, InstallerTypes theInstallerType, out int theMajorVersion, out int theMinorVersion, out int theRevisonVersion, out string theErrorMessage)
        {
            try
            {
                ProvisioningServer.GetInstallerInfo(theSessionId, theInstallerType, out theMajorVersion, out theMinorVersion, out theRevisonVersion, out theErrorMessage);
                if (theErrorMessage != null)
                {
                    theMajorVersion = 0;
                    theMinorVersion = 0;
                    theRevisonVersion = 0;
                    return false;
                }
                return true;
            }
            catch (Exception e)
            {
                theErrorMessage = e.Message;
                theMajorVersion = 0;
                theMinorVersion = 0;
                theRevisonVersion = 0;
                return false;
            }
        }

        /// <summary>
        /// theData is null whenever the method returns false.
        /// </summary>
        public static bool GetInstallerData(string theSessionId, InstallerTypes theInstallerType, out byte[] theData, out string theErrorMessage)
        {
            try
            {
                ProvisioningServer.GetInstallerData(theSessionId, theInstallerType, out theData, out theErrorMessage);
                if (theErrorMessage != null)
                {
                    theData = null;
                    return false;
                }

                return true;
            }
            catch (Exception e)
            {
                theErrorMessage = e.Message;
                theData = null;
                return false;
            }
        }


        /// <summary>
        /// When the service returns an error message, the id and result type are left as the
        /// service set them; only an exception sets them to null and Error.
        /// </summary>
        public static bool ActivateLicence(string theSessionId, string theRequest, out string theActivationId, out LicenceActivationResultTypes theLicenceActivationResultType, out string theErrorMessage)
        {
            try
            {
                ProvisioningServer.ActivateLicence(theSessionId, theRequest, out theActivationId, out theLicenceActivationResultType, out theErrorMessage);
                if (theErrorMessage != null)
                {
                    return false;
                }
                return true;
            }
            catch (Exception e)
            {
                theErrorMessage = e.Message;
                theActivationId = null;
                theLicenceActivationResultType = LicenceActivationResultTypes.Error;
                return false;
            }
        }

        /// <summary>
        /// true only when the service returns no error message and nothing throws.
        /// </summary>
        public static bool CompleteActivation(string theSessionId, string theActivationId, out string theErrorMessage)
        {
            try
            {
                ProvisioningServer.CompleteActivation(theSessionId, theActivationId, out theErrorMessage);
                if (theErrorMessage != null)
                {
                    return false;
                }
                return true;
            }
            catch (Exception e)
            {
                theErrorMessage = e.Message;
                return false;
            }
        }

        /// <summary>
        /// Estimates throughput by timing four calls. An empty upload and a zero-size download
        /// measure the fixed per-call time; then a 128 KB upload and download are timed, and that
        /// fixed time is subtracted.
        /// </summary>
        public static bool ProbeServer(out decimal theUploadMbps, out decimal theDownloadMbps, out string theErrorMessage)
        {
            try
            {
                theUploadMbps = 0;
                theDownloadMbps = 0;

                const int aProbeSize = 1024 * 128; //128KB

                int aProbeSizeRead = 0;
                // Each timed span includes the Ping round trip made by the ProvisioningServer
                // getter, because the property is read after aStart is taken; the overhead calls
                // include it the same way.
                DateTime aStart = DateTime.Now;
                ProvisioningServer.ProbeUpload(new byte[0], out aProbeSizeRead, out theErrorMessage);
                if (theErrorMessage != null)
                {
                    return false;
                }
                DateTime aStop = DateTime.Now;
                double aOverheadUpload = aStop.Subtract(aStart).TotalMilliseconds;

                aProbeSizeRead = 0;
                byte[] aUploadData = new byte[aProbeSize];
                // The buffer is filled with values 0 to 254 from Random.Next(255), seeded with the
                // current millisecond.
                Random aRandomGen = new Random(DateTime.Now.Millisecond);
                for (int i = 0; i < aProbeSize; i++)
                {
                    aUploadData[i] = (byte)(aRandomGen.Next(255));
                }

                aStart = DateTime.Now;
                ProvisioningServer.ProbeUpload(aUploadData, out aProbeSizeRead, out theErrorMessage);
                if (theErrorMessage != null)
                {
                    return false;
                }
                aStop = DateTime.Now;
                double aUploadTime = aStop.Subtract(aStart).TotalMilliseconds;

                byte[] aDownloadData = null;
                aStart = DateTime.Now;
                ProvisioningServer.ProbeDownload(0, out aDownloadData, out theErrorMessage);
                if (theErrorMessage != null)
                {
                    return false;
                }
                aStop = DateTime.Now;
                double aOverheadDownload = aStop.Subtract(aStart).TotalMilliseconds;

                aDownloadData = null;
                aStart = DateTime.Now;
                ProvisioningServer.ProbeDownload(aProbeSize, out aDownloadData, out theErrorMessage);
                if (theErrorMessage != null)
                {
                    return false;
                }
                aStop = DateTime.Now;
                double aDownloadTime = aStop.Subtract(aStart).TotalMilliseconds;

                // The overhead is subtracted only when it is not larger than the timed transfer;
                // otherwise the raw transfer time is used, so the result never goes negative.
                // Example: a 250 ms upload with 50 ms overhead gives 200 ms.
                double aUploadOverheadReal = aUploadTime < aOverheadUpload ? aUploadTime : aUploadTime - aOverheadUpload;
                double aDownloadOverheadReal = aDownloadTime < aOverheadDownload ? aDownloadTime : aDownloadTime - aOverheadDownload;

                // 131072 bytes × 8 / 1024 / 1024 is exactly 1 megabit, which is divided by the
                // time in seconds; a 0 ms time is replaced by 1 ms to avoid dividing by zero.
                // Example: 200 ms gives 1 / 0.2 = 5 Mbps.
                theUploadMbps = ((decimal)aProbeSize) * (decimal)8 / (decimal)1024 / (decimal)1024 / (((decimal)(aUploadOverheadReal == 0d ? 1d : aUploadOverheadReal)) / (decimal)1000);
                theDownloadMbps = ((decimal)aProbeSize) * (decimal)8 / (decimal)1024 / (decimal)1024 / (((decimal)(aDownloadOverheadReal == 0d ? 1d : aDownloadOverheadReal)) / (decimal)1000);


                if (theErrorMessage != null)
                {
                    return false;
                }
                return true;
            }
            catch (Exception e)
            {
                theErrorMessage = e.Message;
                theUploadMbps = 0;
                theDownloadMbps = 0;
                return false;
            }
        }

        /// <summary>
        /// Decodes the Base64 input and AES-decrypts it through
        /// Utility.TELNEREX_AesDecryptStringFromBytes, with a key and initialization vector decoded
        /// from Base64 constants. Input that is not valid Base64 makes Convert.FromBase64String
        /// throw FormatException, which GetDBConnectionData's catch reports as an error.
        /// </summary>
        private static string DecryptConnectionData(string theConnectionData)
        {
            return Utility.TELNEREX_AesDecryptStringFromBytes(Convert.FromBase64String(theConnectionData), Convert.FromBase64String("CONNECTION_DATA_KEY_PLACEHOLDER"), Convert.FromBase64String("CONNECTION_DATA_IV_PLACEHOLDER"));
        }

    }
}
