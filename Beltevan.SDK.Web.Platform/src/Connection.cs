/*
 * Runs each logged-in connection inside its own AppDomain, named by a fresh GUID. Login builds
 * that domain and creates a WebBoundApplication in it. It then drives a fixed chain of steps:
 * start, provisioning server, database connection data, login, file server, profiling server,
 * optional custom assembly and menus. If any step fails, the domain is unloaded again. After a
 * successful Login, GetBoundEntity, GetDataViewEngine and GetBoundApplication each create a new
 * object in that domain, and Logout disconnects and unloads it. Every member except IsConnected
 * goes through ourAppDomain, so Login must have succeeded first and Logout must come last.
 */
using System;
using System.Collections;
using System.IO;
using System.Reflection;
using Beltevan.SRV.Core;
using Beltevan.SDK.Core.Modules.SEC.Classes;
using Beltevan.SDK.Core.Platform;
using static Beltevan.SDK.Core.Platform.ClientBase;
using Beltevan.SDK.Core.Platform.Data;

namespace Beltevan.SDK.Web.Platform
{
    /// <summary>
    /// Holds one domain per instance; the instance is not reusable for a second Login once Logout
    /// has cleared the domain.
    /// </summary>
    public class Connection
    {
        /// <summary>
        /// Set only by a Login that passes every step, and cleared by Logout whether it succeeds or
        /// throws.
        /// </summary>
        private bool ourIsConnected;
        private String ourConnectionId;
        /// <summary>
        /// Null before Login, after a failed Login and after Logout; members that use it throw
        /// while it is null.
        /// </summary>
        private AppDomain ourAppDomain;

        public Connection()
        {
            // The GUID becomes the friendly name of the domain created in Login, so two
            // connections never share a domain name.
            ourConnectionId = Guid.NewGuid().ToString();
        }

        internal bool Login(String theUserName, String thePassword, string theServer, AuthenticationModes theAuthenticationMode, string theCustomAssembly, out String theWarningMessage, out String theErrorMessage)
        {
            // This local marks a domain that still has to be unloaded in the finally block; it is
            // cleared only on full success, so every failure path, returned or thrown, unloads the
            // domain.
            AppDomain theAppDomain = null;
            try
            {
                //App Domain setup
                AppDomainSetup theAppDomainSetup = new AppDomainSetup();
                // With no managed entry assembly, as under an ASP.NET host, the assemblies are
                // looked up in the site's bin folder rather than its root.
                if (Assembly.GetEntryAssembly() == null) // Web context
                {
                    theAppDomainSetup.ApplicationBase = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "bin");
                }
                else // WinClient context
                {
                    theAppDomainSetup.ApplicationBase = AppDomain.CurrentDomain.BaseDirectory;
                }
                theAppDomainSetup.DisallowBindingRedirects = false;
                theAppDomainSetup.DisallowCodeDownload = true;
                // The connection's clients read the host's settings (MessageEncoding among them).
                theAppDomainSetup.ConfigurationFile = AppDomain.CurrentDomain.SetupInformation.ConfigurationFile;
                // The domain is stored both in the field, which the later members use, and in the
                // local, which the finally block checks.
                ourAppDomain = theAppDomain = AppDomain.CreateDomain(ourConnectionId, null, theAppDomainSetup);

                // The WebBoundApplication type is resolved by assembly and type name inside the
                // new domain and created there; later calls on it target that domain.
                WebBoundApplication theBoundApplication = (WebBoundApplication)ourAppDomain.CreateInstanceAndUnwrap(typeof(WebBoundApplication).Assembly.FullName, typeof(WebBoundApplication).FullName);

                //Client Initialization
                theBoundApplication.Start(null);

                // The warning must be assigned before the early returns below; only the Login step
                // gives it a real value.
                theWarningMessage = null;
                // The steps run in this order. The first one that returns false disconnects the
                // application and returns false with the error message that step produced.
                if (!theBoundApplication.ConnectToProvisioningServer(theUserName, thePassword, theServer, theAuthenticationMode, out theErrorMessage))
                {
                    theBoundApplication.Disconnect();
                    return false;
                }

                if (!theBoundApplication.GetDBConnectionData(theUserName, thePassword, theAuthenticationMode, out theErrorMessage))
                {
                    theBoundApplication.Disconnect();
                    return false;
                }

                if (!theBoundApplication.Login(theUserName, thePassword, theAuthenticationMode, out theWarningMessage, out theErrorMessage))
                {
                    theBoundApplication.Disconnect();
                    return false;
                }

                if (!theBoundApplication.ConnectToFileServer(theUserName, thePassword, theServer, theAuthenticationMode, out theErrorMessage))
                {
                    theBoundApplication.Disconnect();
                    return false;
                }
                if (!theBoundApplication.ConnectToProfilingServer(theUserName, thePassword, theServer, theAuthenticationMode, out theErrorMessage))
                {
                    theBoundApplication.Disconnect();
                    return false;
                }

                //Set custom code assembly
                if (theCustomAssembly != null && theCustomAssembly != "")
                {
                    // The file name is resolved against the new domain's application base, but
                    // LoadFile loads it into the calling domain before it is handed to
                    // SetCustomAssembly; a null or empty name skips this step.
                    Assembly theCustomAssemblyObject = Assembly.LoadFile(Path.Combine(theAppDomainSetup.ApplicationBase, theCustomAssembly));
                    theBoundApplication.SetCustomAssembly(CustomAssemblyTypes.Core, theCustomAssemblyObject);
                }

                ErrorMessage theStorageError = null;
                if (!theBoundApplication.ManageMenus(out theStorageError))
                {
                    theBoundApplication.Disconnect();
                    return false;
                }

                // Clearing the local after setting the flag keeps the domain alive past the
                // finally block.
                ourIsConnected = true;
                theAppDomain = null;
                return true;
            }
            catch (Exception theException)
            {
                // Any exception, from domain creation to the custom assembly load, becomes a false
                // result carrying the exception's message, and the finally block still unloads a
                // domain that was created.
                theErrorMessage = theException.Message;
                theWarningMessage = null;
                return false;
            }
            finally
            {
                if (theAppDomain != null)
                {
                    // The field is cleared as well, so the domain-based members cannot reach an
                    // unloaded domain.
                    AppDomain.Unload(theAppDomain);
                    ourAppDomain = null;
                }
            }
        }

        /// <summary>
        /// Tears the connection down in a fixed order: trace collection, session logout,
        /// application disconnect, then domain unload. A session logout failure only records its
        /// message; the method still finishes and returns true.
        /// </summary>
        internal bool Logout(out String theErrorMessage)
        {
            try
            {
                // A trace manager is created in the connection's domain. The instance call below
                // runs there, while the static call after it runs in the calling domain.
                var theTraceManager = (Beltevan.SDK.Core.Platform.Tracing.TraceManager)ourAppDomain.CreateInstanceAndUnwrap(typeof(Beltevan.SDK.Core.Platform.Tracing.TraceManager).Assembly.FullName, typeof(Beltevan.SDK.Core.Platform.Tracing.TraceManager).FullName);
                theTraceManager.TELNEREXInstanceEvaluateServerCollect(true);
                Beltevan.SDK.Core.Platform.Tracing.TraceManager.TELNEREXEvaluateServerCollect(true);
                theErrorMessage = null;
                Beltevan.SDK.Core.Platform.ErrorMessage theStorageError = null;
                // The active session is logged out through a SESS created in the domain. A false
                // result keeps the storage error's message but does not stop the teardown.
                if (!((SESS)GetBoundEntity(typeof(SESS))).InstanceLogout(out theStorageError))
                {
                    theErrorMessage = theStorageError.Message;
                }

                // A new BoundApplication is created in the domain just to disconnect it before the
                // domain goes away.
                var theBoundApplication = (BoundApplication)ourAppDomain.CreateInstanceAndUnwrap(typeof(BoundApplication).Assembly.FullName, typeof(BoundApplication).FullName);
                theBoundApplication.Disconnect();
                // The domain is unloaded and its reference dropped, so later GetBoundEntity calls
                // on this instance fail.
                AppDomain.Unload(ourAppDomain);
                ourAppDomain = null;

                ourIsConnected = false;
                return true;
            }
            catch (Exception theException)
            {
                // On an exception the connection is still marked disconnected, but ourAppDomain
                // keeps whatever value it had at that moment.
                theErrorMessage = theException.Message;
                ourIsConnected = false;
                return false;
            }
        }

        internal bool IsConnected
        {
            get { return ourIsConnected; }
        }

        /// <summary>
        /// The given type is created in the connection's domain by assembly and type name with its
        /// parameterless constructor, so every call returns a new object.
        /// </summary>
        public BoundEntity GetBoundEntity(Type theBoundEntityType)
        {
            return (BoundEntity)ourAppDomain.CreateInstanceAndUnwrap(theBoundEntityType.Assembly.FullName, theBoundEntityType.FullName);
        }

        /// <summary>
        /// Creates a new SqlDataViewEngine inside the connection's domain on every call, over the
        /// given database view, offset parameters and where clauses.
        /// </summary>
        public IDataViewEngine GetDataViewEngine(string theDBViewName, SortedList theOffsetParameters, string theOffsetWhereClause, string theOffsetWhereClauseWithAdvancedFilter, Type theBoundEntityToValidate, Type theBoundEntityForWorkflow)
        {
            // The array entries are passed positionally to the SqlDataViewEngine constructor, so
            // their order must match its parameter list.
            return (IDataViewEngine)ourAppDomain.CreateInstanceAndUnwrap(typeof(SqlDataViewEngine).Assembly.FullName, typeof(SqlDataViewEngine).FullName, false, BindingFlags.Default, null,
                new object[] { theDBViewName, theOffsetParameters, theOffsetWhereClause, theOffsetWhereClauseWithAdvancedFilter, theBoundEntityToValidate, theBoundEntityForWorkflow }, null, null);
        }

        /// <summary>
        /// Each call returns a new BoundApplication in the connection's domain, not the one Login
        /// worked with.
        /// </summary>
        public BoundApplication GetBoundApplication()
        {
            return (BoundApplication)ourAppDomain.CreateInstanceAndUnwrap(typeof(BoundApplication).Assembly.FullName, typeof(BoundApplication).FullName);
        }
    }
}
