using System;

using Taldaro.Logger.Core;

using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Tracing;

namespace Beltevan.SRV.Core
{
    /// <summary>
    /// The profiling service of the application server (ServiceHosts opens it per site): the site's profiling
    /// capabilities, SQL call logging and the collection of client traces into the tracing folder. Errors go back as
    /// text.
    /// </summary>
    public class ProfilingServer : IProfilingServer
    {
        /// <summary>
        /// What the site's configuration turns on: SQL logging (a ProfilingConnectionString), client tracing and its
        /// buffer size; the same three values a site on the local path starts with.
        /// </summary>
        public bool TELNEREXGetServerCapabilities(out bool theSqlLoggingIsActivated, out bool theClientTracingIsActivated, out int theClientTracingBufferSize, out ErrorMessage theErrorMessage)
        {
            theSqlLoggingIsActivated = false;
            theClientTracingIsActivated = false;
            theClientTracingBufferSize = 0;
            try
            {
                EndpointConfiguration aSite = Endpoints.GetEndpointConfiguration();
                theSqlLoggingIsActivated = !string.IsNullOrEmpty(aSite.ProfilingConnectionString);
                theClientTracingIsActivated = aSite.ActivateClientTracing;
                theClientTracingBufferSize = aSite.ClientTracingBufferSize;
                theErrorMessage = null;
                return true;
            }
            catch (Exception anException)
            {
                theErrorMessage = new ErrorMessage(ProvisioningServer.Text(anException));
                return false;
            }
        }

        /// <summary>
        /// Logs a client's SQL call (module PROFILING_SERVER) when the site has SQL logging on; no table for the calls
        /// is known, so they go to the server's log.
        /// </summary>
        public void TELNEREXLogSqlCall(ProfilingUserInfo theProfilingUserInfo, ProfilingCallInfo theProfilingCallInfo, ProfilingClientInfo theProfilingClientInfo, out string theErrorMessage)
        {
            try
            {
                if (string.IsNullOrEmpty(Endpoints.GetEndpointConfiguration().ProfilingConnectionString))
                {
                    throw new Exception("Il logging SQL non è attivo per " + Endpoints.GetCurrentHostHeader());
                }
                Logger.LogEvent(LogLevels.logINFORMATION, "{8F586D86-91C2-4625-B0F7-7D70C8F2542F}", 0, "PROFILING_SERVER", theProfilingCallInfo.Text,
                    new string[] { "theHost=" + Endpoints.GetCurrentHostHeader(), "theUser=" + theProfilingUserInfo.Username, "theClient=" + theProfilingClientInfo.HostName + " " + theProfilingClientInfo.Type,
                        "theInput=" + theProfilingCallInfo.Input, "theDuration=" + theProfilingCallInfo.Duration, "theRowAffected=" + theProfilingCallInfo.RowAffected });
                theErrorMessage = null;
            }
            catch (Exception anException)
            {
                theErrorMessage = ProvisioningServer.Text(anException);
            }
        }

        /// <summary>
        /// Writes a client's trace into the tracing folder of the site (TraceManager.TELNEREXFlushTrace).
        /// </summary>
        public bool TELNEREXCollectClientTrace(string theSessionId, string theTraceFileName, byte[] theTraceFile, out ErrorMessage theErrorMessage)
        {
            try
            {
                ProvisioningServer.VerifySession(theSessionId);
                ErrorMessage anErrorMessage;
                if (!TraceManager.TELNEREXFlushTrace(Endpoints.GetCurrentHostHeader(), theTraceFileName, theTraceFile, out anErrorMessage))
                {
                    throw new ErrorMessageException(anErrorMessage);
                }
                theErrorMessage = null;
                return true;
            }
            catch (Exception anException)
            {
                theErrorMessage = new ErrorMessage(ProvisioningServer.Text(anException));
                return false;
            }
        }

        public bool Ping()
        {
            return true;
        }
    }
}
