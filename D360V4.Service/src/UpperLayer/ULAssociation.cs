/*
 * Runs one upper-layer association by wiring a state machine to a PDU exchanger on a TCP/IP
 * stream, a timeout timer, an association service, a data service and an external connector.
 * Received PDUs, timer expiries and most local request or response primitives are turned into
 * state machine events. The state machine's actions come back through the handlers here, which
 * write PDUs, start or stop the timer, call the connector, or build indications and confirmations.
 * Those indications and confirmations go into a locked FIFO queue that a dedicated thread drains
 * toward the two services, and the data service can also take a P-DATA item straight from the head
 * of the queue. Start must run before any event arrives, and OnTerminate stops the dispatching and
 * detaches the components in reverse order.
 */
using System;
using System.Xml.Serialization;
using Taldaro.Logger.Core;
using System.Collections;
using Taldaro.Licence.Core;
using System.Collections.Generic;
using System.Threading;
using D360V4.Core;

namespace D360V4.Service.UpperLayer
{
    /// <summary>
    /// One instance serves one association, identified by the AssociationId and Role it reads from
    /// AssociationBase. Every log entry and every connector call below carries that id, so log
    /// lines and connections can be matched to this association.
    /// </summary>
    public class ULAssociation : AssociationBase
    {
        #region Fields
        /// <summary>
        /// Created in Start. It receives the association-level indications and confirmations from
        /// the dispatcher thread, and the handlers in the ULAssociationService region turn its
        /// request and response events into state machine events.
        /// </summary>
        private ULAssociationService ourAssociationService;
        /// <summary>
        /// Created in Start. It receives P-DATA indications from the dispatcher, and its P-DATA
        /// requests become P_DATA_REQUEST_PRIMITIVE events. It can also pull a waiting P-DATA
        /// indication itself through the CheckPDataResponsePrimitive callback, without waiting for
        /// the dispatcher.
        /// </summary>
        private ULDataService ourDataService;
        /// <summary>
        /// Started and stopped only when the state machine raises StartARTIMTimer or
        /// StopARTIMTimer, and its Timedout event is fed back as ARTIM_TIMER_EXPIRED. Its
        /// ARTIMTimeout value also sets the length of the idle wait in the abort request handler.
        /// </summary>
        private ULARTIMTimer ourARTIMTimer;
        /// <summary>
        /// Stays null until a stream exists. Start creates it for the Acceptor role, and the
        /// A-ASSOCIATE request handler creates it for the Requestor role after the connect step.
        /// Every Send handler writes through it, so the state machine's send actions depend on it
        /// being set by then.
        /// </summary>
        private ULPDUExchanger ourPDUExchanger;
        /// <summary>
        /// Events from the exchanger and the timer, and most local primitives, pass through its
        /// NotifyEvent. Each action it raises is handled by a method in the ULStateMachine region,
        /// as wired in InitializeStateMachine.
        /// </summary>
        private ULStateMachine ourStateMachine;
        /// <summary>
        /// Runs DispatchIndicationsOrConfirmations. It is created and started as the last step of
        /// Start. Its loop ends once OnTerminate has set the stop flag and the loop finds the queue
        /// empty, or when an exception ends it.
        /// </summary>
        private Thread ourIndicationOrConfirmationDispatcherThread;
        /// <summary>
        /// Set only by OnTerminate and read by the dispatcher loop. The loop acts on it only when
        /// it finds the queue empty.
        /// </summary>
        private bool ourStopDispatching;
        #endregion
        #region Properties
        /// <summary>
        /// Both properties return the services created in Start. They return null if read before
        /// Start, or if the matching Initialize helper failed before it assigned the field.
        /// </summary>
        internal ULDataService DataService
        {
            get { return ourDataService; }
        }
        internal ULAssociationService AssociationService
        {
            get { return ourAssociationService; }
        }
        #endregion
        #region Attributes
        /// <summary>
        /// This non-generic queue is shared by the event threads, the dispatcher thread and the
        /// data service's check callback. Every access goes through the lock object below.
        /// </summary>
        private Queue ourIssuedIndicationsOrConfirmationsQueue = new Queue();
        /// <summary>
        /// A separate private object serves as the lock instead of the queue itself.
        /// CollectIndicationsOrConfirmations, the dispatcher loop,
        /// PurgeIndicationsOrConfirmationsQueue and the data service callback all lock on this
        /// object.
        /// </summary>
        private object ourIssuedIndicationsOrConfirmationsQueueLock = new object();
        #endregion
        /// <summary>
        /// Supplied at construction and used for every transport and AE-level action: opening and
        /// closing the TCP/IP connection, fetching its stream, creating the AE association and
        /// closing this association.
        /// </summary>
        private IULServiceConnector ourULServiceConnector;
        /// <summary>
        /// Stored once and read only when a received A-ASSOCIATE-RQ is unpacked into an indication
        /// for the association service.
        /// </summary>
        private TCPIP.PresentationAddress ourCallingPresentationAddress;
        /// <summary>
        /// Read in two places. Start passes it to the association service as the local address, and
        /// the A-ASSOCIATE-RQ unpacking puts it into the indication.
        /// </summary>
        private TCPIP.PresentationAddress ourCalledPresentationAddress;

        /// <summary>
        /// Only stores the connector and both addresses. Nothing is created or started until Start
        /// is called.
        /// </summary>
        internal ULAssociation(AssociationRoles theRole, IULServiceConnector theULServiceConnector,
                               TCPIP.PresentationAddress theCallingPresentationAddress, TCPIP.PresentationAddress theCalledPresentationAddress)
            : base(theRole, LogModules.ASSOC_UL)
        {
            // The base constructor receives the role and the upper-layer log module. Role and
            // AssociationId are used throughout this class but are not declared in it.
            this.ourULServiceConnector = theULServiceConnector;
            this.ourCallingPresentationAddress = theCallingPresentationAddress;
            this.ourCalledPresentationAddress = theCalledPresentationAddress;
        }

        #region Methods

        #region Internal Methods
        /// <summary>
        /// Sets up the association and starts its dispatcher thread. Any exception is only logged
        /// here and is not rethrown. If something fails part way, the components created before the
        /// failure stay in place and the dispatcher thread may never start.
        /// </summary>
        internal void Start(int theARTIMTimeout, uint theMaxPDUSize)
        {
            try
            {
                // The same message is logged twice, once at verbose level and once at inform
                // level, each with its own call point id. Every log entry in this class appends
                // the association id as a single "theAssociationId=" string.
                Logger.LogEvent(LogLevels.logVERBOSE, "{2DE1E7C6-A805-4f4e-AD8C-5DE96ADE9539}", LogCodes.METHOD_DESCRIPTION, LogModules.ASSOC_UL,
                                "Starting Association", new string[] { "theAssociationId=" + this.AssociationId.ToString() });
                Logger.LogEvent(LogLevels.logINFORM, "{44D230DD-AF18-4dd1-A47B-9B467EBA1F7C}", LogCodes.METHOD_DESCRIPTION, LogModules.ASSOC_UL,
                                "Starting Association", new string[] { "theAssociationId=" + this.AssociationId.ToString() });

                // The timer and the two services are created before the state machine. The state
                // machine's handlers use the timer and queue items for these services, so all
                // three must exist before the first event is raised.
                InitializeARTIMTimer(theARTIMTimeout);
                // Each Initialize helper has its own try/catch that only logs. An exception inside
                // one therefore never reaches Start's catch: Start goes on to the next helper, and
                // the field that helper sets may stay null or be only partly wired.
                InitializeAssociationService(this.ourCalledPresentationAddress, theMaxPDUSize);
                InitializeDataService();
                InitializeStateMachine();
                // In the Acceptor role a transport connection already exists when Start runs. The
                // state machine is told about it first, and then the exchanger starts reading from
                // that stream. In the Requestor role no exchanger exists yet, and it is created in the
                // A-ASSOCIATE request handler once the connection has been made.
                if (Role == AssociationRoles.Acceptor)
                {
                    // Both payload arguments are null because this event carries neither a PDU nor
                    // an address. It is raised before the exchanger starts reading, so no
                    // received-PDU event can reach the state machine before it has seen the
                    // connection.
                    ourStateMachine.NotifyEvent(ULStateMachine.Events.TRANSPORT_CONNECTION_INDICATION, null, null);
                    TCPIP.TCPIPNetworkStream myStream = null;
                    // The connector is asked for the stream registered under this association id.
                    // If the connector throws, the wrapper logs and rethrows, Start's catch logs
                    // again, and neither the exchanger nor the dispatcher thread is created.
                    ourULServiceConnector_GetStream(out myStream);
                    InitializePDUExchanger(myStream);
                    // From this point, each PDU the exchanger receives is dumped to the log and
                    // passed to the state machine by the handlers in the ULPDUExchanger region.
                    this.ourPDUExchanger.Start();
                }
                // The dispatcher thread is started last, so every field it reads is already set
                // when it runs.
                this.ourIndicationOrConfirmationDispatcherThread = new System.Threading.Thread(new ThreadStart(DispatchIndicationsOrConfirmations));
                // IsBackground keeps its default of false, so this is a foreground thread. It
                // keeps the process running until its loop ends through the stop flag or an
                // exception.
                this.ourIndicationOrConfirmationDispatcherThread.Start();
            }
            catch (Exception e)
            {
                // Only the message text is logged. Start returns normally either way, so its
                // caller cannot tell from the call alone that setup failed.
                Logger.LogEvent(LogLevels.logERROR, "{78F81643-356F-443c-8B08-8B08FB4A7E63}", LogCodes.UNEXPECTED_METHOD_EXCEPTION, LogModules.ASSOC_UL,
                                e.Message, new string[] { "theAssociationId=" + this.AssociationId.ToString() });
            }
        }

        /// <summary>
        /// Shuts down the association. The stop flag is set and the queue is purged first, so the
        /// dispatcher delivers nothing further and ends on its next empty pass. Exceptions are
        /// logged and not rethrown.
        /// </summary>
        internal override void OnTerminate()
        {
            try
            {
                Logger.LogEvent(LogLevels.logVERBOSE, "{FAFDBB9F-DA05-44ef-B1A1-FBED36D33731}", LogCodes.METHOD_DESCRIPTION, LogModules.ASSOC_UL,
                                "Terminating Association", new string[] { "theAssociationId=" + this.AssociationId.ToString() });
                Logger.LogEvent(LogLevels.logINFORM, "{0458DBF0-BB52-4c55-96FE-5F06A9CEBEA6}", LogCodes.METHOD_DESCRIPTION, LogModules.ASSOC_UL,
                                "Terminating Association", new string[] { "theAssociationId=" + this.AssociationId.ToString() });
                this.ourStopDispatching = true;
                // After the purge, the dispatcher can still deliver two kinds of item: one it had
                // already dequeued before this call, and any item enqueued afterwards by a state
                // machine handler. Those handlers stay attached until FinalizeStateMachine runs
                // further down.
                PurgeIndicationsOrConfirmationsQueue();
                // The exchanger exists only if a stream was obtained, so it can be null here. It
                // is stopped before its handlers are removed, so it stops raising received-PDU
                // events before the state machine is detached.
                if (this.ourPDUExchanger != null)
                {
                    ourPDUExchanger.Stop();
                    // Removes the ten handlers added in InitializePDUExchanger. The exchanger
                    // object itself stays referenced by the field.
                    FinalizePDUExchanger();
                }
                // After this call none of this class's state machine handlers run. No more PDUs
                // are written, no timer calls are made and nothing more is queued through them.
                FinalizeStateMachine();
                // The service handlers are removed after the state machine's. A local primitive
                // that arrives in between still reaches NotifyEvent, but any action the state
                // machine raises for it finds no handler here.
                FinalizeDataService();
                FinalizeAssociationService();
                // The timer is finalized last. Until the state machine handlers are removed, a
                // state machine event could still start or stop the timer.
                FinalizeARTIMTimer();
            }
            catch (Exception e)
            {
                // Only exceptions thrown directly in this method reach this catch, such as one
                // from the exchanger's Stop. The Finalize helpers catch and log their own
                // exceptions, so a failure in one of them does not stop the calls after it.
                Logger.LogEvent(LogLevels.logERROR, "{C3D6E5B8-E26F-45b1-A334-D22B55688880}", LogCodes.UNEXPECTED_METHOD_EXCEPTION, LogModules.ASSOC_UL,
                                e.Message, new string[] { "theAssociationId=" + this.AssociationId.ToString() });
            }
        }
        #endregion

        #region Initialization and Finalization Methods
        /// <summary>
        /// Subscribes to every received-PDU event and to the end-of-stream and error events. This
        /// must be done before Start is called on the exchanger, or PDUs received early would be
        /// lost.
        /// </summary>
        private void InitializePDUExchanger(TCPIP.TCPIPNetworkStream theStream)
        {
            try
            {
                Logger.LogEvent(LogLevels.logVERBOSE, "{D22346FD-CF47-43c9-8C63-215B4C114BD0}", LogCodes.METHOD_DESCRIPTION, LogModules.ASSOC_UL,
                                "Initializing PDU Exchanger", new string[] { "theAssociationId=" + this.AssociationId.ToString() });

                // Whatever the connector returned, null included, goes to the exchanger's
                // constructor unchanged. This class never reads or writes the stream itself. Every
                // read and write goes through the exchanger.
                ourPDUExchanger = new ULPDUExchanger(theStream);
                // Ten handlers are attached here, and FinalizePDUExchanger removes the same ten. A
                // new exchanger event has to be added in both methods, or it stays attached after
                // termination.
                ourPDUExchanger.UnexpectedError += new ULPDUExchanger.UnexpectedErrorEventHandler(ourPDUExchanger_UnexpectedError);
                ourPDUExchanger.ReceivedAAbortRQPDU += new ULPDUExchanger.ReceivedAAbortRQPDUEventHandler(ourPDUExchanger_ReceivedAAbortRQPDU);
                ourPDUExchanger.ReceivedAAssociateACPDU += new ULPDUExchanger.ReceivedAAssociateACPDUEventHandler(ourPDUExchanger_ReceivedAAssociateACPDU);
                ourPDUExchanger.ReceivedAAssociateRJPDU += new ULPDUExchanger.ReceivedAAssociateRJPDUEventHandler(ourPDUExchanger_ReceivedAAssociateRJPDU);
                ourPDUExchanger.ReceivedAAssociateRQPDU += new ULPDUExchanger.ReceivedAAssociateRQPDUEventHandler(ourPDUExchanger_ReceivedAAssociateRQPDU);
                ourPDUExchanger.ReceivedAReleaseRPPDU += new ULPDUExchanger.ReceivedAReleaseRPPDUEventHandler(ourPDUExchanger_ReceivedAReleaseRPPDU);
                ourPDUExchanger.ReceivedAReleaseRQPDU += new ULPDUExchanger.ReceivedAReleaseRQPDUEventHandler(ourPDUExchanger_ReceivedAReleaseRQPDU);
                ourPDUExchanger.ReceivedPDataTFPDU += new ULPDUExchanger.ReceivedPDataTFPDUEventHandler(ourPDUExchanger_ReceivedPDataTFPDU);
                ourPDUExchanger.ReceivedUnrecognizedPDU += new ULPDUExchanger.ReceivedUnrecognizedPDUEventHandler(ourPDUExchanger_ReceivedUnrecognizedPDU);
                // StreamEnd is the path by which a closed stream becomes
                // TRANSPORT_CONNECTION_CLOSED_INDICATION for the state machine, after the
                // connector has closed the TCP/IP association.
                ourPDUExchanger.StreamEnd += new ULPDUExchanger.StreamEndEventHandler(ourPDUExchanger_StreamEnd);
            }
            catch (Exception e)
            {
                Logger.LogEvent(LogLevels.logERROR, "{E31212F7-3748-4707-96C4-5286576956C4}", LogCodes.UNEXPECTED_METHOD_EXCEPTION, LogModules.ASSOC_UL,
                                e.Message, new string[] { "theAssociationId=" + this.AssociationId.ToString() });
            }
        }

        /// <summary>
        /// The timeout value is kept by the timer. The abort handler reads it back through
        /// ARTIMTimeout to size its idle wait.
        /// </summary>
        private void InitializeARTIMTimer(int theTimeout)
        {
            try
            {
                Logger.LogEvent(LogLevels.logVERBOSE, "{8C486E0D-52DB-4f42-870C-C15CB2791B03}", LogCodes.METHOD_DESCRIPTION, LogModules.ASSOC_UL,
                                "Initializing ARTIM Timer", new string[] { "theAssociationId=" + this.AssociationId.ToString() });

                // The value is passed on unchanged, and ULARTIMTimer decides how to interpret it.
                // The abort request handler reads it back through ARTIMTimeout and treats it as a
                // number of seconds.
                ourARTIMTimer = new ULARTIMTimer(theTimeout);
                // Both timer handlers are attached before the state machine exists. The timer is
                // therefore fully wired by the time the first StartARTIMTimer action can arrive.
                ourARTIMTimer.UnexpectedError += new ULARTIMTimer.UnexpectedErrorEventHandler(ourARTIMTimer_UnexpectedError);
                ourARTIMTimer.Timedout += new ULARTIMTimer.TimeoutEventHandler(ourARTIMTimer_Timedout);
            }
            catch (Exception e)
            {
                Logger.LogEvent(LogLevels.logERROR, "{62417050-D152-4e4c-AA17-EC2CB43BFADE}", LogCodes.UNEXPECTED_METHOD_EXCEPTION, LogModules.ASSOC_UL,
                                e.Message, new string[] { "theAssociationId=" + this.AssociationId.ToString() });
            }
        }

        /// <summary>
        /// The local address given to the association service is the called address passed to the
        /// constructor. The boolean tells the service whether this association has the Acceptor
        /// role.
        /// </summary>
        private void InitializeAssociationService(TCPIP.PresentationAddress theLocalAddress, uint theMaxPDUSize)
        {
            try
            {
                Logger.LogEvent(LogLevels.logVERBOSE, "{D3594367-EA7D-4927-ADF3-A503F57C8B1D}", LogCodes.METHOD_DESCRIPTION, LogModules.ASSOC_UL,
                                "Initializing Association Service", new string[] { "theAssociationId=" + this.AssociationId.ToString() });

                // theMaxPDUSize goes only to the association service. No other component created
                // in this class receives it.
                ourAssociationService = new ULAssociationService((this.Role == AssociationRoles.Acceptor), theLocalAddress, theMaxPDUSize);
                // Eight handlers are attached, and FinalizeAssociationService removes the same
                // eight. Six of them turn local primitives into state machine events.
                // AAssociateAcceptorIsReady goes to the connector instead, and UnexpectedError
                // only logs.
                ourAssociationService.UnexpectedError += new ULAssociationService.UnexpectedErrorEventHandler(ourAssociationService_UnexpectedError);
                ourAssociationService.AAbortRequestPrimitive += new ULAssociationService.AAbortRequestPrimitiveEventHandler(ourAssociationService_AAbortRequestPrimitive);
                ourAssociationService.AAssociateResponseACPrimitive += new ULAssociationService.AAssociateResponseACPrimitiveEventHandler(ourAssociationService_AAssociateResponseACPrimitive);
                ourAssociationService.AAssociateResponseRJPrimitive += new ULAssociationService.AAssociateResponseRJPrimitiveEventHandler(ourAssociationService_AAssociateResponseRJPrimitive);
                ourAssociationService.AAssociateRequestPrimitive += new ULAssociationService.AAssociateRequestPrimitiveEventHandler(ourAssociationService_AAssociateRequestPrimitive);
                ourAssociationService.AReleaseResponsePrimitive += new ULAssociationService.AReleaseResponsePrimitiveEventHandler(ourAssociationService_AReleaseResponsePrimitive);
                ourAssociationService.AReleaseRequestPrimitive += new ULAssociationService.AReleaseRequestPrimitiveEventHandler(ourAssociationService_AReleaseRequestPrimitive);
                ourAssociationService.AAssociateAcceptorIsReady += new ULAssociationService.AAssociateAcceptorIsReadyEventHandler(ourAssociationService_AAssociateAcceptorIsReady);
            }
            catch (Exception e)
            {
                Logger.LogEvent(LogLevels.logERROR, "{9CABFEAD-8EBE-46da-AF29-814FA66F4BA4}", LogCodes.UNEXPECTED_METHOD_EXCEPTION, LogModules.ASSOC_UL,
                                e.Message, new string[] { "theAssociationId=" + this.AssociationId.ToString() });
            }
        }

        private void InitializeDataService()
        {
            try
            {
                Logger.LogEvent(LogLevels.logVERBOSE, "{D4B9EA22-2E37-4dd4-8D72-111BB53391B3}", LogCodes.METHOD_DESCRIPTION, LogModules.ASSOC_UL,
                                "Initializing Data Service", new string[] { "theAssociationId=" + this.AssociationId.ToString() });

                // The data service is built without arguments. All it receives from this
                // association comes through the handlers attached below and the P-DATA indications
                // the dispatcher delivers.
                ourDataService = new ULDataService();
                ourDataService.UnexpectedError += new ULDataService.UnexpectedErrorEventHandler(ourDataService_UnexpectedError);
                ourDataService.PDataRequestPrimitive += new ULDataService.PDataRequestPrimitiveEventHandler(ourDataService_PDataRequestPrimitive);
                // This callback lets the data service read the shared queue on whatever thread
                // calls it, instead of waiting for the dispatcher to notify it.
                ourDataService.CheckPDataResponsePrimitive += new ULDataService.CheckPDataResponsePrimitiveEventHandler(ourDataService_CheckPDataResponsePrimitive);
            }
            catch (Exception e)
            {
                Logger.LogEvent(LogLevels.logERROR, "{41A18187-FBD2-4080-93BB-62D70DA0D43A}", LogCodes.UNEXPECTED_METHOD_EXCEPTION, LogModules.ASSOC_UL,
                                e.Message, new string[] { "theAssociationId=" + this.AssociationId.ToString() });
            }
        }

        /// <summary>
        /// The boolean tells the state machine whether this association has the Acceptor role.
        /// Every action the state machine takes reaches the rest of the system through the handlers
        /// wired here. An event with no subscriber wired here has no effect on this association.
        /// </summary>
        private void InitializeStateMachine()
        {
            try
            {
                Logger.LogEvent(LogLevels.logVERBOSE, "{D4A301DC-12AD-484d-9C8D-CC1F658C8788}", LogCodes.METHOD_DESCRIPTION, LogModules.ASSOC_UL,
                                "Initializing State Machine", new string[] { "theAssociationId=" + this.AssociationId.ToString() });

                ourStateMachine = new ULStateMachine((this.Role == AssociationRoles.Acceptor));
                // Twenty-one handlers are attached, and FinalizeStateMachine removes the same
                // twenty-one. An action added to the state machine has to be wired and unwired in
                // both methods.
                ourStateMachine.UnexpectedError += new ULStateMachine.UnexpectedErrorEventHandler(ourStateMachine_UnexpectedError);
                ourStateMachine.CloseConnection += new ULStateMachine.CloseConnectionEventHandler(ourStateMachine_CloseConnection);
                // This handler and the next seven build an indication or confirmation object and
                // queue it for the dispatcher. None of these eight calls a service directly, so
                // the state machine never waits on an upper service through them.
                ourStateMachine.IssueAABORTIndicationPrimitive += new ULStateMachine.IssueAABORTIndicationPrimitiveEventHandler(ourStateMachine_IssueAABORTIndicationPrimitive);
                ourStateMachine.IssueAASSOCIATEACConfirmationPrimitive += new ULStateMachine.IssueAASSOCIATEACConfirmationPrimitiveEventHandler(ourStateMachine_IssueAASSOCIATEACConfirmationPrimitive);
                ourStateMachine.IssueAASSOCIATERJConfirmationPrimitive += new ULStateMachine.IssueAASSOCIATERJConfirmationPrimitiveEventHandler(ourStateMachine_IssueAASSOCIATERJConfirmationPrimitive);
                ourStateMachine.IssueAASSOCIATEIndicationPrimitive += new ULStateMachine.IssueAASSOCIATERQIndicationPrimitiveEventHandler(ourStateMachine_IssueAASSOCIATERQIndicationPrimitive);
                ourStateMachine.IssueAPABORTIndicationPrimitive += new ULStateMachine.IssueAPABORTIndicationPrimitiveEventHandler(ourStateMachine_IssueAPABORTIndicationPrimitive);
                ourStateMachine.IssueARELEASEConfirmationPrimitive += new ULStateMachine.IssueARELEASEConfirmationPrimitiveEventHandler(ourStateMachine_IssueARELEASEConfirmationPrimitive);
                ourStateMachine.IssueARELEASEIndicationPrimitive += new ULStateMachine.IssueARELEASEIndicationPrimitiveEventHandler(ourStateMachine_IssueARELEASEIndicationPrimitive);
                ourStateMachine.IssuePDATAIndicationPrimitive += new ULStateMachine.IssuePDATAIndicationPrimitiveEventHandler(ourStateMachine_IssuePDATAIndicationPrimitive);
                // Unlike the Issue handlers above, this one acts at once and returns a result. It
                // opens the TCP/IP connection through the connector on the thread that raised the
                // action.
                ourStateMachine.IssueTransportConnectRequestPrimitive += new ULStateMachine.IssueTransportConnectRequestPrimitiveEventHandler(ourStateMachine_IssueTransportConnectRequestPrimitive);
                // This handler and the next six each write one PDU through the exchanger and
                // return whether the write succeeded, so the state machine can branch on the
                // outcome.
                ourStateMachine.SendAABORTRQPDU += new ULStateMachine.SendAABORTRQPDUEventHandler(ourStateMachine_SendAABORTRQPDU);
                ourStateMachine.SendAASSOCIATEACPDU += new ULStateMachine.SendAASSOCIATEACPDUEventHandler(ourStateMachine_SendAASSOCIATEACPDU);
                ourStateMachine.SendAASSOCIATERJPDU += new ULStateMachine.SendAASSOCIATERJPDUEventHandler(ourStateMachine_SendAASSOCIATERJPDU);
                ourStateMachine.SendAASSOCIATERQPDU += new ULStateMachine.SendAASSOCIATERQPDUEventHandler(ourStateMachine_SendAASSOCIATERQPDU);
                ourStateMachine.SendARELEASERPPDU += new ULStateMachine.SendARELEASERPPDUEventHandler(ourStateMachine_SendARELEASERPPDU);
                ourStateMachine.SendARELEASERQPDU += new ULStateMachine.SendARELEASERQPDUEventHandler(ourStateMachine_SendARELEASERQPDU);
                ourStateMachine.SendPDATAPDU += new ULStateMachine.SendPDATAPDUEventHandler(ourStateMachine_SendPDATAPDU);
                // The timer is started and stopped only through these two actions. No other code
                // in this class calls StartARTIMTimer or StopARTIMTimer.
                ourStateMachine.StartARTIMTimer += new ULStateMachine.StartARTIMTimerEventHandler(ourStateMachine_StartARTIMTimer);
                ourStateMachine.StopARTIMTimer += new ULStateMachine.StopARTIMTimerEventHandler(ourStateMachine_StopARTIMTimer);
                ourStateMachine.BecomeIdle += new ULStateMachine.BecomeIdleEventHandler(ourStateMachine_BecomeIdle);
            }
            catch (Exception e)
            {
                Logger.LogEvent(LogLevels.logERROR, "{12C83C05-56C8-44b5-B9C4-B72C20CC48B4}", LogCodes.UNEXPECTED_METHOD_EXCEPTION, LogModules.ASSOC_UL,
                                e.Message, new string[] { "theAssociationId=" + this.AssociationId.ToString() });
            }
        }

        /// <summary>
        /// Uses ourPDUExchanger without a null test. OnTerminate, its only caller, checks the field
        /// before calling it.
        /// </summary>
        private void FinalizePDUExchanger()
        {
            try
            {
                Logger.LogEvent(LogLevels.logVERBOSE, "{0C4A86BA-1E88-4ecb-BB2A-DC7E41858B47}", LogCodes.METHOD_DESCRIPTION, LogModules.ASSOC_UL,
                                "Finalizing PDU Exchanger", new string[] { "theAssociationId=" + this.AssociationId.ToString() });

                // Each removal creates a new delegate. It still removes the handler added earlier,
                // because delegate equality compares the target object and the method, not the
                // delegate instance.
                ourPDUExchanger.UnexpectedError -= new ULPDUExchanger.UnexpectedErrorEventHandler(ourPDUExchanger_UnexpectedError);
                ourPDUExchanger.ReceivedAAbortRQPDU -= new ULPDUExchanger.ReceivedAAbortRQPDUEventHandler(ourPDUExchanger_ReceivedAAbortRQPDU);
                ourPDUExchanger.ReceivedAAssociateACPDU -= new ULPDUExchanger.ReceivedAAssociateACPDUEventHandler(ourPDUExchanger_ReceivedAAssociateACPDU);
                ourPDUExchanger.ReceivedAAssociateRJPDU -= new ULPDUExchanger.ReceivedAAssociateRJPDUEventHandler(ourPDUExchanger_ReceivedAAssociateRJPDU);
                ourPDUExchanger.ReceivedAAssociateRQPDU -= new ULPDUExchanger.ReceivedAAssociateRQPDUEventHandler(ourPDUExchanger_ReceivedAAssociateRQPDU);
                ourPDUExchanger.ReceivedAReleaseRPPDU -= new ULPDUExchanger.ReceivedAReleaseRPPDUEventHandler(ourPDUExchanger_ReceivedAReleaseRPPDU);
                ourPDUExchanger.ReceivedAReleaseRQPDU -= new ULPDUExchanger.ReceivedAReleaseRQPDUEventHandler(ourPDUExchanger_ReceivedAReleaseRQPDU);
                ourPDUExchanger.ReceivedPDataTFPDU -= new ULPDUExchanger.ReceivedPDataTFPDUEventHandler(ourPDUExchanger_ReceivedPDataTFPDU);
                ourPDUExchanger.ReceivedUnrecognizedPDU -= new ULPDUExchanger.ReceivedUnrecognizedPDUEventHandler(ourPDUExchanger_ReceivedUnrecognizedPDU);
                ourPDUExchanger.StreamEnd -= new ULPDUExchanger.StreamEndEventHandler(ourPDUExchanger_StreamEnd);
            }
            catch (Exception e)
            {
                Logger.LogEvent(LogLevels.logERROR, "{1B1B4BC0-0F27-4e64-89CF-6A47A8B9CA8D}", LogCodes.UNEXPECTED_METHOD_EXCEPTION, LogModules.ASSOC_UL,
                                e.Message, new string[] { "theAssociationId=" + this.AssociationId.ToString() });
            }
        }

        private void FinalizeARTIMTimer()
        {
            try
            {
                Logger.LogEvent(LogLevels.logVERBOSE, "{EDAF6EDA-D210-4cff-8ABC-ECA94092D3CE}", LogCodes.METHOD_DESCRIPTION, LogModules.ASSOC_UL,
                                "Finalizing ARTIM Timer", new string[] { "theAssociationId=" + this.AssociationId.ToString() });

                // The handlers are removed before TerminateARTIMTimer runs, so a Timedout raised
                // while the timer shuts down no longer reaches the state machine.
                ourARTIMTimer.UnexpectedError -= new ULARTIMTimer.UnexpectedErrorEventHandler(ourARTIMTimer_UnexpectedError);
                ourARTIMTimer.Timedout -= new ULARTIMTimer.TimeoutEventHandler(ourARTIMTimer_Timedout);
                ourARTIMTimer.TerminateARTIMTimer();
            }
            catch (Exception e)
            {
                Logger.LogEvent(LogLevels.logERROR, "{763A1E0B-1ABB-4e8b-8024-CD6485343071}", LogCodes.UNEXPECTED_METHOD_EXCEPTION, LogModules.ASSOC_UL,
                                e.Message, new string[] { "theAssociationId=" + this.AssociationId.ToString() });
            }
        }

        private void FinalizeAssociationService()
        {
            try
            {
                Logger.LogEvent(LogLevels.logVERBOSE, "{EEBC348D-F4C1-4ee4-A8CD-51D3A2054BDC}", LogCodes.METHOD_DESCRIPTION, LogModules.ASSOC_UL,
                                "Initializing Association Service", new string[] { "theAssociationId=" + this.AssociationId.ToString() });

                // From here on, the association service's request and response events no longer
                // reach the state machine through this class.
                ourAssociationService.UnexpectedError -= new ULAssociationService.UnexpectedErrorEventHandler(ourAssociationService_UnexpectedError);
                ourAssociationService.AAbortRequestPrimitive -= new ULAssociationService.AAbortRequestPrimitiveEventHandler(ourAssociationService_AAbortRequestPrimitive);
                ourAssociationService.AAssociateResponseACPrimitive -= new ULAssociationService.AAssociateResponseACPrimitiveEventHandler(ourAssociationService_AAssociateResponseACPrimitive);
                ourAssociationService.AAssociateResponseRJPrimitive -= new ULAssociationService.AAssociateResponseRJPrimitiveEventHandler(ourAssociationService_AAssociateResponseRJPrimitive);
                ourAssociationService.AAssociateRequestPrimitive -= new ULAssociationService.AAssociateRequestPrimitiveEventHandler(ourAssociationService_AAssociateRequestPrimitive);
                ourAssociationService.AReleaseResponsePrimitive -= new ULAssociationService.AReleaseResponsePrimitiveEventHandler(ourAssociationService_AReleaseResponsePrimitive);
                ourAssociationService.AReleaseRequestPrimitive -= new ULAssociationService.AReleaseRequestPrimitiveEventHandler(ourAssociationService_AReleaseRequestPrimitive);
                ourAssociationService.AAssociateAcceptorIsReady -= new ULAssociationService.AAssociateAcceptorIsReadyEventHandler(ourAssociationService_AAssociateAcceptorIsReady);
            }
            catch (Exception e)
            {
                Logger.LogEvent(LogLevels.logERROR, "{7D2DC57D-9F9D-4034-8F4B-57EC298623C8}", LogCodes.UNEXPECTED_METHOD_EXCEPTION, LogModules.ASSOC_UL,
                                e.Message, new string[] { "theAssociationId=" + this.AssociationId.ToString() });
            }
        }

        private void FinalizeDataService()
        {
            try
            {
                Logger.LogEvent(LogLevels.logVERBOSE, "{323E98D3-3615-4d0c-8FE1-7F51293563D4}", LogCodes.METHOD_DESCRIPTION, LogModules.ASSOC_UL,
                                "Initializing Data Service", new string[] { "theAssociationId=" + this.AssociationId.ToString() });

                // After this point, P-DATA requests from the data service no longer become state
                // machine events.
                ourDataService.UnexpectedError -= new ULDataService.UnexpectedErrorEventHandler(ourDataService_UnexpectedError);
                ourDataService.PDataRequestPrimitive -= new ULDataService.PDataRequestPrimitiveEventHandler(ourDataService_PDataRequestPrimitive);
            }
            catch (Exception e)
            {
                Logger.LogEvent(LogLevels.logERROR, "{D438F806-0EC2-4527-BA6E-6E4114B7DD12}", LogCodes.UNEXPECTED_METHOD_EXCEPTION, LogModules.ASSOC_UL,
                                e.Message, new string[] { "theAssociationId=" + this.AssociationId.ToString() });
            }
        }

        private void FinalizeStateMachine()
        {
            try
            {
                Logger.LogEvent(LogLevels.logVERBOSE, "{04366311-6258-4732-BBA9-6D7311FBB200}", LogCodes.METHOD_DESCRIPTION, LogModules.ASSOC_UL,
                                "Initializing State Machine", new string[] { "theAssociationId=" + this.AssociationId.ToString() });

                ourStateMachine.UnexpectedError -= new ULStateMachine.UnexpectedErrorEventHandler(ourStateMachine_UnexpectedError);
                ourStateMachine.CloseConnection -= new ULStateMachine.CloseConnectionEventHandler(ourStateMachine_CloseConnection);
                ourStateMachine.IssueAABORTIndicationPrimitive -= new ULStateMachine.IssueAABORTIndicationPrimitiveEventHandler(ourStateMachine_IssueAABORTIndicationPrimitive);
                ourStateMachine.IssueAASSOCIATEACConfirmationPrimitive -= new ULStateMachine.IssueAASSOCIATEACConfirmationPrimitiveEventHandler(ourStateMachine_IssueAASSOCIATEACConfirmationPrimitive);
                ourStateMachine.IssueAASSOCIATERJConfirmationPrimitive -= new ULStateMachine.IssueAASSOCIATERJConfirmationPrimitiveEventHandler(ourStateMachine_IssueAASSOCIATERJConfirmationPrimitive);
                ourStateMachine.IssueAASSOCIATEIndicationPrimitive -= new ULStateMachine.IssueAASSOCIATERQIndicationPrimitiveEventHandler(ourStateMachine_IssueAASSOCIATERQIndicationPrimitive);
                ourStateMachine.IssueAPABORTIndicationPrimitive -= new ULStateMachine.IssueAPABORTIndicationPrimitiveEventHandler(ourStateMachine_IssueAPABORTIndicationPrimitive);
                ourStateMachine.IssueARELEASEConfirmationPrimitive -= new ULStateMachine.IssueARELEASEConfirmationPrimitiveEventHandler(ourStateMachine_IssueARELEASEConfirmationPrimitive);
                ourStateMachine.IssueARELEASEIndicationPrimitive -= new ULStateMachine.IssueARELEASEIndicationPrimitiveEventHandler(ourStateMachine_IssueARELEASEIndicationPrimitive);
                ourStateMachine.IssuePDATAIndicationPrimitive -= new ULStateMachine.IssuePDATAIndicationPrimitiveEventHandler(ourStateMachine_IssuePDATAIndicationPrimitive);
                ourStateMachine.IssueTransportConnectRequestPrimitive -= new ULStateMachine.IssueTransportConnectRequestPrimitiveEventHandler(ourStateMachine_IssueTransportConnectRequestPrimitive);
                ourStateMachine.SendAABORTRQPDU -= new ULStateMachine.SendAABORTRQPDUEventHandler(ourStateMachine_SendAABORTRQPDU);
                ourStateMachine.SendAASSOCIATEACPDU -= new ULStateMachine.SendAASSOCIATEACPDUEventHandler(ourStateMachine_SendAASSOCIATEACPDU);
                ourStateMachine.SendAASSOCIATERJPDU -= new ULStateMachine.SendAASSOCIATERJPDUEventHandler(ourStateMachine_SendAASSOCIATERJPDU);
                ourStateMachine.SendAASSOCIATERQPDU -= new ULStateMachine.SendAASSOCIATERQPDUEventHandler(ourStateMachine_SendAASSOCIATERQPDU);
                ourStateMachine.SendARELEASERPPDU -= new ULStateMachine.SendARELEASERPPDUEventHandler(ourStateMachine_SendARELEASERPPDU);
                ourStateMachine.SendARELEASERQPDU -= new ULStateMachine.SendARELEASERQPDUEventHandler(ourStateMachine_SendARELEASERQPDU);
                ourStateMachine.SendPDATAPDU -= new ULStateMachine.SendPDATAPDUEventHandler(ourStateMachine_SendPDATAPDU);
                ourStateMachine.StartARTIMTimer -= new ULStateMachine.StartARTIMTimerEventHandler(ourStateMachine_StartARTIMTimer);
                ourStateMachine.StopARTIMTimer -= new ULStateMachine.StopARTIMTimerEventHandler(ourStateMachine_StopARTIMTimer);
                ourStateMachine.BecomeIdle -= new ULStateMachine.BecomeIdleEventHandler(ourStateMachine_BecomeIdle);
            }
            catch (Exception e)
            {
                Logger.LogEvent(LogLevels.logERROR, "{6B770C0C-A8CF-4578-A9FA-2CC9C6EBF55D}", LogCodes.UNEXPECTED_METHOD_EXCEPTION, LogModules.ASSOC_UL,
                                e.Message, new string[] { "theAssociationId=" + this.AssociationId.ToString() });
            }
        }

        #endregion

        #region Methods to manage Primitives
        /// <summary>
        /// Runs on whichever thread raised the state machine event. It only enqueues the item, and
        /// the dispatcher thread performs delivery later, in FIFO order.
        /// </summary>
        private void CollectIndicationsOrConfirmations(IIndicationOrConfirmation theIndicationOrConfirmation)
        {
            try
            {
                Logger.LogEvent(LogLevels.logVERBOSE, "{22A70DCC-9B3D-4f72-AE94-AB86D5C0ACDC}", LogCodes.METHOD_DESCRIPTION, LogModules.ASSOC_UL,
                                "Collecting Indication or Confirmations", new string[] { "theAssociationId=" + this.AssociationId.ToString() });

                // Only the enqueue runs under the lock, so a state machine handler holds it for a
                // moment and never waits for a service to process an item. Queue accepts null, and
                // the dispatcher would read a null item as an empty pass. Every caller in this
                // class passes a newly created object.
                lock (ourIssuedIndicationsOrConfirmationsQueueLock)
                {
                    this.ourIssuedIndicationsOrConfirmationsQueue.Enqueue(theIndicationOrConfirmation);
                }
            }
            catch (Exception e)
            {
                Logger.LogEvent(LogLevels.logERROR, "{2F909CB7-21A5-4b61-A102-9C347AB87233}", LogCodes.UNEXPECTED_METHOD_EXCEPTION, LogModules.ASSOC_UL,
                                e.Message, new string[] { "theAssociationId=" + this.AssociationId.ToString() });
            }
        }

        /// <summary>
        /// Body of the background dispatcher thread started by Start. It hands queued indications
        /// and confirmations to the association or data service in arrival order, one at a time, so
        /// the upper services are never called from the network or timer threads that raised the
        /// state machine events. It exits only when the queue is empty and the stop flag is set, or
        /// when an exception ends the loop.
        /// </summary>
        private void DispatchIndicationsOrConfirmations()
        {
            try
            {
                Logger.LogEvent(LogLevels.logVERBOSE, "{459A127E-1CD0-4840-86A3-FD07C5C42C7A}", LogCodes.METHOD_DESCRIPTION, LogModules.ASSOC_UL,
                                "Starting Indications or Confirmations Dispatcher", new string[] { "theAssociationId=" + this.AssociationId.ToString() });

                // The loop polls instead of waiting on a signal. An empty queue costs one 10 ms
                // sleep per pass, so an item can sit in the queue for up to about 10 ms before it
                // is delivered.
                while (true)
                {
                    // Reset on every pass, so a null value after the lock means this pass took
                    // nothing from the queue.
                    IIndicationOrConfirmation myIndicationOrConfirmation = null;
                    // The lock covers only the dequeue. The Notify calls below run outside the
                    // lock, so the event handlers can keep enqueuing while an upper service is
                    // still processing the previous item.
                    lock (ourIssuedIndicationsOrConfirmationsQueueLock)
                    {
                        if (this.ourIssuedIndicationsOrConfirmationsQueue.Count > 0)
                        {
                            // The non-generic queue returns object. The cast holds because
                            // CollectIndicationsOrConfirmations is the only enqueue path, and it
                            // takes an IIndicationOrConfirmation.
                            myIndicationOrConfirmation = (IIndicationOrConfirmation)this.ourIssuedIndicationsOrConfirmationsQueue.Dequeue();
                        }
                    }
                    // The stop flag is tested only when nothing was dequeued. Items still queued
                    // when the flag is set are therefore delivered before the loop ends, unless
                    // OnTerminate has already purged them.
                    if (myIndicationOrConfirmation == null)
                    {
                        // The flag is read outside the lock. Once OnTerminate has set it and
                        // purged the queue, the next pass that finds the queue empty ends the
                        // thread.
                        if (ourStopDispatching)
                        {
                            break;
                        }
                        // With an empty queue the thread wakes about 100 times a second (1000 ms /
                        // 10 ms), whether or not the association is busy.
                        Thread.Sleep(10);
                    }
                    else if (myIndicationOrConfirmation is AAssociateRequestorConfirmationAC)
                    {
                        // Each Notify call runs on this thread and returns before the next item is
                        // taken. A slow or blocking call in a service therefore holds back every
                        // item behind it, P-DATA included.
                        ourAssociationService.NotifyAAssociateConfirmationAC((AAssociateRequestorConfirmationAC)myIndicationOrConfirmation);
                    }
                    else if (myIndicationOrConfirmation is AAssociateRequestorConfirmationRJ)
                    {
                        ourAssociationService.NotifyAAssociateConfirmationRJ((AAssociateRequestorConfirmationRJ)myIndicationOrConfirmation);
                    }
                    else if (myIndicationOrConfirmation is AAssociateAcceptorIndication)
                    {
                        ourAssociationService.NotifyAAssociateIndication((AAssociateAcceptorIndication)myIndicationOrConfirmation);
                    }
                    else if (myIndicationOrConfirmation is AReleaseRequestorConfirmation)
                    {
                        ourAssociationService.NotifyAReleaseConfirmation((AReleaseRequestorConfirmation)myIndicationOrConfirmation);
                    }
                    else if (myIndicationOrConfirmation is AReleaseAcceptorIndication)
                    {
                        ourAssociationService.NotifyAReleaseIndication((AReleaseAcceptorIndication)myIndicationOrConfirmation);
                    }
                    else if (myIndicationOrConfirmation is AAbortAcceptorPIndication)
                    {
                        // P-ABORT and A-ABORT indications go to separate Notify methods. The P
                        // form is built from a ReasonTypes value, and the other from a SourceTypes
                        // value.
                        ourAssociationService.NotifyAPAbortIndication((AAbortAcceptorPIndication)myIndicationOrConfirmation);
                    }
                    else if (myIndicationOrConfirmation is AAbortAcceptorIndication)
                    {
                        ourAssociationService.NotifyAAbortIndication((AAbortAcceptorIndication)myIndicationOrConfirmation);
                    }
                    else if (myIndicationOrConfirmation is PDataAcceptorIndication)
                    {
                        // P-DATA indications are the only items sent to the data service. Every
                        // other type handled here goes to the association service.
                        ourDataService.NotifyPDataIndication((PDataAcceptorIndication)myIndicationOrConfirmation);
                    }
                    else
                    {
                        // The throw ends the loop. The catch below logs the message and the thread
                        // exits, so later items are no longer dispatched. The data service can
                        // still take P-DATA items, but only while one is at the head of the queue.
                        throw new InvalidOperationException("Unsupported indication or confirmation type");
                    }
                }
            }
            catch (Exception e)
            {
                // Any exception from a Notify call also ends up here and ends the thread. Nothing
                // in this class starts the dispatcher again afterwards.
                Logger.LogEvent(LogLevels.logERROR, "{2CC0FE44-DD8F-40bc-A6BF-9AC758D20BDE}", LogCodes.UNEXPECTED_METHOD_EXCEPTION, LogModules.ASSOC_UL,
                                e.Message, new string[] { "theAssociationId=" + this.AssociationId.ToString() });
            }
        }

        /// <summary>
        /// Drops undelivered items under the queue lock. Items enqueued after this call can still
        /// be dispatched until the dispatcher thread sees an empty queue.
        /// </summary>
        private void PurgeIndicationsOrConfirmationsQueue()
        {
            try
            {
                Logger.LogEvent(LogLevels.logVERBOSE, "{F4E3F478-9A72-4e5e-A0B4-E4BCE60DB8ED}", LogCodes.METHOD_DESCRIPTION, LogModules.ASSOC_UL,
                                "Purging Indication or Confirmation queue", new string[] { "theAssociationId=" + this.AssociationId.ToString() });

                lock (ourIssuedIndicationsOrConfirmationsQueueLock)
                {
                    // Clear runs under the same lock as the dispatcher's dequeue. Each item is
                    // either removed here or has already been taken by the dispatcher, never both.
                    this.ourIssuedIndicationsOrConfirmationsQueue.Clear();
                }
            }
            catch (Exception e)
            {
                Logger.LogEvent(LogLevels.logERROR, "{29267312-E3E7-4abb-9AF2-BBC2C05C9049}", LogCodes.UNEXPECTED_METHOD_EXCEPTION, LogModules.ASSOC_UL,
                                e.Message, new string[] { "theAssociationId=" + this.AssociationId.ToString() });
            }
        }
        #endregion
        #region Handlers for ULStateMachine
        /// <summary>
        /// The error is logged under the call point id supplied by the state machine rather than a
        /// fixed id, so the log shows where the failure began.
        /// </summary>
        private void ourStateMachine_UnexpectedError(System.Exception theException, string theCallPointID)
        {
            // No try/catch is needed here, because the handler only logs. The entry uses the state
            // machine's log module.
            Logger.LogEvent(LogLevels.logERROR, theCallPointID, LogCodes.UNEXPECTED_METHOD_EXCEPTION, LogModules.ASSOC_UL_STMACHINE,
                            theException.Message, new string[] { "theAssociationId=" + this.AssociationId.ToString() });
        }

        private void ourStateMachine_StopARTIMTimer()
        {
            try
            {
                Logger.LogEvent(LogLevels.logVERBOSE, "{AE2FEF58-39B5-4e46-ACBF-0A7657D74D59}", LogCodes.METHOD_DESCRIPTION, LogModules.ASSOC_UL_STMACHINE,
                                "Stopping ARTIM Timer", new string[] { "theAssociationId=" + this.AssociationId.ToString() });
                // Runs on the thread that raised the state machine action, which may be the
                // exchanger's, the timer's or a caller of a local primitive.
                ourARTIMTimer.StopARTIMTimer();
            }
            catch (Exception ex)
            {
                // A timer failure is logged under the general module and rethrown into the state
                // machine that raised StopARTIMTimer.
                Logger.LogEvent(LogLevels.logERROR, "{45960027-2C8C-4581-A941-933D48BA03CA}", LogCodes.UNEXPECTED_METHOD_EXCEPTION, LogModules.ASSOC_UL,
                                ex.Message, new string[] { "theAssociationId=" + this.AssociationId.ToString() });
                throw ex;
            }
        }

        private void ourStateMachine_StartARTIMTimer()
        {
            try
            {
                Logger.LogEvent(LogLevels.logVERBOSE, "{8C0F6A40-641B-44e2-933E-B9733E88E9E5}", LogCodes.METHOD_DESCRIPTION, LogModules.ASSOC_UL_STMACHINE,
                                "Starting ARTIM Timer", new string[] { "theAssociationId=" + this.AssociationId.ToString() });
                // The expiry that may follow arrives later through ourARTIMTimer_Timedout, which
                // sends ARTIM_TIMER_EXPIRED back into the state machine.
                ourARTIMTimer.StartARTIMTimer();
            }
            catch (Exception ex)
            {
                Logger.LogEvent(LogLevels.logERROR, "{9E4615ED-C40F-44f2-8A8A-ECE7F9FF19FC}", LogCodes.UNEXPECTED_METHOD_EXCEPTION, LogModules.ASSOC_UL,
                                ex.Message, new string[] { "theAssociationId=" + this.AssociationId.ToString() });
                throw ex;
            }
        }

        /// <summary>
        /// Sends a P-DATA-TF PDU for the state machine. The PDU is dumped to the log only after a
        /// successful write. A false return from WritePDU is passed back to the state machine
        /// without being logged here. Exceptions are logged and rethrown to the state machine.
        /// </summary>
        private bool ourStateMachine_SendPDATAPDU(UpperLayer.PDU.PDataTF thePDataTF)
        {
            try
            {
                Logger.LogEvent(LogLevels.logVERBOSE, "{532F48B1-1CC4-4abf-A3B2-54B425B1A8A8}", LogCodes.METHOD_DESCRIPTION, LogModules.ASSOC_UL_STMACHINE,
                                "Sending PDATA PDU", new string[] { "theAssociationId=" + this.AssociationId.ToString() });

                // A false return skips both the inform entry and the dump. The state machine
                // receives the false and no log line is written for it here.
                if (ourPDUExchanger.WritePDU(thePDataTF))
                {
                    Logger.LogEvent(LogLevels.logINFORM, "{C942CF73-7548-4da1-8D84-BA76ED8AFA49}", LogCodes.METHOD_PROCESS_INFO, LogModules.ASSOC_UL_STMACHINE,
                                    "Sent PDU", new string[] { "theAssociationId=" + this.AssociationId.ToString() });
                    // Dump yields the PDU as text lines. Each line becomes its own inform entry
                    // with the same call point id, so a PDU with many items produces many log
                    // entries.
                    foreach (string myDumpLine in thePDataTF.Dump())
                    {
                        Logger.LogEvent(LogLevels.logINFORM, "{1D486E75-17ED-48c7-BD3D-08E5168D2396}", LogCodes.METHOD_PROCESS_DATA, LogModules.ASSOC_UL_STMACHINE,
                                        myDumpLine, new string[] { "theAssociationId=" + this.AssociationId.ToString() });
                    }
                    return true;
                }
                else
                    return false;
            }
            catch (Exception e)
            {
                Logger.LogEvent(LogLevels.logERROR, "{85A76B52-8837-4730-B18C-2E3A589CCE5A}", LogCodes.UNEXPECTED_METHOD_EXCEPTION, LogModules.ASSOC_UL,
                                e.Message, new string[] { "theAssociationId=" + this.AssociationId.ToString() });
                // Rethrown to the state machine, which raised SendPDATAPDU and decides how a
                // failed send affects the association's state.
                throw e;
            }
        }

        /// <summary>
        /// Sends an A-RELEASE-RQ PDU for the state machine. It logs and returns the result in the
        /// same way as the P-DATA send.
        /// </summary>
        private bool ourStateMachine_SendARELEASERQPDU(UpperLayer.PDU.AReleaseRQ theAReleaseRQ)
        {
            try
            {
                Logger.LogEvent(LogLevels.logVERBOSE, "{453A4CBC-0E32-4813-A78A-C6EA7F5715EB}", LogCodes.METHOD_DESCRIPTION, LogModules.ASSOC_UL_STMACHINE,
                                "Sending ARELEASERQ PDU", new string[] { "theAssociationId=" + this.AssociationId.ToString() });

                // The AReleaseRQ objects this class creates come from
                // ourAssociationService_AReleaseRequestPrimitive, which hands them to the state
                // machine with A_RELEASE_REQUEST_PRIMITIVE.
                if (ourPDUExchanger.WritePDU(theAReleaseRQ))
                {
                    Logger.LogEvent(LogLevels.logINFORM, "{812C0E07-FB44-4c82-B618-60D6A8CEAE64}", LogCodes.METHOD_PROCESS_INFO, LogModules.ASSOC_UL_STMACHINE,
                                    "Sent PDU", new string[] { "theAssociationId=" + this.AssociationId.ToString() });
                    foreach (string myDumpLine in theAReleaseRQ.Dump())
                    {
                        Logger.LogEvent(LogLevels.logINFORM, "{1C10FB6F-C7A6-4de1-8EED-5DB18DAE46FB}", LogCodes.METHOD_PROCESS_DATA, LogModules.ASSOC_UL_STMACHINE,
                                        myDumpLine, new string[] { "theAssociationId=" + this.AssociationId.ToString() });
                    }
                    return true;
                }
                else
                    return false;
            }
            catch (Exception e)
            {
                Logger.LogEvent(LogLevels.logERROR, "{16C88FEF-FF41-497f-AB56-657952FFF858}", LogCodes.UNEXPECTED_METHOD_EXCEPTION, LogModules.ASSOC_UL,
                                e.Message, new string[] { "theAssociationId=" + this.AssociationId.ToString() });
                throw e;
            }
        }

        /// <summary>
        /// Sends an A-RELEASE-RP PDU for the state machine. It logs and returns the result in the
        /// same way as the P-DATA send.
        /// </summary>
        private bool ourStateMachine_SendARELEASERPPDU(UpperLayer.PDU.AReleaseRP theAReleaseRP)
        {
            try
            {
                Logger.LogEvent(LogLevels.logVERBOSE, "{F4AC3859-4EAE-4218-B0CE-7B9EEA5E7FD4}", LogCodes.METHOD_DESCRIPTION, LogModules.ASSOC_UL_STMACHINE,
                                "Sending ARELEASERP PDU", new string[] { "theAssociationId=" + this.AssociationId.ToString() });

                // The AReleaseRP objects this class creates come from
                // ourAssociationService_AReleaseResponsePrimitive and are passed with
                // A_RELEASE_RESPONSE_PRIMITIVE.
                if (ourPDUExchanger.WritePDU(theAReleaseRP))
                {
                    Logger.LogEvent(LogLevels.logINFORM, "{D9E53D97-7F86-4bbe-93E0-2C8ACCD3F67B}", LogCodes.METHOD_PROCESS_INFO, LogModules.ASSOC_UL_STMACHINE,
                                    "Sent PDU", new string[] { "theAssociationId=" + this.AssociationId.ToString() });
                    foreach (string myDumpLine in theAReleaseRP.Dump())
                    {
                        Logger.LogEvent(LogLevels.logINFORM, "{3C0EA036-6509-437b-A154-E1B8C6ADC437}", LogCodes.METHOD_PROCESS_DATA, LogModules.ASSOC_UL_STMACHINE,
                                        myDumpLine, new string[] { "theAssociationId=" + this.AssociationId.ToString() });
                    }
                    return true;
                }
                else
                    return false;
            }
            catch (Exception e)
            {
                Logger.LogEvent(LogLevels.logERROR, "{D39A2447-41C2-4d6c-84C3-879F088DF4DC}", LogCodes.UNEXPECTED_METHOD_EXCEPTION, LogModules.ASSOC_UL,
                                e.Message, new string[] { "theAssociationId=" + this.AssociationId.ToString() });
                throw e;
            }
        }

        /// <summary>
        /// Sends an A-ASSOCIATE-RQ PDU for the state machine. It logs and returns the result in the
        /// same way as the P-DATA send.
        /// </summary>
        private bool ourStateMachine_SendAASSOCIATERQPDU(UpperLayer.PDU.AAssociateRQ theAAssociateRQ)
        {
            try
            {
                Logger.LogEvent(LogLevels.logVERBOSE, "{3394AEA4-A58C-4629-B133-730EC3EF12DF}", LogCodes.METHOD_DESCRIPTION, LogModules.ASSOC_UL_STMACHINE,
                                "Sending AASSOCIATERQ PDU", new string[] { "theAssociationId=" + this.AssociationId.ToString() });

                // The AAssociateRQ built in ourAssociationService_AAssociateRequestPrimitive is
                // given to the state machine with TRANSPORT_CONNECTION_CONFIRM. That happens after
                // the exchanger has been created and started, so the exchanger exists when this
                // write is reached.
                if (ourPDUExchanger.WritePDU(theAAssociateRQ))
                {
                    Logger.LogEvent(LogLevels.logINFORM, "{453A4FE7-CBF1-4230-9BF6-8EC37B00B8AF}", LogCodes.METHOD_PROCESS_INFO, LogModules.ASSOC_UL_STMACHINE,
                                    "Sent PDU", new string[] { "theAssociationId=" + this.AssociationId.ToString() });
                    foreach (string myDumpLine in theAAssociateRQ.Dump())
                    {
                        Logger.LogEvent(LogLevels.logINFORM, "{D73F2AC8-3DCA-41e0-8CA3-2C231D411E46}", LogCodes.METHOD_PROCESS_DATA, LogModules.ASSOC_UL_STMACHINE,
                                        myDumpLine, new string[] { "theAssociationId=" + this.AssociationId.ToString() });
                    }
                    return true;
                }
                else
                    return false;
            }
            catch (Exception e)
            {
                Logger.LogEvent(LogLevels.logERROR, "{46E11B4C-4FE2-4668-A543-F96C6717D776}", LogCodes.UNEXPECTED_METHOD_EXCEPTION, LogModules.ASSOC_UL,
                                e.Message, new string[] { "theAssociationId=" + this.AssociationId.ToString() });
                throw e;
            }
        }

        /// <summary>
        /// Sends an A-ASSOCIATE-RJ PDU for the state machine. It logs and returns the result in the
        /// same way as the P-DATA send.
        /// </summary>
        private bool ourStateMachine_SendAASSOCIATERJPDU(UpperLayer.PDU.AAssociateRJ theAAssociateRJ)
        {
            try
            {
                Logger.LogEvent(LogLevels.logVERBOSE, "{05C5D907-1610-4250-BEFA-B5391B949711}", LogCodes.METHOD_DESCRIPTION, LogModules.ASSOC_UL_STMACHINE,
                                "Sending AASSOCIATERJ PDU", new string[] { "theAssociationId=" + this.AssociationId.ToString() });

                // The AAssociateRJ objects this class creates come from
                // ourAssociationService_AAssociateResponseRJPrimitive and always name the service
                // user as source.
                if (ourPDUExchanger.WritePDU(theAAssociateRJ))
                {
                    Logger.LogEvent(LogLevels.logINFORM, "{B282DC0B-AC44-4de5-B5C8-110E5FFDD87A}", LogCodes.METHOD_PROCESS_INFO, LogModules.ASSOC_UL_STMACHINE,
                                    "Sent PDU", new string[] { "theAssociationId=" + this.AssociationId.ToString() });
                    foreach (string myDumpLine in theAAssociateRJ.Dump())
                    {
                        Logger.LogEvent(LogLevels.logINFORM, "{B14E9019-7108-4fa2-813D-34FA9DBA5346}", LogCodes.METHOD_PROCESS_DATA, LogModules.ASSOC_UL_STMACHINE,
                                        myDumpLine, new string[] { "theAssociationId=" + this.AssociationId.ToString() });
                    }
                    return true;
                }
                else
                    return false;
            }
            catch (Exception e)
            {
                Logger.LogEvent(LogLevels.logERROR, "{12437931-A0F3-4204-8739-8C97CE30FE2F}", LogCodes.UNEXPECTED_METHOD_EXCEPTION, LogModules.ASSOC_UL,
                                e.Message, new string[] { "theAssociationId=" + this.AssociationId.ToString() });
                throw e;
            }
        }

        /// <summary>
        /// Sends an A-ASSOCIATE-AC PDU for the state machine. It logs and returns the result in the
        /// same way as the P-DATA send.
        /// </summary>
        private bool ourStateMachine_SendAASSOCIATEACPDU(UpperLayer.PDU.AAssociateAC theAAssociateAC)
        {
            try
            {
                Logger.LogEvent(LogLevels.logVERBOSE, "{7E4EDCF0-218A-4ced-8A31-BEA49CCCD88A}", LogCodes.METHOD_DESCRIPTION, LogModules.ASSOC_UL_STMACHINE,
                                "Sending AASSOCIATEAC PDU", new string[] { "theAssociationId=" + this.AssociationId.ToString() });

                // The AAssociateAC objects this class creates come from
                // ourAssociationService_AAssociateResponseACPrimitive, with one transfer syntax
                // sub-item per presentation context.
                if (ourPDUExchanger.WritePDU(theAAssociateAC))
                {
                    Logger.LogEvent(LogLevels.logINFORM, "{999587F1-035D-40bf-B817-E9009FB9DA06}", LogCodes.METHOD_PROCESS_INFO, LogModules.ASSOC_UL_STMACHINE,
                                    "Sent PDU", new string[] { "theAssociationId=" + this.AssociationId.ToString() });
                    foreach (string myDumpLine in theAAssociateAC.Dump())
                    {
                        Logger.LogEvent(LogLevels.logINFORM, "{BC9F1261-42AF-47ec-B497-F63360A72DA7}", LogCodes.METHOD_PROCESS_DATA, LogModules.ASSOC_UL_STMACHINE,
                                        myDumpLine, new string[] { "theAssociationId=" + this.AssociationId.ToString() });
                    }
                    return true;
                }
                else
                    return false;
            }
            catch (Exception e)
            {
                Logger.LogEvent(LogLevels.logERROR, "{E95DF005-F29C-4abf-8830-72EB92BA9B74}", LogCodes.UNEXPECTED_METHOD_EXCEPTION, LogModules.ASSOC_UL,
                                e.Message, new string[] { "theAssociationId=" + this.AssociationId.ToString() });
                throw e;
            }
        }

        /// <summary>
        /// Sends an A-ABORT-RQ PDU for the state machine. It logs and returns the result in the
        /// same way as the P-DATA send.
        /// </summary>
        private bool ourStateMachine_SendAABORTRQPDU(UpperLayer.PDU.AAbortRQ theAAbortRQ)
        {
            try
            {
                Logger.LogEvent(LogLevels.logVERBOSE, "{D7C221B9-C1F4-4623-8216-EFD9F99231D9}", LogCodes.METHOD_DESCRIPTION, LogModules.ASSOC_UL_PDUEXCH,
                                "Sending AABORTRQ PDU", new string[] { "theAssociationId=" + this.AssociationId.ToString() });

                // The AAbortRQ objects this class creates come from
                // ourAssociationService_AAbortRequestPrimitive, with a fixed reason and a fixed
                // source.
                if (ourPDUExchanger.WritePDU(theAAbortRQ))
                {
                    Logger.LogEvent(LogLevels.logINFORM, "{2A730BAF-6163-4906-97AF-6B4CCC1A4D19}", LogCodes.METHOD_PROCESS_INFO, LogModules.ASSOC_UL_STMACHINE,
                                    "Sent PDU", new string[] { "theAssociationId=" + this.AssociationId.ToString() });
                    foreach (string myDumpLine in theAAbortRQ.Dump())
                    {
                        Logger.LogEvent(LogLevels.logINFORM, "{C890C3ED-3CED-4c83-A8CF-D319BA1FAF81}", LogCodes.METHOD_PROCESS_DATA, LogModules.ASSOC_UL_STMACHINE,
                                        myDumpLine, new string[] { "theAssociationId=" + this.AssociationId.ToString() });
                    }
                    return true;
                }
                else
                    return false;
            }
            catch (Exception e)
            {
                Logger.LogEvent(LogLevels.logERROR, "{AF51B435-1D5A-46c4-908C-2050B734FA0C}", LogCodes.UNEXPECTED_METHOD_EXCEPTION, LogModules.ASSOC_UL,
                                e.Message, new string[] { "theAssociationId=" + this.AssociationId.ToString() });
                throw e;
            }
        }

        /// <summary>
        /// The state machine raises this for the first step of the A-ASSOCIATE request. The boolean
        /// result and the error message come straight from the connector.
        /// </summary>
        private bool ourStateMachine_IssueTransportConnectRequestPrimitive(TCPIP.PresentationAddress theRemoteAddress, out string theErrorMessage)
        {
            try
            {
                Logger.LogEvent(LogLevels.logVERBOSE, "{DEB61A48-8986-44f4-B9DF-0A8CA92D4179}", LogCodes.METHOD_DESCRIPTION, LogModules.ASSOC_UL_STMACHINE,
                                "Issuing Transport Connect Request Primitive", new string[] { "theAssociationId=" + this.AssociationId.ToString() });

                // The connector receives the remote address chosen by the state machine together
                // with this association's id. A false result and its message go back to the state
                // machine untouched.
                return ourULServiceConnector_CreateTCPIPAssociation(theRemoteAddress, out theErrorMessage);
            }
            catch (Exception e)
            {
                Logger.LogEvent(LogLevels.logERROR, "{C192AB64-822F-42ae-98E9-D06216BF40B1}", LogCodes.UNEXPECTED_METHOD_EXCEPTION, LogModules.ASSOC_UL,
                                e.Message, new string[] { "theAssociationId=" + this.AssociationId.ToString() });
                // A connector failure is logged once by the wrapper and again here before it
                // reaches the state machine, so one failure leaves two error entries.
                throw e;
            }
        }

        private void ourStateMachine_IssuePDATAIndicationPrimitive(UpperLayer.PDU.PDataTF thePDataTF)
        {
            try
            {
                Logger.LogEvent(LogLevels.logVERBOSE, "{8ADD995D-08F5-4715-BEF3-C5372F31211C}", LogCodes.METHOD_DESCRIPTION, LogModules.ASSOC_UL_STMACHINE,
                                "Issuing PDATA Indication Primitive", new string[] { "theAssociationId=" + this.AssociationId.ToString() });

                // Only the items of the PDU are kept, and delivery to the data service happens
                // later on the dispatcher thread.
                PDataAcceptorIndication myPDataAcceptorIndication = new PDataAcceptorIndication(thePDataTF.Items);
                CollectIndicationsOrConfirmations(myPDataAcceptorIndication);
            }
            catch (Exception e)
            {
                Logger.LogEvent(LogLevels.logERROR, "{3A6FF917-CA04-4b3c-96C0-B81C5F97580E}", LogCodes.UNEXPECTED_METHOD_EXCEPTION, LogModules.ASSOC_UL,
                                e.Message, new string[] { "theAssociationId=" + this.AssociationId.ToString() });
                throw e;
            }
        }

        private void ourStateMachine_IssueARELEASEIndicationPrimitive()
        {
            try
            {
                Logger.LogEvent(LogLevels.logVERBOSE, "{5CB59E45-386A-4958-BA7B-86AF5B3BE24E}", LogCodes.METHOD_DESCRIPTION, LogModules.ASSOC_UL_STMACHINE,
                                "Issuing ARELEASE Indication Primitive", new string[] { "theAssociationId=" + this.AssociationId.ToString() });

                // Release and abort indications and confirmations are queued like the others, so
                // they cannot overtake P-DATA items that are already waiting.
                AReleaseAcceptorIndication myAReleaseAcceptorIndication = new AReleaseAcceptorIndication();
                CollectIndicationsOrConfirmations(myAReleaseAcceptorIndication);
            }
            catch (Exception e)
            {
                Logger.LogEvent(LogLevels.logERROR, "{914F8A03-97F7-4338-B343-A601F61E5083}", LogCodes.UNEXPECTED_METHOD_EXCEPTION, LogModules.ASSOC_UL,
                                e.Message, new string[] { "theAssociationId=" + this.AssociationId.ToString() });
                throw e;
            }
        }

        private void ourStateMachine_IssueARELEASEConfirmationPrimitive()
        {
            try
            {
                Logger.LogEvent(LogLevels.logVERBOSE, "{14535E2F-89E8-4473-8956-450C4CBDB55F}", LogCodes.METHOD_DESCRIPTION, LogModules.ASSOC_UL_STMACHINE,
                                "Issuing ARELEASE Confirmation Primitive", new string[] { "theAssociationId=" + this.AssociationId.ToString() });

                // The confirmation carries no data. Nothing from the peer's A-RELEASE-RP PDU is
                // copied into it.
                AReleaseRequestorConfirmation myAReleaseRequestorConfirmation = new AReleaseRequestorConfirmation();
                CollectIndicationsOrConfirmations(myAReleaseRequestorConfirmation);
            }
            catch (Exception e)
            {
                Logger.LogEvent(LogLevels.logERROR, "{46A8ACD2-F1A1-4aa7-8E74-7B3DBB103F91}", LogCodes.UNEXPECTED_METHOD_EXCEPTION, LogModules.ASSOC_UL,
                                e.Message, new string[] { "theAssociationId=" + this.AssociationId.ToString() });
                throw e;
            }
        }

        private void ourStateMachine_IssueAPABORTIndicationPrimitive(AAbortService.ReasonTypes theReasonType)
        {
            try
            {
                Logger.LogEvent(LogLevels.logVERBOSE, "{4EC3A2C0-B6B9-47f2-BCBE-2D8D5BA4155A}", LogCodes.METHOD_DESCRIPTION, LogModules.ASSOC_UL_STMACHINE,
                                "Issuing APABORT Indication Primitive", new string[] { "theAssociationId=" + this.AssociationId.ToString() });

                // The reason value is passed through unchanged. The dispatcher later routes this
                // type to NotifyAPAbortIndication.
                AAbortAcceptorPIndication myAAbortAcceptorPIndication = new AAbortAcceptorPIndication(theReasonType);
                CollectIndicationsOrConfirmations(myAAbortAcceptorPIndication);
            }
            catch (Exception e)
            {
                Logger.LogEvent(LogLevels.logERROR, "{F832E45F-66B2-4248-8D97-99003895A7F9}", LogCodes.UNEXPECTED_METHOD_EXCEPTION, LogModules.ASSOC_UL,
                                e.Message, new string[] { "theAssociationId=" + this.AssociationId.ToString() });
                throw e;
            }
        }

        private void ourStateMachine_IssueAABORTIndicationPrimitive(AAbortService.SourceTypes theSourceType)
        {
            try
            {
                Logger.LogEvent(LogLevels.logVERBOSE, "{D2D13DC8-A561-4556-A401-9937922E8AF1}", LogCodes.METHOD_DESCRIPTION, LogModules.ASSOC_UL_STMACHINE,
                                "Issuing AABORT Indication Primitive", new string[] { "theAssociationId=" + this.AssociationId.ToString() });

                // The source value is passed through unchanged. The dispatcher later routes this
                // type to NotifyAAbortIndication.
                AAbortAcceptorIndication myAAbortAcceptorIndication = new AAbortAcceptorIndication(theSourceType);
                CollectIndicationsOrConfirmations(myAAbortAcceptorIndication);
            }
            catch (Exception e)
            {
                Logger.LogEvent(LogLevels.logERROR, "{C2CBB09C-98C2-430e-B00E-FE8BA635D3A7}", LogCodes.UNEXPECTED_METHOD_EXCEPTION, LogModules.ASSOC_UL,
                                e.Message, new string[] { "theAssociationId=" + this.AssociationId.ToString() });
                throw e;
            }
        }

        /// <summary>
        /// Unpacks a received A-ASSOCIATE-RQ into the indication that is queued for the association
        /// service. Item types other than those tested here are skipped.
        /// </summary>
        private void ourStateMachine_IssueAASSOCIATERQIndicationPrimitive(UpperLayer.PDU.AAssociateRQ theAAssociateRQ)
        {
            try
            {
                Logger.LogEvent(LogLevels.logVERBOSE, "{689F32D9-A3D2-49e6-AD5B-1D65D4BF0738}", LogCodes.METHOD_DESCRIPTION, LogModules.ASSOC_UL_STMACHINE,
                                "Issuing AASSOCIATERQ Indication Primitive", new string[] { "theAssociationId=" + this.AssociationId.ToString() });

                // Example: items [application context "n", RQ context id 1 with abstract syntax x
                // and transfer syntaxes a, b, RQ context id 3 with abstract syntax y and transfer
                // syntax a, user information U] give name "n", user information U's sub-items, and
                // two list entries (1, x, [a, b]) and (3, y, [a]).
                string myApplicationContextName = null;
                List<UpperLayer.PDU.Items.IPDUAItem> myUserInformation = new List<UpperLayer.PDU.Items.IPDUAItem>();
                // One entry per RQ presentation context item, in the order the items appear in the
                // PDU.
                List<Parameters.PresentationContextDefinitionListItem> myPresentationContextList = new List<Parameters.PresentationContextDefinitionListItem>();

                foreach (UpperLayer.PDU.Items.IPDUAItem myItem in theAAssociateRQ.Items)
                {
                    // If the PDU repeats the application context item, the last one wins. The name
                    // stays null when the item is absent.
                    if (myItem.PDUAItemType == UpperLayer.PDU.Items.PDUAItemTypes.APPLICATION_CONTEXT)
                    {
                        myApplicationContextName = ((UpperLayer.PDU.Items.ApplicationContextItem)myItem).ApplicationContextName;
                    }
                    else if (myItem.PDUAItemType == UpperLayer.PDU.Items.PDUAItemTypes.USER_INFORMATION)
                    {
                        // User information sub-items from every user information item are
                        // concatenated in PDU order.
                        myUserInformation.AddRange(((UpperLayer.PDU.Items.UserInfoItem)myItem).Items);
                    }
                    else if (myItem.PDUAItemType == UpperLayer.PDU.Items.PDUAItemTypes.RQ_PRESENTATION_CONTEXT)
                    {
                        // The id is copied as it is given. Nothing here checks for the same id
                        // appearing in more than one context.
                        byte myPresentationContextId = ((UpperLayer.PDU.Items.RQPresentationContextItem)myItem).PresentationContextId;
                        string myAbstractSintaxName = null;
                        List<string> myListTransferSintaxNames = new List<string>();
                        foreach (UpperLayer.PDU.Items.IPDUAItem mySubItem in ((UpperLayer.PDU.Items.RQPresentationContextItem)myItem).Items)
                        {
                            // Within one presentation context, the last abstract syntax sub-item
                            // wins, and the name stays null if there is none. Transfer syntaxes
                            // keep their PDU order, and an empty list is passed on as it is.
                            if (mySubItem.PDUAItemType == UpperLayer.PDU.Items.PDUAItemTypes.ABSTRACT_SYNTAX_SUBITEM)
                            {
                                myAbstractSintaxName = ((UpperLayer.PDU.Items.AbstractSyntaxSubItem)mySubItem).AbstractSyntaxName;
                            }
                            else if (mySubItem.PDUAItemType == UpperLayer.PDU.Items.PDUAItemTypes.TRANSFER_SYNTAX_SUBITEM)
                            {
                                myListTransferSintaxNames.Add(((UpperLayer.PDU.Items.TransferSyntaxSubItem)mySubItem).TransferSyntaxName);
                            }
                        }
                        // Every RQ presentation context item yields one entry, even when it holds
                        // no sub-items. Such an entry has a null abstract syntax and an empty
                        // transfer syntax list.
                        myPresentationContextList.Add(new Parameters.PresentationContextDefinitionListItem(myPresentationContextId,
                                                                                                           myAbstractSintaxName,
                                                                                                           myListTransferSintaxNames));
                    }
                }
                // The presentation addresses passed here are the ones fixed in the constructor,
                // not values read from the PDU.
                AAssociateAcceptorIndication myAAssociateAcceptorIndication = new AAssociateAcceptorIndication(myApplicationContextName,
                                                                                                               theAAssociateRQ.CallingAET,
                                                                                                               theAAssociateRQ.CalledAET,
                                                                                                               myUserInformation,
                                                                                                               ourCalledPresentationAddress,
                                                                                                               ourCallingPresentationAddress,
                                                                                                               myPresentationContextList);
                // The indication above takes the AE titles from the PDU in calling, called order,
                // and the two stored addresses in called, calling order. Their meaning follows the
                // parameter order of AAssociateAcceptorIndication. The dispatcher later delivers
                // the indication through NotifyAAssociateIndication.
                CollectIndicationsOrConfirmations(myAAssociateAcceptorIndication);
            }
            catch (Exception e)
            {
                Logger.LogEvent(LogLevels.logERROR, "{19DA2712-AE17-4ba8-A0EA-0C702822492B}", LogCodes.UNEXPECTED_METHOD_EXCEPTION, LogModules.ASSOC_UL,
                                e.Message, new string[] { "theAssociationId=" + this.AssociationId.ToString() });
                throw e;
            }
        }

        /// <summary>
        /// The result and reason are copied straight from the received RJ PDU.
        /// </summary>
        private void ourStateMachine_IssueAASSOCIATERJConfirmationPrimitive(UpperLayer.PDU.AAssociateRJ theAAssociateRJ)
        {
            try
            {
                Logger.LogEvent(LogLevels.logVERBOSE, "{25E95C38-3F99-4118-BB9A-0CEE237A64F1}", LogCodes.METHOD_DESCRIPTION, LogModules.ASSOC_UL_STMACHINE,
                                "Issue AASSOCIATERJ Confirmation Primitive", new string[] { "theAssociationId=" + this.AssociationId.ToString() });

                AAssociateRequestorConfirmationRJ myAAssociateRequestorConfirmationRJ = new AAssociateRequestorConfirmationRJ(theAAssociateRJ.ResultType,
                                                                                                                              theAAssociateRJ.ReasonType);
                // The confirmation reaches the association service through
                // NotifyAAssociateConfirmationRJ on the dispatcher thread.
                CollectIndicationsOrConfirmations(myAAssociateRequestorConfirmationRJ);
            }
            catch (Exception e)
            {
                Logger.LogEvent(LogLevels.logERROR, "{8C209F05-0F66-4738-9BA1-4D5947FAB30B}", LogCodes.UNEXPECTED_METHOD_EXCEPTION, LogModules.ASSOC_UL,
                                e.Message, new string[] { "theAssociationId=" + this.AssociationId.ToString() });
                throw e;
            }
        }

        /// <summary>
        /// Unpacks a received A-ASSOCIATE-AC into the confirmation that is queued for the
        /// association service. The overall result is always ACCEPTED, because rejections arrive
        /// through the RJ path. Per-context results come from the items themselves.
        /// </summary>
        private void ourStateMachine_IssueAASSOCIATEACConfirmationPrimitive(UpperLayer.PDU.AAssociateAC theAAssociateAC)
        {
            try
            {
                Logger.LogEvent(LogLevels.logVERBOSE, "{A67594FE-3B14-4a13-BE70-2837351AE7D7}", LogCodes.METHOD_DESCRIPTION, LogModules.ASSOC_UL_STMACHINE,
                                "Issue AASSOCIATEAC Confirmation Primitive", new string[] { "theAssociationId=" + this.AssociationId.ToString() });

                // Example: items [application context "n", AC context id 1 with result value r and
                // transfer syntax a, AC context id 3 with result value s and no sub-items] give
                // the entries (1, r cast, a) and (3, s cast, null). The overall result is
                // ACCEPTED.
                string myApplicationContextName = null;
                List<UpperLayer.PDU.Items.IPDUAItem> myUserInformation = new List<UpperLayer.PDU.Items.IPDUAItem>();
                List<Parameters.PresentationContextDefinitionResultListItem> myPresentationContextDefinitionResultList = new List<Parameters.PresentationContextDefinitionResultListItem>();
                foreach (UpperLayer.PDU.Items.IPDUAItem myItem in theAAssociateAC.Items)
                {
                    if (myItem.PDUAItemType == UpperLayer.PDU.Items.PDUAItemTypes.APPLICATION_CONTEXT)
                    {
                        myApplicationContextName = ((UpperLayer.PDU.Items.ApplicationContextItem)myItem).ApplicationContextName;
                    }
                    else if (myItem.PDUAItemType == UpperLayer.PDU.Items.PDUAItemTypes.USER_INFORMATION)
                    {
                        myUserInformation.AddRange(((UpperLayer.PDU.Items.UserInfoItem)myItem).Items);
                    }
                    else if (myItem.PDUAItemType == UpperLayer.PDU.Items.PDUAItemTypes.AC_PRESENTATION_CONTEXT)
                    {
                        // Contexts are reported in PDU order, one result entry per AC presentation
                        // context item.
                        byte myPresentationContextId = ((UpperLayer.PDU.Items.ACPresentationContextItem)myItem).PresentationContextId;
                        string myTransferSintaxName = null;
                        foreach (UpperLayer.PDU.Items.IPDUAItem mySubItem in ((UpperLayer.PDU.Items.ACPresentationContextItem)myItem).Items)
                        {
                            // Only transfer syntax sub-items are read. The last one wins, and the
                            // name stays null when a context has none, which is possible when the
                            // context was not accepted.
                            if (mySubItem.PDUAItemType == UpperLayer.PDU.Items.PDUAItemTypes.TRANSFER_SYNTAX_SUBITEM)
                            {
                                myTransferSintaxName = ((UpperLayer.PDU.Items.TransferSyntaxSubItem)mySubItem).TransferSyntaxName;
                            }
                        }
                        // The cast maps the result by its numeric value, the reverse of the
                        // mapping in the accept response handler. Both enums must keep matching
                        // values.
                        myPresentationContextDefinitionResultList.Add(new Parameters.PresentationContextDefinitionResultListItem(myPresentationContextId,
                                                                                                                                  (Parameters.PresentationContextDefinitionResultListItem.ResultTypes)((UpperLayer.PDU.Items.ACPresentationContextItem)myItem).ResultReasonType,
                                                                                                                                  myTransferSintaxName));
                    }
                }
                // Unlike the indication built for a received RQ, this confirmation carries no
                // presentation addresses, only the AE titles read from the AC PDU.
                AAssociateRequestorConfirmationAC myAAssociateRequestorConfirmationAC = new AAssociateRequestorConfirmationAC(myApplicationContextName,
                                                                                                                              theAAssociateAC.CallingAET,
                                                                                                                              theAAssociateAC.CalledAET,
                                                                                                                              myUserInformation,
                                                                                                                              AAssociateService.ResultTypes.ACCEPTED,
                                                                                                                              myPresentationContextDefinitionResultList);
                // The confirmation reaches the association service through
                // NotifyAAssociateConfirmationAC on the dispatcher thread.
                CollectIndicationsOrConfirmations(myAAssociateRequestorConfirmationAC);
            }
            catch (Exception e)
            {
                Logger.LogEvent(LogLevels.logERROR, "{CB712984-9797-45f6-8194-C7EF668A9301}", LogCodes.UNEXPECTED_METHOD_EXCEPTION, LogModules.ASSOC_UL,
                                e.Message, new string[] { "theAssociationId=" + this.AssociationId.ToString() });
                throw e;
            }
        }

        /// <summary>
        /// Closes only the TCP/IP connection. The association itself is released in BecomeIdle.
        /// </summary>
        private void ourStateMachine_CloseConnection()
        {
            try
            {
                Logger.LogEvent(LogLevels.logVERBOSE, "{46669DE9-5F66-4a5d-9F7E-A1A5D8CBB97A}", LogCodes.METHOD_DESCRIPTION, LogModules.ASSOC_UL_STMACHINE,
                                "Closing Connection", new string[] { "theAssociationId=" + this.AssociationId.ToString() });

                // The connector closes the connection registered under this association id. The
                // association object and its state machine stay in place until BecomeIdle or
                // OnTerminate.
                ourULServiceConnector_CloseTCPIPAssociation();
            }
            catch (Exception e)
            {
                Logger.LogEvent(LogLevels.logERROR, "{2F3D1116-7280-43d9-A70D-CEA9CB8E7B03}", LogCodes.UNEXPECTED_METHOD_EXCEPTION, LogModules.ASSOC_UL,
                                e.Message, new string[] { "theAssociationId=" + this.AssociationId.ToString() });
                throw e;
            }
        }

        /// <summary>
        /// Raised when the state machine reaches idle. It asks the connector to close this
        /// association.
        /// </summary>
        private void ourStateMachine_BecomeIdle()
        {
            try
            {
                Logger.LogEvent(LogLevels.logVERBOSE, "{A248084C-977D-4777-B871-2CCB8911FC8E}", LogCodes.METHOD_DESCRIPTION, LogModules.ASSOC_UL_STMACHINE,
                                "Become Idle", new string[] { "theAssociationId=" + this.AssociationId.ToString() });

                // Runs on the thread that raised the state machine action. Once the connector
                // closes the association, any later events depend on OnTerminate having run.
                ourULServiceConnector_CloseULAssociation();
            }
            catch (Exception e)
            {
                Logger.LogEvent(LogLevels.logERROR, "{4454B0C3-D8A1-4250-900F-1AF6F32F084A}", LogCodes.UNEXPECTED_METHOD_EXCEPTION, LogModules.ASSOC_UL,
                                e.Message, new string[] { "theAssociationId=" + this.AssociationId.ToString() });
                throw e;
            }
        }

        #endregion
        #region Handlers for ULAssociationService
        /// <summary>
        /// Logged under the association service's module with the call point id that service
        /// supplies, not a fixed id.
        /// </summary>
        private void ourAssociationService_UnexpectedError(System.Exception theException, string theCallPointID)
        {
            Logger.LogEvent(LogLevels.logERROR, theCallPointID, LogCodes.UNEXPECTED_METHOD_EXCEPTION, LogModules.ASSOC_UL_ASSSERVICE,
                            theException.Message, new string[] { "theAssociationId=" + this.AssociationId.ToString() });
        }

        /// <summary>
        /// Turns a local release request into an A-RELEASE-RQ event. On success the message is
        /// empty. On failure the message is the state machine's action error.
        /// </summary>
        private bool ourAssociationService_AReleaseRequestPrimitive(AReleaseRequestorRequest theAReleaseRequestorRequest, out string theErrorMessage)
        {
            try
            {
                Logger.LogEvent(LogLevels.logVERBOSE, "{66B524F0-1191-4dc8-9515-A19863AED868}", LogCodes.METHOD_DESCRIPTION, LogModules.ASSOC_UL_ASSSERVICE,
                                "Managing ARelease Request Primitive", new string[] { "theAssociationId=" + this.AssociationId.ToString() });

                // An AReleaseRQ is built with no arguments and handed to the state machine.
                // Whether and when it is sent is up to the state machine's SendARELEASERQPDU
                // action.
                UpperLayer.PDU.AReleaseRQ myAReleaseRQ = new UpperLayer.PDU.AReleaseRQ();
                // The third NotifyEvent argument, an address, is supplied only for
                // A_ASSOCIATE_REQUEST_LOCAL_USER in this class. Every other call passes null.
                ULStateMachine.NotifyEventResult myResult = ourStateMachine.NotifyEvent(ULStateMachine.Events.A_RELEASE_REQUEST_PRIMITIVE, myAReleaseRQ, null);
                if (myResult.ResultType == ULStateMachine.NotifyEventResult.ResultTypes.Success)
                {
                    theErrorMessage = "";
                    return true;
                }
                else
                {
                    // ActionResult is read only when the result is not Success. On success the
                    // message is the empty string, never null.
                    theErrorMessage = myResult.ActionResult.ErrorMessage;
                    return false;
                }
            }
            catch (Exception ex)
            {
                Logger.LogEvent(LogLevels.logERROR, "{50216B2F-93E6-4d37-94E8-4106E10E0138}", LogCodes.UNEXPECTED_METHOD_EXCEPTION, LogModules.ASSOC_UL,
                                ex.Message, new string[] { "theAssociationId=" + this.AssociationId.ToString() });
                throw ex;
            }
        }

        /// <summary>
        /// Turns a local release response into an A-RELEASE-RP event. No error text is returned,
        /// only whether the state machine reported success.
        /// </summary>
        private bool ourAssociationService_AReleaseResponsePrimitive(AReleaseAcceptorResponse theAReleaseAcceptorResponse)
        {
            try
            {
                Logger.LogEvent(LogLevels.logVERBOSE, "{7DF0B4BD-E8D5-459e-8B8A-1C9AD774F476}", LogCodes.METHOD_DESCRIPTION, LogModules.ASSOC_UL_ASSSERVICE,
                                "Managing ARelease Response Primitive", new string[] { "theAssociationId=" + this.AssociationId.ToString() });

                UpperLayer.PDU.AReleaseRP myAReleaseRP = new UpperLayer.PDU.AReleaseRP();
                // Any result other than Success gives false, and the state machine's error text is
                // not passed back.
                return (ourStateMachine.NotifyEvent(ULStateMachine.Events.A_RELEASE_RESPONSE_PRIMITIVE, myAReleaseRP, null).ResultType == ULStateMachine.NotifyEventResult.ResultTypes.Success);
            }
            catch (Exception e)
            {
                Logger.LogEvent(LogLevels.logERROR, "{E47884D2-28DF-4723-B926-D5DFFC50C1F9}}", LogCodes.UNEXPECTED_METHOD_EXCEPTION, LogModules.ASSOC_UL,
                                e.Message, new string[] { "theAssociationId=" + this.AssociationId.ToString() });
                throw e;
            }
        }

        /// <summary>
        /// Turns a local A-ASSOCIATE request into an A-ASSOCIATE-RQ PDU and drives the state
        /// machine through the two-step connect. The item order is the application context, then
        /// one presentation context per definition, then the user information.
        /// </summary>
        private bool ourAssociationService_AAssociateRequestPrimitive(AAssociateRequestorRequest theAAssociateRequestorRequest, out string theErrorMessage)
        {
            try
            {
                Logger.LogEvent(LogLevels.logVERBOSE, "{7820EED9-19CC-4332-AAB9-EBAF17ADF2D1}", LogCodes.METHOD_DESCRIPTION, LogModules.ASSOC_UL_ASSSERVICE,
                                "Managing AAssociate Request Primitive", new string[] { "theAssociationId=" + this.AssociationId.ToString() });

                // Example: application context "n" with definitions (1, x, [a, b]) and (3, y, [])
                // gives the items [application context n, RQ context 1 with abstract syntax x and
                // transfer syntaxes a, b, RQ context 3 with abstract syntax y only, user
                // information].
                List<UpperLayer.PDU.Items.IPDUAItem> myItems = new List<UpperLayer.PDU.Items.IPDUAItem>();
                myItems.Add(new UpperLayer.PDU.Items.ApplicationContextItem(theAAssociateRequestorRequest.ApplicationContextName));
                // Each definition becomes one RQ presentation context item. The abstract syntax
                // sub-item comes first, followed by every transfer syntax in list order. A
                // definition with no transfer syntaxes therefore yields an item that holds only
                // the abstract syntax.
                foreach (Parameters.PresentationContextDefinitionListItem myPresentationContextDefinition in theAAssociateRequestorRequest.PresentationContextDefinitionList)
                {
                    List<UpperLayer.PDU.Items.IPDUAItem> mySubItems = new List<UpperLayer.PDU.Items.IPDUAItem>();
                    mySubItems.Add(new UpperLayer.PDU.Items.AbstractSyntaxSubItem(myPresentationContextDefinition.AbstractSyntaxName));
                    foreach (string myTrn in myPresentationContextDefinition.TransferSyntaxNames)
                    {
                        mySubItems.Add(new UpperLayer.PDU.Items.TransferSyntaxSubItem(myTrn));
                    }
                    myItems.Add(new UpperLayer.PDU.Items.RQPresentationContextItem(myPresentationContextDefinition.Id, mySubItems));
                }
                // Exactly one user information item is added. It wraps the request's UserInfo as a
                // whole, even when UserInfo has no entries.
                myItems.Add(new UpperLayer.PDU.Items.UserInfoItem(theAAssociateRequestorRequest.UserInfo));

                // The AE titles go to the PDU constructor in called, calling order.
                UpperLayer.PDU.AAssociateRQ myAAssociateRQ = new UpperLayer.PDU.AAssociateRQ(theAAssociateRequestorRequest.CalledAET,
                                                                                             theAAssociateRequestorRequest.CallingAET,
                                                                                             myItems);
                // The first event carries no PDU, only the called address. From this event the
                // state machine raises IssueTransportConnectRequestPrimitive, which opens the
                // TCP/IP connection through the connector. The PDU built above is sent only with
                // the second event, once a stream exists.
                ULStateMachine.NotifyEventResult myResult = ourStateMachine.NotifyEvent(ULStateMachine.Events.A_ASSOCIATE_REQUEST_LOCAL_USER,
                                                                                        null,
                                                                                        theAAssociateRequestorRequest.CalledPresentationAddress);
                // The exchanger is created and started before TRANSPORT_CONNECTION_CONFIRM is
                // raised. The confirm event makes the state machine send the A-ASSOCIATE-RQ, and
                // the exchanger has to be reading by then to receive the peer's AC, RJ or abort
                // reply.
                if (myResult.ResultType == ULStateMachine.NotifyEventResult.ResultTypes.Success)
                {
                    TCPIP.TCPIPNetworkStream myStream = null;
                    // By now the state machine's IssueTransportConnectRequestPrimitive handler has
                    // opened the connection under this association id, so the connector can return
                    // its stream.
                    ourULServiceConnector_GetStream(out myStream);
                    InitializePDUExchanger(myStream);
                    this.ourPDUExchanger.Start();
                    myResult = ourStateMachine.NotifyEvent(ULStateMachine.Events.TRANSPORT_CONNECTION_CONFIRM, myAAssociateRQ, null);
                }
                else
                {
                    // When the connect step fails, the association is closed at once through the
                    // connector. The error message set here is the same one that is returned
                    // below.
                    theErrorMessage = myResult.ActionResult.ErrorMessage;
                    // The connector is called directly here, without the logging wrapper that
                    // BecomeIdle uses for the same operation.
                    this.ourULServiceConnector.CloseULAssociation(this.AssociationId);
                }
                // This tests the result of whichever event ran last: the connect event if it
                // failed, otherwise the confirm event.
                if (myResult.ResultType == ULStateMachine.NotifyEventResult.ResultTypes.Success)
                {
                    theErrorMessage = "";
                    return true;
                }
                else
                {
                    // On the confirm path the message comes from the confirm event's result. On
                    // the connect-failure path it is the same message already set above.
                    theErrorMessage = myResult.ActionResult.ErrorMessage;
                    return false;
                }
            }
            catch (Exception e)
            {
                Logger.LogEvent(LogLevels.logERROR, "{ADC0AF41-C782-4ece-9B42-C1CCBD812CFA}", LogCodes.UNEXPECTED_METHOD_EXCEPTION, LogModules.ASSOC_UL,
                                e.Message, new string[] { "theAssociationId=" + this.AssociationId.ToString() });
                throw e;
            }
        }

        /// <summary>
        /// Turns the local reject response into an A-ASSOCIATE-RJ PDU. The source is always the
        /// service user, while the result and diagnostic come from the caller.
        /// </summary>
        private bool ourAssociationService_AAssociateResponseRJPrimitive(AAssociateAcceptorResponseRJ theAAssociateAcceptorResponseRJ)
        {
            try
            {
                Logger.LogEvent(LogLevels.logVERBOSE, "{FDF0ACC7-6E84-4375-9EB7-D220B49EAE49}", LogCodes.METHOD_DESCRIPTION, LogModules.ASSOC_UL_ASSSERVICE,
                                "Managing AAssociate ResponseRJ Primitive", new string[] { "theAssociationId=" + this.AssociationId.ToString() });

                // The result and diagnostic come from the caller and are passed through unchanged,
                // while the source is fixed.
                UpperLayer.PDU.AAssociateRJ myAAssociateRJ = new UpperLayer.PDU.AAssociateRJ(theAAssociateAcceptorResponseRJ.Result,
                                                                                             AAssociateService.SourceTypes.DICOM_UL_SERVICE_USER,
                                                                                             theAAssociateAcceptorResponseRJ.Diagnostic);
                // Any result other than Success gives false. No error text reaches the association
                // service from this path.
                return (ourStateMachine.NotifyEvent(ULStateMachine.Events.A_ASSOCIATE_RESPONSE_PRIMITIVE_REJECT, myAAssociateRJ, null).ResultType == ULStateMachine.NotifyEventResult.ResultTypes.Success);
            }
            catch (Exception e)
            {
                Logger.LogEvent(LogLevels.logERROR, "{00EA534B-F152-47c9-95E6-A78D82F2E2BB}", LogCodes.UNEXPECTED_METHOD_EXCEPTION, LogModules.ASSOC_UL,
                                e.Message, new string[] { "theAssociationId=" + this.AssociationId.ToString() });
                throw e;
            }
        }

        /// <summary>
        /// Turns the local accept response into an A-ASSOCIATE-AC PDU. Each result entry carries
        /// exactly one transfer syntax sub-item.
        /// </summary>
        private bool ourAssociationService_AAssociateResponseACPrimitive(AAssociateAcceptorResponseAC theAAssociateAcceptorResponseAC)
        {
            try
            {
                Logger.LogEvent(LogLevels.logVERBOSE, "{DB1CB7F4-24C1-44ec-B386-6434DE8EE221}", LogCodes.METHOD_DESCRIPTION, LogModules.ASSOC_UL_ASSSERVICE,
                                "Managing AAssociate ResponseAC Primitive", new string[] { "theAssociationId=" + this.AssociationId.ToString() });

                // Example: a result list [(1, r, "a"), (3, s, "b")] gives the items [application
                // context, AC context 1 with result r cast and transfer syntax a, AC context 3
                // with result s cast and transfer syntax b, user information].
                List<UpperLayer.PDU.Items.IPDUAItem> myItems = new List<UpperLayer.PDU.Items.IPDUAItem>();
                myItems.Add(new UpperLayer.PDU.Items.ApplicationContextItem(theAAssociateAcceptorResponseAC.ApplicationContextName));
                foreach (Parameters.PresentationContextDefinitionResultListItem myPresentationContextDefinitionResult in theAAssociateAcceptorResponseAC.PresentationContextDefinitionResultList)
                {
                    List<UpperLayer.PDU.Items.IPDUAItem> mySubItems = new List<UpperLayer.PDU.Items.IPDUAItem>();
                    mySubItems.Add(new UpperLayer.PDU.Items.TransferSyntaxSubItem(myPresentationContextDefinitionResult.TransferSyntaxName));
                    // The cast maps the result by its numeric value. The result enum in the
                    // parameters and the item's ResultReasonTypes enum must keep matching values,
                    // or the peer will receive the wrong result. The reverse cast in the AC
                    // confirmation handler depends on the same rule.
                    myItems.Add(new UpperLayer.PDU.Items.ACPresentationContextItem(myPresentationContextDefinitionResult.Id, 
                                                                                   (UpperLayer.PDU.Items.ACPresentationContextItem.ResultReasonTypes)myPresentationContextDefinitionResult.ResultType,
                                                                                   mySubItems));
                }
                myItems.Add(new UpperLayer.PDU.Items.UserInfoItem(theAAssociateAcceptorResponseAC.UserInfo));
                // The AE titles are passed in called, calling order, the same order used for the
                // RQ built for a request.
                UpperLayer.PDU.AAssociateAC myAAssociateAC = new UpperLayer.PDU.AAssociateAC(theAAssociateAcceptorResponseAC.CalledAET,
                                                                                             theAAssociateAcceptorResponseAC.CallingAET,
                                                                                             myItems);
                return ourStateMachine.NotifyEvent(ULStateMachine.Events.A_ASSOCIATE_RESPONSE_PRIMITIVE_ACCEPT, myAAssociateAC, null).ResultType == ULStateMachine.NotifyEventResult.ResultTypes.Success;
            }
            catch (Exception e)
            {
                Logger.LogEvent(LogLevels.logERROR, "{784F7F63-F7BC-484f-9C1A-106FFCECC6E4}", LogCodes.UNEXPECTED_METHOD_EXCEPTION, LogModules.ASSOC_UL,
                                e.Message, new string[] { "theAssociationId=" + this.AssociationId.ToString() });
                throw e;
            }
        }

        /// <summary>
        /// Turns a local A-ABORT request into an A-ABORT-RQ PDU. The reason is always "not
        /// specified" and the source is always the service user. After the state machine accepts
        /// the event, this call blocks until the state machine reports idle or the wait times out.
        /// </summary>
        private bool ourAssociationService_AAbortRequestPrimitive(AAbortRequestorRequest theAAbortRequestorRequest, out string theErrorMessage)
        {
            try
            {
                Logger.LogEvent(LogLevels.logVERBOSE, "{A34C5E97-6314-4821-BB7B-81D0E06FA33E}", LogCodes.METHOD_DESCRIPTION, LogModules.ASSOC_UL_ASSSERVICE,
                                "Managing AAbort Request Primitive", new string[] { "theAssociationId=" + this.AssociationId.ToString() });

                // Both values are fixed, so nothing in theAAbortRequestorRequest affects the PDU
                // built here.
                UpperLayer.PDU.AAbortRQ myAAbortRQ = new UpperLayer.PDU.AAbortRQ(AAbortService.ReasonTypes.REASON_NOT_SPECIFIED, AAbortService.SourceTypes.DICOM_UL_SERVICE_USER);
                ULStateMachine.NotifyEventResult myResult = ourStateMachine.NotifyEvent(ULStateMachine.Events.A_ABORT_REQUEST_PRIMITIVE, myAAbortRQ, null);
                if (myResult.ResultType == ULStateMachine.NotifyEventResult.ResultTypes.Success)
                {
                    // The wait is twice the ARTIM timeout, in seconds. TimeSpan(0, 0, s) takes
                    // hours, minutes and seconds, so an ARTIM timeout of 30 gives a 60 second
                    // wait. If the wait expires, the method returns false even though the abort
                    // was already handed to the state machine.
                    if (ourStateMachine.WaitForIdleStatus(new TimeSpan(0, 0, ourARTIMTimer.ARTIMTimeout * 2)))
                    {
                        theErrorMessage = "";
                        return true;
                    }
                    else
                    {
                        theErrorMessage = "Timeout expired waiting idle status";
                        return false;
                    }
                }
                else
                {
                    // If the state machine refuses the abort event, no wait happens and its error
                    // text is returned at once.
                    theErrorMessage = myResult.ActionResult.ErrorMessage;
                    return false;
                }
            }
            catch (Exception ex)
            {
                Logger.LogEvent(LogLevels.logERROR, "{B990B498-E5C9-4682-81A8-1B53EAC07EEE}", LogCodes.UNEXPECTED_METHOD_EXCEPTION, LogModules.ASSOC_UL,
                                ex.Message, new string[] { "theAssociationId=" + this.AssociationId.ToString() });
                throw ex;
            }
        }

        /// <summary>
        /// Called when the association service is ready to accept. The connector is asked to create
        /// the AE-level association for this association id.
        /// </summary>
        private void ourAssociationService_AAssociateAcceptorIsReady()
        {
            try
            {
                Logger.LogEvent(LogLevels.logVERBOSE, "{8B065241-3216-4f1a-9DA3-3240E671B9B8}", LogCodes.METHOD_DESCRIPTION, LogModules.ASSOC_UL_ASSSERVICE,
                                "AAssociate Acceptor Is Ready", new string[] { "theAssociationId=" + this.AssociationId.ToString() });
                // Unlike the other association service handlers, this one does not touch the state
                // machine. It only tells the connector to create the AE association for this id.
                ourULServiceConnector_CreateAEAssociation();
            }
            catch (Exception e)
            {
                Logger.LogEvent(LogLevels.logERROR, "{B279FF29-6BBC-4d67-A0A5-58C83A43E17A}", LogCodes.UNEXPECTED_METHOD_EXCEPTION, LogModules.ASSOC_UL,
                                e.Message, new string[] { "theAssociationId=" + this.AssociationId.ToString() });
                throw e;
            }
        }
        #endregion
        #region Handlers for ULDataService
        private void ourDataService_UnexpectedError(System.Exception theException, string theCallPointID)
        {
            // Logged under the data service's module with the call point id that service supplies.
            Logger.LogEvent(LogLevels.logERROR, theCallPointID, LogCodes.UNEXPECTED_METHOD_EXCEPTION, LogModules.ASSOC_UL_DTSERVICE,
                            theException.Message, new string[] { "theAssociationId=" + this.AssociationId.ToString() });
        }

        /// <summary>
        /// Wraps the request's presentation data values in one P-DATA-TF PDU. The method returns
        /// true only when the state machine reports success.
        /// </summary>
        private bool ourDataService_PDataRequestPrimitive(PDataRequestorRequest thePDataRequestorRequest)
        {
            try
            {
                Logger.LogEvent(LogLevels.logVERBOSE, "{E45524AA-30E7-4213-825F-E414A64C79DB}", LogCodes.METHOD_DESCRIPTION, LogModules.ASSOC_UL_DTSERVICE,
                                "Managing PData Request Primitive", new string[] { "theAssociationId=" + this.AssociationId.ToString() });

                // All presentation data values of one request go into a single PDU. This method
                // neither splits them nor checks their size against theMaxPDUSize.
                UpperLayer.PDU.PDataTF myPDataTF = new UpperLayer.PDU.PDataTF(thePDataRequestorRequest.PresentationDataValueItems);
                // On false, the state machine's error text is not passed back to the data service.
                return (this.ourStateMachine.NotifyEvent(ULStateMachine.Events.P_DATA_REQUEST_PRIMITIVE, myPDataTF, null).ResultType == ULStateMachine.NotifyEventResult.ResultTypes.Success);
            }
            catch (Exception e)
            {
                Logger.LogEvent(LogLevels.logERROR, "{C990EB3D-AA54-49a2-A800-10EF6318547A}", LogCodes.UNEXPECTED_METHOD_EXCEPTION, LogModules.ASSOC_UL,
                                e.Message, new string[] { "theAssociationId=" + this.AssociationId.ToString() });
                throw e;
            }
        }

        /// <summary>
        /// Lets the data service take a P-DATA indication directly instead of waiting for the
        /// dispatcher thread. It uses the same lock as the dispatcher, so each queued item is
        /// delivered once, either here or there. It returns false and sets the response to null
        /// when the queue is empty or when the head of the queue is anything other than a P-DATA
        /// indication. Only the head is examined, so a P-DATA item queued behind a release or abort
        /// indication stays queued until the dispatcher has delivered the items ahead of it.
        /// </summary>
        private bool ourDataService_CheckPDataResponsePrimitive(out PDataRequestorResponse thePDataRequestorResponse)
        {
            lock (ourIssuedIndicationsOrConfirmationsQueueLock)
            {
                if (this.ourIssuedIndicationsOrConfirmationsQueue.Count > 0)
                {
                    // Peek leaves a non-P-DATA head in place for the dispatcher, so the queue
                    // order seen by the association service is never changed here.
                    if (this.ourIssuedIndicationsOrConfirmationsQueue.Peek() is PDataAcceptorIndication)
                    {
                        // Dequeue happens inside the same lock as the Peek, so the dispatcher
                        // cannot remove this item between the type test and the removal.
                        IIndicationOrConfirmation myIndicationOrConfirmation = (IIndicationOrConfirmation)this.ourIssuedIndicationsOrConfirmationsQueue.Dequeue();
                        // An item taken here never reaches the dispatcher. Its presentation data
                        // values go back to the data service as a requestor response instead of
                        // through NotifyPDataIndication.
                        thePDataRequestorResponse = new PDataRequestorResponse(((PDataAcceptorIndication)myIndicationOrConfirmation).PresentationDataValueItems);
                        return true;
                    }
                }
            }
            thePDataRequestorResponse = null;
            return false;
        }
        #endregion
        #region Handlers for ULPDUExchanger
        private void ourPDUExchanger_UnexpectedError(System.Exception theException, string theCallPointID)
        {
            // Logged under the exchanger's module with the call point id the exchanger supplies.
            Logger.LogEvent(LogLevels.logERROR, theCallPointID, LogCodes.UNEXPECTED_METHOD_EXCEPTION, LogModules.ASSOC_UL_PDUEXCH,
                            theException.Message, new string[] { "theAssociationId=" + this.AssociationId.ToString() });
        }

        /// <summary>
        /// A PDU the exchanger cannot parse is neither dumped nor queued. It only drives the state
        /// machine's invalid-PDU transition.
        /// </summary>
        private void ourPDUExchanger_ReceivedUnrecognizedPDU()
        {
            try
            {
                Logger.LogEvent(LogLevels.logVERBOSE, "{6E5C5CAB-4323-4930-A98A-750EEFAE2456}", LogCodes.METHOD_DESCRIPTION, LogModules.ASSOC_UL_PDUEXCH,
                                "Received Unrecognized PDU", new string[] { "theAssociationId=" + this.AssociationId.ToString() });
                // The NotifyEvent result is ignored, as in every received-PDU handler here. Only
                // exceptions get back to the exchanger.
                this.ourStateMachine.NotifyEvent(ULStateMachine.Events.UNRECOGNIZED_INVALID_PDU, null, null);
            }
            catch (Exception e)
            {
                Logger.LogEvent(LogLevels.logERROR, "{D0952287-B25A-4621-987E-8D81B451D782}", LogCodes.UNEXPECTED_METHOD_EXCEPTION, LogModules.ASSOC_UL,
                                e.Message, new string[] { "theAssociationId=" + this.AssociationId.ToString() });
                throw e;
            }
        }

        /// <summary>
        /// Every received PDU is dumped to the log before the state machine sees it, so the log
        /// order matches the order of arrival.
        /// </summary>
        private void ourPDUExchanger_ReceivedPDataTFPDU(UpperLayer.PDU.PDataTF thePDataTF)
        {
            try
            {
                Logger.LogEvent(LogLevels.logVERBOSE, "{C7ED93A5-9D32-4615-A2C8-4F81BF263F4D}", LogCodes.METHOD_DESCRIPTION, LogModules.ASSOC_UL_PDUEXCH,
                                "Received PDataTF PDU", new string[] { "theAssociationId=" + this.AssociationId.ToString() });
                Logger.LogEvent(LogLevels.logINFORM, "{0654B282-7C14-4b96-8FD2-9D2392AFD3CD}", LogCodes.METHOD_PROCESS_INFO, LogModules.ASSOC_UL_PDUEXCH,
                                "Received PDU", new string[] { "theAssociationId=" + this.AssociationId.ToString() });
                foreach (string myDumpLine in thePDataTF.Dump())
                {
                    Logger.LogEvent(LogLevels.logINFORM, "{A15B1113-25A2-4e69-AD74-C42D18D90397}", LogCodes.METHOD_PROCESS_DATA, LogModules.ASSOC_UL_PDUEXCH,
                                    myDumpLine, new string[] { "theAssociationId=" + this.AssociationId.ToString() });
                }

                // If the state machine answers with IssuePDATAIndicationPrimitive, the PDU's items
                // are queued for the data service.
                this.ourStateMachine.NotifyEvent(ULStateMachine.Events.P_DATA_TF_PDU, thePDataTF, null);
            }
            catch (Exception e)
            {
                Logger.LogEvent(LogLevels.logERROR, "{CDE32A71-3F4B-477c-9DB1-687985DDC04D}}", LogCodes.UNEXPECTED_METHOD_EXCEPTION, LogModules.ASSOC_UL,
                                e.Message, new string[] { "theAssociationId=" + this.AssociationId.ToString() });
                // Rethrown into the exchanger that raised the received-PDU event. The same applies
                // to every received-PDU handler below.
                throw e;
            }
        }

        private void ourPDUExchanger_ReceivedAReleaseRQPDU(UpperLayer.PDU.AReleaseRQ theAReleaseRQ)
        {
            try
            {
                Logger.LogEvent(LogLevels.logVERBOSE, "{BDA14FF0-441C-4692-9919-A1B1C50189D1}", LogCodes.METHOD_DESCRIPTION, LogModules.ASSOC_UL_PDUEXCH,
                                "Received AReleaseRQ PDU", new string[] { "theAssociationId=" + this.AssociationId.ToString() });
                Logger.LogEvent(LogLevels.logINFORM, "{855B67C4-A7A9-4da6-BFDF-00B29D1BF7AB}", LogCodes.METHOD_PROCESS_INFO, LogModules.ASSOC_UL_PDUEXCH,
                                "Received PDU", new string[] { "theAssociationId=" + this.AssociationId.ToString() });
                foreach (string myDumpLine in theAReleaseRQ.Dump())
                {
                    Logger.LogEvent(LogLevels.logINFORM, "{8E8FF197-BD8A-49d1-A80B-1252D194CD7E}", LogCodes.METHOD_PROCESS_DATA, LogModules.ASSOC_UL_PDUEXCH,
                                    myDumpLine, new string[] { "theAssociationId=" + this.AssociationId.ToString() });
                }
                // If the state machine answers with IssueARELEASEIndicationPrimitive, a release
                // indication is queued for the association service behind any waiting items.
                this.ourStateMachine.NotifyEvent(ULStateMachine.Events.A_RELEASE_RQ_PDU, theAReleaseRQ, null);
            }
            catch (Exception e)
            {
                Logger.LogEvent(LogLevels.logERROR, "{BD83648E-CF6C-4944-8D2C-7908FD77BC8B}", LogCodes.UNEXPECTED_METHOD_EXCEPTION, LogModules.ASSOC_UL,
                                e.Message, new string[] { "theAssociationId=" + this.AssociationId.ToString() });
                throw e;
            }
        }

        private void ourPDUExchanger_ReceivedAReleaseRPPDU(UpperLayer.PDU.AReleaseRP theAReleaseRP)
        {
            try
            {
                Logger.LogEvent(LogLevels.logVERBOSE, "{FD41F0C4-52EB-403b-9DDC-721135B078C0}", LogCodes.METHOD_DESCRIPTION, LogModules.ASSOC_UL_PDUEXCH,
                                "Received AReleaseRP PDU", new string[] { "theAssociationId=" + this.AssociationId.ToString() });
                Logger.LogEvent(LogLevels.logINFORM, "{073C05CE-7C33-47bc-B2DA-62B98EA29E44}", LogCodes.METHOD_PROCESS_INFO, LogModules.ASSOC_UL_PDUEXCH,
                                "Received PDU", new string[] { "theAssociationId=" + this.AssociationId.ToString() });
                foreach (string myDumpLine in theAReleaseRP.Dump())
                {
                    Logger.LogEvent(LogLevels.logINFORM, "{76EE348F-4201-43b6-9473-B27A943F5B94}", LogCodes.METHOD_PROCESS_DATA, LogModules.ASSOC_UL_PDUEXCH,
                                    myDumpLine, new string[] { "theAssociationId=" + this.AssociationId.ToString() });
                }
                // If the state machine answers with IssueARELEASEConfirmationPrimitive, a
                // confirmation carrying no data is queued.
                this.ourStateMachine.NotifyEvent(ULStateMachine.Events.A_RELEASE_RP_PDU, theAReleaseRP, null);
            }
            catch (Exception e)
            {
                Logger.LogEvent(LogLevels.logERROR, "{0C8F73C9-A786-4114-A600-7AE607C9F067}", LogCodes.UNEXPECTED_METHOD_EXCEPTION, LogModules.ASSOC_UL,
                                e.Message, new string[] { "theAssociationId=" + this.AssociationId.ToString() });
                throw e;
            }
        }

        private void ourPDUExchanger_ReceivedAAssociateRQPDU(UpperLayer.PDU.AAssociateRQ theAAssociateRQ)
        {
            try
            {
                Logger.LogEvent(LogLevels.logVERBOSE, "{DDD854DC-DADC-42d5-A849-3BA2203109B9}", LogCodes.METHOD_DESCRIPTION, LogModules.ASSOC_UL_PDUEXCH,
                                "Received AAssociateRQP DU", new string[] { "theAssociationId=" + this.AssociationId.ToString() });
                Logger.LogEvent(LogLevels.logINFORM, "{01DB3E7F-A818-4986-819E-92AE3B7AA6EE}", LogCodes.METHOD_PROCESS_INFO, LogModules.ASSOC_UL_PDUEXCH,
                                "Received PDU", new string[] { "theAssociationId=" + this.AssociationId.ToString() });
                foreach (string myDumpLine in theAAssociateRQ.Dump())
                {
                    Logger.LogEvent(LogLevels.logINFORM, "{EDFFF39E-21DE-47b9-BCFA-4B189B15BEAB}", LogCodes.METHOD_PROCESS_DATA, LogModules.ASSOC_UL_PDUEXCH,
                                    myDumpLine, new string[] { "theAssociationId=" + this.AssociationId.ToString() });
                }
                // If the state machine answers with IssueAASSOCIATEIndicationPrimitive, the PDU is
                // unpacked by ourStateMachine_IssueAASSOCIATERQIndicationPrimitive.
                this.ourStateMachine.NotifyEvent(ULStateMachine.Events.A_ASSOCIATE_RQ_PDU_RECEIVED, theAAssociateRQ, null);
            }
            catch (Exception e)
            {
                Logger.LogEvent(LogLevels.logERROR, "{49B07F63-ADC0-4b24-AF2C-A0575A5046A8}", LogCodes.UNEXPECTED_METHOD_EXCEPTION, LogModules.ASSOC_UL,
                                e.Message, new string[] { "theAssociationId=" + this.AssociationId.ToString() });
                throw e;
            }
        }

        private void ourPDUExchanger_ReceivedAAssociateRJPDU(UpperLayer.PDU.AAssociateRJ theAAssociateRJ)
        {
            try
            {
                Logger.LogEvent(LogLevels.logVERBOSE, "{1A05650A-7025-45a0-A2F6-DFE509C5FA3A}", LogCodes.METHOD_DESCRIPTION, LogModules.ASSOC_UL_PDUEXCH,
                                "Received AAssociateRJ PDU", new string[] { "theAssociationId=" + this.AssociationId.ToString() });
                Logger.LogEvent(LogLevels.logINFORM, "{06C7F557-A626-418b-A345-05BE5FC99254}", LogCodes.METHOD_PROCESS_INFO, LogModules.ASSOC_UL_PDUEXCH,
                                "Received PDU", new string[] { "theAssociationId=" + this.AssociationId.ToString() });
                foreach (string myDumpLine in theAAssociateRJ.Dump())
                {
                    Logger.LogEvent(LogLevels.logINFORM, "{7BCFCF12-67C9-4642-B551-6813A66563F7}", LogCodes.METHOD_PROCESS_DATA, LogModules.ASSOC_UL_PDUEXCH,
                                    myDumpLine, new string[] { "theAssociationId=" + this.AssociationId.ToString() });
                }
                // If the state machine answers with IssueAASSOCIATERJConfirmationPrimitive, only
                // the PDU's result and reason reach the association service.
                this.ourStateMachine.NotifyEvent (ULStateMachine.Events.A_ASSOCIATE_RJ_PDU_RECEIVED, theAAssociateRJ, null);
            }
            catch (Exception e)
            {
                Logger.LogEvent(LogLevels.logERROR, "{8DB56D4F-CEBE-42d7-A16F-4E8A0BCA52FC}", LogCodes.UNEXPECTED_METHOD_EXCEPTION, LogModules.ASSOC_UL,
                                e.Message, new string[] { "theAssociationId=" + this.AssociationId.ToString() });
                throw e;
            }
        }

        private void ourPDUExchanger_ReceivedAAssociateACPDU(UpperLayer.PDU.AAssociateAC theAAssociateAC)
        {
            try
            {
                Logger.LogEvent(LogLevels.logVERBOSE, "{506C5C2D-6463-4834-B0FB-16D168015D6D}", LogCodes.METHOD_DESCRIPTION, LogModules.ASSOC_UL_PDUEXCH,
                                "Received AAssociateAC PDU", new string[] { "theAssociationId=" + this.AssociationId.ToString() });
                Logger.LogEvent(LogLevels.logINFORM, "{883AE869-F359-4b42-9182-AE29E53CA545}", LogCodes.METHOD_PROCESS_INFO, LogModules.ASSOC_UL_PDUEXCH,
                                "Received PDU", new string[] { "theAssociationId=" + this.AssociationId.ToString() });
                foreach (string myDumpLine in theAAssociateAC.Dump())
                {
                    Logger.LogEvent(LogLevels.logINFORM, "{7A3C39D1-F911-4474-AB03-99BD89AF2203}", LogCodes.METHOD_PROCESS_DATA, LogModules.ASSOC_UL_PDUEXCH,
                                    myDumpLine, new string[] { "theAssociationId=" + this.AssociationId.ToString() });
                }
                // If the state machine answers with IssueAASSOCIATEACConfirmationPrimitive, the
                // PDU is unpacked into a confirmation whose overall result is ACCEPTED.
                this.ourStateMachine.NotifyEvent(ULStateMachine.Events.A_ASSOCIATE_AC_PDU_RECEIVED, theAAssociateAC, null);
            }
            catch (Exception e)
            {
                Logger.LogEvent(LogLevels.logERROR, "{724F243E-3124-48a3-B372-289820774B7D}", LogCodes.UNEXPECTED_METHOD_EXCEPTION, LogModules.ASSOC_UL,
                                e.Message, new string[] { "theAssociationId=" + this.AssociationId.ToString() });
                throw e;
            }
        }

        private void ourPDUExchanger_ReceivedAAbortRQPDU(UpperLayer.PDU.AAbortRQ theAAbortRQ)
        {
            try
            {
                Logger.LogEvent(LogLevels.logVERBOSE, "{2BD34DEB-548A-4763-B3B7-199CD2FF55AF}", LogCodes.METHOD_DESCRIPTION, LogModules.ASSOC_UL_PDUEXCH,
                                "Received AAbortRQ PDU", new string[] { "theAssociationId=" + this.AssociationId.ToString() });
                Logger.LogEvent(LogLevels.logINFORM, "{CB4427B7-6BB2-4741-A599-ABF11C899B40}", LogCodes.METHOD_PROCESS_INFO, LogModules.ASSOC_UL_PDUEXCH,
                                "Received PDU", new string[] { "theAssociationId=" + this.AssociationId.ToString() });
                foreach (string myDumpLine in theAAbortRQ.Dump())
                {
                    Logger.LogEvent(LogLevels.logINFORM, "{63FF2582-EB3E-4d34-8EF4-E2647039A056}", LogCodes.METHOD_PROCESS_DATA, LogModules.ASSOC_UL_PDUEXCH,
                                    myDumpLine, new string[] { "theAssociationId=" + this.AssociationId.ToString() });
                }
                // The received abort reaches the association service only if the state machine
                // raises one of the two abort indication actions.
                this.ourStateMachine.NotifyEvent(ULStateMachine.Events.A_ABORT_PDU, theAAbortRQ, null);
            }
            catch (Exception e)
            {
                Logger.LogEvent(LogLevels.logERROR, "{EEC48F09-6F45-4e60-849F-24A18B6495E4}", LogCodes.UNEXPECTED_METHOD_EXCEPTION, LogModules.ASSOC_UL, 
                                e.Message, new string[] { "theAssociationId=" + this.AssociationId.ToString() });
                throw e;
            }
        }

        /// <summary>
        /// The TCP/IP association is closed before the state machine is told that the connection
        /// has closed, so the close happens even when the state machine event throws.
        /// </summary>
        private void ourPDUExchanger_StreamEnd()
        {
            try
            {
                Logger.LogEvent(LogLevels.logVERBOSE, "{A01257CC-933B-4f14-B86A-592A4756972E}", LogCodes.METHOD_DESCRIPTION, LogModules.ASSOC_UL_PDUEXCH, 
                                "Stream End", new string[] { "theAssociationId=" + this.AssociationId.ToString() });
                // If the connector throws here, the state machine event below is skipped, and the
                // exception is logged and rethrown to the exchanger.
                this.ourULServiceConnector_CloseTCPIPAssociation();
                // Both payload arguments are null. The close indication carries neither a PDU nor
                // an address.
                this.ourStateMachine.NotifyEvent(ULStateMachine.Events.TRANSPORT_CONNECTION_CLOSED_INDICATION, null, null);
            }
            catch (Exception e)
            {
                Logger.LogEvent(LogLevels.logERROR, "{E418A756-08D3-40ba-B375-D3B4A527446A}", LogCodes.UNEXPECTED_METHOD_EXCEPTION, LogModules.ASSOC_UL, 
                                e.Message, new string[] { "theAssociationId=" + this.AssociationId.ToString() });
                throw e;
            }
        }
        #endregion
        #region Handlers for ULArtimTimer
        private void ourARTIMTimer_UnexpectedError(System.Exception theException, string theCallPointID)
        {
            // Logged under the timer's module with the call point id the timer supplies.
            Logger.LogEvent(LogLevels.logERROR, theCallPointID, LogCodes.UNEXPECTED_METHOD_EXCEPTION, LogModules.ASSOC_UL_ARTIM,
                            theException.Message, new string[] { "theAssociationId=" + this.AssociationId.ToString() });
        }

        /// <summary>
        /// Runs on the timer's thread, so this state machine event can arrive at the same time as
        /// events from the exchanger's thread.
        /// </summary>
        private void ourARTIMTimer_Timedout()
        {
            try
            {
                Logger.LogEvent(LogLevels.logVERBOSE, "{02E48DC2-BE61-4177-B22C-B1F71250F623}", LogCodes.METHOD_DESCRIPTION, LogModules.ASSOC_UL_ARTIM, 
                                "Timeout expired", new string[] { "theAssociationId=" + this.AssociationId.ToString() });
                // No PDU or address comes with the expiry. What follows depends on the state the
                // state machine is in when the event arrives.
                this.ourStateMachine.NotifyEvent(ULStateMachine.Events.ARTIM_TIMER_EXPIRED, null, null);
            }
            catch (Exception e)
            {
                Logger.LogEvent(LogLevels.logERROR, "{66DAA644-3FCD-4686-8AF1-CB6EFF12CB33}", LogCodes.UNEXPECTED_METHOD_EXCEPTION, LogModules.ASSOC_UL, 
                                e.Message, new string[] { "theAssociationId=" + this.AssociationId.ToString() });
                // Rethrown into the timer that raised Timedout.
                throw e;
            }
        }
        #endregion

        #region Wrappers around the ULServiceConnector
        /// <summary>
        /// The association id is always passed to the connector. The connector identifies the
        /// connection by that id, and by no other value.
        /// </summary>
        private bool ourULServiceConnector_CreateTCPIPAssociation(TCPIP.PresentationAddress theRemoteAddress, out string theErrorMessage)
        {
            try
            {
                Logger.LogEvent(LogLevels.logVERBOSE, "{5BE4DAB9-13B1-403b-9D1C-F051087BAD8D}", LogCodes.METHOD_DESCRIPTION, LogModules.ASSOC_UL_ARTIM,
                                "Creating TCPIP Association", new string[] { "theAssociationId=" + this.AssociationId.ToString() });

                // Called only from the transport connect handler. The boolean and the message come
                // from the connector unchanged.
                return this.ourULServiceConnector.CreateTCPIPAssociation(theRemoteAddress, this.AssociationId, out theErrorMessage);
            }
            catch (Exception e)
            {
                Logger.LogEvent(LogLevels.logERROR, "{27074FC8-66B3-4f29-B066-1AF1E20F388E}", LogCodes.UNEXPECTED_METHOD_EXCEPTION, LogModules.ASSOC_UL,
                                e.Message, new string[] { "theAssociationId=" + this.AssociationId.ToString() });
                throw e;
            }
        }

        private void ourULServiceConnector_CloseTCPIPAssociation()
        {
            try
            {
                Logger.LogEvent(LogLevels.logVERBOSE, "{72154E97-D273-4482-9658-305581428A95}", LogCodes.METHOD_DESCRIPTION, LogModules.ASSOC_UL_ARTIM,
                                "Closing TCPIP Association", new string[] { "theAssociationId=" + this.AssociationId.ToString() });

                // Used by both CloseConnection and StreamEnd, so a close action from the state
                // machine and a stream ended by the peer both end at this call.
                this.ourULServiceConnector.CloseTCPIPAssociation(this.AssociationId);
            }
            catch (Exception e)
            {
                Logger.LogEvent(LogLevels.logERROR, "{14D87EB6-0F25-480f-8F68-BD5925362DBE}", LogCodes.UNEXPECTED_METHOD_EXCEPTION, LogModules.ASSOC_UL,
                                e.Message, new string[] { "theAssociationId=" + this.AssociationId.ToString() });
                throw e;
            }
        }

        private void ourULServiceConnector_CreateAEAssociation()
        {
            try
            {
                Logger.LogEvent(LogLevels.logVERBOSE, "{2038DCDA-6472-4691-9781-D9D666A74DE1}", LogCodes.METHOD_DESCRIPTION, LogModules.ASSOC_UL_ARTIM,
                                "Creating AE Association", new string[] { "theAssociationId=" + this.AssociationId.ToString() });

                // Called only when the association service reports that the acceptor is ready.
                this.ourULServiceConnector.CreateAEAssociation(this.AssociationId);
            }
            catch (Exception e)
            {
                Logger.LogEvent(LogLevels.logERROR, "{AF79C917-280E-4f6a-8870-912CBD1448C4}", LogCodes.UNEXPECTED_METHOD_EXCEPTION, LogModules.ASSOC_UL,
                                e.Message, new string[] { "theAssociationId=" + this.AssociationId.ToString() });
                throw e;
            }
        }

        private void ourULServiceConnector_CloseULAssociation()
        {
            try
            {
                Logger.LogEvent(LogLevels.logVERBOSE, "{AF4D2D7F-0C3B-465c-AC83-B021D75CF501}", LogCodes.METHOD_DESCRIPTION, LogModules.ASSOC_UL_ARTIM,
                                "Closing UL Association", new string[] { "theAssociationId=" + this.AssociationId.ToString() });

                // Called from BecomeIdle. The A-ASSOCIATE request handler calls the connector's
                // CloseULAssociation directly instead.
                this.ourULServiceConnector.CloseULAssociation(this.AssociationId);
            }
            catch (Exception e)
            {
                Logger.LogEvent(LogLevels.logERROR, "{BA34836B-CECC-4e11-B4DF-DFA841D40B57}", LogCodes.UNEXPECTED_METHOD_EXCEPTION, LogModules.ASSOC_UL,
                                e.Message, new string[] { "theAssociationId=" + this.AssociationId.ToString() });
                throw e;
            }
        }

        /// <summary>
        /// The stream stays null if the connector returns none. Both callers pass it straight to
        /// InitializePDUExchanger.
        /// </summary>
        private void ourULServiceConnector_GetStream(out TCPIP.TCPIPNetworkStream myStream)
        {
            try
            {
                Logger.LogEvent(LogLevels.logVERBOSE, "{B329B4B0-CA61-425d-B8CD-7E9FCE43AD68}", LogCodes.METHOD_DESCRIPTION, LogModules.ASSOC_UL_ARTIM,
                                "Retrieving Stream", new string[] { "theAssociationId=" + this.AssociationId.ToString() });

                // The connector assigns the out parameter. If the connector throws, the exception
                // is rethrown, and the callers' local variable keeps the null it was initialized
                // with.
                this.ourULServiceConnector.GetStream(this.AssociationId, out myStream);
            }
            catch (Exception e)
            {
                Logger.LogEvent(LogLevels.logERROR, "{58BE9869-9F41-4765-AB03-D5EBC987B63B}", LogCodes.UNEXPECTED_METHOD_EXCEPTION, LogModules.ASSOC_UL,
                                e.Message, new string[] { "theAssociationId=" + this.AssociationId.ToString() });
                throw e;
            }
        }
        #endregion
        #endregion
    }
}
