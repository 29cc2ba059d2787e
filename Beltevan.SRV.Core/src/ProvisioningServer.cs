/*
 * Serves the client's sign-in and set-up calls for the site the current request addresses, which
 * is resolved anew on each call through Endpoints. Each public operation first sets its outputs to
 * "nothing" defaults, then does its work inside a try, so any failure comes back only as text and
 * the outputs keep those defaults. Operations tied to an open session call VerifySession first,
 * and it throws before any other work is done. Custom assemblies and installers come from per-site
 * folders through GetSiteFile, which accepts only a folder holding exactly one file. The four
 * GetDBConnectionData variants share one helper and differ only in the SESS authentication call
 * they pass to it.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.Xml;

using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Core.Modules.CRM.Classes;
using Beltevan.SDK.Core.Modules.SEC.Classes;

namespace Beltevan.SRV.Core
{
    /// <summary>
    /// The provisioning service of the application server (ServiceHosts opens it per site): sign-ins, database
    /// connection data, menus, custom assemblies and installers, licence activation and probes, for the site the
    /// request's path names. The sign-ins and checks run the SESS statements on the site's database; entity work runs
    /// in the site's domain (Endpoints). Errors go back as text in theErrorMessage (null: none).
    /// </summary>
    public class ProvisioningServer : IProvisioningServer
    {
        /// <summary>
        /// Lets each GetDBConnectionData variant hand over its own SESS authentication call as a
        /// lambda, while the helper supplies the site's connection string; a custom delegate is
        /// needed because Func cannot declare an out parameter.
        /// </summary>
        private delegate SESS.AuthenticationResultTypes Authentication(string theConnectionString, out ErrorMessage theErrorMessage);

        /// <summary>
        /// The connection string of the site the request is for.
        /// </summary>
        private static string ConnectionString
        {
            // Read on every access rather than cached, so it always follows the site the current
            // request is addressed to.
            get { return Endpoints.GetEndpointConfiguration().ConnectionString; }
        }

        /// <summary>
        /// A null ErrorMessage maps to null, which callers return as theErrorMessage to mean
        /// success.
        /// </summary>
        private static string Text(ErrorMessage theErrorMessage)
        {
            return theErrorMessage == null ? null : theErrorMessage.Message;
        }

        /// <summary>
        /// The text of a failure (an ErrorMessageException's own message), the only form that crosses the wire.
        /// </summary>
        internal static string Text(Exception theException)
        {
            // Internal so the profiling service can reduce its failures to text in the same way.
            return new ErrorMessage(theException).Message;
        }

        /// <summary>
        /// The Windows account the transport authenticated (Windows bindings only; Mono's WCF carries none).
        /// </summary>
        private static string WindowsUserName
        {
            get
            {
                // Each level is checked in turn and an empty name counts as missing, so a request
                // without a Windows identity raises this message instead of a null dereference;
                // the calling operation catches it and returns it as text.
                if (ServiceSecurityContext.Current == null || ServiceSecurityContext.Current.WindowsIdentity == null || ServiceSecurityContext.Current.WindowsIdentity.Name == "")
                {
                    throw new Exception("La richiesta non porta un'identità Windows");
                }
                return ServiceSecurityContext.Current.WindowsIdentity.Name;
            }
        }

        /// <summary>
        /// Throws unless the session is open on the database of the site the request is for (used by the three
        /// servers).
        /// </summary>
        internal static void VerifySession(string theSessionId)
        {
            ErrorMessage anErrorMessage;
            // The SESS check runs against the connection string of the site the request is for, so
            // a session opened on another site's database does not pass.
            SESS.SessionVerificationResultTypes aResult = SESS.VerifySession(ConnectionString, theSessionId, out anErrorMessage);
            if (aResult != SESS.SessionVerificationResultTypes.Verified)
            {
                // Any result other than Verified throws. The SESS text is preferred; without one,
                // the message names the enum value, for example "Sessione non valida (Expired)"
                // when the result is a member named Expired.
                throw new Exception(anErrorMessage != null ? anErrorMessage.Message : "Sessione non valida (" + aResult + ")");
            }
        }

        /// <summary>
        /// The one file of a folder of the site, CommonApplicationData/Taldaro Srl/Beltevan Server/Endpoints/&lt;host&gt;/&lt;folder&gt;
        /// (as Endpoints.GetQueueManager finds the custom queue classes); null when it holds none or several.
        /// </summary>
        private static string GetSiteFile(string theFolderName)
        {
            // The host header is lowercased, so requests whose host differs only in case share one
            // folder; folder "X" for host "Site.Local" resolves to .../Endpoints/site.local/X
            // under CommonApplicationData.
            string aFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Taldaro Srl", "Beltevan Server", "Endpoints", Endpoints.GetCurrentHostHeader().ToLower(), theFolderName);
            // Exactly one file is required: an empty folder, a missing folder or a folder with two
            // or more files all give null. Only files directly in the folder are counted, not
            // subfolders.
            return Directory.Exists(aFolder) && Directory.GetFiles(aFolder).Length == 1 ? Directory.GetFiles(aFolder)[0] : null;
        }

        /// <summary>
        /// Shared by GetCustomAssemblyInfo and GetInstallerInfo; the outputs are set first so a
        /// failed session check returns a null name and zero versions together with the error text.
        /// </summary>
        private static void GetFileInfo(string theSessionId, string theFolderName, out string theName, out int theMajorVersion, out int theMinorVersion, out int theBuildVersion, out string theErrorMessage)
        {
            theName = null;
            theMajorVersion = 0;
            theMinorVersion = 0;
            theBuildVersion = 0;
            try
            {
                VerifySession(theSessionId);
                string aFile = GetSiteFile(theFolderName);
                // No single file is not treated as an error: the client receives a null name,
                // versions 0.0.0 and no error text.
                if (aFile != null)
                {
                    // The version parts come from the file's version resource; a file without one
                    // reports zeros.
                    FileVersionInfo aVersion = FileVersionInfo.GetVersionInfo(aFile);
                    theName = Path.GetFileName(aFile);
                    theMajorVersion = aVersion.FileMajorPart;
                    theMinorVersion = aVersion.FileMinorPart;
                    theBuildVersion = aVersion.FileBuildPart;
                }
                theErrorMessage = null;
            }
            catch (Exception anException)
            {
                theErrorMessage = Text(anException);
            }
        }

        /// <summary>
        /// Shared by GetCustomAssemblyData and GetInstallerData; unlike GetFileInfo, a missing file
        /// is an error here.
        /// </summary>
        private static void GetFileData(string theSessionId, string theFolderName, out byte[] theData, out string theErrorMessage)
        {
            theData = null;
            try
            {
                VerifySession(theSessionId);
                string aFile = GetSiteFile(theFolderName);
                if (aFile == null)
                {
                    // The message names only the folder, such as "Nessun file in CustomXAssembly",
                    // not the site's full path.
                    throw new Exception("Nessun file in " + theFolderName);
                }
                // The whole file is read into memory and returned in a single reply.
                theData = File.ReadAllBytes(aFile);
                theErrorMessage = null;
            }
            catch (Exception anException)
            {
                theErrorMessage = Text(anException);
            }
        }

        /// <summary>
        /// Authenticates with the site's database and, when authenticated, gives the site's connection data as
        /// configured (a connection string holding "server" is used by the client as it is).
        /// </summary>
        private static void GetDBConnectionData(Authentication theAuthentication, out SESS.AuthenticationResultTypes theAuthenticationResultType, out string theConnectionString, out string theSymmetricKey, out string theInitializationVector, out string theErrorMessage)
        {
            // Defaults are set before the try so that any failure returns NotAuthenticated and no
            // connection data.
            theAuthenticationResultType = SESS.AuthenticationResultTypes.NotAuthenticated;
            theConnectionString = null;
            theSymmetricKey = null;
            theInitializationVector = null;
            try
            {
                EndpointConfiguration aSite = Endpoints.GetEndpointConfiguration();
                ErrorMessage anErrorMessage;
                // The lambda receives the site's connection string from here, so callers never
                // read the site configuration themselves.
                theAuthenticationResultType = theAuthentication(aSite.ConnectionString, out anErrorMessage);
                // The error text is copied whatever the result, so a rejected authentication can
                // carry its reason alongside its result type.
                theErrorMessage = Text(anErrorMessage);
                // Only Authenticated releases the connection string, key and initialization
                // vector; every other result leaves them null.
                if (theAuthenticationResultType == SESS.AuthenticationResultTypes.Authenticated)
                {
                    theConnectionString = aSite.ConnectionString;
                    theSymmetricKey = aSite.SymmetricKey;
                    theInitializationVector = aSite.InitializationVector;
                }
            }
            catch (Exception anException)
            {
                theErrorMessage = Text(anException);
            }
        }

        #region Login e identificazione

        public void LoginWithBeltevanAuthentication(ClientInfo theClientInfo, string theUsername, string thePassword, out SESS.LoginResultTypes theLoginResultType, out string theUserFullName, out string theSessionId, out string theWorkstationId, out string theErrorMessage)
        {
            theLoginResultType = SESS.LoginResultTypes.NotAuthenticated;
            theUserFullName = null;
            theSessionId = null;
            theWorkstationId = null;
            try
            {
                ErrorMessage anErrorMessage;
                // Stateless login: SESS receives the site's connection string and the caller's IP
                // address from Endpoints on every call, and the session id it returns is what
                // VerifySession later checks.
                theLoginResultType = SESS.StatelessLoginLocalUser(theClientInfo, Endpoints.GetClientIPAddress(), ConnectionString, theUsername, thePassword, out theUserFullName, out theSessionId, out theWorkstationId, out anErrorMessage);
                theErrorMessage = Text(anErrorMessage);
            }
            catch (Exception anException)
            {
                theErrorMessage = Text(anException);
            }
        }

        public void LoginWithPINAuthentication(ClientInfo theClientInfo, string theTokenId, string thePIN, out SESS.LoginResultTypes theLoginResultType, out string theUserFullName, out string theSessionId, out string theWorkstationId, out string theErrorMessage)
        {
            theLoginResultType = SESS.LoginResultTypes.NotAuthenticated;
            theUserFullName = null;
            theSessionId = null;
            theWorkstationId = null;
            try
            {
                ErrorMessage anErrorMessage;
                theLoginResultType = SESS.StatelessLoginLocalUserPIN(theClientInfo, Endpoints.GetClientIPAddress(), ConnectionString, theTokenId, thePIN, out theUserFullName, out theSessionId, out theWorkstationId, out anErrorMessage);
                theErrorMessage = Text(anErrorMessage);
            }
            catch (Exception anException)
            {
                theErrorMessage = Text(anException);
            }
        }

        public void LoginWithWindowsAuthentication(string thePasswordHash, ClientInfo theClientInfo, out SESS.LoginResultTypes theLoginResultType, out string theSessionId, out string theWorkstationId, out string theErrorMessage)
        {
            theLoginResultType = SESS.LoginResultTypes.NotAuthenticated;
            theSessionId = null;
            theWorkstationId = null;
            try
            {
                ErrorMessage anErrorMessage;
                // WindowsUserName is evaluated before SESS is called, so a request without a
                // Windows identity fails here and the result stays NotAuthenticated.
                theLoginResultType = SESS.StatelessLoginWindowsUser(theClientInfo, Endpoints.GetClientIPAddress(), ConnectionString, WindowsUserName, thePasswordHash, out theSessionId, out theWorkstationId, out anErrorMessage);
                theErrorMessage = Text(anErrorMessage);
            }
            catch (Exception anException)
            {
                theErrorMessage = Text(anException);
            }
        }

        public void LoginWithWindowsEmergencyAuthentication(ClientInfo theClientInfo, string theUsername, string thePassword, out SESS.LoginResultTypes theLoginResultType, out int theRemainingDays, out string theUserFullName, out string theSessionId, out string theWorkstationId, out string theErrorMessage)
        {
            theLoginResultType = SESS.LoginResultTypes.NotAuthenticated;
            // The remaining-days output starts at -1, the value the client receives when the call
            // fails before SESS sets it.
            theRemainingDays = -1;
            theUserFullName = null;
            theSessionId = null;
            theWorkstationId = null;
            try
            {
                ErrorMessage anErrorMessage;
                theLoginResultType = SESS.StatelessLoginWindowsUserInEmergency(theClientInfo, Endpoints.GetClientIPAddress(), ConnectionString, theUsername, thePassword, out theRemainingDays, out theUserFullName, out theSessionId, out theWorkstationId, out anErrorMessage);
                theErrorMessage = Text(anErrorMessage);
            }
            catch (Exception anException)
            {
                theErrorMessage = Text(anException);
            }
        }

        public void LoginAndChangePasswordWithBeltevanAuthentication(ClientInfo theClientInfo, string theUsername, string thePassword, string theNewPassword, out SESS.ChangePasswordAndLoginResultTypes theChangePasswordAndLoginResultType, out string theSessionId, out string theWorkstationId, out string theErrorMessage)
        {
            theChangePasswordAndLoginResultType = SESS.ChangePasswordAndLoginResultTypes.NotAuthenticated;
            theSessionId = null;
            theWorkstationId = null;
            try
            {
                ErrorMessage anErrorMessage;
                // One call both authenticates with the old password and sets the new one; its
                // result type tells which step failed.
                theChangePasswordAndLoginResultType = SESS.StatelessLoginAndChangePassword(theClientInfo, Endpoints.GetClientIPAddress(), ConnectionString, theUsername, thePassword, theNewPassword, out theSessionId, out theWorkstationId, out anErrorMessage);
                theErrorMessage = Text(anErrorMessage);
            }
            catch (Exception anException)
            {
                theErrorMessage = Text(anException);
            }
        }

        public void VerifyOTP(string theUserId, string theOTP, out OTPA.TELNEREX_OTPVerificationResultTypes theOTPVerificationResultTypes, out string theErrorMessage)
        {
            // This operation checks no session; OTPA is bound in the current site's domain through
            // the single-argument GetBoundEntity overload.
            theOTPVerificationResultTypes = OTPA.TELNEREX_OTPVerificationResultTypes.Unverified;
            try
            {
                ErrorMessage anErrorMessage;
                ((OTPA)Endpoints.GetBoundEntity(typeof(OTPA))).TELNEREX_VerifyOTP(theUserId, theOTP, out theOTPVerificationResultTypes, out anErrorMessage);
                theErrorMessage = Text(anErrorMessage);
            }
            catch (Exception anException)
            {
                theErrorMessage = Text(anException);
            }
        }

        public void GetDBConnectionDataWithBeltevanAuthentication(string theUsername, string thePassword, out SESS.AuthenticationResultTypes theAuthenticationResultType, out string theConnectionString, out string theSymmetricKey, out string theInitializationVector, out string theErrorMessage)
        {
            // The username and password are captured by the lambda; GetDBConnectionData supplies
            // only the site's connection string.
            GetDBConnectionData((string theSiteConnectionString, out ErrorMessage theError) => SESS.AuthenticateLocalUser(theSiteConnectionString, theUsername, thePassword, out theError),
                out theAuthenticationResultType, out theConnectionString, out theSymmetricKey, out theInitializationVector, out theErrorMessage);
        }

        public void GetDBConnectionDataWithPINAuthentication(string theTokenId, string thePIN, out SESS.AuthenticationResultTypes theAuthenticationResultType, out string theConnectionString, out string theSymmetricKey, out string theInitializationVector, out string theErrorMessage)
        {
            GetDBConnectionData((string theSiteConnectionString, out ErrorMessage theError) => SESS.AuthenticateLocalUserPIN(theSiteConnectionString, theTokenId, thePIN, out theError),
                out theAuthenticationResultType, out theConnectionString, out theSymmetricKey, out theInitializationVector, out theErrorMessage);
        }

        public void GetDBConnectionDataWithWindowsEmergencyAuthentication(string theTokenId, string thePIN, out SESS.AuthenticationResultTypes theAuthenticationResultType, out string theConnectionString, out string theSymmetricKey, out string theInitializationVector, out string theErrorMessage)
        {
            // theTokenId and thePIN are passed as they stand to
            // SESS.AuthenticateWindowsUserInEmergency.
            GetDBConnectionData((string theSiteConnectionString, out ErrorMessage theError) => SESS.AuthenticateWindowsUserInEmergency(theSiteConnectionString, theTokenId, thePIN, out theError),
                out theAuthenticationResultType, out theConnectionString, out theSymmetricKey, out theInitializationVector, out theErrorMessage);
        }

        public void GetDBConnectionDataWithWindowsAuthentication(out SESS.AuthenticationResultTypes theAuthenticationResultType, out string theConnectionString, out string theSymmetricKey, out string theInitializationVector, out string theErrorMessage)
        {
            // WindowsUserName is read inside the lambda, so its exception is raised within
            // GetDBConnectionData's try and comes back as text with NotAuthenticated.
            GetDBConnectionData((string theSiteConnectionString, out ErrorMessage theError) => SESS.AuthenticateWindowsUser(theSiteConnectionString, WindowsUserName, out theError),
                out theAuthenticationResultType, out theConnectionString, out theSymmetricKey, out theInitializationVector, out theErrorMessage);
        }

        #endregion

        #region Caratteristiche dello schema database, menu e assemblies

        /// <summary>
        /// The add-on modules of the activated, unexpired licences of the product found on this machine, comma
        /// separated (the licence library's look-up; none here).
        /// </summary>
        public void GetLicensingPlan(string theSessionId, out string theLicensingPlan, out string theErrorMessage)
        {
            theLicensingPlan = null;
            try
            {
                VerifySession(theSessionId);
                // Distinct removes part numbers shared by several licences: modules A,B on one
                // licence and B,C on another give three entries with B once. No matching licence
                // gives an empty string, not null.
                theLicensingPlan = string.Join(",", Taldaro.Licence.Core.Utility.GetAllLicences()
                    .Where(aLicence => aLicence.Product.ModelNumber == Licensing.BELTEVAN_MN && aLicence.IsActivated && !aLicence.IsExpired)
                    .SelectMany(aLicence => aLicence.Modules).Select(aModule => aModule.PartNumber).Distinct());
                theErrorMessage = null;
            }
            catch (Exception anException)
            {
                theErrorMessage = Text(anException);
            }
        }

        /// <summary>
        /// The menu of the type, as the platform ships it (MenuSource).
        /// </summary>
        public void GetMenu(string theSessionId, MenuTypes theMenuType, out string theMenu, out string theErrorMessage)
        {
            theMenu = null;
            try
            {
                VerifySession(theSessionId);
                XmlDocument aMenu;
                ErrorMessage anErrorMessage;
                // A false return is turned into an ErrorMessageException so that its message is
                // reported through the same catch as other failures.
                if (!MenuSource.GetMenu(theMenuType, out aMenu, out anErrorMessage))
                {
                    throw new ErrorMessageException(anErrorMessage);
                }
                // OuterXml serialises the whole menu document into the single string the contract
                // returns.
                theMenu = aMenu.OuterXml;
                theErrorMessage = null;
            }
            catch (Exception anException)
            {
                theErrorMessage = Text(anException);
            }
        }

        /// <summary>
        /// The custom assembly of the type: the one file of the site's Custom&lt;type&gt;Assembly folder, its name and file
        /// version; a null name when there is none.
        /// </summary>
        public void GetCustomAssemblyInfo(string theSessionId, CustomAssemblyTypes theCustomAssemblyType, out string theName, out int theMajorVersion, out int theMinorVersion, out int theBuildVersion, out string theErrorMessage)
        {
            // The folder name is built from the enum value's name: a value X reads folder
            // CustomXAssembly.
            GetFileInfo(theSessionId, "Custom" + theCustomAssemblyType + "Assembly", out theName, out theMajorVersion, out theMinorVersion, out theBuildVersion, out theErrorMessage);
        }

        public void GetCustomAssemblyData(string theSessionId, CustomAssemblyTypes theCustomAssemblyType, out byte[] theData, out string theErrorMessage)
        {
            GetFileData(theSessionId, "Custom" + theCustomAssemblyType + "Assembly", out theData, out theErrorMessage);
        }

        /// <summary>
        /// The installer of the type: the one file of the site's &lt;type&gt;Installer folder and its file version.
        /// </summary>
        public void GetInstallerInfo(string theSessionId, InstallerTypes theInstallerType, out int theMajorVersion, out int theMinorVersion, out int theBuildVersion, out string theErrorMessage)
        {
            string aName;
            // The file name is not part of this contract, so it is discarded.
            GetFileInfo(theSessionId, theInstallerType + "Installer", out aName, out theMajorVersion, out theMinorVersion, out theBuildVersion, out theErrorMessage);
        }

        public void GetInstallerData(string theSessionId, InstallerTypes theInstallerType, out byte[] theData, out string theErrorMessage)
        {
            GetFileData(theSessionId, theInstallerType + "Installer", out theData, out theErrorMessage);
        }

        #endregion

        #region Activation

        /// <summary>
        /// Activates the site's licence the request names (LICN.ActivateByRequest in the site's domain); a first
        /// activation issues its token through the licence library.
        /// </summary>
        public void ActivateLicence(string theSessionId, string theRequest, out string theActivationId, out LicenceActivationResultTypes theLicenceActivationResultType, out string theErrorMessage)
        {
            theActivationId = null;
            theLicenceActivationResultType = LicenceActivationResultTypes.Error;
            try
            {
                VerifySession(theSessionId);
                XmlDocument aRequest = new XmlDocument();
                aRequest.LoadXml(theRequest);
                // A request without that node or without the SerialNumber attribute fails on this
                // line, and the failure's text is returned.
                string aSerialNumber = aRequest.SelectSingleNode("/TaldaroActivationRequest/Data/Licence").Attributes["SerialNumber"].Value;
                // The licence entity is bound for this site and session, so the activation acts
                // with the caller's session.
                LICN aLicence = (LICN)Endpoints.GetBoundEntity(Endpoints.GetCurrentHostHeader(), typeof(LICN), null, theSessionId);
                ErrorMessage anErrorMessage;
                // The licence must first be loaded by serial number; short-circuiting means
                // ActivateByRequest is never tried when the read fails. When activation fails, the
                // result type keeps whatever ActivateByRequest wrote before the exception.
                if (!aLicence.ReadLicenceBySerialNumber(aSerialNumber, out anErrorMessage) || !aLicence.ActivateByRequest(theRequest, out theActivationId, out theLicenceActivationResultType, out anErrorMessage))
                {
                    throw new ErrorMessageException(anErrorMessage);
                }
                theErrorMessage = null;
            }
            catch (Exception anException)
            {
                theErrorMessage = Text(anException);
            }
        }

        /// <summary>
        /// Acknowledges that the client received the activation (nothing records it).
        /// </summary>
        public void CompleteActivation(string theSessionId, string theActivationId, out string theErrorMessage)
        {
            try
            {
                // Only the session is checked; theActivationId is not used.
                VerifySession(theSessionId);
                theErrorMessage = null;
            }
            catch (Exception anException)
            {
                theErrorMessage = Text(anException);
            }
        }

        #endregion

        #region Probe

        public void ProbeUpload(byte[] theUploadPayload, out int thePayloadSize, out string theErrorMessage)
        {
            // A null payload counts as zero bytes, so the client always gets back the size it
            // actually sent.
            thePayloadSize = theUploadPayload == null ? 0 : theUploadPayload.Length;
            theErrorMessage = null;
        }

        public void ProbeDownload(int thePayloadSize, out byte[] theDownloadPayload, out string theErrorMessage)
        {
            // A zero-filled array of the requested size; a negative size throws OverflowException,
            // which happens outside any try, so it does not come back as theErrorMessage text.
            theDownloadPayload = new byte[thePayloadSize];
            theErrorMessage = null;
        }

        /// <summary>
        /// Needs no session, so the client can test that the site is reachable before signing in.
        /// </summary>
        public bool Ping()
        {
            return true;
        }

        #endregion
    }
}
