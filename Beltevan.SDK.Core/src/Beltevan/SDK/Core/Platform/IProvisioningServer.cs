using System.ServiceModel;
using Beltevan.SDK.Core.Modules.SEC.Classes;
using Taldaro.SDK.Core;

namespace Beltevan.SDK.Core.Platform
{
    /// <summary>
    /// WCF provisioning service: login, connection data, downloads, licence activation and network
    /// probes. Most operations return void and report errors through a text out parameter.
    /// </summary>
    [ServiceContract]
    public interface IProvisioningServer
    {
        #region Login e identificazione

        /// <summary>
        /// Esegue il login con autenticazione locale (tipo utenza CSTM)
        /// </summary>
        /// <param name="theClientInfo">Informazioni sulla workstation client</param>
        /// <param name="theUsername">Username come definito in SEC_PERS</param>
        /// <param name="thePassword">La password mnemonica dell'utente</param>
        /// <param name="theLoginResultTypes">Esito del login</param>
        /// <param name="theUserFullName">Nome e cognome dell'utente cui fa riferimento il login</param>
        /// <param name="theSessionId">Identificativo univoco della sessione</param>
        /// <param name="theWorkstationId">Identificativo univoco della workstation lato server</param>
        /// <param name="theErrorMessage">Eventuali informazioni sull'errore</param>
        [OperationContract]
        void LoginWithBeltevanAuthentication(ClientInfo theClientInfo, string theUsername, string thePassword, out SESS.LoginResultTypes theLoginResultType, out string theUserFullName, out string theSessionId, out string theWorkstationId, out string theErrorMessage);

        /// <summary>
        /// Esegue il login con token (tipo utenza PIN)
        /// </summary>
        /// <param name="theClientInfo">Informazioni sulla workstation client</param>
        /// <param name="theTokenId">Codice smartcard come definito in SEC_TOKN</param>
        /// <param name="thePIN">PIN token</param>
        /// <param name="theLoginResultTypes">Esito del login</param>
        /// <param name="theUserFullName">Nome e cognome dell'utente cui fa riferimento il login</param>
        /// <param name="theSessionId">Identificativo univoco della sessione</param>
        /// <param name="theWorkstationId">Identificativo univoco della workstation lato server</param>
        /// <param name="theErrorMessage">Eventuali informazioni sull'errore</param>
        [OperationContract]
        void LoginWithPINAuthentication(ClientInfo theClientInfo, string theTokenId, string thePIN, out SESS.LoginResultTypes theLoginResultType, out string theUserFullName, out string theSessionId, out string theWorkstationId, out string theErrorMessage);

        /// <summary>
        /// Esegue il login utilizzando l'autenticazione di Windows (utenza C75)
        /// </summary>
        /// <param name="thePasswordHash">Hash della password di Windows</param>
        /// <param name="theClientInfo">Informazioni sulla workstation client</param>
        /// <param name="theLoginResultTypes">Esito del login</param>
        /// <param name="theSessionId">Identificativo univoco della sessione</param>
        /// <param name="theWorkstationId">Identificativo univoco della workstation lato server</param>
        /// <param name="theErrorMessage">Eventuali informazioni sull'errore</param>
        [OperationContract]
        void LoginWithWindowsAuthentication(string thePasswordHash, ClientInfo theClientInfo, out SESS.LoginResultTypes theLoginResultType, out string theSessionId, out string theWorkstationId, out string theErrorMessage);

        /// <summary>
        /// Login dell'utente admin utilizzando l'hash della password di Windows (tipo utenza C75)
        /// </summary>
        /// <param name="theClientInfo">Informazioni sulla workstation client</param>
        /// <param name="theUsername">Username admin</param>
        /// <param name="thePassword">Password admin</param>
        /// <param name="theLoginResultTypes">Esito del login</param>
        /// <param name="theRemainingDays">Giorni di validità rimanenti prima della successiva scadenza del login</param>
        /// <param name="theUserFullName">Nome e cognome dell'utente cui fa riferimento il login</param>
        /// <param name="theSessionId">Identificativo univoco della sessione</param>
        /// <param name="theWorkstationId">Identificativo univoco della workstation lato server</param>
        /// <param name="theErrorMessage">Eventuali informazioni sull'errore</param>
        [OperationContract]
        void LoginWithWindowsEmergencyAuthentication(ClientInfo theClientInfo, string theUsername, string thePassword, out SESS.LoginResultTypes theLoginResultType, out int theRemainingDays, out string theUserFullName, out string theSessionId, out string theWorkstationId, out string theErrorMessage);

        /// <summary>
        /// Il server esamina la password scaduta, la confronta con quella specificata, se accettabile la cambia ed esegue il login (tipo utenza CSTM)
        /// </summary>
        /// <param name="theClientInfo">Informazioni sulla workstation client</param>
        /// <param name="theUsername">Username come definito in SEC_PERS</param>
        /// <param name="thePassword">La password mnemonica dell'utente</param>
        /// <param name="theNewPassword">La nuova password mnemonica dell'utente</param>
        /// <param name="theChangePasswordAndLoginResultType">Esito dell'operazione</param>
        /// <param name="theSessionId">Identificativo univoco della sessione</param>
        /// <param name="theWorkstationId">Identificativo univoco della workstation lato server</param>
        /// <param name="theErrorMessage">Eventuali informazioni sull'errore</param>
        [OperationContract]
        void LoginAndChangePasswordWithBeltevanAuthentication(ClientInfo theClientInfo, string theUsername, string thePassword, string theNewPassword, out SESS.ChangePasswordAndLoginResultTypes theChangePasswordAndLoginResultType, out string theSessionId, out string theWorkstationId, out string theErrorMessage);

        /// <summary>
        /// Il server esamina la OTP (one-time-password)
        /// </summary>
        [OperationContract]
        void VerifyOTP(string theUserId, string theOTP, out Beltevan.SDK.Core.Modules.SEC.Classes.OTPA.TELNEREX_OTPVerificationResultTypes theOTPVerificationResultTypes, out string theErrorMessage);

        /// <summary>
        /// Returns connection data together with a key and IV; the caller needs all three to use
        /// the returned connection string.
        /// </summary>
        [OperationContract]
        void GetDBConnectionDataWithBeltevanAuthentication(string theUsername, string thePassword, out SESS.AuthenticationResultTypes theAuthenticationResultType, out string theConnectionString, out string theSymmetricKey, out string theInitializationVector, out string theErrorMessage);

        [OperationContract]
        void GetDBConnectionDataWithPINAuthentication(string theTokenId, string thePIN, out SESS.AuthenticationResultTypes theAuthenticationResultType, out string theConnectionString, out string theSymmetricKey, out string theInitializationVector, out string theErrorMessage);

        /// <summary>
        /// The parameters are named as token and PIN, like the PIN variant.
        /// </summary>
        [OperationContract]
        void GetDBConnectionDataWithWindowsEmergencyAuthentication(string theTokenId, string thePIN, out SESS.AuthenticationResultTypes theAuthenticationResultType, out string theConnectionString, out string theSymmetricKey, out string theInitializationVector, out string theErrorMessage);

        [OperationContract]
        void GetDBConnectionDataWithWindowsAuthentication(out SESS.AuthenticationResultTypes theAuthenticationResultType, out string theConnectionString, out string theSymmetricKey, out string theInitializationVector, out string theErrorMessage);

        #endregion

        #region Caratteristiche dello schema database, menu e assemblies

        [OperationContract]
        void GetLicensingPlan(string theSessionId, out string theLicensingPlan, out string theErrorMessage);

        [OperationContract]
        void GetMenu(string theSessionId, MenuTypes theMenuType, out string theMenu, out string theErrorMessage);

        /// <summary>
        /// Version comes back as three separate integers (major, minor, build) for comparison with
        /// the local copy.
        /// </summary>
        [OperationContract]
        void GetCustomAssemblyInfo(string theSessionId, CustomAssemblyTypes theCustomAssemblyType, out string theName, out int theMajorVersion, out int theMinorVersion, out int theBuildVersion, out string theErrorMessage);

        [OperationContract]
        void GetCustomAssemblyData(string theSessionId, CustomAssemblyTypes theCustomAssemblyType, out byte[] theData, out string theErrorMessage);

        [OperationContract]
        void GetInstallerInfo(string theSessionId, InstallerTypes theInstallerType, out int theMajorVersion, out int theMinorVersion, out int theBuildVersion, out string theErrorMessage);

        [OperationContract]
        void GetInstallerData(string theSessionId, InstallerTypes theInstallerType, out byte[] theData, out string theErrorMessage);

        #endregion

        #region Activation

        /// <summary>
        /// Esegue un tentativo di attivazione licenza
        /// </summary>
        [OperationContract]
        void ActivateLicence(string theSessionId, string theRequest, out string theActivationId, out LicenceActivationResultTypes theLicenceActivationResultType, out string theErrorMessage);

        /// <summary>
        /// Indica la corretta ricezione del payload da parte del client
        /// </summary>
        [OperationContract]
        void CompleteActivation(string theSessionId, string theActivationId, out string theErrorMessage);

        #endregion

        #region Probe

        /// <summary>
        /// Esegue un tentativo di upload per profiling
        /// </summary>
        [OperationContract]
        void ProbeUpload(byte[] theUploadPayload, out int thePayloadSize, out string theErrorMessage);

        /// <summary>
        /// Esegue un tentativo di download per profiling
        /// </summary>
        [OperationContract]
        void ProbeDownload(int thePayloadSize, out byte[] theDownloadPayload, out string theErrorMessage);

        [OperationContract]
        bool Ping();

        #endregion
    }

    /// <summary>
    /// Values are explicit because they cross the service boundary; renumbering would break older
    /// clients.
    /// </summary>
    public enum CustomAssemblyTypes
    {
        Core = 0,
        Windows = 1,
        Web = 2,
        CMS = 3,
        CRM = 4,
        API = 5,
    }

    public enum MenuTypes
    {
        Windows,
        Web,
        CRM
    }

    public enum InstallerTypes
    {
        WindowsClient,
    }

    /// <summary>
    /// Values are fixed indexes, probably into an image list; keep existing numbers and only append
    /// new icons.
    /// </summary>
    public enum ListIcons
    {
        at=0,
        attachment1=1,
        attachment2=2,
        bank=3,
        box_into=4,
        build=5,
        building=6,
        chart=7,
        chat=8,
        check=9,
        checked1=10,
        checked2=11,
        clock=12,
        computer=13,
        delete=14,
        dictionary=15,
        document1=16,
        document2=17,
        door_open=18,
        doublecheck=19,
        edit=20,
        euro=21,
        eye_scan=22,
        favorite1=23,
        favorite2=24,
        folder=25,
        folder_into=26,
        forbidden1=27,
        forbidden2=28,
        gear=29,
        gears=30,
        group=31,
        handshake=32,
        hourglass=33,
        information=34,
        key=35,
        livetv=36,
        locked=37,
        mail1=38,
        mail2=39,
        mailopen=40,
        notification=41,
        ok=42,
        photo=43,
        pause=44,
        play=45,
        problem=46,
        question=47,
        receipt=48,
        schedule=49,
        security1=50,
        security2=51,
        security3=52,
        security4=53,  
        star1=54,
        star3=55,
        uncheck=56,
        unlocked=57,
        user=58,
        web=59,
        arrow_junction=60,
        arrow_up=61,
        trafficlight_green=62,
        arrow_merge2=63,
        sticky_note_text=64
    }

    /// <summary>
    /// Activation results, returned by ActivateLicence.
    /// </summary>
    public enum LicenceActivationResultTypes
    {
        Success,
        RequireBackOffice,
        RequestPending,
        Error
    }
}
