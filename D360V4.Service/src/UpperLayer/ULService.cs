/*
 * Hosts the upper-layer associations and links them to a lower connector, which owns TCP/IP links
 * and streams, and an upper connector, which owns AE associations. The constructor subscribes to
 * events of both connectors and of one shared ULAssociationConnector, so almost all work runs in
 * handlers. An outbound request from the upper connector or an inbound connection from the lower
 * one builds a ULAssociation, registers it in the AssociationPool and starts it with the stored
 * ARTIM timeout and maximum PDU size. Associations then call back through the
 * ULAssociationConnector to open or close TCP/IP links, get streams, open AE associations or
 * remove themselves from the pool. Start and Stop toggle a started flag under a lock; Stop also
 * empties the pool.
 */
using System;
using Taldaro.Logger.Core;
using D360V4.Core;
using D360V4.Service.TCPIP;

namespace D360V4.Service.UpperLayer
{
    /// <summary>
    /// Each method logs its entry at verbose level and any exception at error level, each call site
    /// with its own ID string; some handlers rethrow, others return false or only log, as noted on
    /// each.
    /// </summary>
    public class ULService
    {
        #region Constructor
        #region Default Values
        /// <summary>
        /// The constructor always overwrites this with its argument, so the initializer never
        /// survives a constructed instance; the stored value goes to each association's Start.
        /// </summary>
        private int ourARTIMTimeout = 10;
        /// <summary>
        /// 0x10000 is 65536 bytes; like the timeout, replaced by the constructor argument before
        /// any association can start.
        /// </summary>
        private uint ourMaxPDUSize = 0x10000; // Initial value 64Kb
        #endregion

        #region Internal Members
        /// <summary>
        /// Internal, so only this assembly builds the service. Both connectors must be non-null:
        /// subscribing to an event on a null reference throws, which is logged and rethrown,
        /// leaving no instance.
        /// </summary>
        internal ULService(IULDownConnector theULDownConnector, IULUpConnector theULUpConnector,
            int theARTIMTimeout, uint theMaxPDUSize)
        {
            try
            {
                // Log
                Taldaro.Logger.Core.Logger.LogEvent(LogLevels.logVERBOSE, "{D4DD3118-773C-4d15-BE3F-4ADAEC6682F7}",
                    LogCodes.METHOD_DESCRIPTION, LogModules.SERVICE_UL, "Initializing ULService",
                    new string[] { "theARTIM=" + theARTIMTimeout.ToString(), "theMaxPDUSize=" + theMaxPDUSize.ToString() });

                // Initial Values
                ourARTIMTimeout = theARTIMTimeout;
                // Stored before any handler is wired, so every association created afterwards
                // starts with these values.
                ourMaxPDUSize = theMaxPDUSize;

                // DULConnectors
                ourULDownConnector = theULDownConnector;
                ourULUpConnector = theULUpConnector;

                // Association Pool and Connector
                ourULAssociationPool = new AssociationPool(LogModules.SERVICE_UL_APPPOOL);
                // One ULAssociationConnector is shared by all associations; its handlers below
                // take an association id to tell them apart, and its five events route link,
                // stream, AE and removal requests back to this service.
                ourULAssociationConnector = new ULAssociationConnector();

                // Events
                ourULDownConnector.MustCreateULInboundAssociation
                    += new MustCreateULInboundAssociationEventHandler(ourULDownConnector_MustCreateULInboundAssociation);
                // The up connector drives outbound creation and asks for the per-association data
                // and association services.
                ourULUpConnector.MustCreateULOutboundAssociation
                    += new MustCreateULOutboundAssociationEventHandler(ourULUpConnector_MustCreateULOutboundAssociation);
                ourULUpConnector.NeedDataService
                    += new NeedDataServiceEventHandler(ourULUpConnector_NeedDataService);
                ourULUpConnector.NeedAssociationService
                    += new NeedAssociationServiceEventHandler(ourULUpConnector_NeedAssociationService);

                // Events on ULAssociationConnector
                ourULAssociationConnector.MustCreateTCPIPAssociation
                    += new ULAssociationConnector.MustCreateTCPIPAssociationEventHandler(ourULAssociationConnector_MustCreateTCPIPAssociation);
                ourULAssociationConnector.MustCloseTCPIPAssociation
                    += new ULAssociationConnector.MustCloseTCPIPAssociationEventHandler(ourULAssociationConnector_MustCloseTCPIPAssociation);
                ourULAssociationConnector.MustCreateAEAssociation
                    += new ULAssociationConnector.MustCreateAEAssociationEventHandler(ourULAssociationConnector_MustCreateAEAssociation);
                ourULAssociationConnector.MustCloseULAssociation
                    += new ULAssociationConnector.MustCloseULAssociationEventHandler(ourULAssociationConnector_MustCloseULAssociation);
                ourULAssociationConnector.NeedStream
                    += new ULAssociationConnector.NeedStreamEventHandler(ourULAssociationConnector_NeedStream);
            }
            catch (Exception ex)
            {
                // Log
                Taldaro.Logger.Core.Logger.LogEvent(LogLevels.logERROR, "{6966BCFC-6EDB-4184-9D13-6BC854E3BF50}",
                    LogCodes.UNEXPECTED_METHOD_EXCEPTION, LogModules.SERVICE_UL, ex.Message);

                // Throw
                throw ex;
            }
        }
        #endregion
        #endregion

        #region AUL Actions
        /// <summary>
        /// Forwards to the up connector; its only caller, the MustCreateAEAssociation handler,
        /// catches what is rethrown here, so a failure is logged twice and goes no further.
        /// </summary>
        private void ourULUpConnector_CreateAEAssociation(int theAssociationId)
        {
            try
            {
                // Log
                Taldaro.Logger.Core.Logger.LogEvent(LogLevels.logVERBOSE, "{38B1E4F8-A9C5-4e9a-9E4C-626E679D4CC9}",
                    LogCodes.METHOD_DESCRIPTION, LogModules.SERVICE_UL, "Creating AEAssociation on ULUpConnector",
                    new string[] { "theAssociationId=" + theAssociationId.ToString() });

                // Create AE Association on ULUpConnector
                ourULUpConnector.CreateAEAssociation(theAssociationId);
            }
            catch (Exception ex)
            {
                // Log
                Taldaro.Logger.Core.Logger.LogEvent(LogLevels.logERROR, "{1395398D-A28A-45b8-9FAC-8AE09F3580E2}",
                    LogCodes.UNEXPECTED_METHOD_EXCEPTION, LogModules.SERVICE_UL, ex.Message);

                // Throw
                throw ex;
            }
        }

        /// <summary>
        /// Called from MustCloseULAssociation after the association has left the pool; a rethrown
        /// exception is logged again by that caller and stops there.
        /// </summary>
        private void ourULUpConnector_CloseAEAssociation(int theAssociationId)
        {
            try
            {
                // Log
                Taldaro.Logger.Core.Logger.LogEvent(LogLevels.logVERBOSE, "{604BD90C-8A6D-4ecd-BC25-7D3E789B8117}",
                    LogCodes.METHOD_DESCRIPTION, LogModules.SERVICE_UL, "Closing AEAssociation on ULUpConnector",
                    new string[] { "theAssociationId=" + theAssociationId.ToString() });

                // Close AE Association on ULUpConnector
                ourULUpConnector.CloseAEAssociation(theAssociationId);
            }
            catch (Exception ex)
            {
                // Log
                Taldaro.Logger.Core.Logger.LogEvent(LogLevels.logERROR, "{147DC337-F7DC-45ab-A1F3-B7DAA428C14C}",
                    LogCodes.UNEXPECTED_METHOD_EXCEPTION, LogModules.SERVICE_UL, ex.Message);

                // Throw
                throw ex;
            }
        }

        /// <summary>
        /// Looks the association up by id and returns its ULDataService, through which the up
        /// connector sends and receives data. The pool entry is cast to ULAssociation, so an entry
        /// of another type throws InvalidCastException, which is logged and rethrown to the raiser.
        /// </summary>
        private void ourULUpConnector_NeedDataService(int theAssociationId, out ULDataService theDataService)
        {
            try
            {
                // Log
                Taldaro.Logger.Core.Logger.LogEvent(LogLevels.logVERBOSE, "{1E610E5D-A2C2-4654-A6D7-7E785A023EE1}",
                    LogCodes.METHOD_DESCRIPTION, LogModules.SERVICE_UL, "Retrieving DataService",
                    new string[] { "theAssociationId=" + theAssociationId.ToString() });

                // Association
                ULAssociation ulAssociation = (ULAssociation)ourULAssociationPool.GetAssociation(theAssociationId);
                
                // DataService
                theDataService = ulAssociation.DataService;
            }
            catch (Exception ex)
            {
                // Log
                Taldaro.Logger.Core.Logger.LogEvent(LogLevels.logERROR, "{6F7F4C62-596C-4fb6-860F-EA21A37CD759}",
                    LogCodes.UNEXPECTED_METHOD_EXCEPTION, LogModules.SERVICE_UL, ex.Message);

                // Throw
                throw ex;
            }
        }

        /// <summary>
        /// Same lookup and cast as the data-service handler, returning the association's
        /// ULAssociationService instead.
        /// </summary>
        private void ourULUpConnector_NeedAssociationService(int theAssociationId, out ULAssociationService theAssociationService)
        {
            try
            {
                // Log
                Taldaro.Logger.Core.Logger.LogEvent(LogLevels.logVERBOSE, "{9D7EE8D9-E615-4c28-8123-7BF516637EEA}",
                    LogCodes.METHOD_DESCRIPTION, LogModules.SERVICE_UL, "Retrieving AssociationService",
                    new string[] { "theAssociationId=" + theAssociationId.ToString() });

                // Association
                ULAssociation ulAssociation = (ULAssociation)ourULAssociationPool.GetAssociation(theAssociationId);

                // AssociationService
                theAssociationService = ulAssociation.AssociationService;
            }
            catch (Exception ex)
            {
                // Log
                Taldaro.Logger.Core.Logger.LogEvent(LogLevels.logERROR, "{B795365A-9D72-4a17-AF61-6E0102AC8C29}",
                    LogCodes.UNEXPECTED_METHOD_EXCEPTION, LogModules.SERVICE_UL, ex.Message);

                // Throw
                throw ex;
            }
        }
        #endregion

        #region ULUpConnector Actions
        /// <summary>
        /// Builds a Requestor-role association toward theRemoteAddress. Add is called without an
        /// id, unlike the inbound path, and the id reported back is read from
        /// association.AssociationId afterwards. Add runs before Start, so the association is
        /// already in the pool, and findable by id, while it starts.
        /// </summary>
        private bool ourULUpConnector_MustCreateULOutboundAssociation(PresentationAddress theRemoteAddress,
            out int theAssociationId, out string theErrorMessage)
        {
            try
            {
                // Log
                Taldaro.Logger.Core.Logger.LogEvent(LogLevels.logVERBOSE, "{4C470FDB-3FC0-40fa-AA4C-FCA2B5DC69D3}",
                    LogCodes.METHOD_DESCRIPTION, LogModules.SERVICE_UL, "Creating outbound ULAssociation",
                    new string[] { "theRemoteAddress=" + theRemoteAddress.IPAddress + ":" + theRemoteAddress.Port.ToString() });

                // Local Address
                PresentationAddress localAddress = null;
                // The local address comes from the down connector and is passed first, the remote
                // address second; the inbound path passes the remote one first, so in both paths
                // the initiating side's address leads.
                ourULDownConnector_GetLocalAddress(out localAddress);

                // Create Association
                ULAssociation association = new ULAssociation(AssociationRoles.Requestor, ourULAssociationConnector,
                    localAddress, theRemoteAddress);

                // Add Association to AP
                ourULAssociationPool.Add(association);

                // Start Association
                association.Start(ourARTIMTimeout, ourMaxPDUSize);

                // Outputs
                theAssociationId = association.AssociationId;
                // On success the message is empty, not null.
                theErrorMessage = "";

                // Return
                return true;
            }
            catch (Exception ex)
            {
                // Log
                Taldaro.Logger.Core.Logger.LogEvent(LogLevels.logERROR, "{6479D16C-675B-4403-99BD-123F54C92284}",
                    LogCodes.UNEXPECTED_METHOD_EXCEPTION, LogModules.SERVICE_UL, ex.Message);

                // Outputs
                theAssociationId = 0;
                // Nothing is rethrown: on failure the id is 0 and the message is the exception
                // text, and the caller learns of the failure only from these and the false result.
                theErrorMessage = ex.Message;

                // Return
                return false;
            }
        }
        #endregion

        #region ULDownConnector Actions
        /// <summary>
        /// Forwards a TCP/IP connect request for the given association id to the down connector and
        /// returns its result and error message; exceptions are logged and rethrown.
        /// </summary>
        private bool ourULDownConnector_CreateTCPIPAssociation(PresentationAddress theRemoteAddress,
            int theAssociationId, out string theErrorMessage)
        {
            try
            {
                // Log
                Taldaro.Logger.Core.Logger.LogEvent(LogLevels.logVERBOSE, "{5FC06C16-EC8A-44d5-A3EF-7AD44EC4D085}",
                    LogCodes.METHOD_DESCRIPTION, LogModules.SERVICE_UL, "Creating TCPIPAssociation on ULDownConnector",
                    new string[] { "theRemoteAddress=" + theRemoteAddress.IPAddress + ":" + theRemoteAddress.Port.ToString(),
                        "theAssociationId=" + theAssociationId.ToString()});

                // Create TCPIP Association on ULDownConnector
                return ourULDownConnector.CreateTCPIPAssociation(theRemoteAddress, theAssociationId, out theErrorMessage);
            }
            catch (Exception ex)
            {
                // Log
                Taldaro.Logger.Core.Logger.LogEvent(LogLevels.logERROR, "{9E95C96F-E157-4ef2-9EE1-689FB46E8BA9}",
                    LogCodes.UNEXPECTED_METHOD_EXCEPTION, LogModules.SERVICE_UL, ex.Message);

                // Throw
                throw ex;
            }
        }

        /// <summary>
        /// Forwards the close to the down connector; its caller, the MustCloseTCPIPAssociation
        /// handler, swallows what is rethrown here.
        /// </summary>
        private void ourULDownConnector_CloseTCPIPAssociation(int theAssociationId)
        {
            try
            {
                // Log
                Taldaro.Logger.Core.Logger.LogEvent(LogLevels.logVERBOSE, "{DF411258-5B0D-4c57-AF1D-52D53DDBAEA9}",
                    LogCodes.METHOD_DESCRIPTION, LogModules.SERVICE_UL, "Closing TCPIPAssociation on ULDownConnector",
                    new string[] { "theAssociationId=" + theAssociationId.ToString() });

                // Close TCPIP Association on ULDownConnector
                ourULDownConnector.CloseTCPIPAssociation(theAssociationId);
            }
            catch (Exception ex)
            {
                // Log
                Taldaro.Logger.Core.Logger.LogEvent(LogLevels.logERROR, "{DA4193E7-DE82-44c9-A35B-CCF07E1333A9}",
                    LogCodes.UNEXPECTED_METHOD_EXCEPTION, LogModules.SERVICE_UL, ex.Message);

                // Throw
                throw ex;
            }
        }

        /// <summary>
        /// Fetches the network stream the down connector holds for the association id; exceptions
        /// are logged and rethrown.
        /// </summary>
        private void ourULDownConnector_GetStream(int theAssociationId, out TCPIPNetworkStream theStream)
        {
            try
            {
                // Log
                Taldaro.Logger.Core.Logger.LogEvent(LogLevels.logVERBOSE, "{A404CB35-5E51-4351-9B77-DB64A65BA4C1}",
                    LogCodes.METHOD_DESCRIPTION, LogModules.SERVICE_UL, "Retrieving stream from ULDownConnector",
                    new string[] { "theAssociationId=" + theAssociationId.ToString() });

                // Get Stream
                ourULDownConnector.GetStream(theAssociationId, out theStream);
            }
            catch (Exception ex)
            {
                // Log
                Taldaro.Logger.Core.Logger.LogEvent(LogLevels.logERROR, "{A8B65E5C-86C9-4567-95B6-6986654DAA0E}",
                    LogCodes.UNEXPECTED_METHOD_EXCEPTION, LogModules.SERVICE_UL, ex.Message);

                // Throw
                throw ex;
            }
        }

        /// <summary>
        /// Used by both creation paths; an exception here is rethrown and aborts creation before
        /// any association is built.
        /// </summary>
        private void ourULDownConnector_GetLocalAddress(out PresentationAddress theAddress)
        {
            try
            {
                // Log
                Taldaro.Logger.Core.Logger.LogEvent(LogLevels.logVERBOSE, "{E2723064-CDE1-4d28-BA5E-F22FAB32F03E}",
                    LogCodes.METHOD_DESCRIPTION, LogModules.SERVICE_UL, "Retrieving local address from ULDownConnector");

                // Local Address
                ourULDownConnector.GetLocalAddress(out theAddress);
            }
            catch (Exception ex)
            {
                // Log
                Taldaro.Logger.Core.Logger.LogEvent(LogLevels.logERROR, "{7FC1E8B9-C1B8-43db-9C33-95FCC24C4B40}",
                    LogCodes.UNEXPECTED_METHOD_EXCEPTION, LogModules.SERVICE_UL, ex.Message);

                // Throw
                throw ex;
            }
        }

        /// <summary>
        /// Raised by the down connector when a peer connects. The id comes from the down connector
        /// and is handed to Add explicitly, so the TCP/IP link and the association share one id.
        /// Errors are only logged, so the raising code sees no exception.
        /// </summary>
        private void ourULDownConnector_MustCreateULInboundAssociation(int theAssociationId, PresentationAddress theRemoteAddress)
        {
            try
            {
                // Log
                Taldaro.Logger.Core.Logger.LogEvent(LogLevels.logVERBOSE, "{23D37AA7-3878-4967-A772-42F3F8400958}",
                    LogCodes.METHOD_DESCRIPTION, LogModules.SERVICE_UL, "Creating inbound ULAssociation",
                    new string[] { "theAssociationId=" + theAssociationId.ToString(),
                        "theRemoteAddress=" + theRemoteAddress.IPAddress + ":" + theRemoteAddress.Port.ToString() });

                // Local Address
                PresentationAddress localAddress = null;
                // Placed second in the constructor call: for an accepted connection the remote
                // peer is the initiator, and the association takes the Acceptor role.
                ourULDownConnector_GetLocalAddress(out localAddress);

                // Create Association
                ULAssociation association = new ULAssociation(AssociationRoles.Acceptor, ourULAssociationConnector,
                    theRemoteAddress, localAddress);

                // Add Association to AP
                ourULAssociationPool.Add(association, theAssociationId);

                // Start Association
                association.Start(ourARTIMTimeout, ourMaxPDUSize);
            }
            catch (Exception ex)
            {
                // Log
                Taldaro.Logger.Core.Logger.LogEvent(LogLevels.logERROR, "{4C4C8315-A49A-4f01-949B-68EA99C59AB0}",
                    LogCodes.UNEXPECTED_METHOD_EXCEPTION, LogModules.SERVICE_UL, ex.Message);
            }
        }
        #endregion

        #region ULAssociationConnector Actions
        /// <summary>
        /// Calls the down connector directly, not through
        /// ourULDownConnector_CreateTCPIPAssociation, so only this method's log entries appear. The
        /// bool and error message go back to the association, and exceptions are rethrown to it.
        /// </summary>
        private bool ourULAssociationConnector_MustCreateTCPIPAssociation(PresentationAddress theRemoteAddress, int theAssociationId, out string theErrorMessage)
        {
            try
            {
                // Log
                Taldaro.Logger.Core.Logger.LogEvent(LogLevels.logVERBOSE, "{B29284ED-BCDA-42a4-9F8B-6955A74ED6E1}",
                    LogCodes.METHOD_DESCRIPTION, LogModules.SERVICE_UL, "Creating TCPIPAssociation",
                    new string[] { "theAssociationId=" + theAssociationId.ToString(), 
                        "theRemoteAddress=" + theRemoteAddress.IPAddress + ":" + theRemoteAddress.Port.ToString() });

                // Must Create TCPIP Association
                return ourULDownConnector.CreateTCPIPAssociation(theRemoteAddress, theAssociationId, out theErrorMessage);
            }
            catch (Exception ex)
            {
                // Log
                Taldaro.Logger.Core.Logger.LogEvent(LogLevels.logERROR, "{6DB71608-E828-4853-ACE3-778F83707EB0}",
                    LogCodes.UNEXPECTED_METHOD_EXCEPTION, LogModules.SERVICE_UL, ex.Message);

                // Throw
                throw ex;
            }
        }

        /// <summary>
        /// Goes through ourULUpConnector_CreateAEAssociation; any exception is logged here and not
        /// passed back to the association.
        /// </summary>
        private void ourULAssociationConnector_MustCreateAEAssociation(int theAssociationId)
        {
            try
            {
                // Log
                Taldaro.Logger.Core.Logger.LogEvent(LogLevels.logVERBOSE, "{40386129-4A2F-49dd-8B48-48423C5934D2}",
                    LogCodes.METHOD_DESCRIPTION, LogModules.SERVICE_UL, "Creating AEAssociation",
                    new string[] { "theAssociationId=" + theAssociationId.ToString() });

                // Must Create AE Association
                ourULUpConnector_CreateAEAssociation(theAssociationId);
            }
            catch (Exception ex)
            {
                // Log
                Taldaro.Logger.Core.Logger.LogEvent(LogLevels.logERROR, "{DE9DF644-28AD-4780-883D-6DF52786194A}",
                    LogCodes.UNEXPECTED_METHOD_EXCEPTION, LogModules.SERVICE_UL, ex.Message);
            }
        }

        /// <summary>
        /// An association's request to close its TCP/IP link; errors are logged and swallowed, so
        /// the association is not told of them.
        /// </summary>
        private void ourULAssociationConnector_MustCloseTCPIPAssociation(int theAssociationId)
        {
            try
            {
                // Log
                Taldaro.Logger.Core.Logger.LogEvent(LogLevels.logVERBOSE, "{27BE0CF1-1055-471e-AEDA-288E6E104881}",
                    LogCodes.METHOD_DESCRIPTION, LogModules.SERVICE_UL, "Closing TCPIPAssociation",
                    new string[] { "theAssociationId=" + theAssociationId.ToString() });

                // Must Close TCPIP Association
                ourULDownConnector_CloseTCPIPAssociation(theAssociationId);
            }
            catch (Exception ex)
            {
                // Log
                Taldaro.Logger.Core.Logger.LogEvent(LogLevels.logERROR, "{47C9D48D-0CAF-4253-B8A4-EADB09253566}",
                    LogCodes.UNEXPECTED_METHOD_EXCEPTION, LogModules.SERVICE_UL, ex.Message);
            }
        }

        /// <summary>
        /// The association leaves the pool before the up connector is told to close its AE
        /// association, so later id lookups no longer find it. If the lookup or the removal throws,
        /// the AE close is skipped and only a log entry remains.
        /// </summary>
        private void ourULAssociationConnector_MustCloseULAssociation(int theAssociationId)
        {
            try
            {
                // Log
                Taldaro.Logger.Core.Logger.LogEvent(LogLevels.logVERBOSE, "{4903FAF2-6ECA-4697-BECC-B265F575222E}",
                    LogCodes.METHOD_DESCRIPTION, LogModules.SERVICE_UL, "Closing ULAssociation",
                    new string[] { "theAssociationId=" + theAssociationId.ToString() });

                // UL Association
                ULAssociation ulAssociation = (ULAssociation)ourULAssociationPool.GetAssociation(theAssociationId);

                // Remove ULAssociation from ULAPPool
                ourULAssociationPool.Remove(ulAssociation);

                // Must Close AEAssociation
                ourULUpConnector_CloseAEAssociation(theAssociationId);
            }
            catch (Exception ex)
            {
                // Log
                Taldaro.Logger.Core.Logger.LogEvent(LogLevels.logERROR, "{F2F3A99C-D862-4985-B2ED-20E3394096D3}",
                    LogCodes.UNEXPECTED_METHOD_EXCEPTION, LogModules.SERVICE_UL, ex.Message);
            }
        }

        /// <summary>
        /// Hands the association the down connector's stream for its id through the out parameter;
        /// exceptions are logged and rethrown to the association.
        /// </summary>
        private void ourULAssociationConnector_NeedStream(int theAssociationId, out TCPIPNetworkStream theStream)
        {
            try
            {
                // Log
                Taldaro.Logger.Core.Logger.LogEvent(LogLevels.logVERBOSE, "{4A3BEFAB-1615-4dce-941B-08246611DEE5}",
                    LogCodes.METHOD_DESCRIPTION, LogModules.SERVICE_UL, "Retrieving stream",
                    new string[] { "theAssociationId=" + theAssociationId.ToString() });

                // Get stream
                ourULDownConnector.GetStream(theAssociationId, out theStream);
            }
            catch (Exception ex)
            {
                // Log
                Taldaro.Logger.Core.Logger.LogEvent(LogLevels.logERROR, "{E1B4BA6E-0629-440c-A4BC-494AC81B7705}",
                    LogCodes.UNEXPECTED_METHOD_EXCEPTION, LogModules.SERVICE_UL, ex.Message);

                // Throw
                throw ex;
            }
        }
        #endregion

        #region Members
        /// <summary>
        /// Holds every live ULAssociation by id; the id lookups in the handlers go through it, and
        /// Stop empties it.
        /// </summary>
        private AssociationPool ourULAssociationPool;
        /// <summary>
        /// Source of TCP/IP links, streams and the local address, and raiser of inbound creation.
        /// </summary>
        private IULDownConnector ourULDownConnector;
        /// <summary>
        /// Target for AE association open and close, and raiser of outbound creation and service
        /// requests.
        /// </summary>
        private IULUpConnector ourULUpConnector;
        private ULAssociationConnector ourULAssociationConnector;
        #endregion

        #region Properties
        /// <summary>
        /// Passed to each association's Start; there is no setter, so it is fixed after
        /// construction.
        /// </summary>
        public int ARTIMTimeout
        {
            get { return ourARTIMTimeout; }
        }

        /// <summary>
        /// Passed to each association's Start alongside the timeout; also fixed after construction.
        /// </summary>
        public uint MaxPDUSize
        {
            get { return ourMaxPDUSize; }
        }
        #endregion

        #region Internal Methods
        /// <summary>
        /// Only flips the started flag: a second Start returns false with a message instead of
        /// throwing. The creation and lookup handlers do not read this flag.
        /// </summary>
        internal bool Start(out string theErrorMessage)
        {
            try
            {
                // Log
                Taldaro.Logger.Core.Logger.LogEvent(LogLevels.logVERBOSE, "{3AEBD086-FEE4-402c-8317-FCD8A5445A5F}",
                    LogCodes.METHOD_DESCRIPTION, LogModules.SERVICE_UL, "Starting ULService");

                // Shares its lock with Stop, so concurrent Start and Stop calls cannot both act on
                // the same old flag value.
                lock (ourIsStartedLock)
                {
                    if (ourIsStarted)
                    {
                        // Outputs
                        theErrorMessage = "UL service has been already started.";

                        // Return
                        return false;
                    }

                    // Is Started
                    ourIsStarted = true;

                    // Outputs
                    theErrorMessage = "";

                    // Log
                    Taldaro.Logger.Core.Logger.LogEvent(LogLevels.logINFORMATION, "{FAACA358-4072-434e-93EB-BF3EEA16F6E7}",
                        LogCodes.METHOD_DESCRIPTION, LogModules.SERVICE_UL, "ULService has been started");

                    // Return
                    return true;
                }
            }
            catch (Exception ex)
            {
                // Log
                Taldaro.Logger.Core.Logger.LogEvent(LogLevels.logERROR, "{48DBEF9A-6D13-43ed-A640-9A858CCFA363}",
                    LogCodes.UNEXPECTED_METHOD_EXCEPTION, LogModules.SERVICE_UL, ex.Message);

                // Outputs
                theErrorMessage = ex.Message;

                // Return
                return false;
            }
        }

        /// <summary>
        /// Empties the pool and clears the flag. Stopping a service that is not started throws
        /// InvalidOperationException inside the try, which the catch only logs, so callers never
        /// see an exception from Stop.
        /// </summary>
        internal void Stop()
        {
            try
            {
                // Log
                Taldaro.Logger.Core.Logger.LogEvent(LogLevels.logVERBOSE, "{464715DC-7EB3-4d94-A938-B0CB01817A4F}",
                    LogCodes.METHOD_DESCRIPTION, LogModules.SERVICE_UL, "Stopping ULService");

                // The pool is emptied while the lock is held, so Start cannot set the flag again
                // until every association has been removed.
                lock (ourIsStartedLock)
                {
                    if (!ourIsStarted)
                    {
                        throw new InvalidOperationException("UL Service has not been started.");
                    }
                    
                    // Remove all associations in AP
                    ourULAssociationPool.RemoveAll();

                    // Is Started
                    ourIsStarted = false;
                }

                // Log
                Taldaro.Logger.Core.Logger.LogEvent(LogLevels.logINFORMATION, "{B0C65545-A6FA-40e3-9177-AA3CC640110A}",
                    LogCodes.METHOD_DESCRIPTION, LogModules.SERVICE_UL, "ULService has been stopped");
            }
            catch (Exception ex)
            {
                // Log
                Taldaro.Logger.Core.Logger.LogEvent(LogLevels.logERROR, "{23F0DBE0-C27B-4468-AC97-2FF79EF1163C}",
                    LogCodes.UNEXPECTED_METHOD_EXCEPTION, LogModules.SERVICE_UL, ex.Message);
            }
        }
        #endregion

        #region Internal Properties
        /// <summary>
        /// Read without taking ourIsStartedLock.
        /// </summary>
        internal bool IsStarted { get { return ourIsStarted; } }
        #endregion

        #region Members
        private bool ourIsStarted;
        /// <summary>
        /// Guards ourIsStarted in Start and Stop.
        /// </summary>
        private object ourIsStartedLock = new object();
        #endregion
    }
}
