/*
 * Starts and serves several sites in one process by giving each its own AppDomain. Start reads the
 * site list, writes a generated appSettings file per site, creates the domain, boots a
 * BoundApplication inside it and logs in. Each domain that succeeds is stored in a static
 * SortedList keyed by the lowercased host header. The other helpers find a domain by host header,
 * taken either from an argument or from the current WCF request path, and create a fresh remote
 * object inside it on each call. Stop logs out, deletes the generated files and unloads every
 * domain. StartSafe wraps Start in retries and sets Running.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Net.Sockets;
using System.Collections;
using System.Collections.Generic;
using System.Configuration;
using System.Reflection;
using System.Xml;
using System.IO;
using System.Security.Policy;

using Taldaro.Logger.Core;

using Beltevan.SDK.Core.Platform;
using static Beltevan.SDK.Core.Platform.ClientBase;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Core.Platform.Tracing;
using Beltevan.SDK.Core.Platform.Schedule;

using Beltevan.SDK.Core.Modules.SEC.Classes;
using Beltevan.SDK.Core.Modules.DMS.Classes;

namespace Beltevan.SRV.Core
{
    public class Endpoints
    {
        /// <summary>
        /// Lowercased host header to AppDomain. SortedList.Add throws on an existing key, so Start
        /// must not run twice without a Stop in between. An unknown key returns null, and the
        /// lookup helpers then throw on the null.
        /// </summary>
        private static SortedList ourAppDomains = new SortedList();

        /// <summary>
        /// Set only by StartSafe (on success) and Stop. Calling Start directly leaves it false.
        /// </summary>
        public static bool ourRunning = false;

        public static bool Running
        {
            get
            {
                return ourRunning;
            }
        }

        /// <summary>
        /// Starts every configured site in order and stops at the first failure, returning false
        /// with its message. Sites started before that remain in ourAppDomains until Stop runs. A
        /// null type falls back to BoundApplication, and any given type is cast to BoundApplication
        /// after creation.
        /// </summary>
        public static bool Start(Type theBoundApplicationType, out ErrorMessage theErrorMessage)
        {
            try
            {
                Type aBoundApplicationType;

                if (theBoundApplicationType != null)
                {
                    aBoundApplicationType = theBoundApplicationType;
                }
                else
                {
                    aBoundApplicationType = typeof(BoundApplication);
                }

                // If the section is missing, the foreach throws on null, and the catch turns that
                // into a false result.
                EndpointConfigurationsSection aEndpointConfigurationsSection = (EndpointConfigurationsSection)ConfigurationManager.GetSection("EndpointConfigurationsSection");

                foreach (EndpointConfiguration aEndpointConfiguration in aEndpointConfigurationsSection.EndpointConfigurations)
                {
                    if (aEndpointConfiguration.Server != null && aEndpointConfiguration.Server != "")
                    {
                        // Provisioning path: the site's file holds only a copy of the host's
                        // appSettings. Connection data is fetched later through
                        // GetDBConnectionData.
                        string aAppDomainString = "";
                        aAppDomainString += "<?xml version=\"1.0\" encoding=\"utf-8\" ?>";
                        aAppDomainString += "<configuration>";
                        aAppDomainString += "  <appSettings>";

                        // Keys and values are XML-escaped, so a value containing a double quote,
                        // < or & reaches the site as it is.
                        foreach (string aKey in ConfigurationManager.AppSettings.AllKeys)
                        {
                            aAppDomainString += "  <add key=\"" + System.Security.SecurityElement.Escape(aKey) + "\" value=\"" + System.Security.SecurityElement.Escape(ConfigurationManager.AppSettings[aKey]) + "\" />";
                        }

                        aAppDomainString += "  </appSettings>";
                        aAppDomainString += "</configuration>";

                        XmlDocument aAppDomainXml = new XmlDocument();
                        // Parsing here makes malformed markup fail before any file is written or
                        // domain created.
                        aAppDomainXml.LoadXml(aAppDomainString);

                        string aAppDomainConfigurationFile = null;

                        // With no managed entry assembly, as under a web host, the file goes in
                        // the base directory as "<host>.web.config". Otherwise it sits beside the
                        // executable, so "Srv.exe" and host "site1" give "Srv.exe.site1.config".
                        if (Assembly.GetEntryAssembly() == null)
                        {
                            aAppDomainConfigurationFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, aEndpointConfiguration.HostHeader + ".web.config");
                        }
                        else
                        {
                            aAppDomainConfigurationFile = Assembly.GetEntryAssembly().Location + "." + aEndpointConfiguration.HostHeader + ".config";
                        }

                        // Overwrites any file left at that path; Stop deletes it again.
                        aAppDomainXml.Save(aAppDomainConfigurationFile);

                        AppDomainSetup aAppDomainSetup = new AppDomainSetup();

                        if (Assembly.GetEntryAssembly() == null)
                        {
                            // In the web-host case assemblies are resolved from the bin folder
                            // under the base directory, not from the base directory itself.
                            aAppDomainSetup.ApplicationBase = System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "bin");
                        }
                        else
                        {
                            aAppDomainSetup.ApplicationBase = System.AppDomain.CurrentDomain.BaseDirectory;
                        }

                        aAppDomainSetup.DisallowBindingRedirects = false;
                        aAppDomainSetup.DisallowCodeDownload = true;
                        aAppDomainSetup.ConfigurationFile = aAppDomainConfigurationFile;

                        // The domain's friendly name is the host header, and its configuration
                        // file is the one just written.
                        AppDomain aAppDomain = AppDomain.CreateDomain(aEndpointConfiguration.HostHeader, null, aAppDomainSetup);

                        // The object is created inside the new domain, so the assembly must be
                        // loadable from that domain's ApplicationBase.
                        BoundApplication aBoundApplication = (BoundApplication)aAppDomain.CreateInstanceAndUnwrap(aBoundApplicationType.Assembly.FullName, aBoundApplicationType.FullName);
                        aBoundApplication.Start(aEndpointConfiguration.HostHeader);

                        string aErrorMessage = null;

                        // The order is fixed: provisioning server, database connection data,
                        // login, custom assemblies, menus, file server and profiling server. Each
                        // connection or login failure disconnects before returning its message.
                        if (!aBoundApplication.ConnectToProvisioningServer(aEndpointConfiguration.BeltevanUsername, aEndpointConfiguration.BeltevanPassword, aEndpointConfiguration.Server, AuthenticationModes.WindowsSSO, out aErrorMessage))
                        {
                            aBoundApplication.Disconnect();
                            theErrorMessage = new ErrorMessage(aErrorMessage);
                            return false;
                        }

                        if (!aBoundApplication.GetDBConnectionData(aEndpointConfiguration.BeltevanUsername, aEndpointConfiguration.BeltevanPassword, AuthenticationModes.WindowsSSO, out aErrorMessage))
                        {
                            aBoundApplication.Disconnect();
                            theErrorMessage = new ErrorMessage(aErrorMessage);
                            return false;
                        }

                        string aWarningMessage = null;

                        if (!aBoundApplication.Login(aEndpointConfiguration.BeltevanUsername, aEndpointConfiguration.BeltevanPassword, AuthenticationModes.WindowsSSO, out aWarningMessage, out aErrorMessage))
                        {
                            aBoundApplication.Disconnect();
                            theErrorMessage = new ErrorMessage(aErrorMessage);
                            return false;
                        }

                        // These two steps return their own ErrorMessage directly, without the
                        // Disconnect call used by the steps around them.
                        if (!aBoundApplication.ManageCustomAssemblies(out theErrorMessage))
                        {
                            return false;
                        }

                        if (!aBoundApplication.ManageMenus(out theErrorMessage))
                        {
                            return false;
                        }

                        if (!aBoundApplication.ConnectToFileServer(aEndpointConfiguration.BeltevanUsername, aEndpointConfiguration.BeltevanPassword, aEndpointConfiguration.Server, AuthenticationModes.WindowsSSO, out aErrorMessage))
                        {
                            aBoundApplication.Disconnect();
                            theErrorMessage = new ErrorMessage(aErrorMessage);
                            return false;
                        }

                        if (!aBoundApplication.ConnectToProfilingServer(aEndpointConfiguration.BeltevanUsername, aEndpointConfiguration.BeltevanPassword, aEndpointConfiguration.Server, AuthenticationModes.WindowsSSO, out aErrorMessage))
                        {
                            aBoundApplication.Disconnect();
                            theErrorMessage = new ErrorMessage(aErrorMessage);
                            return false;
                        }

                        // Registered only after all steps pass. A duplicate lowercased host header
                        // throws here and ends in the catch.
                        ourAppDomains.Add(aEndpointConfiguration.HostHeader.ToLower(), aAppDomain);
                    }
                    else
                    {
                        // Local path: the site-specific keys come first, and the host's whole
                        // appSettings is appended after them.
                        string aAppDomainString = "";
                        aAppDomainString += "<?xml version=\"1.0\" encoding=\"utf-8\" ?>";
                        aAppDomainString += "<configuration>";
                        aAppDomainString += "  <appSettings>";
                        // SecurityElement.Escape keeps quotes, angle brackets and ampersands in
                        // the value from breaking the markup.
                        aAppDomainString += "    <add key=\"ConnectionString\" value=\"" + System.Security.SecurityElement.Escape(aEndpointConfiguration.ConnectionString) + "\" />";
                        if (aEndpointConfiguration.ProfilingConnectionString != null && aEndpointConfiguration.ProfilingConnectionString!="")
                        {
                            aAppDomainString += "    <add key=\"ProfilingConnectionString\" value=\"" + System.Security.SecurityElement.Escape(aEndpointConfiguration.ProfilingConnectionString) + "\" />";
                        }
                        if (aEndpointConfiguration.TrustedConnectionString != null && aEndpointConfiguration.TrustedConnectionString != "")
                        {
                            aAppDomainString += "    <add key=\"TrustedConnectionString\" value=\"" + System.Security.SecurityElement.Escape(aEndpointConfiguration.TrustedConnectionString) + "\" />";
                        }
                        if (aEndpointConfiguration.DMSInputFolder != null && aEndpointConfiguration.DMSInputFolder!="")
                        {
                            aAppDomainString += "  <add key=\"DMSInputFolder\" value=\"" + System.Security.SecurityElement.Escape(aEndpointConfiguration.DMSInputFolder) + "\" />";
                        }
                        if (aEndpointConfiguration.SymmetricKey != null && aEndpointConfiguration.SymmetricKey != "")
                        {
                            aAppDomainString += "  <add key=\"SymmetricKey\" value=\"" + System.Security.SecurityElement.Escape(aEndpointConfiguration.SymmetricKey) + "\" />";
                        }
                        if (aEndpointConfiguration.InitializationVector != null && aEndpointConfiguration.InitializationVector != "")
                        {
                            aAppDomainString += "  <add key=\"InitializationVector\" value=\"" + System.Security.SecurityElement.Escape(aEndpointConfiguration.InitializationVector) + "\" />";
                        }
                        // bool.ToString gives "False" here; a true flag adds nothing, leaving the
                        // site on its default.
                        if (aEndpointConfiguration.StartDicomServer == false)
                        {
                            aAppDomainString += "  <add key=\"StartDicomServer\" value=\"" + aEndpointConfiguration.StartDicomServer.ToString() + "\" />";
                        }
                        if (aEndpointConfiguration.StartDMSServer == false)
                        {
                            aAppDomainString += "  <add key=\"StartDMSServer\" value=\"" + aEndpointConfiguration.StartDMSServer.ToString() + "\" />";
                        }
                        if (aEndpointConfiguration.StartFileServer == false)
                        {
                            aAppDomainString += "  <add key=\"StartFileServer\" value=\"" + aEndpointConfiguration.StartFileServer.ToString() + "\" />";
                        }
                        if (aEndpointConfiguration.StartMailServer == false)
                        {
                            aAppDomainString += "  <add key=\"StartMailServer\" value=\"" + aEndpointConfiguration.StartMailServer.ToString() + "\" />";
                        }
                        if (aEndpointConfiguration.StartMaintenanceServer == false)
                        {
                            aAppDomainString += "  <add key=\"StartMaintenanceServer\" value=\"" + aEndpointConfiguration.StartMaintenanceServer.ToString() + "\" />";
                        }
                        if (aEndpointConfiguration.StartQueueServer == false)
                        {
                            aAppDomainString += "  <add key=\"StartQueueServer\" value=\"" + aEndpointConfiguration.StartQueueServer.ToString() + "\" />";
                        }
                        if (aEndpointConfiguration.StartWorkspaceServer == false)
                        {
                            aAppDomainString += "  <add key=\"StartWorkspaceServer\" value=\"" + aEndpointConfiguration.StartWorkspaceServer.ToString() + "\" />";
                        }
                        if (aEndpointConfiguration.ActivateClientTracing == false)
                        {
                            aAppDomainString += "  <add key=\"ActivateClientTracing\" value=\"" + aEndpointConfiguration.ActivateClientTracing.ToString() + "\" />";
                        }
                        if (aEndpointConfiguration.ClientTracingBufferSize != EndpointConfiguration.ClientTracingDefaultBufferSize)
                        {
                            aAppDomainString += "  <add key=\"ClientTracingBufferSize\" value=\"" + aEndpointConfiguration.ClientTracingBufferSize.ToString() + "\" />";
                        }

                        // These host keys come after the site keys, so a host key with the same
                        // name as a site key appears later in the file.
                        foreach (string aKey in ConfigurationManager.AppSettings.AllKeys)
                        {
                            aAppDomainString += "  <add key=\"" + System.Security.SecurityElement.Escape(aKey) + "\" value=\"" + System.Security.SecurityElement.Escape(ConfigurationManager.AppSettings[aKey]) + "\" />";
                        }

                        aAppDomainString += "  </appSettings>";
                        aAppDomainString += "</configuration>";

                        XmlDocument aAppDomainXml = new XmlDocument();
                        aAppDomainXml.LoadXml(aAppDomainString);

                        string aAppDomainConfigurationFile = null;

                        if (Assembly.GetEntryAssembly() == null)
                        {
                            aAppDomainConfigurationFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory,aEndpointConfiguration.HostHeader +".web.config");
                        }
                        else
                        {
                            aAppDomainConfigurationFile = Assembly.GetEntryAssembly().Location + "." + aEndpointConfiguration.HostHeader + ".config";
                        }

                        aAppDomainXml.Save(aAppDomainConfigurationFile);


                        AppDomainSetup aAppDomainSetup = new AppDomainSetup();

                        if (Assembly.GetEntryAssembly() == null)
                        {
                            aAppDomainSetup.ApplicationBase = System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory,"bin");
                        }
                        else
                        {
                            aAppDomainSetup.ApplicationBase = System.AppDomain.CurrentDomain.BaseDirectory;
                        }
                        
                        aAppDomainSetup.DisallowBindingRedirects = false;
                        aAppDomainSetup.DisallowCodeDownload = true;
                        aAppDomainSetup.ConfigurationFile = aAppDomainConfigurationFile;

                        AppDomain aAppDomain = AppDomain.CreateDomain(aEndpointConfiguration.HostHeader, null, aAppDomainSetup);

                        BoundApplication aBoundApplication = (BoundApplication)aAppDomain.CreateInstanceAndUnwrap(aBoundApplicationType.Assembly.FullName, aBoundApplicationType.FullName);
                        // The second argument is true only when ProfilingConnectionString is
                        // non-empty; tracing on/off and buffer size come from the entry.
                        aBoundApplication.Start(aEndpointConfiguration.HostHeader, aEndpointConfiguration.ProfilingConnectionString != null && aEndpointConfiguration.ProfilingConnectionString!="", aEndpointConfiguration.ActivateClientTracing,aEndpointConfiguration.ClientTracingBufferSize);

                        // The session object is created inside the site's domain so that the login
                        // runs there.
                        SESS aSESS = (SESS)aAppDomain.CreateInstanceAndUnwrap(typeof(SESS).Assembly.FullName, typeof(SESS).FullName);

                        // Only Authenticated registers the domain. NotAuthenticated returns false with
                        // whatever message InstanceLogin set.
                        switch (aSESS.InstanceLogin(aEndpointConfiguration.BeltevanUsername, aEndpointConfiguration.BeltevanPassword, out theErrorMessage))
                        {
                            // After a successful login, menus are processed before the domain is
                            // registered; a menu failure leaves it unregistered.
                            case SESS.LoginResultTypes.Authenticated:
                                {
                                    if (!aBoundApplication.ManageMenus(out theErrorMessage))
                                    {
                                        return false;
                                    }
                                    ourAppDomains.Add(aEndpointConfiguration.HostHeader.ToLower(), aAppDomain);
                                }
                                break;
                            case SESS.LoginResultTypes.NotAuthenticated:
                                {
                                    return false;
                                }
                            // Each of these three results returns false with a fixed Italian
                            // message prefixed by the host header, for example "site1: Utente
                            // bloccato!".
                            case SESS.LoginResultTypes.PasswordExpired:
                                {
                                    theErrorMessage = new ErrorMessage(aEndpointConfiguration.HostHeader + ": Password scaduta!");
                                    return false;
                                }
                            case SESS.LoginResultTypes.UnknownUsernameOrPassword:
                                {
                                    theErrorMessage = new ErrorMessage(aEndpointConfiguration.HostHeader + ": Nome utente o password errati!");
                                    return false;
                                }
                            case SESS.LoginResultTypes.UserLocked:
                                {
                                    theErrorMessage = new ErrorMessage(aEndpointConfiguration.HostHeader + ": Utente bloccato!");
                                    return false;
                                }
                        }
                    }
                }

                // Reached when the loop finishes; an empty site list also returns true.
                theErrorMessage = null;
                return true;
            }
            catch (Exception theException)
            {
                // Any exception, such as a file write error, an XML parse error or a duplicate
                // key, becomes the returned ErrorMessage.
                theErrorMessage = new ErrorMessage(theException);
                return false;
            }
        }

        /// <summary>
        /// Makes up to 10 attempts. After each failure it logs a Critical event with the attempt
        /// number, calls Stop to unload whatever was partly started, and waits 60 seconds. So total
        /// failure blocks for about ten minutes before the final result.
        /// </summary>
        public static bool StartSafe(Type theBoundApplicationType, out ErrorMessage theErrorMessage)
        {
            try
            {
                int aCounter;

                for (aCounter=0;aCounter<10;aCounter++)
                {
                    if (Start(theBoundApplicationType, out theErrorMessage))
                    {
                        break;
                    }

                    Logger.LogEvent(LogLevels.Critical, "{E2B4F567-AAD7-4175-BD61-1966BD46D765}", 0, "FILE_SERVER", theErrorMessage.Message,
                        new string[] { "RETRY=" + aCounter.ToString() });

                    // Clearing the table here keeps the next attempt's Add calls from hitting keys
                    // left by this attempt.
                    Stop();

                    System.Threading.Thread.Sleep(60000);
                }

                // aCounter reaches 10 only when no attempt broke out of the loop. The throw is
                // caught below, so the caller gets false with this text.
                if (aCounter >= 10)
                {
                    throw new Exception("Endpoints start failed after 10 attempts");
                }

                theErrorMessage = null;

                ourRunning = true;

                return true;
            }
            catch (Exception theException)
            {
                theErrorMessage = new ErrorMessage(theException);

                Stop();

                return false;
            }
        }

        /// <summary>
        /// Shuts each registered site down in order: DMS input folder, trace collection, logout,
        /// settings file deletion and domain unload. An exception in any step is swallowed and
        /// skips that site's remaining steps, then the loop moves on.
        /// </summary>
        public static void Stop()
        {
            for (int aCounter=0; aCounter<ourAppDomains.Count; aCounter++)
            {
                // Keys are already lowercase; the helpers lowercase them again, which has no
                // effect.
                string aHostHeader = ourAppDomains.GetKey(aCounter).ToString();

                try
                {
                    FILE aFILE = (FILE)GetBoundEntity(aHostHeader, typeof(FILE), null);

                    aFILE.InstanceStopDMSInputFolder();

                    TraceManager aTraceManager = GetTraceManager(aHostHeader);

                    // The true argument is passed on unchanged to the trace manager inside the
                    // site's domain.
                    aTraceManager.TELNEREXInstanceEvaluateServerCollect(true);

                    SESS aSESS = (SESS)GetBoundEntity(aHostHeader, typeof(SESS), null);

                    ErrorMessage aErrorMessage;

                    aSESS.InstanceLogout(out aErrorMessage);

                    AppDomain aAppDomain = (AppDomain)ourAppDomains[aHostHeader];

                    // The settings file path is read from the domain's own setup before the domain
                    // is unloaded.
                    File.Delete(aAppDomain.SetupInformation.ConfigurationFile);

                    AppDomain.Unload(aAppDomain);
                }
                catch
                {
                    ;
                }
            }

            // The table is emptied even for sites whose shutdown threw, so those domains are no
            // longer reachable from here.
            ourAppDomains.Clear();

            ourRunning = false;
        }

        /// <summary>
        /// Takes the first path segment of the request's Via URI as the host header, so
        /// "/site1/Service.svc" gives "site1". OperationContext.Current exists only during a WCF
        /// operation, so outside one this throws. A path of "/" yields "".
        /// </summary>
        public static string GetCurrentHostHeader()
        {
            string aHostHeader = OperationContext.Current.IncomingMessageProperties.Via.LocalPath;

            if (aHostHeader.StartsWith("/"))
            {
                aHostHeader = aHostHeader.Remove(0, 1);
            }

            aHostHeader = aHostHeader.Split('/')[0];

            return aHostHeader;
        }

        /// <summary>
        /// Reads the caller's address from the WCF message properties; like GetCurrentHostHeader,
        /// this needs an active operation context.
        /// </summary>
        public static string GetClientIPAddress()
        {
            RemoteEndpointMessageProperty aRemoteEndpointMessageProperty = (RemoteEndpointMessageProperty)OperationContext.Current.IncomingMessageProperties[RemoteEndpointMessageProperty.Name];
            return aRemoteEndpointMessageProperty.Address;
        }

        public static BoundApplication GetBoundApplication()
        {
            return GetBoundApplication(GetCurrentHostHeader());
        }

        /// <summary>
        /// Creates a new BoundApplication inside the site's domain on every call, always of the
        /// base type, whatever type was given to Start.
        /// </summary>
        public static BoundApplication GetBoundApplication(string theHostHeader)
        {
            return (BoundApplication)((AppDomain)ourAppDomains[theHostHeader.ToLower()]).CreateInstanceAndUnwrap(typeof(BoundApplication).Assembly.FullName, typeof(BoundApplication).FullName);
        }

        /// <summary>
        /// Uses the host header of the current WCF request and no account, session or company.
        /// </summary>
        public static BoundEntity GetBoundEntity(Type theBoundEntityType)
        {
            return GetBoundEntity(GetCurrentHostHeader(), theBoundEntityType, null);
        }

        /// <summary>
        /// Creates a new entity inside the site's domain with no account, session or company.
        /// </summary>
        public static BoundEntity GetBoundEntity(string theHostHeader, Type theBoundEntityType)
        {
            return GetBoundEntity(theHostHeader, theBoundEntityType, null);
        }

        /// <summary>
        /// Each shorter overload passes null for the identifiers it does not take.
        /// </summary>
        public static BoundEntity GetBoundEntity(string theHostHeader, Type theBoundEntityType, string theAccountId)
        {
            return GetBoundEntity(theHostHeader, theBoundEntityType, theAccountId, null);
        }

        public static BoundEntity GetBoundEntity(string theHostHeader, Type theBoundEntityType, string theAccountId, string theSessionId)
        {
            return GetBoundEntity(theHostHeader, theBoundEntityType, theAccountId, theSessionId, null);
        }

        /// <summary>
        /// Creates a new entity in the site's domain and sets all three identifiers on it, nulls
        /// included, before returning it.
        /// </summary>
        public static BoundEntity GetBoundEntity(string theHostHeader, Type theBoundEntityType, string theAccountId, string theSessionId, string theCompanyId)
        {
            BoundEntity aBoundEntity = (BoundEntity)((AppDomain)ourAppDomains[theHostHeader.ToLower()]).CreateInstanceAndUnwrap(theBoundEntityType.Assembly.FullName, theBoundEntityType.FullName);
            aBoundEntity.SetAccountId(theAccountId);
            aBoundEntity.SetSessionId(theSessionId);
            aBoundEntity.SetCompanyId(theCompanyId);
            return aBoundEntity;
        }

        /// <summary>
        /// Creates a new SqlDataViewEngine inside the site's domain on every call, over the given
        /// database view, offset parameters and where clauses.
        /// </summary>
        public static IDataViewEngine GetDataViewEngine(string theHostHeader, string theDBViewName, SortedList theOffsetParameters, string theOffsetWhereClause, string theOffsetWhereClauseWithAdvancedFilter, Type theBoundEntityToValidate, Type theBoundEntityForWorkflow)
        {
            // The object array is passed to the SqlDataViewEngine constructor and must match one
            // of its signatures in order and type.
            return (IDataViewEngine)((AppDomain)ourAppDomains[theHostHeader.ToLower()]).CreateInstanceAndUnwrap(typeof(SqlDataViewEngine).Assembly.FullName, typeof(SqlDataViewEngine).FullName, false, BindingFlags.Default, null,
                new object[] { theDBViewName, theOffsetParameters, theOffsetWhereClause, theOffsetWhereClauseWithAdvancedFilter, theBoundEntityToValidate, theBoundEntityForWorkflow }, null, null);
        }

        /// <summary>
        /// Each call returns a new TraceManager created inside the site's domain.
        /// </summary>
        public static TraceManager GetTraceManager(string theHostHeader)
        {
            return (TraceManager)((AppDomain)ourAppDomains[theHostHeader.ToLower()]).CreateInstanceAndUnwrap(typeof(TraceManager).Assembly.FullName, typeof(TraceManager).FullName);
        }

        /// <summary>
        /// theClassFullName must contain ".modules." in any case, and the text before it is taken
        /// as the assembly name. For example "Beltevan.SDK.Core.Modules.X.Y" gives
        /// "Beltevan.SDK.Core". Without that marker IndexOf returns -1 and Substring throws.
        /// </summary>
        public static IQueueManager GetQueueManager(string theHostHeader, string theClassFullName)
        {
            // An unknown host header gives null here, which fails only at the later CreateInstance
            // call.
            AppDomain aAppDomain = (AppDomain)ourAppDomains[theHostHeader.ToLower()]; 

            string aAssemblyFullName = theClassFullName.Substring(0,theClassFullName.ToLower().IndexOf(".modules."));

            // The core assembly is loaded by name from the domain's ApplicationBase. Any other
            // prefix is looked for in a per-site folder.
            if (aAssemblyFullName == "Beltevan.SDK.Core")
            {
                return (IQueueManager)aAppDomain.CreateInstanceAndUnwrap(aAssemblyFullName, theClassFullName);
            }

            string aCustomQueueCoreAssemblyPath = null;

            // The folder is built under the common application data folder, with the lowercased
            // host header as one level and CustomCoreAssembly as the last.
            string aCommonApplicationData = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            aCommonApplicationData = Path.Combine(aCommonApplicationData, "Taldaro Srl");
            aCommonApplicationData = Path.Combine(aCommonApplicationData, "Beltevan Server");
            aCommonApplicationData = Path.Combine(aCommonApplicationData, "Endpoints");
            aCommonApplicationData = Path.Combine(aCommonApplicationData, theHostHeader.ToLower());
            aCommonApplicationData = Path.Combine(aCommonApplicationData, "CustomCoreAssembly");

            // Exactly one file must be present; an empty folder or several files leave the path
            // null and the method returns null.
            if (Directory.Exists(aCommonApplicationData) && Directory.GetFiles(aCommonApplicationData).Length == 1)
            {
                aCustomQueueCoreAssemblyPath = Directory.GetFiles(aCommonApplicationData)[0];
            }

            if (aCustomQueueCoreAssemblyPath != null)
            {
                // Loads the assembly from that file path inside the site's domain, then creates
                // the named class from it.
                return (IQueueManager)aAppDomain.CreateInstanceFromAndUnwrap(aCustomQueueCoreAssemblyPath, theClassFullName);
            }

            return null;
        }

        /// <summary>
        /// Read from configuration rather than from the running domains, so it also lists sites
        /// that failed to start, with the case as written.
        /// </summary>
        public static List<string> GetHostHeaders()
        {
            List<string> aStrings = new List<string>();

            EndpointConfigurationsSection aEndpointConfigurationsSection = (EndpointConfigurationsSection)ConfigurationManager.GetSection("EndpointConfigurationsSection");

            foreach (EndpointConfiguration aEndpointConfiguration in aEndpointConfigurationsSection.EndpointConfigurations)
            {
                aStrings.Add(aEndpointConfiguration.HostHeader);
            }

            return aStrings;
        }

        /// <summary>
        /// Counts configured entries, not started domains.
        /// </summary>
        public static int GetEndpointsCount()
        {
            EndpointConfigurationsSection aEndpointConfigurationsSection = (EndpointConfigurationsSection)ConfigurationManager.GetSection("EndpointConfigurationsSection");
            return aEndpointConfigurationsSection.EndpointConfigurations.Count;
        }

        public static EndpointConfiguration GetEndpointConfiguration()
        {
            return GetEndpointConfiguration(GetCurrentHostHeader());
        }

        /// <summary>
        /// Matches case-insensitively and returns the first match, or null when no entry has that
        /// host header.
        /// </summary>
        public static EndpointConfiguration GetEndpointConfiguration(string theHostHeader)
        {
            EndpointConfigurationsSection aEndpointConfigurationsSection = (EndpointConfigurationsSection)ConfigurationManager.GetSection("EndpointConfigurationsSection");

            foreach (EndpointConfiguration aEndpointConfiguration in aEndpointConfigurationsSection.EndpointConfigurations)
            {
                if (aEndpointConfiguration.HostHeader.ToLower() == theHostHeader.ToLower())
                {
                    return aEndpointConfiguration;
                }
            }

            return null;
        }

        /// <summary>
        /// A new SqlServerDriver is created inside the site's domain for each call, so the query
        /// uses that domain's own settings.
        /// </summary>
        public static bool GetServerDate(string theHostHeader, out DateTime? theServerDate, out ErrorMessage theErrorMessage)
        {
            AppDomain aAppDomain = (AppDomain)ourAppDomains[theHostHeader.ToLower()];

            SqlServerDriver aSqlServerDriver = (SqlServerDriver)aAppDomain.CreateInstanceAndUnwrap(typeof(SqlServerDriver).Assembly.FullName, typeof(SqlServerDriver).FullName);

            return aSqlServerDriver.GetEndpointServerDate(out theServerDate, out theErrorMessage);
        }

        /// <summary>
        /// The statement name and parameters go unchanged to the driver in the site's domain; the
        /// table comes back through the out argument.
        /// </summary>
        public static bool ReadCustomTable(string theHostHeader, string theStatementName, SortedList theParameters, out System.Data.DataTable theDataTable, out ErrorMessage theErrorMessage)
        {
            AppDomain aAppDomain = (AppDomain)ourAppDomains[theHostHeader.ToLower()];

            SqlServerDriver aSqlServerDriver = (SqlServerDriver)aAppDomain.CreateInstanceAndUnwrap(typeof(SqlServerDriver).Assembly.FullName, typeof(SqlServerDriver).FullName);

            return aSqlServerDriver.ReadEndpointCustomTable(theStatementName, theParameters, out theDataTable, out theErrorMessage);
        }

        /// <summary>
        /// Page length and first row index are passed through, and the driver reports the total row
        /// count separately from the page it returns.
        /// </summary>
        public static bool ReadCustomTableWithPaging(string theHostHeader, string theStatementName, SortedList theParameters, int thePageLength, int theFirstRowIndex, out int theRowCount, out System.Data.DataTable theDataTable, out ErrorMessage theErrorMessage)
        {
            AppDomain aAppDomain = (AppDomain)ourAppDomains[theHostHeader.ToLower()];

            SqlServerDriver aSqlServerDriver = (SqlServerDriver)aAppDomain.CreateInstanceAndUnwrap(typeof(SqlServerDriver).Assembly.FullName, typeof(SqlServerDriver).FullName);

            return aSqlServerDriver.ReadEndpointCustomTableWithPaging(theStatementName, theParameters, thePageLength, theFirstRowIndex, out theRowCount, out theDataTable, out theErrorMessage);
        }

        /// <summary>
        /// Pairs a host header with a value. Serializable lets it be copied by value across
        /// AppDomain boundaries.
        /// </summary>
        [Serializable]
        public class DataFromEndpoint
        {
            public string HostHeaderName { get; set; }
            public object Data { get; set; }

            public DataFromEndpoint()
            {

            }

        }
    }
}
