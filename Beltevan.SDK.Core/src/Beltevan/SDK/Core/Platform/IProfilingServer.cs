using System.ServiceModel;

namespace Beltevan.SDK.Core.Platform
{
    /// <summary>
    /// WCF profiling service for SQL call logging and client trace collection.
    /// </summary>
    [ServiceContract]
    public interface IProfilingServer
    {
        /// <summary>
        /// Ritorna informazioni sulle capacità del servizio di profiling
        /// </summary>
        [OperationContract]
        bool TELNEREXGetServerCapabilities(out bool theSqlLoggingIsActivated, out bool theClientTracingIsActivated, out int theClientTracingBufferSize, out ErrorMessage theErrorMessage);

        /// <summary>
        /// Registra una chamata a SQL
        /// </summary>
        [OperationContract]
        void TELNEREXLogSqlCall(ProfilingUserInfo theProfilingUserInfo, ProfilingCallInfo theProfilingCallInfo, ProfilingClientInfo theProfilingClientInfo, out string theErrorMessage);

        /// <summary>
        /// Memorizza un trace lato client
        /// </summary>
        [OperationContract]
        bool TELNEREXCollectClientTrace(string theSessionId, string theTraceFileName, byte[] theTraceFile, out ErrorMessage theErrorMessage);

        [OperationContract]
        bool Ping();
    }
}
