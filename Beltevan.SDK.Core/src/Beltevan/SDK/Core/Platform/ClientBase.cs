/*
 * Base for service clients that reach a server through WCF. A subclass names its contract
 * interface through GetContract and reacts through OnConnect and OnDisconnect. Connect picks a
 * binding and an endpoint path from the URI scheme and the authentication mode, then builds a
 * ChannelFactory of that contract. The factory and the connection parameters are kept per
 * instance, so Reconnect repeats the last successful Connect, and Disconnect closes and drops the
 * factory. A static hook adds host-name leniency to server certificate checks, and static helpers
 * derive a local folder and connection details from an endpoint address.
 */
using System;
using system = global::System;
using System.Net;
using System.Net.Security;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Security.Cryptography.X509Certificates;
using System.Net.Mail;

namespace Beltevan.SDK.Core.Platform
{
    public abstract class ClientBase
    {
        // Private Data
        private static Boolean ourCertificateValidationActivated;
        private ChannelFactory ourChannelFactory;
        /// <summary>
        /// Parameters of the last Connect that got through OnConnect, replayed by Reconnect.
        /// </summary>
        private Uri ourUriCache;
        private AuthenticationModes ourAuthenticationMode;
        private String ourUsernameCache;
        private String ourPasswordCache;

        public enum AuthenticationModes
        {
            Beltevan = 0,
            WindowsSSO = 1,
            Windows = 2,
            PIN = 3,
            WindowsEmergency = 4
        }

        /// <summary>
        /// Returned by Connect; FailedAuthentication comes with a true return value, so callers
        /// must check this result and not only the Boolean.
        /// </summary>
        public enum ConnectionResultTypes
        {
            Success = 0,
            NotConnected = 1,
            FailedAuthentication = 2
        }

        /// <summary>
        /// Activate certificate validation routine.
        /// </summary>
        public static void ActivateCertificateValidation()
        {
            // The static flag keeps the callback from being combined into the process-wide
            // delegate more than once.
            if (ourCertificateValidationActivated)
            {
                return;
            }
            // Delegate.Combine appends this callback after any already set; a multicast delegate
            // that returns a value hands its caller the last one's result, so this callback's
            // verdict decides for requests checked through ServicePointManager.
            ServicePointManager.ServerCertificateValidationCallback = (RemoteCertificateValidationCallback)Delegate.Combine(ServicePointManager.ServerCertificateValidationCallback, new RemoteCertificateValidationCallback(ValidateRemoteCertificate));
            ourCertificateValidationActivated = true;
        }

        /// <summary>
        /// Validates current remote certificate
        /// </summary>
        private static Boolean ValidateRemoteCertificate(Object sender, X509Certificate theX509Certificate, X509Chain theX509Chain, SslPolicyErrors theSslPolicyErrors)
        {
            // SMTP connections get no name leniency: only a certificate with no policy error
            // passes.
            if (sender is SmtpClient)
            {
                return (theSslPolicyErrors == System.Net.Security.SslPolicyErrors.None);
            }

            // Any other sender is cast to WebRequest, so its target host can be compared with the
            // certificate name.
            String aHost = ((WebRequest)sender).RequestUri.Host;

            // Only a pure name mismatch is reconsidered; if chain or availability errors are also
            // set, the flags differ from this value and the final check rejects.
            if (theSslPolicyErrors == SslPolicyErrors.RemoteCertificateNameMismatch && theX509Certificate != null)
            {
                String aCN = new X509Certificate2(theX509Certificate).GetNameInfo(X509NameType.SimpleName, false);
                if (!String.IsNullOrEmpty(aCN))
                {
                    aCN = aCN.Trim();
                    if (aCN.StartsWith("*."))
                    {
                        // Drops the asterisk and keeps the leading dot: "*.example.com" becomes
                        // ".example.com".
                        String aSuffix = aCN.Remove(0, 1);
                        // The wildcard covers exactly one label: "api.example.com" (15 chars) ends
                        // with the 12-char suffix and its first dot is at 3 = 15 - 12, so it
                        // passes; "a.b.example.com" has its first dot at 1 and fails, and
                        // "example.com" is too short.
                        if (aHost.Length > aSuffix.Length
                            && aHost.EndsWith(aSuffix, StringComparison.OrdinalIgnoreCase)
                            && aHost.IndexOf('.') == aHost.Length - aSuffix.Length)
                        {
                            return true;
                        }
                    }
                    else
                    {
                        // A plain name must equal the whole host, ignoring case.
                        if (String.Equals(aCN, aHost, StringComparison.OrdinalIgnoreCase))
                        {
                            return true;
                        }
                    }
                }
            }

            // Accepts only when no policy error was reported.
            return (theSslPolicyErrors == System.Net.Security.SslPolicyErrors.None);
        }

        /// <summary>
        /// The message encoding of every binding, on the client (here) and on the host (007's
        /// ServiceHosts): appSettings "MessageEncoding" ("Mtom" or "Text"), MTOM when the setting is
        /// absent or empty. Both ends must use the same one.
        /// </summary>
        public static WSMessageEncoding MessageEncoding
        {
            get
            {
                String aSetting = System.Configuration.ConfigurationManager.AppSettings["MessageEncoding"];
                // Read on each access; the parse ignores case, and a value naming no
                // WSMessageEncoding member makes Enum.Parse throw, which inside Connect becomes a
                // NotConnected result.
                return String.IsNullOrEmpty(aSetting) ? WSMessageEncoding.Mtom : (WSMessageEncoding)Enum.Parse(typeof(WSMessageEncoding), aSetting, true);
            }
        }

        // Public Properties
        public ChannelFactory ChannelFactory
        {
            get
            {
                return ourChannelFactory;
            }
        }

        // Public Methods
        public Boolean Connect(
            Uri theUri,
            AuthenticationModes theAuthenticationMode,
            String theUsername,
            String thePassword,
            out ConnectionResultTypes theConnectionResultType,
            out String theErrorMessage)
        {
            // GetContract and OnConnect both run inside this try, so any failure gives false with
            // NotConnected and the exception text, apart from the authentication fault handled in
            // the catch.
            try
            {
                // The factory type is ChannelFactory<T> closed over the subclass's contract, built
                // by reflection because T is known only at run time.
                Type aContractType = GetContract();
                Type aChannelFactoryType = typeof(ChannelFactory<>).MakeGenericType(new Type[] { aContractType });
                // Bare address; over plain HTTP the Windows and WindowsEmergency modes keep it, as
                // the second switch has no case for them.
                EndpointAddress aEndpointAddress = new EndpointAddress(theUri);

                // HTTPS uses WSHttpBinding with transport security; any other scheme uses
                // BasicHttpBinding.
                if (theUri.Scheme.ToLower() == "https")
                {
                    SecurityMode aSecurityMode = SecurityMode.None;
                    MessageCredentialType aMessageCredentialType = MessageCredentialType.None;

                    switch (theAuthenticationMode)
                    {
                        case AuthenticationModes.Windows:
                            {
                                aEndpointAddress = new EndpointAddress(theUri.ToString() + "/" + aContractType.Name.ToLower().Remove(0, 1) + "/ssl_windows");
                                // TLS protects the connection while the SOAP message carries the
                                // user name and password set on the factory below.
                                aSecurityMode = SecurityMode.TransportWithMessageCredential;
                                aMessageCredentialType = MessageCredentialType.UserName;
                            }
                            break;
                        case AuthenticationModes.WindowsSSO:
                            {
                                aEndpointAddress = new EndpointAddress(theUri.ToString() + "/" + aContractType.Name.ToLower().Remove(0, 1) + "/ssl_windows_sso");
                                // Transport security, authenticating with the caller's Windows
                                // identity.
                                aSecurityMode = SecurityMode.Transport;
                                aMessageCredentialType = MessageCredentialType.Windows;
                            }
                            break;
                        case AuthenticationModes.Beltevan:
                        case AuthenticationModes.PIN:
                        case AuthenticationModes.WindowsEmergency:
                            {
                                aEndpointAddress = new EndpointAddress(theUri.ToString() + "/" + aContractType.Name.ToLower().Remove(0, 1) + "/ssl_beltevan");
                                // Mode 0, PIN and WindowsEmergency share one endpoint with
                                // transport encryption only and no client credential in the
                                // binding.
                                aSecurityMode = SecurityMode.Transport;
                                aMessageCredentialType = MessageCredentialType.None;
                            }
                            break;
                    }

                    // Binding
                    WSHttpBinding aBinding = new WSHttpBinding(aSecurityMode);
                    aBinding.Security.Message.ClientCredentialType = aMessageCredentialType;
                    aBinding.MessageEncoding = MessageEncoding;
                    // 1024 * 1024 * 1024 = 1,073,741,824 bytes, a 1 GiB cap on messages, arrays,
                    // strings and the buffer pool, far above the WCF defaults.
                    aBinding.MaxReceivedMessageSize = 1024 * 1024 * 1024;
                    aBinding.ReaderQuotas.MaxArrayLength = 1024 * 1024 * 1024;
                    aBinding.ReaderQuotas.MaxStringContentLength = 1024 * 1024 * 1024;
                    aBinding.MaxBufferPoolSize = 1024 * 1024 * 1024;
                    aBinding.SendTimeout = new TimeSpan(0, 10, 0);
                    aBinding.ReceiveTimeout = new TimeSpan(0, 10, 0);

                    // ChannelFactory
                    ourChannelFactory = (ChannelFactory)Activator.CreateInstance(aChannelFactoryType, aBinding, aEndpointAddress);

                    // Credentials
                    if (theAuthenticationMode == AuthenticationModes.Windows)
                    {
                        ourChannelFactory.Credentials.UserName.UserName = theUsername;
                        ourChannelFactory.Credentials.UserName.Password = thePassword;
                    }
                }
                else
                {
                    BasicHttpSecurityMode aBasicHttpSecurityMode = BasicHttpSecurityMode.None;
                    HttpClientCredentialType aHttpClientCredentialType = HttpClientCredentialType.None;

                    switch (theAuthenticationMode)
                    {
                        case AuthenticationModes.WindowsSSO:
                            {
                                // TransportCredentialOnly sends the caller's Windows credentials
                                // over HTTP without TLS.
                                aEndpointAddress = new EndpointAddress(theUri.ToString() + "/" + aContractType.Name.ToLower().Remove(0, 1) + "/windows_sso");
                                aBasicHttpSecurityMode = BasicHttpSecurityMode.TransportCredentialOnly;
                                aHttpClientCredentialType = HttpClientCredentialType.Windows;
                            }
                            break;
                        case AuthenticationModes.Beltevan:
                        case AuthenticationModes.PIN:
                            {
                                // Mode 0 and PIN use an unsecured endpoint, with the path built as
                                // in the HTTPS branch.
                                aEndpointAddress = new EndpointAddress(theUri.ToString() + "/" + aContractType.Name.ToLower().Remove(0, 1) + "/beltevan");
                                aBasicHttpSecurityMode = BasicHttpSecurityMode.None;
                                aHttpClientCredentialType = HttpClientCredentialType.None;
                            }
                            break;
                    }

                    // Binding
                    BasicHttpBinding aBinding = new BasicHttpBinding(aBasicHttpSecurityMode);
                    aBinding.Security.Transport.ClientCredentialType = aHttpClientCredentialType;
                    aBinding.MessageEncoding = MessageEncoding;
                    aBinding.MaxReceivedMessageSize = 1024 * 1024 * 1024;
                    aBinding.ReaderQuotas.MaxArrayLength = 1024 * 1024 * 1024;
                    aBinding.ReaderQuotas.MaxStringContentLength = 1024 * 1024 * 1024;
                    // BasicHttpBinding also has MaxBufferSize; in buffered transfer it must equal
                    // MaxReceivedMessageSize, so both are 1 GiB.
                    aBinding.MaxBufferSize = 1024 * 1024 * 1024;
                    aBinding.MaxBufferPoolSize = 1024 * 1024 * 1024;
                    aBinding.SendTimeout = new TimeSpan(0, 10, 0);
                    aBinding.ReceiveTimeout = new TimeSpan(0, 10, 0);

                    // ChannelFactory
                    ourChannelFactory = (ChannelFactory)Activator.CreateInstance(aChannelFactoryType, aBinding, aEndpointAddress);
                }

                // Set before OnConnect; if OnConnect throws, the catch overwrites them.
                theConnectionResultType = ConnectionResultTypes.Success;
                theErrorMessage = null;

                OnConnect();

                // Cached only after OnConnect returns, so a failed attempt leaves Reconnect with
                // the last successful parameters, or nulls if there were none.
                ourUriCache = theUri;
                ourAuthenticationMode = theAuthenticationMode;
                ourUsernameCache = theUsername;
                ourPasswordCache = thePassword;

                return true;

            }

            catch (Exception anException)
            {
                // Only a FaultException one level down, with subcode FailedAuthentication, counts
                // as rejected credentials: true, FailedAuthentication, no message. A fault as the
                // outer exception, or nested deeper, falls through.
                if (anException.InnerException != null)
                {
                    if (anException.InnerException is System.ServiceModel.FaultException)
                    {
                        FaultException aFaultException = (FaultException)anException.InnerException;
                        if (aFaultException.Code != null)
                        {
                            if (aFaultException.Code.SubCode != null)
                            {
                                if (aFaultException.Code.SubCode.Name == "FailedAuthentication")
                                {
                                    theConnectionResultType = ConnectionResultTypes.FailedAuthentication;
                                    theErrorMessage = null;
                                    return true;
                                }
                            }
                        }
                    }
                }

                // Anything else gives false, NotConnected and the outer exception's message.
                theErrorMessage = anException.Message;
                theConnectionResultType = ConnectionResultTypes.NotConnected;
                return false;
            }
        }

        /// <summary>
        /// Before any successful Connect the cached URI is null, so EndpointAddress throws and the
        /// result is false with NotConnected.
        /// </summary>
        protected Boolean Reconnect(out ConnectionResultTypes theConnectionResultType, out String theErrorMessage)
        {
            return this.Connect(ourUriCache, ourAuthenticationMode, ourUsernameCache, ourPasswordCache, out theConnectionResultType, out theErrorMessage);
        }

        public void Disconnect()
        {
            // Only an opened factory is closed, and errors while closing are discarded, so the
            // reset and OnDisconnect always run.
            if (ourChannelFactory != null)
            {
                if (ourChannelFactory.State == CommunicationState.Opened)
                {
                    try
                    {
                        ourChannelFactory.Close();
                    }

                    catch { }
                }
            }

            // Cleared in every case; ChannelFactory reads null afterwards, and OnDisconnect runs
            // even if nothing was connected.
            ourChannelFactory = null;
            OnDisconnect();
        }

        protected virtual void OnDisconnect()
        {
        }

        /// <summary>
        /// Must return the service contract interface; Connect also uses its name as a path
        /// segment.
        /// </summary>
        protected abstract global::System.Type GetContract();

        protected abstract void OnConnect();

        /// <summary>
        /// A null client gives null; otherwise the client needs a non-null ChannelFactory and at
        /// least one path segment in its endpoint URI.
        /// </summary>
        public static String GetHostHeaderFolder(ClientBase theClient)
        {
            if(theClient==null)
            {
                return null;
            }

            Uri aUri=theClient.ChannelFactory.Endpoint.Address.Uri;
            
            String aServerInfo=aUri.Host;
            String aSiteInfo=aUri.Segments[1];
            
            aServerInfo+="_";
            aServerInfo+=aSiteInfo;
            // Drops the last character, the slash, giving "srv01_site".
            aServerInfo=aServerInfo.Remove(aServerInfo.Length-1);
            
            // application data folder
            String aApplicationDataFolder=global::System.Environment.GetFolderPath(global::System.Environment.SpecialFolder.ApplicationData);
            // With no application data folder the path is empty, and the folder goes under
            // Endpoints beside the executing assembly.
            if(aApplicationDataFolder=="")
            {
                aApplicationDataFolder=global::System.IO.Path.GetDirectoryName(global::System.Reflection.Assembly.GetExecutingAssembly().Location);
                aApplicationDataFolder=global::System.IO.Path.Combine(aApplicationDataFolder,"Endpoints");
                aApplicationDataFolder=global::System.IO.Path.Combine(aApplicationDataFolder,aServerInfo);
            }
            else
            {
                // Otherwise fixed vendor and product folders are nested under application data
                // before Endpoints and the host_site name.
                aApplicationDataFolder=global::System.IO.Path.Combine(aApplicationDataFolder,"Taldaro Srl");
                aApplicationDataFolder=global::System.IO.Path.Combine(aApplicationDataFolder,"Beltevan Client");
                aApplicationDataFolder=global::System.IO.Path.Combine(aApplicationDataFolder,"Endpoints");
                aApplicationDataFolder=global::System.IO.Path.Combine(aApplicationDataFolder,aServerInfo);
            }
            
            // CreateDirectory also creates missing parents, so the whole chain exists on return.
            if(global::System.IO.Directory.Exists(aApplicationDataFolder)==false)
            {
                global::System.IO.Directory.CreateDirectory(aApplicationDataFolder);
            }
            
            return aApplicationDataFolder;
        }

        #region GetConnectionInfo()
        /// <summary>
        /// With no current provisioning client it still returns true, with empty strings and no
        /// encryption.
        /// </summary>
        public static Boolean GetConnectionInfo(out String theSiteInfo, out String theServerInfo, out Boolean theIsEncrypted, out ErrorMessage theErrorMessage)
        {
            try
            {
                if (ProvisioningClient.Current != null)
                {
                    theServerInfo = ProvisioningClient.Current.ChannelFactory.Endpoint.Address.Uri.Host;
                    theSiteInfo = ProvisioningClient.Current.ChannelFactory.Endpoint.Address.Uri.Segments[1];
                    // Strips the slash: "site/" becomes "site".
                    theSiteInfo = theSiteInfo.Replace("/", "");
                    theIsEncrypted = ProvisioningClient.Current.ChannelFactory.Endpoint.Address.Uri.Scheme.ToLower() == "https";
                }
                else
                {
                    theSiteInfo = "";
                    theServerInfo = "";
                    theIsEncrypted = false;
                }

                theErrorMessage = null;

                return true;
            }

            catch (Exception anException)
            {
                // Any failure, such as a null factory or no path segment, yields false, nulls and
                // the exception wrapped in an ErrorMessage.
                theIsEncrypted = false;
                theServerInfo = null;
                theSiteInfo = null;
                theErrorMessage = new ErrorMessage(anException);
                return false;
            }

        }
        #endregion
    }
}
