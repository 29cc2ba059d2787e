/*
 * Runs one association between two imaging application entities and connects three layers: the
 * upper-layer association and data services below, a negotiator and a DIMSE exchanger in the
 * middle, and the host's service connector above. The constructor only stores the services and AE
 * titles. Start subscribes to the upper-layer events, then creates the negotiator and the
 * exchanger and subscribes to their events. Outgoing work (Establish, Release, Abort and the
 * Perform methods) goes into the negotiator or exchanger, which call back into handlers here that
 * reach the upper layer. Incoming P-DATA flows from the data service through this class to the
 * exchanger, whose callbacks reach the host, mostly tagged with AssociationId. Status is
 * recomputed on each read from the upper-layer primitives, and OnTerminate removes the
 * subscriptions again.
 */
namespace D360V4.Service.ApplicationEntity
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Xml.Serialization;
    using System.Xml.Schema;

    using Taldaro.Logger.Core;

    using D360V4.Core;
    using D360V4.Core.Data;
    using static D360V4.Core.DICOM;
    using Parameters = D360V4.Service.UpperLayer.Parameters;
    using StatusTypes = D360V4.Service.ApplicationEntity.DIMSE.StatusTypes;

    using D360V4.Service.TCPIP;
    using D360V4.Service.UpperLayer;
    using D360V4.Service.ApplicationEntity;
    using D360V4.Service.ApplicationEntity.DIMSE;
    using D360V4.Service.MediaStorage;
    using System.Threading;

    /// <summary>
    /// One network session between two imaging application entities, seen from this side as
    /// requestor or acceptor. It binds the upper-layer association and data services to a
    /// negotiator and a DIMSE exchanger, and forwards incoming requests to the host through the
    /// service connector.
    /// </summary>
    public class AEAssociation : AssociationBase
    {
        /// <summary>
        /// Coarse session state derived on each read from which primitives the upper layer holds;
        /// nothing stores it.
        /// </summary>
        public enum AssociationStatuses
        {
            /// <summary>
            /// Status starts from this value, so it is reported whenever none of the checked
            /// primitives is present, for example on a session that has only been constructed.
            /// </summary>
            Inactive,

            /// <summary>
            /// Set when an A-ASSOCIATE indication (acceptor side) or request (requestor side)
            /// exists but neither an AC nor an RJ has been recorded yet.
            /// </summary>
            Requesting,

            /// <summary>
            /// Needs an AC response on the acceptor side or an AC confirmation on the requestor
            /// side, and no release or abort primitive, because those checks run later and
            /// overwrite it.
            /// </summary>
            Accepted,

            /// <summary>
            /// Set from an RJ response or RJ confirmation, but only when no AC is present on the
            /// same side.
            /// </summary>
            Rejected,

            /// <summary>
            /// A release request or release indication exists, but its matching confirmation or
            /// response has not been recorded.
            /// </summary>
            Releasing,

            /// <summary>
            /// A release request has its confirmation, or a release indication has its response.
            /// </summary>
            Released,

            /// <summary>
            /// Set whenever an abort indication or an abort request exists, whatever else the upper
            /// layer holds.
            /// </summary>
            Aborted
        }

        /// <summary>
        /// Host callbacks for work this session cannot do itself, such as stores, queries, address
        /// lookups and progress reports. Most IN calls pass AssociationId so the host can tell
        /// sessions apart. Assigned once in the constructor.
        /// </summary>
        private IAEServiceConnector ourAEServiceConnector;

        /// <summary>
        /// Upper-layer association service. Status reads its associate, release and abort
        /// primitives. The negotiator handlers issue associate, release and abort requests through
        /// it and read negotiated values from its AssociateService.
        /// </summary>
        private ULAssociationService ourAssociationService;

        /// <summary>
        /// Upper-layer data service that carries P-DATA both ways. Incoming data arrives through
        /// its PDataIndication event. Outgoing data leaves through IssuePDataRequest, and
        /// CheckPDataResponse polls for replies.
        /// </summary>
        private ULDataService ourDataService;

        /// <summary>
        /// Null until Start creates it. GetTransferSyntaxName tests for null. The other members
        /// that use it assume Start has already run.
        /// </summary>
        private AEAssociationNegotiator ourAssociationNegotiator;

        /// <summary>
        /// Created in Start with the SCU or SCP role taken from Role. Every Perform method reaches
        /// it, either directly or through another overload.
        /// </summary>
        private AEDIMSEExchanger ourDIMSEExchanger;

        /// <summary>
        /// Remote AE title from the constructor, handed to the exchanger through RetrieveRemoteAET.
        /// Establish takes its own remote title argument and does not write this field.
        /// </summary>
        private string ourRemoteAET;

        /// <summary>
        /// Local AE title. It is given to the negotiator's constructor and used as the calling
        /// title of every outgoing A-ASSOCIATE request issued from this session.
        /// </summary>
        private string ourLocalAET;

        /// <summary>
        /// Each check below can overwrite the one before, so the order sets precedence: Aborted
        /// beats Released/Releasing, and those beat Accepted/Rejected/Requesting. Example: a
        /// session that was accepted and then released reports Released, not Accepted. Moving a
        /// block changes which state wins when several primitives are present.
        /// </summary>
        public AssociationStatuses Status
        {
            get
            {
                // With no primitive present every test below fails and this starting value is
                // returned.
                AssociationStatuses aStatus = AssociationStatuses.Inactive;

                // The acceptor branch reads the Acceptor side of the associate service and the
                // requestor branch reads the Requestor side: the service holds only the side of
                // its own role.
                if (Role == AssociationRoles.Acceptor)
                {
                    // An A-ASSOCIATE indication means the peer has asked for this association. The
                    // tests that follow overwrite this once a response exists.
                    if (ourAssociationService.AssociateService.Acceptor.Indication != null)
                        aStatus = AssociationStatuses.Requesting;

                    // Accepted is tested before Rejected, so if both responses were present the
                    // session reports Accepted.
                    if (ourAssociationService.AssociateService.Acceptor.ResponseAC != null)
                        aStatus = AssociationStatuses.Accepted;
                    else if (ourAssociationService.AssociateService.Acceptor.ResponseRJ != null)
                        aStatus = AssociationStatuses.Rejected;

                }
                else
                {
                    // On the requestor side the local request alone counts as Requesting until the
                    // peer's AC or RJ confirmation is recorded.
                    if (ourAssociationService.AssociateService.Requestor.Request != null)
                        aStatus = AssociationStatuses.Requesting;

                    // Example: a request plus an AC confirmation gives Accepted, a request plus
                    // only an RJ confirmation gives Rejected, and a request alone stays
                    // Requesting.
                    if (ourAssociationService.AssociateService.Requestor.ConfirmationAC != null)
                        aStatus = AssociationStatuses.Accepted;
                    else if (ourAssociationService.AssociateService.Requestor.ConfirmationRJ != null)
                        aStatus = AssociationStatuses.Rejected;
                }

                // Release can start from either side, so both release sides are checked; a
                // confirmation or response present only after its request turns Releasing into
                // Released.
                if (ourAssociationService.ReleaseService.Requestor.Request != null)
                {
                    // A release that this side started. It stays Releasing until the upper layer
                    // records the peer's confirmation.
                    aStatus = AssociationStatuses.Releasing;
                    if (ourAssociationService.ReleaseService.Requestor.Confirmation != null)
                        aStatus = AssociationStatuses.Released;
                }

                // A release the peer started. It is checked after the locally started release, so
                // it wins when both exist. Example: local request confirmed (Released) plus a peer
                // indication without a response ends as Releasing.
                if (ourAssociationService.ReleaseService.Acceptor.Indication != null)
                {
                    aStatus = AssociationStatuses.Releasing;
                    if (ourAssociationService.ReleaseService.Acceptor.Response != null)
                        aStatus = AssociationStatuses.Released;
                }

                // An abort from either side wins over every other state, because this check runs
                // last.
                if (ourAssociationService.AbortService.Acceptor.Indication != null || ourAssociationService.AbortService.Requestor.Request != null)
                    aStatus = AssociationStatuses.Aborted;

                // Nothing is cached. Two reads can return different values if the upper layer
                // records a primitive between them.
                return aStatus;
            }
        }

        public string RemoteAET
        {
            // Returns the title passed to the constructor; nothing in this class reassigns it.
            get { return ourRemoteAET; }
        }

        public string LocalAET
        {
            // Returns the title passed to the constructor. The negotiator was created with this
            // same value.
            get { return ourLocalAET; }
        }

        /// <summary>
        /// The AE titles are fixed at construction; RemoteAET and LocalAET never change afterwards.
        /// Start must be called before any negotiation or DIMSE call, because the negotiator and
        /// exchanger are only created there.
        /// </summary>
        internal AEAssociation(AssociationRoles theRole, IAEServiceConnector theAEServiceConnector, ULAssociationService theULAssociationService, ULDataService theULDataService, string theLocalAET, string theRemoteAET)
            : base(theRole, LogModules.ASSOC_AE)
        {
            // Only stored here, not subscribed to. A session that is constructed but never started
            // gets no callbacks from the upper layer and cannot negotiate or exchange messages.
            ourAEServiceConnector = theAEServiceConnector;
            ourAssociationService = theULAssociationService;
            ourDataService = theULDataService;

            // Kept as given, with no check for null or empty. The exchanger and GetAssociationInfo
            // read these fields as they are.
            ourLocalAET = theLocalAET;
            ourRemoteAET = theRemoteAET;
        }

        /// <summary>
        /// Wires the session together. The upper-layer services are subscribed first, then the
        /// negotiator is created, then the exchanger, whose handlers call into the negotiator. Each
        /// step catches and logs its own exception, and this method does too, so Start always
        /// returns normally even if part of the wiring failed.
        /// </summary>
        internal void Start()
        {
            try
            {
                // The same start message is written at STACK_TRACE and at TRACE, so it appears
                // with either log level enabled.
                Logger.LogEvent(LogLevels.STACK_TRACE, "{019A247B-638E-4a52-9D8B-48DC02F61778}", LogCodes.METHOD_DESCRIPTION, LogModules.ASSOC_AE, "Starting Association", new string[] { "theAssociationId=" + AssociationId.ToString() });
                Logger.LogEvent(LogLevels.TRACE, "{BDFAEC73-C475-4573-85A2-5AA57242590A}", LogCodes.METHOD_DESCRIPTION, LogModules.ASSOC_AE, "Starting Association", new string[] { "theAssociationId=" + AssociationId.ToString() });

                // The upper-layer handlers registered here only forward to the negotiator and the
                // exchanger, so both must exist before the upper layer delivers its first event.
                InitializeAssociationService();
                InitializeDataService();

                // The negotiator is created before the exchanger because the exchanger's handlers
                // for PDU size, transfer syntax and presentation context ID all call into the
                // negotiator.
                InitializeAssociationNegotiator();
                InitializeDIMSEExchanger();
            }
            catch (Exception e)
            {
                // Each Initialize method catches its own exceptions, so this catch mainly covers
                // the log calls above. The failure is logged and not rethrown, and Start returns
                // normally.
                Logger.LogEvent(LogLevels.FATAL_ERROR, "{EC18E879-3E8E-4686-ACA1-1F5225CF9C18}", LogCodes.UNEXPECTED_METHOD_EXCEPTION, LogModules.ASSOC_AE, e.Message, new string[] { "theAssociationId=" + AssociationId.ToString() });
            }
        }

        /// <summary>
        /// Detaches this object from the negotiator, the upper-layer services and the exchanger so
        /// that they no longer call back into a finished session. Each step logs and swallows its
        /// own failure, so later steps still run when an earlier one fails.
        /// </summary>
        internal override void OnTerminate()
        {
            try
            {
                // Teardown runs in the order negotiator, data service, association service,
                // exchanger. The negotiator events stop reaching this session first.
                Logger.LogEvent(LogLevels.STACK_TRACE, "{63CFF9F3-E63E-4dab-91D6-69501A8D36B6}", LogCodes.METHOD_DESCRIPTION, LogModules.ASSOC_AE, "Terminating Association", new string[] { "theAssociationId=" + AssociationId.ToString() });

                // These calls assume Start created the negotiator and the exchanger. If it did
                // not, the failure is caught and logged inside the Finalize method concerned, and
                // the remaining steps still run.
                FinalizeAssociationNegotiator();
                FinalizeDataService();
                FinalizeAssociationService();
                // This removes only the subscriptions listed in FinalizeDIMSEExchanger. The
                // exchanger object stays referenced by this session.
                FinalizeDIMSEExchanger();
            }
            catch (Exception e)
            {
                // Like Start, termination never throws to its caller; an unexpected failure is
                // only logged.
                Logger.LogEvent(LogLevels.FATAL_ERROR, "{58B2ACF3-D3F4-4367-ACA7-FD9454B03D43}", LogCodes.UNEXPECTED_METHOD_EXCEPTION, LogModules.ASSOC_AE, e.Message, new string[] { "theAssociationId=" + AssociationId.ToString() });
            }
        }

        /// <summary>
        /// Establishes an association.
        /// </summary>
        /// <param name="theRemoteAET">The Remote AE Title to associate with.</param>
        /// <param name="theRemoteAddress">The Remote address.</param>
        /// <param name="thePresentationContext">The Presentation context.</param>
        /// <param name="theEstablishingResult">The Establishing Result.</param>
        /// <param name="theErrorMessage">In case of error, the error message.</param>
        /// <returns>True if the association was established successfully.</returns>
        internal bool Establish(string theRemoteAET, PresentationAddress theRemoteAddress, List<Parameters.PresentationContextDefinitionListItem> thePresentationContext, out ServiceStack.EstablishingResult theEstablishingResult, out string theErrorMessage)
        {
            try
            {
                // The target AE title and IP are logged before anything is sent, so a failed
                // attempt still leaves the destination in the log.
                Logger.LogEvent(LogLevels.STACK_TRACE, "{927B83F6-1949-41ee-8A6B-A07B490092EC}", LogCodes.METHOD_DESCRIPTION, LogModules.ASSOC_AE, "Establishing Association", new string[] { "theRemoteAET=" + theRemoteAET, "theRemoteIPAddress=" + theRemoteAddress.IPAddress });

                // The negotiator issues the request through the IssueAAssociateRequest handler and
                // then waits through WaitAAssociateConfirmation. Any result other than Success,
                // such as Rejected or Timeout, returns false; the caller reads the reason from
                // theEstablishingResult.
                theEstablishingResult = ourAssociationNegotiator.Establish(theRemoteAET, theRemoteAddress, thePresentationContext, out theErrorMessage);

                // theErrorMessage is passed back exactly as the negotiator set it. This method
                // only turns the enum result into a boolean.
                if (theEstablishingResult == ServiceStack.EstablishingResult.Success)
                    return true;
                else
                    return false;
            }
            catch (Exception e)
            {
                // Exceptions are logged and rethrown, so callers see the failure as well as the
                // log.
                Logger.LogEvent(LogLevels.FATAL_ERROR, "{583E9404-4FCB-4d1b-864A-F77DF4138D07}", LogCodes.UNEXPECTED_METHOD_EXCEPTION, LogModules.ASSOC_AE, e.Message, (string[])null);
                throw e;
            }
        }

        /// <summary>
        /// Releases the established Association.
        /// </summary>
        /// <param name="theReleasingResult">The Releasing Result.</param>
        /// <param name="theErrorMessage">In case of error, the error message.</param>
        /// <returns>True if the association was released successfully.</returns>
        internal bool Release(out ServiceStack.ReleasingResult theReleasingResult, out string theErrorMessage)
        {
            try
            {
                // Release goes through the negotiator, which raises IssueAReleaseRequest. That
                // handler forwards the request to the upper-layer association service.
                Logger.LogEvent(LogLevels.STACK_TRACE, "{05BF76EA-EA55-406c-A527-48DE2304923E}", LogCodes.METHOD_DESCRIPTION, LogModules.ASSOC_AE, "Releasing Association", new string[] { "theAssociationId=" + AssociationId.ToString() });

                // Only Success returns true; every other result is passed back in
                // theReleasingResult for the caller to inspect.
                theReleasingResult = ourAssociationNegotiator.Release(out theErrorMessage);

                // Status follows the upper-layer release primitives, not this return value. It
                // shows Releasing once the request is recorded and Released once its confirmation
                // is.
                if (theReleasingResult == ServiceStack.ReleasingResult.Success)
                    return true;
                else
                    return false;
            }
            catch (Exception e)
            {
                // Logged with the association ID and rethrown, so a failing release reaches the
                // caller as an exception and not as a false result.
                Logger.LogEvent(LogLevels.FATAL_ERROR, "{54C8ADC2-97C4-4d2e-8156-6E98E178F8F9}", LogCodes.UNEXPECTED_METHOD_EXCEPTION, LogModules.ASSOC_AE, e.Message, new string[] { "theAssociationId=" + AssociationId.ToString() });
                throw e;
            }
        }

        /// <summary>
        /// Aborts the established Association.
        /// </summary>
        /// <param name="theAbortingResult">The Aborting Result.</param>
        /// <param name="theErrorMessage">In case of error, the error message.</param>
        /// <returns>True if the association was abored successfully.</returns>
        internal bool Abort(out ServiceStack.AbortingResult theAbortingResult, out string theErrorMessage)
        {
            try
            {
                // Abort goes through the negotiator's IssueAAbortRequest event, which this class
                // forwards to the upper layer's IssueAAbortRequest.
                Logger.LogEvent(LogLevels.STACK_TRACE, "{25E80501-05C3-43f9-83D1-814F306411EB}", LogCodes.METHOD_DESCRIPTION, LogModules.ASSOC_AE, "Aborting Association", new string[] { "theAssociationId=" + AssociationId.ToString() });

                // Only Success returns true; every other result is passed back in
                // theAbortingResult for the caller to inspect.
                theAbortingResult = ourAssociationNegotiator.Abort(out theErrorMessage);

                // Status shows Aborted as soon as the upper layer holds the abort request, whether
                // or not this result is Success.
                if (theAbortingResult == ServiceStack.AbortingResult.Success)
                    return true;
                else
                    return false;
            }
            catch (Exception e)
            {
                Logger.LogEvent(LogLevels.FATAL_ERROR, "{E74D0830-471E-43b0-B303-16A6FEC57838}", LogCodes.UNEXPECTED_METHOD_EXCEPTION, LogModules.ASSOC_AE, e.Message, new string[] { "theAssociationId=" + AssociationId.ToString() });
                throw e;
            }
        }

        /// <summary>
        /// Takes a snapshot: Status is computed at this moment and does not follow later state
        /// changes.
        /// </summary>
        internal AEAssociationInfo GetAssociationInfo()
        {
            try
            {
                // Logs the request with the association ID before the snapshot is built.
                Logger.LogEvent(LogLevels.STACK_TRACE, "{8FA7C74C-AE61-4419-959E-F05D7BC60433}", LogCodes.METHOD_DESCRIPTION, LogModules.ASSOC_AE, "Retrieving AEAssociationInfo", new string[] { "theAssociationId=" + AssociationId.ToString() });

                return new AEAssociationInfo(AssociationId, LocalAET, RemoteAET, Status);
            }
            catch (Exception e)
            {
                // Reading Status touches the upper-layer primitives, so a failure there surfaces
                // here, where it is logged and rethrown.
                Logger.LogEvent(LogLevels.FATAL_ERROR, "{760011D1-9E68-4a88-A1BE-76C11C5DB624}", LogCodes.UNEXPECTED_METHOD_EXCEPTION, LogModules.ASSOC_AE, e.Message, new string[] { "theAssociationId=" + AssociationId.ToString() });
                throw e;
            }
        }

        /// <summary>
        /// Returns null until Start has created the negotiator. No preferred transfer syntax is
        /// passed, so the negotiator chooses which accepted context for the SOP class is used.
        /// </summary>
        public string GetTransferSyntaxName(string theAffectedSOPClassUID)
        {
            // Covers calls made before Start, and calls after Start failed to create the
            // negotiator.
            if (ourAssociationNegotiator != null)
                return ourAssociationNegotiator.GetTransferSyntaxName(ourAssociationNegotiator.GetPresentationContextId(theAffectedSOPClassUID, null));

            // A null result means no negotiator exists yet. It is not an unknown-syntax marker
            // from the negotiator.
            return null;
        }

        /// <summary>
        /// Lets the negotiator decide on incoming calling and called AE titles, the application
        /// context name and the proposed presentation contexts. Without these handlers, incoming
        /// association requests would not reach the negotiator.
        /// </summary>
        private void InitializeAssociationService()
        {
            try
            {
                Logger.LogEvent(LogLevels.STACK_TRACE, "{7ADD8F32-86E0-49aa-B702-0548FD901062}", LogCodes.METHOD_DESCRIPTION, LogModules.ASSOC_AE, "Initializing Association Service", new string[] { "theAssociationId=" + AssociationId.ToString() });

                // The calling and called AE titles are checked by separate handlers, so each can
                // be accepted or refused on its own. Both forward to the negotiator.
                ourAssociationService.EvaluateCallingAET += ourAssociationService_EvaluateCallingAET;
                ourAssociationService.EvaluateCalledAET += ourAssociationService_EvaluateCalledAET;
                ourAssociationService.EvaluateApplicationContextName += ourAssociationService_EvaluateApplicationContextName;
                // This handler produces the result list the upper layer uses in its A-ASSOCIATE
                // response.
                ourAssociationService.EvaluatePresentationContext += ourAssociationService_EvaluatePresentationContext;
            }
            catch (Exception e)
            {
                Logger.LogEvent(LogLevels.FATAL_ERROR, "{CBB6A478-5799-4f5a-8BF1-7A7F47DF24A7}", LogCodes.UNEXPECTED_METHOD_EXCEPTION, LogModules.ASSOC_AE, e.Message, new string[] { "theAssociationId=" + AssociationId.ToString() });
            }
        }

        /// <summary>
        /// Incoming P-DATA is routed to the exchanger only through this subscription.
        /// </summary>
        private void InitializeDataService()
        {
            try
            {
                Logger.LogEvent(LogLevels.STACK_TRACE, "{47A232D0-E180-45d7-B310-F015F4178F95}", LogCodes.METHOD_DESCRIPTION, LogModules.ASSOC_AE, "Initializing Data Service", new string[] { "theAssociationId=" + AssociationId.ToString() });

                // Only incoming P-DATA uses this event. Outgoing P-DATA goes through the
                // exchanger's PDataRequest handler, which calls IssuePDataRequest directly.
                ourDataService.PDataIndication += ourDataService_PDataIndication;
            }
            catch (Exception e)
            {
                Logger.LogEvent(LogLevels.FATAL_ERROR, "{047EE3B8-A0CD-47c2-97FA-806B7F976F66}", LogCodes.UNEXPECTED_METHOD_EXCEPTION, LogModules.ASSOC_AE, e.Message, new string[] { "theAssociationId=" + AssociationId.ToString() });
            }
        }

        /// <summary>
        /// The negotiator reaches the upper layer only through these handlers: it issues requests,
        /// waits for confirmation, and looks up context IDs, transfer syntaxes and the remote
        /// maximum PDU size here.
        /// </summary>
        private void InitializeAssociationNegotiator()
        {
            try
            {
                Logger.LogEvent(LogLevels.STACK_TRACE, "{7EB70137-C9C2-45a2-A0F5-F128D1CDBE6E}", LogCodes.METHOD_DESCRIPTION, LogModules.ASSOC_AE, "Initializing Association Negotiator", new string[] { "theAssociationId=" + AssociationId.ToString() });

                // The negotiator receives only the local AE title here. The remote title reaches
                // it per call through Establish.
                ourAssociationNegotiator = new AEAssociationNegotiator(ourLocalAET);

                // Errors raised inside the negotiator reach the log through this handler, which
                // uses the call-point ID the negotiator supplies.
                ourAssociationNegotiator.UnexpectedError += ourAssociationNegotiator_UnexpectedError;
                // Waiting and issuing are separate events: the negotiator issues the associate
                // request first and then asks this session to poll for the answer.
                ourAssociationNegotiator.WaitAAssociateConfirmation += ourAssociationNegotiator_WaitAAssociateConfirmation;
                ourAssociationNegotiator.IssueAAssociateRequest += ourAssociationNegotiator_IssueAAssociateRequest;
                // Release and abort requests reach the upper layer only through these two
                // handlers.
                ourAssociationNegotiator.IssueAReleaseRequest += ourAssociationNegotiator_IssueAReleaseRequest;
                ourAssociationNegotiator.IssueAAbortRequest += ourAssociationNegotiator_IssueAAbortRequest;
                // The negotiator's own context-ID and syntax lookups are answered straight from
                // the upper-layer associate service. The exchanger's lookups go through the
                // negotiator, so both end at the same negotiated data.
                ourAssociationNegotiator.RetrievePresentationContextId += ourAssociationNegotiator_RetrievePresentationContextId;
                ourAssociationNegotiator.RetrieveTransferSyntaxName += ourAssociationNegotiator_RetrieveTransferSyntaxName;
                // Answered with the maximum PDU size the remote side announced, read from the
                // associate service.
                ourAssociationNegotiator.RetrieveMaxPDUSize += ourAssociationNegotiator_RetrieveMaxPDUSize;
            }
            catch (Exception e)
            {
                Logger.LogEvent(LogLevels.FATAL_ERROR, "{BB55CE6B-5B3C-4036-A42E-AD8C7019AF3A}", LogCodes.UNEXPECTED_METHOD_EXCEPTION, LogModules.ASSOC_AE, e.Message, new string[] { "theAssociationId=" + AssociationId.ToString() });
            }
        }

        private void InitializeDIMSEExchanger()
        {
            try
            {
                Logger.LogEvent(LogLevels.STACK_TRACE, "{714BB774-4735-4007-8FAC-9B382B9AD2D1}", LogCodes.METHOD_DESCRIPTION, LogModules.ASSOC_AE, "Initializing DIMSE Exchanger", new string[] { "theAssociationId=" + AssociationId.ToString() });

                // A requestor session acts as SCU and an acceptor session acts as SCP; this role
                // decides which side of each DIMSE exchange the exchanger plays.
                ourDIMSEExchanger = new AEDIMSEExchanger((Role == AssociationRoles.Requestor) ? AEDIMSEExchanger.Roles.SCU : AEDIMSEExchanger.Roles.SCP);

                // Exchanger errors are logged under the exchanger's own module, kept apart from
                // negotiator errors.
                ourDIMSEExchanger.UnexpectedError += ourDIMSEExchanger_UnexpectedError;
                // Transport hooks: the maximum PDU size, sending P-DATA, and polling for P-DATA
                // responses.
                ourDIMSEExchanger.RetrieveMaxPDUSize += ourDIMSEExchanger_RetrieveMaxPDUSize;
                ourDIMSEExchanger.PDataRequest += ourDIMSEExchanger_PDataRequest;
                ourDIMSEExchanger.CheckPDataResponse += ourDIMSEExchanger_CheckPDataResponse;
                // Lookups the exchanger needs to build and route messages: presentation context
                // ID, transfer syntax name, AE titles, remote IP address and association ID.
                ourDIMSEExchanger.RetrievePresentationContextId += ourDIMSEExchanger_RetrievePresentationContextId;
                ourDIMSEExchanger.RetrieveTransferSyntaxName += ourDIMSEExchanger_RetrieveTransferSyntaxName;
                ourDIMSEExchanger.RetrieveRemoteAET += ourDIMSEExchanger_RetrieveRemoteAET;
                ourDIMSEExchanger.RetrieveRemoteIPAddress += ourDIMSEExchanger_RetrieveRemoteIPAddress;
                ourDIMSEExchanger.RetrieveLocalAET += ourDIMSEExchanger_RetrieveLocalAET;
                ourDIMSEExchanger.RetrieveAssociationId += ourDIMSEExchanger_RetrieveAssociationId;
                // Service-provider callbacks. Incoming stores, queries, move destinations and
                // local datasets are all resolved by the host through the connector.
                ourDIMSEExchanger.InitiateStore += ourDIMSEExchanger_InitiateStore;
                ourDIMSEExchanger.FinalizeStore += ourDIMSEExchanger_FinalizeStore;
                // GetEstablishedAssociation asks the host for another association, while
                // GetCurrentAssociation below hands back this one.
                ourDIMSEExchanger.GetEstablishedAssociation += ourDIMSEExchanger_GetEstablishedAssociation;
                ourDIMSEExchanger.ExecuteCFindQuery += ourDIMSEExchanger_ExecuteCFindQuery;
                ourDIMSEExchanger.ExecuteCMoveQuery += ourDIMSEExchanger_ExecuteCMoveQuery;
                ourDIMSEExchanger.ExecuteCGetQuery += ourDIMSEExchanger_ExecuteCGetQuery;
                ourDIMSEExchanger.GetPresentationAddress += ourDIMSEExchanger_GetPresentationAddress;
                ourDIMSEExchanger.GetDatasetFromLocalResource += ourDIMSEExchanger_GetDatasetFromLocalResource;
                // Sub-operation counters for C-MOVE and C-GET, forwarded to the host as they
                // arrive.
                ourDIMSEExchanger.NotifyCMOVEProgression += ourDIMSEExchanger_NotifyCMOVEProgression;
                ourDIMSEExchanger.NotifyCGetProgression += ourDIMSEExchanger_NotifyCGetProgression;
                ourDIMSEExchanger.GetCurrentAssociation += ourDIMSEExchanger_GetCurrentAssociation;
                // N-ACTION and N-EVENT-REPORT requests from the peer are carried out by the host.
                ourDIMSEExchanger.ExecuteNAction += ourDIMSEExchanger_ExecuteNAction;
                ourDIMSEExchanger.NotifyNEventReport += ourDIMSEExchanger_NotifyNEventReport;
            }
            catch (Exception e)
            {
                Logger.LogEvent(LogLevels.FATAL_ERROR, "{9609FF3B-AD6C-444b-83B9-04AA894A9CF9}", LogCodes.UNEXPECTED_METHOD_EXCEPTION, LogModules.ASSOC_AE, e.Message, new string[] { "theAssociationId=" + AssociationId.ToString() });
            }
        }

        private void FinalizeAssociationService()
        {
            try
            {
                Logger.LogEvent(LogLevels.STACK_TRACE, "{7340B6A8-83FD-49ed-8E40-E585241FD1EF}", LogCodes.METHOD_DESCRIPTION, LogModules.ASSOC_AE, "Finalizing Association Service", new string[] { "theAssociationId=" + AssociationId.ToString() });

                // Removes the four handlers added in InitializeAssociationService. After this the
                // upper layer no longer asks this session to judge incoming association requests.
                ourAssociationService.EvaluateCallingAET -= ourAssociationService_EvaluateCallingAET;
                ourAssociationService.EvaluateCalledAET -= ourAssociationService_EvaluateCalledAET;
                ourAssociationService.EvaluateApplicationContextName -= ourAssociationService_EvaluateApplicationContextName;
                ourAssociationService.EvaluatePresentationContext -= ourAssociationService_EvaluatePresentationContext;
            }
            catch (Exception e)
            {
                Logger.LogEvent(LogLevels.FATAL_ERROR, "{329256BC-F393-4e36-AF7E-54F631762F1D}", LogCodes.UNEXPECTED_METHOD_EXCEPTION, LogModules.ASSOC_AE, e.Message, new string[] { "theAssociationId=" + AssociationId.ToString() });
            }
        }

        private void FinalizeDataService()
        {
            try
            {
                Logger.LogEvent(LogLevels.STACK_TRACE, "{393B7EB5-BC84-4aaa-9484-5B99E024A075}", LogCodes.METHOD_DESCRIPTION, LogModules.ASSOC_AE, "Finalizing Data Service", new string[] { "theAssociationId=" + AssociationId.ToString() });

                // After this, incoming P-DATA on the data service no longer reaches the exchanger
                // through this session.
                ourDataService.PDataIndication -= ourDataService_PDataIndication;
            }
            catch (Exception e)
            {
                Logger.LogEvent(LogLevels.FATAL_ERROR, "{D732068C-B9BE-44fa-A053-C9814C2F74FE}", LogCodes.UNEXPECTED_METHOD_EXCEPTION, LogModules.ASSOC_AE, e.Message, new string[] { "theAssociationId=" + AssociationId.ToString() });
            }
        }

        private void FinalizeAssociationNegotiator()
        {
            try
            {
                Logger.LogEvent(LogLevels.STACK_TRACE, "{7846A2FD-8F40-4f8f-AAF7-02D42EDE63F5}", LogCodes.METHOD_DESCRIPTION, LogModules.ASSOC_AE, "Finalizing Association Negotiator", new string[] { "theAssociationId=" + AssociationId.ToString() });

                // After this, the negotiator's issue and wait events no longer reach the upper
                // layer through this session, so Establish, Release and Abort are not meant to be
                // called after OnTerminate.
                ourAssociationNegotiator.WaitAAssociateConfirmation -= ourAssociationNegotiator_WaitAAssociateConfirmation;
                ourAssociationNegotiator.IssueAAssociateRequest -= ourAssociationNegotiator_IssueAAssociateRequest;
                ourAssociationNegotiator.IssueAReleaseRequest -= ourAssociationNegotiator_IssueAReleaseRequest;
                ourAssociationNegotiator.IssueAAbortRequest -= ourAssociationNegotiator_IssueAAbortRequest;
                ourAssociationNegotiator.RetrievePresentationContextId -= ourAssociationNegotiator_RetrievePresentationContextId;
                ourAssociationNegotiator.RetrieveTransferSyntaxName -= ourAssociationNegotiator_RetrieveTransferSyntaxName;
                ourAssociationNegotiator.RetrieveMaxPDUSize -= ourAssociationNegotiator_RetrieveMaxPDUSize;
            }
            catch (Exception e)
            {
                Logger.LogEvent(LogLevels.FATAL_ERROR, "{C5215F66-7DBB-40df-B559-57B349936973}", LogCodes.UNEXPECTED_METHOD_EXCEPTION, LogModules.ASSOC_AE, e.Message, new string[] { "theAssociationId=" + AssociationId.ToString() });
            }
        }

        private void FinalizeDIMSEExchanger()
        {
            try
            {
                Logger.LogEvent(LogLevels.STACK_TRACE, "{55F8EE6E-CDFA-402f-9921-92B7A51519EB}", LogCodes.METHOD_DESCRIPTION, LogModules.ASSOC_AE, "Finalizing DIMSE Exchanger", new string[] { "theAssociationId=" + AssociationId.ToString() });

                // Each handler removed here stops that exchanger request from reaching the upper
                // layer or the host through this session.
                ourDIMSEExchanger.RetrieveMaxPDUSize -= ourDIMSEExchanger_RetrieveMaxPDUSize;
                ourDIMSEExchanger.PDataRequest -= ourDIMSEExchanger_PDataRequest;
                ourDIMSEExchanger.RetrievePresentationContextId -= ourDIMSEExchanger_RetrievePresentationContextId;
                ourDIMSEExchanger.RetrieveTransferSyntaxName -= ourDIMSEExchanger_RetrieveTransferSyntaxName;
                ourDIMSEExchanger.RetrieveRemoteAET -= ourDIMSEExchanger_RetrieveRemoteAET;
                ourDIMSEExchanger.RetrieveAssociationId -= ourDIMSEExchanger_RetrieveAssociationId;
                ourDIMSEExchanger.InitiateStore -= ourDIMSEExchanger_InitiateStore;
                ourDIMSEExchanger.FinalizeStore -= ourDIMSEExchanger_FinalizeStore;
                ourDIMSEExchanger.GetEstablishedAssociation -= ourDIMSEExchanger_GetEstablishedAssociation;
                ourDIMSEExchanger.ExecuteCFindQuery -= ourDIMSEExchanger_ExecuteCFindQuery;
                ourDIMSEExchanger.ExecuteCMoveQuery -= ourDIMSEExchanger_ExecuteCMoveQuery;
                ourDIMSEExchanger.GetPresentationAddress -= ourDIMSEExchanger_GetPresentationAddress;
                ourDIMSEExchanger.GetDatasetFromLocalResource -= ourDIMSEExchanger_GetDatasetFromLocalResource;
            }
            catch (Exception e)
            {
                Logger.LogEvent(LogLevels.FATAL_ERROR, "{B680A0AB-8245-4126-9B40-69127A64CDCC}", LogCodes.UNEXPECTED_METHOD_EXCEPTION, LogModules.ASSOC_AE, e.Message, new string[] { "theAssociationId=" + AssociationId.ToString() });
            }
        }

        /// <summary>
        /// Reports negotiator errors under the negotiator's own log module, using the call-point ID
        /// that the negotiator supplies.
        /// </summary>
        private void ourAssociationNegotiator_UnexpectedError(Exception theException, string theCallPointID)
        {
            // No try block and no rethrow: this handler only records the error the negotiator
            // passed in.
            Logger.LogEvent(LogLevels.FATAL_ERROR, theCallPointID, LogCodes.UNEXPECTED_METHOD_EXCEPTION, LogModules.ASSOC_AE_ASSNEGOTIATOR, theException.Message, new string[] { "theAssociationId=" + AssociationId.ToString() });
        }

        /// <summary>
        /// Polls every 10 ms until an A-ASSOCIATE-AC or RJ arrives or the timeout runs out. The
        /// loop runs about TotalMilliseconds / 10 times; a 30 s timeout gives about 3000 polls. A
        /// zero timeout skips the loop and returns Timeout at once. Time spent logging is not
        /// counted, so the real wait can be longer than theTimeout.
        /// </summary>
        private void ourAssociationNegotiator_WaitAAssociateConfirmation(TimeSpan theTimeout, out ServiceStack.EstablishingResult theEstablishingResult)
        {
            try
            {
                Logger.LogEvent(LogLevels.STACK_TRACE, "{C7B6335F-775A-4c0c-A253-0985AB301DF1}", LogCodes.METHOD_DESCRIPTION, LogModules.ASSOC_AE, "Waiting A-Associate confirmation", new string[] { "theAssociationId=" + AssociationId.ToString() });

                // i counts elapsed milliseconds in steps of 10 and is compared with the double
                // TotalMilliseconds. Example: a 25 ms timeout polls at i = 0, 10 and 20, three
                // polls in all.
                for (int i = 0; i < theTimeout.TotalMilliseconds; i += 10)
                {
                    // AC is tested before RJ on each pass, so if both are present the result is
                    // Success.
                    if (ourAssociationService.AssociateService.Requestor.ConfirmationAC != null)
                    {
                        Logger.LogEvent(LogLevels.TRACE, "{4910E396-D57F-4495-B4BE-D0415A74BC1D}", LogCodes.METHOD_PROCESS_INFO, LogModules.ASSOC_AE, "Confirmed Presentation Context", new string[] { "theAssociationId=" + AssociationId.ToString() });
                        // Traces the accepted presentation contexts only on success, before
                        // returning.
                        foreach (Parameters.PresentationContextDefinitionResultListItem aPresentationContextDefinitionResultListItem in ourAssociationService.AssociateService.Requestor.ConfirmationAC.PresentationContextDefinitionResultList)
                        {
                            foreach (string aString in aPresentationContextDefinitionResultListItem.Dump())
                                Logger.LogEvent(LogLevels.TRACE, "{A25D3BDE-0B0F-48b4-A707-95F060AFA43D}", LogCodes.METHOD_PROCESS_DATA, LogModules.ASSOC_AE, aString, new string[] { "theAssociationId=" + AssociationId.ToString() });
                        }

                        theEstablishingResult = ServiceStack.EstablishingResult.Success;
                        return;
                    }
                    if (ourAssociationService.AssociateService.Requestor.ConfirmationRJ != null)
                    {
                        // On rejection no contexts are traced, and the caller learns only the
                        // Rejected result.
                        theEstablishingResult = ServiceStack.EstablishingResult.Rejected;
                        return;
                    }

                    // The 10 ms sleep must match the step of i. Changing one without the other
                    // changes how long the wait really lasts.
                    Thread.Sleep(10);
                }

                // Reached only when the loop ends without seeing either an AC or an RJ
                // confirmation.
                theEstablishingResult = ServiceStack.EstablishingResult.Timeout;
            }
            catch (Exception e)
            {
                Logger.LogEvent(LogLevels.FATAL_ERROR, "{D1323EED-2A2E-4079-AA4E-DBD9DEA64401}", LogCodes.UNEXPECTED_METHOD_EXCEPTION, LogModules.ASSOC_AE, e.Message, new string[] { "theAssociationId=" + AssociationId.ToString() });
                // Rethrown so the negotiator's Establish call also sees the failure.
                throw e;
            }
        }

        private bool ourAssociationNegotiator_IssueAAssociateRequest(string theRemoteAET, PresentationAddress theRemoteAddress, List<Parameters.PresentationContextDefinitionListItem> thePresentationContextDefinitionList, out string theErrorMessage)
        {
            try
            {
                // This entry records the port as well as the IP, so the exact endpoint appears in
                // the log.
                Logger.LogEvent(LogLevels.STACK_TRACE, "{4452FBE5-F93A-46fb-AB27-9CCC5109C8DF}", LogCodes.METHOD_DESCRIPTION, LogModules.ASSOC_AE, "Issuing A-Associate request", new string[] { "theAssociationId=" + AssociationId.ToString(), "theRemoteAET=" + theRemoteAET, "theRemoteAddress=" + theRemoteAddress.IPAddress + ":" + theRemoteAddress.Port.ToString() });

                Logger.LogEvent(LogLevels.TRACE, "{2AC990B6-3FCD-43f5-BA78-F47200364ADD}", LogCodes.METHOD_PROCESS_INFO, LogModules.ASSOC_AE, "Proposed Presentation Context", new string[] { "theAssociationId=" + AssociationId.ToString() });
                // Every proposed context is dumped before the request is sent, so the trace shows
                // the proposal even if sending fails.
                foreach (Parameters.PresentationContextDefinitionListItem aPresentationContextDefinitionListItem in thePresentationContextDefinitionList)
                {
                    foreach (string aString in aPresentationContextDefinitionListItem.Dump())
                        Logger.LogEvent(LogLevels.TRACE, "{7638F3A9-399F-4ed3-A691-E015963E2259}", LogCodes.METHOD_PROCESS_DATA, LogModules.ASSOC_AE, aString, new string[] { "theAssociationId=" + AssociationId.ToString() });
                }

                // The local AE title always comes from this session; the caller supplies only the
                // remote side.
                return ourAssociationService.IssueAAssociateRequest(ourLocalAET, theRemoteAET, theRemoteAddress, thePresentationContextDefinitionList, out theErrorMessage);
            }
            catch (Exception e)
            {
                Logger.LogEvent(LogLevels.FATAL_ERROR, "{F2BEA375-7390-45f8-93E7-1B236CC7A9AA}", LogCodes.UNEXPECTED_METHOD_EXCEPTION, LogModules.ASSOC_AE, e.Message, new string[] { "theAssociationId=" + AssociationId.ToString() });
                throw e;
            }
        }

        private bool ourAssociationNegotiator_IssueAReleaseRequest(out string theErrorMessage)
        {
            try
            {
                Logger.LogEvent(LogLevels.STACK_TRACE, "{CE5F1BC9-8775-47e7-9270-5F9962BA97EC}", LogCodes.METHOD_DESCRIPTION, LogModules.ASSOC_AE, "Issuing A-Release request", new string[] { "theAssociationId=" + AssociationId.ToString() });

                // The upper layer's boolean result and error message go straight back to the
                // negotiator.
                return ourAssociationService.IssueAReleaseRequest(out theErrorMessage);
            }
            catch (Exception e)
            {
                Logger.LogEvent(LogLevels.FATAL_ERROR, "{3FB41C59-9A17-4d97-B814-727AD17D0D83}", LogCodes.UNEXPECTED_METHOD_EXCEPTION, LogModules.ASSOC_AE, e.Message, new string[] { "theAssociationId=" + AssociationId.ToString() });
                throw e;
            }
        }

        private bool ourAssociationNegotiator_IssueAAbortRequest(out string theErrorMessage)
        {
            try
            {
                Logger.LogEvent(LogLevels.STACK_TRACE, "{1873ED5C-126A-4ea6-831C-6319A93F2CAA}", LogCodes.METHOD_DESCRIPTION, LogModules.ASSOC_AE, "Issuing A-Abort request", new string[] { "theAssociationId=" + AssociationId.ToString() });

                // Same pass-through as release: the result and the error message come from the
                // upper-layer association service.
                return ourAssociationService.IssueAAbortRequest(out theErrorMessage);
            }
            catch (Exception e)
            {
                Logger.LogEvent(LogLevels.FATAL_ERROR, "{B47BB890-C7CC-4917-89D9-3908395F67D1}", LogCodes.UNEXPECTED_METHOD_EXCEPTION, LogModules.ASSOC_AE, e.Message, new string[] { "theAssociationId=" + AssociationId.ToString() });
                throw e;
            }
        }

        private string ourAssociationNegotiator_RetrieveTransferSyntaxName(byte thePresentationContextId)
        {
            try
            {
                Logger.LogEvent(LogLevels.STACK_TRACE, "{3A7D9195-EEC0-4240-A67C-F51C8591B55B}", LogCodes.METHOD_DESCRIPTION, LogModules.ASSOC_AE, "Retrieving Transfer Syntax Name", new string[] { "theAssociationId=" + AssociationId.ToString(), "thePresentationContextId=" + thePresentationContextId.ToString() });

                // The syntax is looked up by context ID directly in the upper-layer associate
                // service.
                return ourAssociationService.AssociateService.GetTransferSyntaxName(thePresentationContextId);
            }
            catch (Exception e)
            {
                Logger.LogEvent(LogLevels.FATAL_ERROR, "{F81E7DA1-EDCE-4f6a-9509-13027C0B3342}", LogCodes.UNEXPECTED_METHOD_EXCEPTION, LogModules.ASSOC_AE, e.Message, new string[] { "theAssociationId=" + AssociationId.ToString() });
                throw e;
            }
        }

        private byte ourAssociationNegotiator_RetrievePresentationContextId(string theAffectedSOPClassUID, string thePreferredTransferSyntaxUID)
        {
            try
            {
                Logger.LogEvent(LogLevels.STACK_TRACE, "{4BB72E4E-426F-40b6-99EA-3E2B7CD2E6A8}", LogCodes.METHOD_DESCRIPTION, LogModules.ASSOC_AE, "Retrieving Presentation Context ID", new string[] { "theAssociationId=" + AssociationId.ToString(), "theAffectedSOPClassUID=" + theAffectedSOPClassUID });

                // The ID is a byte, so it can only take values from 0 to 255.
                return ourAssociationService.AssociateService.GetPresentationContextId(theAffectedSOPClassUID, thePreferredTransferSyntaxUID);
            }
            catch (Exception e)
            {
                Logger.LogEvent(LogLevels.FATAL_ERROR, "{4BDCE950-39EA-4b6b-B747-750E84BBD7A3}", LogCodes.UNEXPECTED_METHOD_EXCEPTION, LogModules.ASSOC_AE, e.Message, new string[] { "theAssociationId=" + AssociationId.ToString() });
                throw e;
            }
        }

        private uint ourAssociationNegotiator_RetrieveMaxPDUSize()
        {
            try
            {
                Logger.LogEvent(LogLevels.STACK_TRACE, "{F6D2CAE5-FEE9-41de-AA4A-0F97D3318263}", LogCodes.METHOD_DESCRIPTION, LogModules.ASSOC_AE, "Retrieving Max PDU Size", new string[] { "theAssociationId=" + AssociationId.ToString() });

                // This is the maximum PDU size the remote side announced, not a local limit.
                return ourAssociationService.AssociateService.RemoteMaxPDUSize;
            }
            catch (Exception e)
            {
                Logger.LogEvent(LogLevels.FATAL_ERROR, "{B74BEA3A-5839-4578-A3CC-477B838C036E}", LogCodes.UNEXPECTED_METHOD_EXCEPTION, LogModules.ASSOC_AE, e.Message, new string[] { "theAssociationId=" + AssociationId.ToString() });
                throw e;
            }
        }

        /// <summary>
        /// The upper layer calls this while judging an incoming request; the decision comes from
        /// the negotiator, and this method only logs it.
        /// </summary>
        private void ourAssociationService_EvaluateCallingAET(string theAET, out bool theAccepted)
        {
            try
            {
                Logger.LogEvent(LogLevels.STACK_TRACE, "{1C3C3FCD-A472-4627-ADCA-8757E7910281}", LogCodes.METHOD_DESCRIPTION, LogModules.ASSOC_AE, "Evaluating Calling AET", new string[] { "theAssociationId=" + AssociationId.ToString(), "theAET=" + theAET });

                // theAccepted is set only by the negotiator. If it throws, the out value is never
                // assigned and the exception is logged and rethrown to the upper layer.
                ourAssociationNegotiator.EvaluateCallingAET(theAET, out theAccepted);
            }
            catch (Exception e)
            {
                Logger.LogEvent(LogLevels.FATAL_ERROR, "{C08D2184-7886-4bdd-B017-B5F7A1FD30C4}}", LogCodes.UNEXPECTED_METHOD_EXCEPTION, LogModules.ASSOC_AE, e.Message, new string[] { "theAssociationId=" + AssociationId.ToString() });
                throw e;
            }
        }

        /// <summary>
        /// The proposed and resulting contexts are both traced, so a TRACE log shows exactly what
        /// was offered and what was accepted.
        /// </summary>
        private void ourAssociationService_EvaluatePresentationContext(List<Parameters.PresentationContextDefinitionListItem> thePresentationContextDefinitionList, out List<Parameters.PresentationContextDefinitionResultListItem> thePresentationContextDefinitionResultList)
        {
            try
            {
                // Logs entry only; the proposed contexts themselves are dumped at TRACE just
                // below.
                Logger.LogEvent(LogLevels.STACK_TRACE, "{45136834-C534-4580-81F4-A178F5AA3834}", LogCodes.METHOD_DESCRIPTION, LogModules.ASSOC_AE, "Evaluating Presentation Context", new string[] { "theAssociationId=" + AssociationId.ToString() });

                Logger.LogEvent(LogLevels.TRACE, "{B51AA4A9-B8B2-4a9e-A578-C97C9E683121}", LogCodes.METHOD_PROCESS_INFO, LogModules.ASSOC_AE, "Proposed Presentation Context", new string[] { "theAssociationId=" + AssociationId.ToString() });
                foreach (Parameters.PresentationContextDefinitionListItem aPresentationContextDefinitionListItem in thePresentationContextDefinitionList)
                {
                    foreach (string aString in aPresentationContextDefinitionListItem.Dump())
                        Logger.LogEvent(LogLevels.TRACE, "{FE080E53-7C09-40d0-A2D3-C73EFABE9F95}", LogCodes.METHOD_PROCESS_DATA, LogModules.ASSOC_AE, aString, new string[] { "theAssociationId=" + AssociationId.ToString() });
                }

                // The result list is filled by the negotiator and returned to the upper layer for
                // the A-ASSOCIATE response.
                ourAssociationNegotiator.EvaluatePresentationContext(thePresentationContextDefinitionList, out thePresentationContextDefinitionResultList);

                Logger.LogEvent(LogLevels.TRACE, "{1AADA74C-5ED7-4396-8DF2-86469D274CB7}", LogCodes.METHOD_PROCESS_INFO, LogModules.ASSOC_AE, "Confirmed Presentation Context", new string[] { "theAssociationId=" + AssociationId.ToString() });
                // The result list is dumped after the negotiator fills it. If the negotiator left
                // it null, this loop would throw and the exception would be logged and rethrown.
                foreach (Parameters.PresentationContextDefinitionResultListItem aPresentationContextDefinitionResultListItem in thePresentationContextDefinitionResultList)
                {
                    foreach (string aString in aPresentationContextDefinitionResultListItem.Dump())
                        Logger.LogEvent(LogLevels.TRACE, "{25BDBA08-8EF8-4c39-B5AC-65423B8A4F13}", LogCodes.METHOD_PROCESS_DATA, LogModules.ASSOC_AE, aString, new string[] { "theAssociationId=" + AssociationId.ToString() });
                }
            }
            catch (Exception e)
            {
                Logger.LogEvent(LogLevels.FATAL_ERROR, "{206CC209-00B3-4752-AEB2-A9105A550BDB}", LogCodes.UNEXPECTED_METHOD_EXCEPTION, LogModules.ASSOC_AE, e.Message, new string[] { "theAssociationId=" + AssociationId.ToString() });
                throw e;
            }
        }

        private void ourAssociationService_EvaluateApplicationContextName(string theApplicationContextName, out bool theAccepted)
        {
            try
            {
                Logger.LogEvent(LogLevels.STACK_TRACE, "{DCA2312E-738D-457f-B3F7-C386F0DC43B7}", LogCodes.METHOD_DESCRIPTION, LogModules.ASSOC_AE, "Evaluating Application Context Name", new string[] { "theAssociationId=" + AssociationId.ToString(), "theApplicationContextName=" + theApplicationContextName });

                // Same pattern as the AE title checks: the negotiator decides, and any exception
                // is logged and rethrown to the upper layer.
                ourAssociationNegotiator.EvaluateApplicationContextName(theApplicationContextName, out theAccepted);
            }
            catch (Exception e)
            {
                Logger.LogEvent(LogLevels.FATAL_ERROR, "{8BC91024-65F2-4736-B3F8-218B01B8530F}", LogCodes.UNEXPECTED_METHOD_EXCEPTION, LogModules.ASSOC_AE, e.Message, new string[] { "theAssociationId=" + AssociationId.ToString() });
                throw e;
            }
        }

        private void ourAssociationService_EvaluateCalledAET(string theAET, out bool theAccepted)
        {
            try
            {
                Logger.LogEvent(LogLevels.STACK_TRACE, "{15C7F0D5-A79C-4ede-9F83-23DCDCCB467B}", LogCodes.METHOD_DESCRIPTION, LogModules.ASSOC_AE, "Evaluating Called AET", new string[] { "theAssociationId=" + AssociationId.ToString(), "theAET=" + theAET });

                // Checked separately from the calling AET, so a correct calling title cannot make
                // up for a wrong called title.
                ourAssociationNegotiator.EvaluateCalledAET(theAET, out theAccepted);
            }
            catch (Exception e)
            {
                Logger.LogEvent(LogLevels.FATAL_ERROR, "{EA5D98EA-12F7-4bba-9B85-4BC63C6E7D63}", LogCodes.UNEXPECTED_METHOD_EXCEPTION, LogModules.ASSOC_AE, e.Message, new string[] { "theAssociationId=" + AssociationId.ToString() });
                throw e;
            }
        }

        /// <summary>
        /// Only command fragments are dumped to the trace. Every item, data fragments included, is
        /// then passed on unchanged and in order to the exchanger.
        /// </summary>
        private void ourDataService_PDataIndication(List<UpperLayer.PDU.Items.PresentationDataValueItem> thePresentationDataValueItems)
        {
            try
            {
                Logger.LogEvent(LogLevels.STACK_TRACE, "{C27C6BD0-40F9-4844-9DB1-082EBA299AA0}", LogCodes.METHOD_DESCRIPTION, LogModules.ASSOC_AE, "Managing PData Indication Primitive", new string[] { "theAssociationId=" + AssociationId.ToString() });

                foreach (UpperLayer.PDU.Items.PresentationDataValueItem aPresentationDataValueItem in thePresentationDataValueItems)
                {
                    // The type test comes before the cast below, so data fragments never reach the
                    // MessageCommand cast.
                    if (aPresentationDataValueItem.PresentationDataValue.PresentationDataValueType == UpperLayer.PDU.Items.PresentationDataValueTypes.Command)
                    {
                        Logger.LogEvent(LogLevels.TRACE, "{081A9717-0393-4158-A0A2-4A1C3B44970E}", LogCodes.METHOD_PROCESS_INFO, LogModules.ASSOC_AE, "Received DIMSE Command", new string[] { "theAssociationId=" + AssociationId.ToString() });
                        // Incoming command values are cast to MessageCommand; any other type
                        // throws, and the exception is logged and rethrown.
                        foreach (string aString in ((UpperLayer.PDU.Items.MessageCommand)aPresentationDataValueItem.PresentationDataValue).GetDataset().Dump())
                            Logger.LogEvent(LogLevels.TRACE, "{94F49F02-2220-4a7a-8894-2943D5101EA6}", LogCodes.METHOD_PROCESS_DATA, LogModules.ASSOC_AE, aString, new string[] { "theAssociationId=" + AssociationId.ToString() });
                    }
                }

                // The exchanger gets the same list object the upper layer delivered, after the
                // logging loop has finished.
                ourDIMSEExchanger.NotifyPData(thePresentationDataValueItems);
            }
            catch (Exception e)
            {
                Logger.LogEvent(LogLevels.FATAL_ERROR, "{16D50DB3-0EBE-4f79-80A0-7405574CBB13}", LogCodes.UNEXPECTED_METHOD_EXCEPTION, LogModules.ASSOC_AE, e.Message, new string[] { "theAssociationId=" + AssociationId.ToString() });
                throw e;
            }
        }

        private void ourDIMSEExchanger_UnexpectedError(Exception theException, string theCallPointID)
        {
            // Mirrors the negotiator error handler: it logs under the exchanger's module and does
            // not rethrow.
            Logger.LogEvent(LogLevels.FATAL_ERROR, theCallPointID, LogCodes.UNEXPECTED_METHOD_EXCEPTION, LogModules.ASSOC_AE_DIMSEEXCH, theException.Message, new string[] { "theAssociationId=" + AssociationId.ToString() });
        }

        /// <summary>
        /// Always returns this session and true.
        /// </summary>
        private bool ourDIMSEExchanger_GetCurrentAssociation(out AEAssociation theAssociation)
        {
            try
            {
                Logger.LogEvent(LogLevels.STACK_TRACE, "{1CF74F52-1630-496d-B3CE-92B8BC731030}", LogCodes.METHOD_DESCRIPTION, LogModules.ASSOC_AE_DIMSEEXCH, "Retriving current Association", new string[] { "theAssociationId=" + AssociationId.ToString() });

                // The exchanger receives this same object, so anything it runs on it travels over
                // this association.
                theAssociation = this;

                return true;
            }
            catch (Exception e)
            {
                Logger.LogEvent(LogLevels.FATAL_ERROR, "{7F351703-0AE7-4e5e-ACB9-9EA1A7BD8D8A}", LogCodes.UNEXPECTED_METHOD_EXCEPTION, LogModules.ASSOC_AE_DIMSEEXCH, e.Message, new string[] { "theAssociationId=" + AssociationId.ToString() });
                throw e;
            }
        }

        /// <summary>
        /// The host opens or reuses a separate association, for example for C-MOVE sub-operations
        /// toward another AE; this session only passes the request on.
        /// </summary>
        private bool ourDIMSEExchanger_GetEstablishedAssociation(PresentationAddress theRemoteAddress, string theRemoteAET, List<Parameters.PresentationContextDefinitionListItem> thePresentationContext, out AEAssociation theAssociation)
        {
            try
            {
                Logger.LogEvent(LogLevels.STACK_TRACE, "{1525C711-8585-470c-894D-EE68B1E9DEFD}", LogCodes.METHOD_DESCRIPTION, LogModules.ASSOC_AE_DIMSEEXCH, "Establishing Association", new string[] { "theAssociationId=" + AssociationId.ToString(), "theRemoteAddress=" + theRemoteAddress.IPAddress + ":" + theRemoteAddress.Port.ToString(), "theRemoteAET=" + theRemoteAET});

                // This connector call carries no association ID. The host receives only the
                // address, the AE title and the contexts to propose.
                return ourAEServiceConnector.INGetEstablishedAssociation(theRemoteAddress, theRemoteAET, thePresentationContext, out theAssociation);
            }
            catch (Exception e)
            {
                Logger.LogEvent(LogLevels.FATAL_ERROR, "{EBD96FAB-CF3B-4995-AAF5-6B45A7C64B69}", LogCodes.UNEXPECTED_METHOD_EXCEPTION, LogModules.ASSOC_AE_DIMSEEXCH, e.Message, new string[] { "theAssociationId=" + AssociationId.ToString() });
                throw e;
            }
        }

        /// <summary>
        /// The stream is the one the host supplied in InitiateStore for the same instance; the host
        /// decides the C-STORE status it reports.
        /// </summary>
        private bool ourDIMSEExchanger_FinalizeStore(string theAffectedSOPClassUID, string theAffectedSOPInstanceUID, Stream theTargetStream, out StatusTypes.ICStoreStatus theCStoreStatus)
        {
            try
            {
                Logger.LogEvent(LogLevels.STACK_TRACE, "{F649F8BC-5342-4bbe-84E0-99D8E99DFFDA}", LogCodes.METHOD_DESCRIPTION, LogModules.ASSOC_AE_DIMSEEXCH, "Finalizing Store", new string[] { "theAssociationId=" + AssociationId.ToString(), "theAffectedSOPClassUID=" + theAffectedSOPClassUID, "theAffectedSOPInstanceUID=" + theAffectedSOPInstanceUID });

                // AssociationId goes with the call, the same ID that InitiateStore passed for this
                // session.
                return ourAEServiceConnector.INFinalizeStore(AssociationId, theAffectedSOPClassUID, theAffectedSOPInstanceUID, theTargetStream, out theCStoreStatus);
            }
            catch (Exception e)
            {
                Logger.LogEvent(LogLevels.FATAL_ERROR, "{7A3EB621-B2E5-4957-994B-C03E7A3C73E5}", LogCodes.UNEXPECTED_METHOD_EXCEPTION, LogModules.ASSOC_AE_DIMSEEXCH, e.Message, new string[] { "theAssociationId=" + AssociationId.ToString() });
                throw e;
            }
        }

        /// <summary>
        /// The host supplies the stream that the received dataset is written to; a false result
        /// means the host did not accept the store.
        /// </summary>
        private bool ourDIMSEExchanger_InitiateStore(FileMetaInformation theFileMetaInformation, out Stream theTargetStream)
        {
            try
            {
                Logger.LogEvent(LogLevels.STACK_TRACE, "{DB379A6A-A3BF-4731-9C40-0F83054C2476}", LogCodes.METHOD_DESCRIPTION, LogModules.ASSOC_AE_DIMSEEXCH, "Initializing Store", new string[] { "theAssociationId=" + AssociationId.ToString() });

                // The file meta information is dumped at TRACE before the host sees it.
                Logger.LogEvent(LogLevels.TRACE, "{79345CA0-DE00-421a-B0DE-73537AFBD79C}", LogCodes.METHOD_PROCESS_INFO, LogModules.ASSOC_AE_DIMSEEXCH, "File Meta Information", new string[] { "theAssociationId=" + AssociationId.ToString() });
                foreach (string aString in theFileMetaInformation.ToDataset().Dump())
                    Logger.LogEvent(LogLevels.TRACE, "{92396D45-1C28-4f29-830D-623D66FED387}", LogCodes.METHOD_PROCESS_DATA, LogModules.ASSOC_AE_DIMSEEXCH, aString, new string[] { "theAssociationId=" + AssociationId.ToString() });

                // theTargetStream is whatever the host returns; this session neither opens nor
                // closes it.
                return ourAEServiceConnector.INInitiateStore(AssociationId, theFileMetaInformation, out theTargetStream);
            }
            catch (Exception e)
            {
                Logger.LogEvent(LogLevels.FATAL_ERROR, "{A9B2559B-C3D1-4630-8502-1501D048E159}", LogCodes.UNEXPECTED_METHOD_EXCEPTION, LogModules.ASSOC_AE_DIMSEEXCH, e.Message, new string[] { "theAssociationId=" + AssociationId.ToString() });
                throw e;
            }
        }

        /// <summary>
        /// The host decides which resources the C-GET sends back over this association.
        /// </summary>
        private bool ourDIMSEExchanger_ExecuteCGetQuery(Dataset theDataset, out List<Implementation.AEResource> theAEResources)
        {
            try
            {
                Logger.LogEvent(LogLevels.STACK_TRACE, "{9FC2134D-F781-4b72-AEB1-96AB27BC02BB}", LogCodes.METHOD_DESCRIPTION, LogModules.ASSOC_AE_DIMSEEXCH, "Executing CGet Query", new string[] { "theAssociationId=" + AssociationId.ToString() });

                Logger.LogEvent(LogLevels.TRACE, "{512068C5-93B1-4769-9EBD-8809B32890F6}", LogCodes.METHOD_PROCESS_INFO, LogModules.ASSOC_AE_DIMSEEXCH, "CGet Query", new string[] { "theAssociationId=" + AssociationId.ToString() });
                // The identifier dataset is traced line by line before the host sees it.
                foreach (string aString in theDataset.Dump())
                    Logger.LogEvent(LogLevels.TRACE, "{88DA0E05-C63B-4df0-9B1F-63AA28B47F1D}", LogCodes.METHOD_PROCESS_DATA, LogModules.ASSOC_AE_DIMSEEXCH, aString, new string[] { "theAssociationId=" + AssociationId.ToString() });

                // The query dataset goes to the host unchanged; the host fills theAEResources.
                return ourAEServiceConnector.INExecuteCGetQuery(AssociationId, theDataset, out theAEResources);
            }
            catch (Exception e)
            {
                Logger.LogEvent(LogLevels.FATAL_ERROR, "{5883D9EA-A87A-4115-B358-C160601F3967}", LogCodes.UNEXPECTED_METHOD_EXCEPTION, LogModules.ASSOC_AE_DIMSEEXCH, e.Message, new string[] { "theAssociationId=" + AssociationId.ToString() });
                throw e;
            }
        }

        /// <summary>
        /// The host returns the resources to move; the destination is resolved separately through
        /// GetPresentationAddress.
        /// </summary>
        private bool ourDIMSEExchanger_ExecuteCMoveQuery(Dataset theDataset, out List<Implementation.AEResource> theAEResources)
        {
            try
            {
                Logger.LogEvent(LogLevels.STACK_TRACE, "{DF8C3A32-AFAA-4261-BA4D-8E7B954E5AAC}", LogCodes.METHOD_DESCRIPTION, LogModules.ASSOC_AE_DIMSEEXCH, "Executing CMove Query", new string[] { "theAssociationId=" + AssociationId.ToString() });

                Logger.LogEvent(LogLevels.TRACE, "{2061CA4C-8AAD-4a59-B549-4507CF102458}", LogCodes.METHOD_PROCESS_INFO, LogModules.ASSOC_AE_DIMSEEXCH, "CMove Query", new string[] { "theAssociationId=" + AssociationId.ToString() });
                foreach (string aString in theDataset.Dump())
                    Logger.LogEvent(LogLevels.TRACE, "{C663AAC5-A839-44f5-A18F-5DB906E51016}", LogCodes.METHOD_PROCESS_DATA, LogModules.ASSOC_AE_DIMSEEXCH, aString, new string[] { "theAssociationId=" + AssociationId.ToString() });

                // Same pass-through as C-GET: the host receives the identifier as received and
                // returns the resources.
                return ourAEServiceConnector.INExecuteCMoveQuery(AssociationId, theDataset, out theAEResources);
            }
            catch (Exception e)
            {
                Logger.LogEvent(LogLevels.FATAL_ERROR, "{1FA279F0-D339-4269-9A3D-5F32EF21052A}", LogCodes.UNEXPECTED_METHOD_EXCEPTION, LogModules.ASSOC_AE_DIMSEEXCH, e.Message, new string[] { "theAssociationId=" + AssociationId.ToString() });
                throw e;
            }
        }

        /// <summary>
        /// Each dataset in theResult becomes one pending C-FIND response.
        /// </summary>
        private bool ourDIMSEExchanger_ExecuteCFindQuery(string theAffectedSOPClassUID, Dataset theDataset, out List<Dataset> theResult)
        {
            try
            {
                Logger.LogEvent(LogLevels.STACK_TRACE, "{D66DF759-F1C8-45f0-8FCD-B692C94BB188}", LogCodes.METHOD_DESCRIPTION, LogModules.ASSOC_AE_DIMSEEXCH, "Executing CFind Query", new string[] { "theAssociationId=" + AssociationId.ToString() });

                Logger.LogEvent(LogLevels.TRACE, "{44A2D2A2-A991-480f-BB28-92F275B023E6}", LogCodes.METHOD_PROCESS_INFO, LogModules.ASSOC_AE_DIMSEEXCH, "CFind Query", new string[] { "theAssociationId=" + AssociationId.ToString() });
                foreach (string aString in theDataset.Dump())
                    Logger.LogEvent(LogLevels.TRACE, "{5CC16C98-BDA6-4cd5-B419-2DA78C0B4263}", LogCodes.METHOD_PROCESS_DATA, LogModules.ASSOC_AE_DIMSEEXCH, aString, new string[] { "theAssociationId=" + AssociationId.ToString() });

                // Only C-FIND passes the affected SOP class UID to the host; the C-MOVE and C-GET
                // handlers do not.
                return ourAEServiceConnector.INExecuteCFindQuery(AssociationId, theAffectedSOPClassUID, theDataset, out theResult);
            }
            catch (Exception e)
            {
                Logger.LogEvent(LogLevels.FATAL_ERROR, "{164B0432-06F0-437f-AFBE-42129AAE9BC8}", LogCodes.UNEXPECTED_METHOD_EXCEPTION, LogModules.ASSOC_AE_DIMSEEXCH, e.Message, new string[] { "theAssociationId=" + AssociationId.ToString() });
                throw e;
            }
        }

        /// <summary>
        /// Resolves a move destination AE title to a network address; the host owns that mapping.
        /// </summary>
        private bool ourDIMSEExchanger_GetPresentationAddress(string theMoveDestinationAET, out PresentationAddress theTargetAddress)
        {
            try
            {
                Logger.LogEvent(LogLevels.STACK_TRACE, "{EFB814C7-221C-4b90-9C93-2EE49D8646AF}", LogCodes.METHOD_DESCRIPTION, LogModules.ASSOC_AE_DIMSEEXCH, "Retrieving Presentation Address", new string[] { "theAssociationId=" + AssociationId.ToString(), "theMoveDestinationAET=" + theMoveDestinationAET });

                // The destination AE title is passed exactly as it was received, and the address
                // the host returns goes back to the exchanger unchanged.
                return ourAEServiceConnector.INGetPresentationAddress(AssociationId, theMoveDestinationAET, out theTargetAddress);
            }
            catch (Exception e)
            {
                Logger.LogEvent(LogLevels.FATAL_ERROR, "{2210BCA4-6CC4-4fba-A1FE-BAB6D4121A42}", LogCodes.UNEXPECTED_METHOD_EXCEPTION, LogModules.ASSOC_AE_DIMSEEXCH, e.Message, new string[] { "theAssociationId=" + AssociationId.ToString() });
                throw e;
            }
        }

        private bool ourDIMSEExchanger_GetDatasetFromLocalResource(string theDatasetId, out Dataset theDataset)
        {
            try
            {
                Logger.LogEvent(LogLevels.STACK_TRACE, "{780E4CBF-E438-4601-B095-66B08536EF8A}", LogCodes.METHOD_DESCRIPTION, LogModules.ASSOC_AE_DIMSEEXCH, "Retrieving Local Dataset", new string[] { "theAssociationId=" + AssociationId.ToString(), "theDatasetId=" + theDatasetId });

                // The host loads the dataset; this method only adds logging and the association
                // ID.
                return ourAEServiceConnector.INGetDatasetFromLocalResource(AssociationId, theDatasetId, out theDataset);
            }
            catch (Exception e)
            {
                Logger.LogEvent(LogLevels.FATAL_ERROR, "{8A2B23E9-5903-4e93-A38D-E049C4E7CE3E}", LogCodes.UNEXPECTED_METHOD_EXCEPTION, LogModules.ASSOC_AE_DIMSEEXCH, e.Message, new string[] { "theAssociationId=" + AssociationId.ToString() });
                throw e;
            }
        }

        /// <summary>
        /// The counts come from the exchanger and are passed to the host unchanged. Each is a
        /// UInt16, so no single count can go above 65535.
        /// </summary>
        private bool ourDIMSEExchanger_NotifyCMOVEProgression(UInt16 theRemainingSubOperations, UInt16 theCompletedSubOperations, UInt16 theFailedSubOperations, UInt16 theWarningSubOperations)
        {
            try
            {
                // All four counters are logged at STACK_TRACE, so each progress step appears in
                // the trace before it reaches the host.
                Logger.LogEvent(LogLevels.STACK_TRACE, "{ECD0CEA7-5B3C-4ea1-AF3A-72FCF0DE93B1}", LogCodes.METHOD_DESCRIPTION, LogModules.ASSOC_AE_DIMSEEXCH, "Notifying CMOVE progression", new string[] { "theAssociationId=" + AssociationId.ToString(), "theRemainingSubOperations=" + theRemainingSubOperations.ToString(), "theCompletedSubOperations=" + theCompletedSubOperations.ToString(), "theFailedSubOperations=" + theFailedSubOperations.ToString(), "theWarningSubOperations=" + theWarningSubOperations.ToString() });

                return ourAEServiceConnector.INNotifyCMOVEProgression(AssociationId, theRemainingSubOperations, theCompletedSubOperations, theFailedSubOperations, theWarningSubOperations);
            }
            catch (Exception e)
            {
                Logger.LogEvent(LogLevels.FATAL_ERROR, "{F6F3DBA8-ED50-40fe-94A1-688FD53D64CE}", LogCodes.UNEXPECTED_METHOD_EXCEPTION, LogModules.ASSOC_AE_DIMSEEXCH, e.Message, new string[] { "theAssociationId=" + AssociationId.ToString() });
                throw e;
            }
        }

        private bool ourDIMSEExchanger_NotifyCGetProgression(UInt16 theRemainingSubOperations, UInt16 theCompletedSubOperations, UInt16 theFailedSubOperations, UInt16 theWarningSubOperations)
        {
            try
            {
                Logger.LogEvent(LogLevels.STACK_TRACE, "{51845447-3AAB-43cc-B797-838774F48F03}", LogCodes.METHOD_DESCRIPTION, LogModules.ASSOC_AE_DIMSEEXCH, "Notifying CGET progression", new string[] { "theAssociationId=" + AssociationId.ToString(), "theRemainingSubOperations=" + theRemainingSubOperations.ToString(), "theCompletedSubOperations=" + theCompletedSubOperations.ToString(), "theFailedSubOperations=" + theFailedSubOperations.ToString(), "theWarningSubOperations=" + theWarningSubOperations.ToString() });

                // Same shape as the C-MOVE notification, but it calls the C-GET connector method.
                return ourAEServiceConnector.INNotifyCGetProgression(AssociationId, theRemainingSubOperations, theCompletedSubOperations, theFailedSubOperations, theWarningSubOperations);
            }
            catch (Exception e)
            {
                Logger.LogEvent(LogLevels.FATAL_ERROR, "{285B51B1-B4B2-452c-B2FA-9927A1523DDA}", LogCodes.UNEXPECTED_METHOD_EXCEPTION, LogModules.ASSOC_AE_DIMSEEXCH, e.Message, new string[] { "theAssociationId=" + AssociationId.ToString() });
                throw e;
            }
        }

        /// <summary>
        /// The exchanger asks the negotiator rather than the upper layer directly, so both see the
        /// same negotiated value.
        /// </summary>
        private uint ourDIMSEExchanger_RetrieveMaxPDUSize()
        {
            try
            {
                Logger.LogEvent(LogLevels.STACK_TRACE, "{461C351A-1DB1-4a24-B506-098943E287CF}", LogCodes.METHOD_DESCRIPTION, LogModules.ASSOC_AE_DIMSEEXCH, "Retrieving Max PDU Size", new string[] { "theAssociationId=" + AssociationId.ToString() });

                // The exchanger receives whatever GetMaxPDUSize returns, with no limit applied in
                // this method.
                return ourAssociationNegotiator.GetMaxPDUSize();
            }
            catch (Exception e)
            {
                Logger.LogEvent(LogLevels.FATAL_ERROR, "{E990F377-4B9C-42a5-B24E-C97CDD126C71}", LogCodes.UNEXPECTED_METHOD_EXCEPTION, LogModules.ASSOC_AE_DIMSEEXCH, e.Message, new string[] { "theAssociationId=" + AssociationId.ToString() });
                throw e;
            }
        }

        private string ourDIMSEExchanger_RetrieveTransferSyntaxName(byte thePresentationContextId)
        {
            try
            {
                Logger.LogEvent(LogLevels.STACK_TRACE, "{AC247887-0CCD-478d-A7C3-A29966034D9E}", LogCodes.METHOD_DESCRIPTION, LogModules.ASSOC_AE_DIMSEEXCH, "Retrieving Transfer Syntax Name", new string[] { "theAssociationId=" + AssociationId.ToString(), "thePresentationContextId=" + thePresentationContextId.ToString() });

                // This lookup goes through the negotiator, while the negotiator's own
                // RetrieveTransferSyntaxName handler reads the upper layer directly.
                return ourAssociationNegotiator.GetTransferSyntaxName(thePresentationContextId);
            }
            catch (Exception e)
            {
                Logger.LogEvent(LogLevels.FATAL_ERROR, "{537CC575-110D-4fd0-9547-87A38E0F9ACE}", LogCodes.UNEXPECTED_METHOD_EXCEPTION, LogModules.ASSOC_AE_DIMSEEXCH, e.Message, new string[] { "theAssociationId=" + AssociationId.ToString() });
                throw e;
            }
        }

        private string ourDIMSEExchanger_RetrieveRemoteAET()
        {
            try
            {
                Logger.LogEvent(LogLevels.STACK_TRACE, "{2D4112E1-A2B9-4f2b-9B05-321E08269742}", LogCodes.METHOD_DESCRIPTION, LogModules.ASSOC_AE_DIMSEEXCH, "Retrieving Remote AET", new string[] { "theAssociationId=" + AssociationId.ToString() });

                // Returns the constructor value, so the exchanger sees the same title as the
                // RemoteAET property.
                return ourRemoteAET;
            }
            catch (Exception e)
            {
                Logger.LogEvent(LogLevels.FATAL_ERROR, "{8FD40BD6-E266-4514-8FDE-0A82BB66E531}", LogCodes.UNEXPECTED_METHOD_EXCEPTION, LogModules.ASSOC_AE_DIMSEEXCH, e.Message, new string[] { "theAssociationId=" + AssociationId.ToString() });
                throw e;
            }
        }

        /// <summary>
        /// The address is looked up by the host by association ID, not stored on this session.
        /// </summary>
        private bool ourDIMSEExchanger_RetrieveRemoteIPAddress(out string theRemoteIPAddress)
        {
            try
            {
                Logger.LogEvent(LogLevels.STACK_TRACE, "{3B950D80-ABC8-4704-AE93-A3BF4D167585}", LogCodes.METHOD_DESCRIPTION, LogModules.ASSOC_AE_DIMSEEXCH, "Retrieving Remote AET", new string[] { "theAssociationId=" + AssociationId.ToString() });

                // The host fills theRemoteIPAddress and also decides the boolean result.
                return ourAEServiceConnector.INGetRemoteIPAddress(AssociationId, out theRemoteIPAddress);
            }
            catch (Exception e)
            {
                Logger.LogEvent(LogLevels.FATAL_ERROR, "{46DD3EDC-B9AF-4c89-A76F-A54CA0EF9210}", LogCodes.UNEXPECTED_METHOD_EXCEPTION, LogModules.ASSOC_AE_DIMSEEXCH, e.Message, new string[] { "theAssociationId=" + AssociationId.ToString() });
                throw e;
            }
        }

        private string ourDIMSEExchanger_RetrieveLocalAET()
        {
            try
            {
                Logger.LogEvent(LogLevels.STACK_TRACE, "{C2FFCD24-D6C2-4669-9AF3-DA251FDEB9FB}", LogCodes.METHOD_DESCRIPTION, LogModules.ASSOC_AE_DIMSEEXCH, "Retrieving Local AET", new string[] { "theAssociationId=" + AssociationId.ToString() });

                // The same value the negotiator was built with, so both use one local title.
                return ourLocalAET;
            }
            catch (Exception e)
            {
                Logger.LogEvent(LogLevels.FATAL_ERROR, "{C2FFCD24-D6C2-4669-9AF3-DA251FDEB9FB}", LogCodes.UNEXPECTED_METHOD_EXCEPTION, LogModules.ASSOC_AE_DIMSEEXCH, e.Message, new string[] { "theAssociationId=" + AssociationId.ToString() });
                throw e;
            }
        }

        private int ourDIMSEExchanger_RetrieveAssociationId()
        {
            try
            {
                Logger.LogEvent(LogLevels.STACK_TRACE, "{F409BB80-CE63-4042-9E25-0B67B653EFAE}", LogCodes.METHOD_DESCRIPTION, LogModules.ASSOC_AE_DIMSEEXCH, "Retrieving Association ID", new string[] { "theAssociationId=" + AssociationId.ToString() });

                // The ID comes from the base class and is the same one passed with most connector
                // calls here.
                return AssociationId;
            }
            catch (Exception e)
            {
                Logger.LogEvent(LogLevels.FATAL_ERROR, "{805F12C0-0ABB-4700-8815-2B3849351D19}", LogCodes.UNEXPECTED_METHOD_EXCEPTION, LogModules.ASSOC_AE_DIMSEEXCH, e.Message, new string[] { "theAssociationId=" + AssociationId.ToString() });
                throw e;
            }
        }

        private byte ourDIMSEExchanger_RetrievePresentationContextId(string theAffectedSOPClassUID, string thePreferredTransferSyntaxUID)
        {
            try
            {
                Logger.LogEvent(LogLevels.STACK_TRACE, "{4415260D-5793-4dda-BDF7-4D88EED5DA22}", LogCodes.METHOD_DESCRIPTION, LogModules.ASSOC_AE_DIMSEEXCH, "Retrieving Presentation Context ID", new string[] { "theAssociationId=" + AssociationId.ToString(), "theAffectedSOPClassUID=" + theAffectedSOPClassUID });

                // A null preferred syntax is allowed on this path too; GetTransferSyntaxName
                // passes null to the same negotiator method.
                return ourAssociationNegotiator.GetPresentationContextId(theAffectedSOPClassUID, thePreferredTransferSyntaxUID);
            }
            catch (Exception e)
            {
                Logger.LogEvent(LogLevels.FATAL_ERROR, "{5CEE373E-FF3F-427c-AAC7-4B6B0441B782}", LogCodes.UNEXPECTED_METHOD_EXCEPTION, LogModules.ASSOC_AE_DIMSEEXCH, e.Message, new string[] { "theAssociationId=" + AssociationId.ToString() });
                throw e;
            }
        }

        /// <summary>
        /// Outgoing command values are expected to be MessageCommand2, while incoming ones are read
        /// as MessageCommand. An item of another type throws before anything is sent.
        /// </summary>
        private bool ourDIMSEExchanger_PDataRequest(List<UpperLayer.PDU.Items.PresentationDataValueItem> thePresentationDataValueItems)
        {
            try
            {
                Logger.LogEvent(LogLevels.STACK_TRACE, "{AF7D9D7A-F756-45af-BCAF-08700255080A}", LogCodes.METHOD_DESCRIPTION, LogModules.ASSOC_AE_DIMSEEXCH, "Issuing PData Request Primitive", new string[] { "theAssociationId=" + AssociationId.ToString() });

                foreach (UpperLayer.PDU.Items.PresentationDataValueItem aPresentationDataValueItem in thePresentationDataValueItems)
                {
                    if (aPresentationDataValueItem.PresentationDataValue.PresentationDataValueType == UpperLayer.PDU.Items.PresentationDataValueTypes.Command)
                    {
                        Logger.LogEvent(LogLevels.TRACE, "{02452488-DDC2-4288-8B0B-921919831ABD}", LogCodes.METHOD_PROCESS_INFO, LogModules.ASSOC_AE, "Sending DIMSE Command", new string[] { "theAssociationId=" + AssociationId.ToString() });
                        foreach (string aString in ((UpperLayer.PDU.Items.MessageCommand2)aPresentationDataValueItem.PresentationDataValue).GetDataset().Dump())
                            Logger.LogEvent(LogLevels.TRACE, "{D27E794C-9503-4824-990D-CAE0252BA667}", LogCodes.METHOD_PROCESS_DATA, LogModules.ASSOC_AE, aString, new string[] { "theAssociationId=" + AssociationId.ToString() });
                    }
                }

                // Logging happens before sending, so a command appears in the trace even if
                // IssuePDataRequest fails. The boolean result comes from the data service.
                return ourDataService.IssuePDataRequest(thePresentationDataValueItems);
            }
            catch (Exception e)
            {
                Logger.LogEvent(LogLevels.FATAL_ERROR, "{6D8853B5-66F5-482a-9930-71D35EB698BC}", LogCodes.UNEXPECTED_METHOD_EXCEPTION, LogModules.ASSOC_AE_DIMSEEXCH, e.Message, new string[] { "theAssociationId=" + AssociationId.ToString() });
                throw e;
            }
        }

        /// <summary>
        /// The out list is traced only when a response is present. On false, no dump takes place
        /// and the caller must not rely on the list.
        /// </summary>
        private bool ourDIMSEExchanger_CheckPDataResponse(out List<UpperLayer.PDU.Items.PresentationDataValueItem> thePresentationDataValueItems)
        {
            try
            {
                Logger.LogEvent(LogLevels.STACK_TRACE, "{F9CD2F3F-E9C9-497b-AF85-C960756655A6}", LogCodes.METHOD_DESCRIPTION, LogModules.ASSOC_AE_DIMSEEXCH, "Checking PData Reponse", new string[] { "theAssociationId=" + AssociationId.ToString() });

                // This is a poll: the data service reports whether a response is waiting, and only
                // then are the commands in it traced.
                if (ourDataService.CheckPDataResponse(out thePresentationDataValueItems))
                {
                    foreach (UpperLayer.PDU.Items.PresentationDataValueItem aPresentationDataValueItem in thePresentationDataValueItems)
                    {
                        if (aPresentationDataValueItem.PresentationDataValue.PresentationDataValueType == UpperLayer.PDU.Items.PresentationDataValueTypes.Command)
                        {
                            Logger.LogEvent(LogLevels.TRACE, "{977C8053-CB5E-42d7-8DF8-9258044C07E8}", LogCodes.METHOD_PROCESS_INFO, LogModules.ASSOC_AE, "Checking DIMSE Response", new string[] { "theAssociationId=" + AssociationId.ToString() });
                            foreach (string aString in ((UpperLayer.PDU.Items.MessageCommand)aPresentationDataValueItem.PresentationDataValue).GetDataset().Dump())
                                Logger.LogEvent(LogLevels.TRACE, "{7BF4679C-FA94-4588-A652-1E99CAF071DD}", LogCodes.METHOD_PROCESS_DATA, LogModules.ASSOC_AE, aString, new string[] { "theAssociationId=" + AssociationId.ToString() });
                        }
                    }

                    return true;
                }

                return false;
            }
            catch (Exception e)
            {
                Logger.LogEvent(LogLevels.FATAL_ERROR, "{06B2DC22-A937-4778-8369-33AF8AEBF920}", LogCodes.UNEXPECTED_METHOD_EXCEPTION, LogModules.ASSOC_AE_DIMSEEXCH, e.Message, new string[] { "theAssociationId=" + AssociationId.ToString() });
                throw e;
            }
        }

        /// <summary>
        /// The host carries out the N-ACTION and fills theResult for the reply.
        /// </summary>
        private bool ourDIMSEExchanger_ExecuteNAction(string theRequestedSOPClassUID, string theRequestedSOPInstanceUID, Dataset theDataset, out Dataset theResult)
        {
            try
            {
                Logger.LogEvent(LogLevels.STACK_TRACE, "{FC55A92F-42CA-4BA0-A3C3-46299D28AB69}", LogCodes.METHOD_DESCRIPTION, LogModules.ASSOC_AE_DIMSEEXCH, "Executing NAction", new string[] { "theAssociationId=" + AssociationId.ToString() });

                Logger.LogEvent(LogLevels.TRACE, "{1EFDD808-8A55-45C8-B32B-122B1A69EA7E}", LogCodes.METHOD_PROCESS_INFO, LogModules.ASSOC_AE_DIMSEEXCH, "NAction", new string[] { "theAssociationId=" + AssociationId.ToString() });
                foreach (string aString in theDataset.Dump())
                    Logger.LogEvent(LogLevels.TRACE, "{069BB8E3-457F-4095-B61C-AF4459A2D45A}", LogCodes.METHOD_PROCESS_DATA, LogModules.ASSOC_AE_DIMSEEXCH, aString, new string[] { "theAssociationId=" + AssociationId.ToString() });

                // Both requested UIDs and the action dataset go to the host unchanged after the
                // dataset is traced.
                return ourAEServiceConnector.INExecuteNAction(AssociationId, theRequestedSOPClassUID, theRequestedSOPInstanceUID, theDataset, out theResult);
            }
            catch (Exception e)
            {
                Logger.LogEvent(LogLevels.FATAL_ERROR, "{A5D1955E-BA23-4BAD-AA7C-B8BC0F5177F8}", LogCodes.UNEXPECTED_METHOD_EXCEPTION, LogModules.ASSOC_AE_DIMSEEXCH, e.Message, new string[] { "theAssociationId=" + AssociationId.ToString() });
                throw e;
            }
        }

        /// <summary>
        /// The host handles the event report and may return a reply dataset in theResult.
        /// </summary>
        private bool ourDIMSEExchanger_NotifyNEventReport(UInt16 theEventType, string theAffectedSOPClassUID, string theAffectedSOPInstanceUID, Dataset theDataset, out Dataset theResult)
        {
            try
            {
                Logger.LogEvent(LogLevels.STACK_TRACE, "{40DC6E92-5A11-4983-8C67-F4EA47B202A3}", LogCodes.METHOD_DESCRIPTION, LogModules.ASSOC_AE_DIMSEEXCH, "Notifying NEventReport", new string[] { "theAssociationId=" + AssociationId.ToString() });

                Logger.LogEvent(LogLevels.TRACE, "{1E7712BA-B7A6-46A1-90F5-9DE24294AE2B}", LogCodes.METHOD_PROCESS_INFO, LogModules.ASSOC_AE_DIMSEEXCH, "NEventReport", new string[] { "theAssociationId=" + AssociationId.ToString() });
                foreach (string aString in theDataset.Dump())
                    Logger.LogEvent(LogLevels.TRACE, "{C2835F98-D983-4345-B7CB-74C738D2DEC6}", LogCodes.METHOD_PROCESS_DATA, LogModules.ASSOC_AE_DIMSEEXCH, aString, new string[] { "theAssociationId=" + AssociationId.ToString() });

                // The event type is passed on as its raw UInt16 value; this session does not
                // interpret it.
                return ourAEServiceConnector.INNotifyNEventReport(AssociationId, theEventType, theAffectedSOPClassUID, theAffectedSOPInstanceUID, theDataset, out theResult);
            }
            catch (Exception e)
            {
                Logger.LogEvent(LogLevels.FATAL_ERROR, "{59BD6C30-BD5E-4D20-A937-59B6B8BAB551}", LogCodes.UNEXPECTED_METHOD_EXCEPTION, LogModules.ASSOC_AE_DIMSEEXCH, e.Message, new string[] { "theAssociationId=" + AssociationId.ToString() });
                throw e;
            }
        }

        /// <summary>
        /// Answers from what was agreed during negotiation; before negotiation has taken place, no
        /// SOP class is supported.
        /// </summary>
        public bool SOPClassIsSupported(string theAffectedSOPClassUID, string theTransferSyntaxUID)
        {
            // Checks one SOP class together with one transfer syntax against the negotiated
            // contexts held by the associate service.
            return ourAssociationService.AssociateService.SOPClassIsSupported(theAffectedSOPClassUID, theTransferSyntaxUID);
        }

        public bool SOPClassIsSupported(string theAffectedSOPClassUID)
        {
            // This overload checks the SOP class without naming a transfer syntax.
            return ourAssociationService.AssociateService.SOPClassIsSupported(theAffectedSOPClassUID);
        }

        /// <summary>
        /// The licence is checked before the request is sent, so an unlicensed call never reaches
        /// the network.
        /// </summary>
        public bool PerformCFindStudyRootQuery(QueryRetrieveLevel theQueryRetrieveLevel, Dataset theMatchingKeys, TimeSpan theTimeOut, out List<Dataset> theMatchingIdenfiers, out DIMSERequestResult theDIMSERequestResult)
        {
            // Grant runs on every call, not once per session.
            Licensing.Grant(Licensing.Modules.AEService);
            return ourDIMSEExchanger.PerformCFindStudyRootQuery(theQueryRetrieveLevel, theMatchingKeys, theTimeOut, out theMatchingIdenfiers, out theDIMSERequestResult);
        }

        public bool PerformCMoveStudyRootQuery(QueryRetrieveLevel theQueryRetrieveLevel, Dataset theMatchingKeys, TimeSpan theTimeOut, string theMoveDestination, out Dataset theResponseIdentifier, out DIMSERequestResult theDIMSERequestResult)
        {
            // theMoveDestination is the AE title the remote side is asked to send to; this session
            // does not resolve it.
            Licensing.Grant(Licensing.Modules.AEService);
            return ourDIMSEExchanger.PerformCMoveStudyRootQuery(theQueryRetrieveLevel, theMatchingKeys, theTimeOut, theMoveDestination, out theResponseIdentifier, out theDIMSERequestResult);
        }

        public bool PerformCGetStudyRootQuery(QueryRetrieveLevel theQueryRetrieveLevel, Dataset theMatchingKeys, TimeSpan theTimeOut, out Dataset theResponseIdentifier, out DIMSERequestResult theDIMSERequestResult)
        {
            // There is no destination parameter: unlike C-MOVE, a C-GET request names no move
            // destination.
            Licensing.Grant(Licensing.Modules.AEService);
            return ourDIMSEExchanger.PerformCGetStudyRootQuery(theQueryRetrieveLevel, theMatchingKeys, theTimeOut, out theResponseIdentifier, out theDIMSERequestResult);
        }

        public bool PerformCFindModalityWorklistQuery(Dataset theMatchingKeys, TimeSpan theTimeOut, out List<Dataset> theMatchingIdenfiers, out DIMSERequestResult theDIMSERequestResult)
        {
            // Modality worklist takes no query/retrieve level, unlike the study root queries.
            Licensing.Grant(Licensing.Modules.AEService);
            return ourDIMSEExchanger.PerformCFindModalityWorklistQuery(theMatchingKeys, theTimeOut, out theMatchingIdenfiers, out theDIMSERequestResult);
        }

        /// <summary>
        /// Licensing.Grant also runs inside the overload called here, so the check happens twice on
        /// this path.
        /// </summary>
        public bool PerformCStore(Dataset theDataset, TimeSpan theTimeOut, string thePreferredTransferSyntaxUID, out DIMSERequestResult theDIMSERequestResult)
        {
            Licensing.Grant(Licensing.Modules.AEService);
            // A null originator AE title and message ID mean the store is not a C-MOVE
            // sub-operation.
            return PerformCStore(theDataset, theTimeOut, null, null, thePreferredTransferSyntaxUID, out theDIMSERequestResult);
        }

        public bool PerformCStore(Dataset theDataset, TimeSpan theTimeOut, string theMoveOriginatorAET, UInt16? theMoveOriginatorMessageID, string thePreferredTransferSyntaxUID, out DIMSERequestResult theDIMSERequestResult)
        {
            // Every public C-STORE path ends here or in the stream variant, so the licence check
            // always runs just before the exchanger is called.
            Licensing.Grant(Licensing.Modules.AEService);
            return ourDIMSEExchanger.PerformCStore(theDataset, theTimeOut, theMoveOriginatorAET, theMoveOriginatorMessageID, thePreferredTransferSyntaxUID, out theDIMSERequestResult);
        }

        /// <summary>
        /// The stream overload takes the SOP class and instance UIDs separately, because this
        /// method does not read them from the stream.
        /// </summary>
        public bool PerformCStore(Stream theDataset, string theSOPClassUID, string theSOPInstanceUID, TimeSpan theTimeOut, string thePreferredTransferSyntaxUID, out DIMSERequestResult theDIMSERequestResult)
        {
            // Passes null for both C-MOVE originator fields, the same as the dataset overload.
            Licensing.Grant(Licensing.Modules.AEService);
            return PerformCStore(theDataset, theSOPClassUID, theSOPInstanceUID, theTimeOut, null, null, thePreferredTransferSyntaxUID, out theDIMSERequestResult);
        }

        public bool PerformCStore(Stream theDataset, string theSOPClassUID, string theSOPInstanceUID, TimeSpan theTimeOut, string theMoveOriginatorAET, UInt16? theMoveOriginatorMessageID, string thePreferredTransferSyntaxUID, out DIMSERequestResult theDIMSERequestResult)
        {
            // The exchanger receives the stream and both UIDs together with the optional move
            // originator fields.
            Licensing.Grant(Licensing.Modules.AEService);
            return ourDIMSEExchanger.PerformCStore(theDataset, theSOPClassUID, theSOPInstanceUID, theTimeOut, theMoveOriginatorAET, theMoveOriginatorMessageID, thePreferredTransferSyntaxUID, out theDIMSERequestResult);
        }

        /// <summary>
        /// Verifies that the remote AE responds, using the already established association.
        /// </summary>
        public bool PerformCEcho(TimeSpan theTimeOut, out DIMSERequestResult theDIMSERequestResult)
        {
            // Takes no dataset: only the timeout goes in, and the result comes back in
            // theDIMSERequestResult.
            Licensing.Grant(Licensing.Modules.AEService);
            return ourDIMSEExchanger.PerformCEcho(theTimeOut, out theDIMSERequestResult);
        }

        /// <summary>
        /// The N-services pass straight through to the exchanger.
        /// </summary>
        public bool PerformNCreate(TimeSpan theTimeOut, string theAffectedSOPClassUID, string theAffectedSOPInstanceUID, Dataset theAttributeList, out string theCreatedSOPInstanceUID, out Dataset theCreatedAttributeList, out DIMSERequestResult theDIMSERequestResult)
        {
            // Unlike the C-services, the N-service methods do not call Licensing.Grant in this
            // class.
            return ourDIMSEExchanger.PerformNCreate(theTimeOut, theAffectedSOPClassUID, theAffectedSOPInstanceUID, theAttributeList, out theCreatedSOPInstanceUID, out theCreatedAttributeList, out theDIMSERequestResult);
        }

        public bool PerformNSet(TimeSpan theTimeOut, string theRequestedSOPClassUID, string theRequestedSOPInstanceUID, Dataset theModificationList, out string theAffectedSOPInstanceUID, out Dataset theAttributeList, out DIMSERequestResult theDIMSERequestResult)
        {
            // N-SET returns the affected instance UID and the attribute list from the response
            // through its out parameters.
            return ourDIMSEExchanger.PerformNSet(theTimeOut, theRequestedSOPClassUID, theRequestedSOPInstanceUID, theModificationList, out theAffectedSOPInstanceUID, out theAttributeList, out theDIMSERequestResult);
        }

        public bool PerformNAction(TimeSpan theTimeOut, string theRequestedSOPClassUID, string theRequestedSOPInstanceUID, UInt16 theActionTypeID, Dataset theActionInformation, out string theAffectedSOPClassUID, out string theAffectedSOPInstanceUID, out Dataset theActionReply, out DIMSERequestResult theDIMSERequestResult)
        {
            // theActionTypeID is passed on unchanged. The reply's affected class and instance UIDs
            // come back separately from the action reply dataset.
            return ourDIMSEExchanger.PerformNAction(theTimeOut, theRequestedSOPClassUID, theRequestedSOPInstanceUID, theActionTypeID, theActionInformation, out theAffectedSOPClassUID, out theAffectedSOPInstanceUID, out theActionReply, out theDIMSERequestResult);
        }

        public bool PerformNEventReport(TimeSpan theTimeOut, string theAffectedSOPClassUID, string theAffectedSOPInstanceUID, UInt16 theEventTypeID, Dataset theEventInformation, out string theResponseAffectedSOPClassUID, out string theResponseAffectedSOPInstanceUID, out Dataset theEventReply, out DIMSERequestResult theDIMSERequestResult)
        {
            // Outgoing event report, the counterpart of the NotifyNEventReport handler that serves
            // event reports from the peer.
            return ourDIMSEExchanger.PerformNEventReport(theTimeOut, theAffectedSOPClassUID, theAffectedSOPInstanceUID, theEventTypeID, theEventInformation, out theResponseAffectedSOPClassUID, out theResponseAffectedSOPInstanceUID, out theEventReply, out theDIMSERequestResult);
        }
    }
}
