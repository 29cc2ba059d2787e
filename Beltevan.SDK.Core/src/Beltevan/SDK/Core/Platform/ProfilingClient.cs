/*
 * Gives static access to a profiling server over a WCF channel, built on ClientBase. When
 * OnConnect runs, it creates the channel from ChannelFactory and records this instance as Current.
 * It then fetches the server's capabilities and hands them to TraceManager. Every read of the
 * ProfilingServer property runs Ping first, which reconnects through Current when the channel
 * state is not Created or Opened, or when the server's ping fails. TELNEREXLogSqlCall adds user
 * and workstation details to a call record and sends it, and TELNEREXCollectClientTrace uploads a
 * trace file. Both public calls report errors through out values instead of throwing.
 */
using System.ServiceModel;
using System.ServiceModel.Channels;
using Beltevan.SDK.Core.Platform.Data;
using System;
using System.Diagnostics.Eventing.Reader;
using Beltevan.SDK.Core;
using Beltevan.SDK.Core.Platform.Tracing;
using Beltevan.SDK.Core.Modules.SEC.Classes;
using Beltevan.SDK.Core.Modules.APP.Classes;

namespace Beltevan.SDK.Core.Platform
{
    public class ProfilingClient : ClientBase
    {
        /// <summary>
        /// These are static, so all callers share one channel and one Current, and connecting
        /// another ProfilingClient replaces both.
        /// </summary>
        private static IProfilingServer ourProfilingServer;
        private static ProfilingClient ourCurrent;

        public static ProfilingClient Current
        {
            get 
            {
                return ourCurrent;
            }
        }

        /// <summary>
        /// Each read costs a server ping and may reconnect, while the setter only stores the
        /// channel.
        /// </summary>
        private static IProfilingServer ProfilingServer
        {
            get
            {
                //  il PING è fatto in questo modo perchè se il server è andato giù e alla sua ripartenza il client non è stato disconnesso
                Ping();
                return ourProfilingServer;
            }
            set
            {
                ourProfilingServer = value;
            }
        }

        private static void Ping()
        {
            // Before OnConnect or after OnDisconnect the field is null and this throws. Every
            // caller of the ProfilingServer getter catches that and returns false.
            CommunicationState lState = ((ICommunicationObject)ourProfilingServer).State;
            switch (lState)
            {
                case CommunicationState.Created:
                case CommunicationState.Opened:
                break;

                // Opening, Closing, Closed or Faulted leads to a reconnect, and to an exception if
                // Reconnect returns false or reports anything other than Success.
                default:
                ConnectionResultTypes lConnectionResultType = ConnectionResultTypes.NotConnected;
                string lErrorMessage = null;
                if (!Current.Reconnect(out lConnectionResultType, out lErrorMessage))
                    throw new Exception("La connessione con il ProfilingServer è stata interrotta e non è stato possibile ripristinarla" + (lErrorMessage == null ? "" : ":" + Environment.NewLine + lErrorMessage));
                if (lConnectionResultType != ConnectionResultTypes.Success)
                    throw new Exception("La connessione con il ProfilingServer è stata interrotta e non è stato possibile ripristinarla: " + Environment.NewLine + "ConnectionResultType=" + lConnectionResultType.ToString());
                break;
            }

            try
            {
                if (!ourProfilingServer.Ping())
                    throw new Exception("Il ProfilingServer non risponde correttamente al test di connessione");
            }
            catch (Exception e)
            {
                //  riconnessione
                try
                {
                    ConnectionResultTypes lConnectionResultType = ConnectionResultTypes.NotConnected;
                    string lErrorMessage = null;
                    if (!Current.Reconnect(out lConnectionResultType, out lErrorMessage))
                        throw new Exception("Il tentativo di riconnessione con il ProfilingServer non è andato a buon fine" + (lErrorMessage == null ? "" : ":" + Environment.NewLine + lErrorMessage));
                    if (lConnectionResultType != ConnectionResultTypes.Success)
                        throw new Exception("Il tentativo di riconnessione con il ProfilingServer non è andato a buon fine: " + Environment.NewLine + "ConnectionResultType=" + lConnectionResultType.ToString());
                    
                }
                catch (Exception)
                {
                    // The reconnect's own exception is dropped, and the message carries the
                    // original ping failure. After a successful reconnect, Ping returns without
                    // pinging again.
                    throw new Exception("Errore durante il tentativo di riconnessione al ProfilingServer: " + e.Message);
                }
            }
        }

        /// <summary>
        /// The cast in OnConnect expects ChannelFactory to be a ChannelFactory of this contract.
        /// </summary>
        protected override Type GetContract()
        {
            return typeof(IProfilingServer);
        }

        protected override void OnConnect()
        {
            ProfilingServer = ((ChannelFactory<IProfilingServer>)ChannelFactory).CreateChannel();
            // Current must be set before GetServerCapabilities, because Ping inside the
            // ProfilingServer getter reconnects through Current if the new channel fails its ping.
            ourCurrent = this;
            GetServerCapabilities();   //  QUESTO DEVE STARE QUI: serve per settare il valore an esterno e quindi deve prima essere settato ProfilingServer
        }

        protected override void OnDisconnect()
        {
            ProfilingServer = null;
            ourCurrent = null;
        }

        /// <summary>
        /// Returns true without sending when no workstation has been set or no user is active, so
        /// true means no error rather than logged. Otherwise true comes back once the server call
        /// returns without throwing, along with any message the server put in theErrorMessage.
        /// </summary>
        public static bool TELNEREXLogSqlCall(ProfilingCallInfo theProfilingCallInfo, out string theErrorMessage)
        {
            try
            {
                theErrorMessage = null;
                if (!WKST.ActiveWKSTHasSet)
                {
                    return true;
                }

                if (USER.ActiveUSER == null)
                {
                    return true;
                }

                ProfilingUserInfo lProfilingUserInfo = new ProfilingUserInfo();
                lProfilingUserInfo.Id = USER.ActiveUSER.ID_RGD;
                lProfilingUserInfo.Username = USER.ActiveUSER.USERNAME_TXG;
                lProfilingUserInfo.UserFullName = USER.ActiveUSER.FULLNAME_TXG;

                ProfilingClientInfo lProfilingClientInfo = new ProfilingClientInfo();
                lProfilingClientInfo.HostName = WKST.ActiveWKST.HOSTNAME_TXC;
                lProfilingClientInfo.IP = WKST.ActiveWKST.IPADDRES_TXC;
                lProfilingClientInfo.Type = BoundApplication.Current.ERPClientType;
                lProfilingClientInfo.CoreVersion = BoundApplication.Current.CoreAssemblyVersion;
                lProfilingClientInfo.CustomVersion = BoundApplication.Current.CustomCoreAssemblyVersion;

                ProfilingServer.TELNEREXLogSqlCall(lProfilingUserInfo, theProfilingCallInfo, lProfilingClientInfo, out theErrorMessage);

                return true;
            }
            catch (ErrorMessageException em)
            {
                theErrorMessage = em.ErrorMessage.Message;
                return false;
            }
            catch (Exception e)
            {
                theErrorMessage = e.Message;
                return false;
            }
        }

        /// <summary>
        /// The server method takes the file name before the bytes. A false reply becomes an
        /// ErrorMessageException, which then turns into theErrorMessage with false returned.
        /// </summary>
        public static bool TELNEREXCollectClientTrace(string theSessionId, byte[] theTraceFile, string theTraceFileName, out ErrorMessage theErrorMessage)
        {
            try
            {
                ErrorMessage lErrorMessage;
                try
                {
                    if (!ProfilingServer.TELNEREXCollectClientTrace(theSessionId, theTraceFileName, theTraceFile, out lErrorMessage))
                        throw new ErrorMessageException(lErrorMessage);
                }
                catch (Exception e)
                {
                    throw e;
                }

                theErrorMessage = null;
                return true;
            }
            catch (Exception e)
            {
                theErrorMessage = new ErrorMessage(e);
                return false;
            }
        }

        /// <summary>
        /// Passes the server's SQL logging flag, tracing flag and tracing buffer size to
        /// TraceManager. OnConnect ignores the result, so on failure TraceManager is simply not
        /// updated.
        /// </summary>
        private static bool GetServerCapabilities()
        {
            try
            {
                ErrorMessage lErrorMessage;
                try
                {
                    bool lSqlLoggingIsActivated = false;
                    bool lClientTracingIsActivated = false;
                    int lClientTracingBufferSize = 0;
                    if (!ProfilingServer.TELNEREXGetServerCapabilities(out lSqlLoggingIsActivated, out lClientTracingIsActivated, out lClientTracingBufferSize, out lErrorMessage))
                        throw new ErrorMessageException(lErrorMessage);

                    TraceManager.TELNEREXSetServerCapabilities(lSqlLoggingIsActivated, lClientTracingIsActivated, lClientTracingBufferSize);
                }
                catch (Exception e)
                {
                    throw e;
                }

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
