/*
 * Connects one association to ten per-command DIMSE service objects, in both directions. Inbound,
 * NotifyPData hands each received command PDV to the service that matches its command field. The
 * data PDVs that follow go to that same service through the shared ourDataTargetService field.
 * Outbound, each Perform method takes a fresh id from the shared message counter, issues a request
 * on its service, blocks in WaitConfirmation until a confirmation or the timeout, and maps the
 * final status to a DIMSERequestResult. The services reach the association only through callbacks
 * the constructor wires here and re-raises as events, so the owner must subscribe before traffic
 * flows.
 */
using System;
using System.Collections.Generic;
using D360V4.Service.ApplicationEntity.DIMSE;
using D360V4.Service.UpperLayer.Parameters;
using D360V4.Core.Data;
using D360V4.Core.Data.VR;
using static D360V4.Core.DICOM;
using D360V4.Service.TCPIP;
using D360V4.Service.UpperLayer.PDU.Items;
using D360V4.Service.UpperLayer.PDU;
using D360V4.Service.MediaStorage;
using System.IO;
using D360V4.Service.ApplicationEntity.Implementation;
using StatusTypes = D360V4.Service.ApplicationEntity.DIMSE.StatusTypes;

namespace D360V4.Service.ApplicationEntity
{
    /// <summary>
    /// Bridges the per-command service objects (echo, find, get, move, store and the N- services)
    /// to the owning association. Each service raises its callbacks here, and this class re-raises
    /// them through its own events. The association therefore wires one object instead of ten, and
    /// the services never reference the association directly.
    /// </summary>
    class AEDIMSEExchanger
    {
        #region Constructors
        /// <summary>
        /// The role is fixed for the life of the exchanger and passed to every service it creates.
        /// The role can only be set here, so an exchanger cannot switch between SCU and SCP later.
        /// </summary>
        internal AEDIMSEExchanger(Roles theRole)
        {
            // The role is stored before InitializeDIMSEServices runs because every service
            // constructor reads it. Assigned any later, the services would be built with the
            // default Roles value, SCU, the enum's zero member.
            ourRole = theRole;

            // The services must exist and be wired before any PDU is routed through NotifyPData or
            // any Perform method is called. Both read the service fields without null checks.
            InitializeDIMSEServices();
        }
        #endregion

        #region Initialize
        /// <summary>
        /// Creates one instance of every service and attaches the exchanger's forwarding handlers.
        /// All services share one handler per callback kind. The answers (PDU size, context id, AE
        /// titles and so on) therefore come from the same association whichever command asks.
        /// </summary>
        void InitializeDIMSEServices()
        {
            // Every service gets the same role. A single exchanger therefore acts as SCU or as SCP
            // for all command kinds at once, never per service.
            ourCEchoService = new CEcho(ourRole);
            ourCFindService = new CFind(ourRole);
            ourCGetService = new CGet(ourRole);
            ourCMoveService = new CMove(ourRole);
            ourCStoreService = new CStore(ourRole);
            ourNCreateService = new NCreate(ourRole);
            // N-GET gets only the shared callbacks below and no application-facing handler. The
            // only N-GET traffic routed to it by NotifyPData is the N_GET_RSP confirmation.
            ourNGetService = new NGet(ourRole);
            ourNSetService = new NSet(ourRole);
            ourNActionService = new NAction(ourRole);
            ourNEventReportService = new NEventReport(ourRole);

            #region Implementation
            // Every service asks for the negotiated maximum PDU size through this callback so it
            // can fragment outgoing data to fit.
            ourCEchoService.RetrieveMaxPDUSize += new DIMSEServiceBase2.RetrieveMaxPDUSizeEventHandler(BaseDIMSEService_RetrieveMaxPDUSize);
            // Each line creates a separate delegate, but all of them target the same method on
            // this instance. Every service's answer therefore comes from the one
            // RetrieveMaxPDUSize subscriber.
            ourCFindService.RetrieveMaxPDUSize += new DIMSEServiceBase2.RetrieveMaxPDUSizeEventHandler(BaseDIMSEService_RetrieveMaxPDUSize);
            ourCGetService.RetrieveMaxPDUSize += new DIMSEServiceBase2.RetrieveMaxPDUSizeEventHandler(BaseDIMSEService_RetrieveMaxPDUSize);
            ourCMoveService.RetrieveMaxPDUSize += new DIMSEServiceBase2.RetrieveMaxPDUSizeEventHandler(BaseDIMSEService_RetrieveMaxPDUSize);
            ourCStoreService.RetrieveMaxPDUSize += new DIMSEServiceBase2.RetrieveMaxPDUSizeEventHandler(BaseDIMSEService_RetrieveMaxPDUSize);
            ourNCreateService.RetrieveMaxPDUSize += new DIMSEServiceBase2.RetrieveMaxPDUSizeEventHandler(BaseDIMSEService_RetrieveMaxPDUSize);
            ourNGetService.RetrieveMaxPDUSize += new DIMSEServiceBase2.RetrieveMaxPDUSizeEventHandler(BaseDIMSEService_RetrieveMaxPDUSize);
            ourNSetService.RetrieveMaxPDUSize += new DIMSEServiceBase2.RetrieveMaxPDUSizeEventHandler(BaseDIMSEService_RetrieveMaxPDUSize);
            ourNActionService.RetrieveMaxPDUSize += new DIMSEServiceBase2.RetrieveMaxPDUSizeEventHandler(BaseDIMSEService_RetrieveMaxPDUSize);
            // A service added to the list above gets none of these shared answers unless it is
            // also registered in each block below.
            ourNEventReportService.RetrieveMaxPDUSize += new DIMSEServiceBase2.RetrieveMaxPDUSizeEventHandler(BaseDIMSEService_RetrieveMaxPDUSize);

            // Outgoing PDV items from every service go through one PDataRequest handler. Sends
            // from all services therefore leave by the same path.
            ourCEchoService.PDataRequest += new DIMSEServiceBase2.PDataRequestEventHandler(BaseDIMSEService_PDataRequest);
            // Each service's outgoing PDV list goes unchanged through
            // BaseDIMSEService_PDataRequest to RaisePDataRequest. That raiser returns false
            // instead of throwing when the owner has not subscribed.
            ourCFindService.PDataRequest += new DIMSEServiceBase2.PDataRequestEventHandler(BaseDIMSEService_PDataRequest);
            ourCGetService.PDataRequest += new DIMSEServiceBase2.PDataRequestEventHandler(BaseDIMSEService_PDataRequest);
            ourCMoveService.PDataRequest += new DIMSEServiceBase2.PDataRequestEventHandler(BaseDIMSEService_PDataRequest);
            ourCStoreService.PDataRequest += new DIMSEServiceBase2.PDataRequestEventHandler(BaseDIMSEService_PDataRequest);
            ourNCreateService.PDataRequest += new DIMSEServiceBase2.PDataRequestEventHandler(BaseDIMSEService_PDataRequest);
            ourNGetService.PDataRequest += new DIMSEServiceBase2.PDataRequestEventHandler(BaseDIMSEService_PDataRequest);
            ourNSetService.PDataRequest += new DIMSEServiceBase2.PDataRequestEventHandler(BaseDIMSEService_PDataRequest);
            ourNActionService.PDataRequest += new DIMSEServiceBase2.PDataRequestEventHandler(BaseDIMSEService_PDataRequest);
            ourNEventReportService.PDataRequest += new DIMSEServiceBase2.PDataRequestEventHandler(BaseDIMSEService_PDataRequest);

            // Only the composite services (echo, find, get, move, store) are wired to
            // CheckPDataResponse. If an N- service raises it, no handler is attached here.
            ourCEchoService.CheckPDataResponse += new DIMSEServiceBase2.CheckPDataResponseEventHandler(BaseDIMSEService_CheckPDataResponse);
            ourCFindService.CheckPDataResponse += new DIMSEServiceBase2.CheckPDataResponseEventHandler(BaseDIMSEService_CheckPDataResponse);
            ourCGetService.CheckPDataResponse += new DIMSEServiceBase2.CheckPDataResponseEventHandler(BaseDIMSEService_CheckPDataResponse);
            ourCMoveService.CheckPDataResponse += new DIMSEServiceBase2.CheckPDataResponseEventHandler(BaseDIMSEService_CheckPDataResponse);
            ourCStoreService.CheckPDataResponse += new DIMSEServiceBase2.CheckPDataResponseEventHandler(BaseDIMSEService_CheckPDataResponse);

            // The context id lookup is shared by all services so each request is sent on a
            // presentation context that was accepted for its SOP class.
            ourCEchoService.RetrievePresentationContextId += new DIMSEServiceBase2.RetrievePresentationContextIdEventHandler(BaseDIMSEService_RetrievePresentationContextId);
            ourCFindService.RetrievePresentationContextId += new DIMSEServiceBase2.RetrievePresentationContextIdEventHandler(BaseDIMSEService_RetrievePresentationContextId);
            ourCGetService.RetrievePresentationContextId += new DIMSEServiceBase2.RetrievePresentationContextIdEventHandler(BaseDIMSEService_RetrievePresentationContextId);
            ourCMoveService.RetrievePresentationContextId += new DIMSEServiceBase2.RetrievePresentationContextIdEventHandler(BaseDIMSEService_RetrievePresentationContextId);
            ourCStoreService.RetrievePresentationContextId += new DIMSEServiceBase2.RetrievePresentationContextIdEventHandler(BaseDIMSEService_RetrievePresentationContextId);
            ourNCreateService.RetrievePresentationContextId += new DIMSEServiceBase2.RetrievePresentationContextIdEventHandler(BaseDIMSEService_RetrievePresentationContextId);
            ourNGetService.RetrievePresentationContextId += new DIMSEServiceBase2.RetrievePresentationContextIdEventHandler(BaseDIMSEService_RetrievePresentationContextId);
            ourNSetService.RetrievePresentationContextId += new DIMSEServiceBase2.RetrievePresentationContextIdEventHandler(BaseDIMSEService_RetrievePresentationContextId);
            ourNActionService.RetrievePresentationContextId += new DIMSEServiceBase2.RetrievePresentationContextIdEventHandler(BaseDIMSEService_RetrievePresentationContextId);
            ourNEventReportService.RetrievePresentationContextId += new DIMSEServiceBase2.RetrievePresentationContextIdEventHandler(BaseDIMSEService_RetrievePresentationContextId);

            // Shared transfer syntax lookup. A service passes the presentation context id it holds
            // and gets back the name recorded for that context by the one
            // RetrieveTransferSyntaxName subscriber.
            ourCEchoService.RetrieveTransferSyntaxName += new DIMSEServiceBase2.RetrieveTransferSyntaxNameEventHandler(BaseDIMSEService_RetrieveTransferSyntaxName);
            ourCFindService.RetrieveTransferSyntaxName += new DIMSEServiceBase2.RetrieveTransferSyntaxNameEventHandler(BaseDIMSEService_RetrieveTransferSyntaxName);
            ourCGetService.RetrieveTransferSyntaxName += new DIMSEServiceBase2.RetrieveTransferSyntaxNameEventHandler(BaseDIMSEService_RetrieveTransferSyntaxName);
            ourCMoveService.RetrieveTransferSyntaxName += new DIMSEServiceBase2.RetrieveTransferSyntaxNameEventHandler(BaseDIMSEService_RetrieveTransferSyntaxName);
            ourCStoreService.RetrieveTransferSyntaxName += new DIMSEServiceBase2.RetrieveTransferSyntaxNameEventHandler(BaseDIMSEService_RetrieveTransferSyntaxName);
            ourNCreateService.RetrieveTransferSyntaxName += new DIMSEServiceBase2.RetrieveTransferSyntaxNameEventHandler(BaseDIMSEService_RetrieveTransferSyntaxName);
            ourNGetService.RetrieveTransferSyntaxName += new DIMSEServiceBase2.RetrieveTransferSyntaxNameEventHandler(BaseDIMSEService_RetrieveTransferSyntaxName);
            ourNSetService.RetrieveTransferSyntaxName += new DIMSEServiceBase2.RetrieveTransferSyntaxNameEventHandler(BaseDIMSEService_RetrieveTransferSyntaxName);
            ourNActionService.RetrieveTransferSyntaxName += new DIMSEServiceBase2.RetrieveTransferSyntaxNameEventHandler(BaseDIMSEService_RetrieveTransferSyntaxName);
            ourNEventReportService.RetrieveTransferSyntaxName += new DIMSEServiceBase2.RetrieveTransferSyntaxNameEventHandler(BaseDIMSEService_RetrieveTransferSyntaxName);

            // The remote AE title is answered by the association's subscriber, so every service
            // reports the same peer whichever command it is handling.
            ourCEchoService.RetrieveRemoteAET += new DIMSEServiceBase2.RetrieveRemoteAETEventHandler(BaseDIMSEService_RetrieveRemoteAET);
            ourCFindService.RetrieveRemoteAET += new DIMSEServiceBase2.RetrieveRemoteAETEventHandler(BaseDIMSEService_RetrieveRemoteAET);
            ourCGetService.RetrieveRemoteAET += new DIMSEServiceBase2.RetrieveRemoteAETEventHandler(BaseDIMSEService_RetrieveRemoteAET);
            ourCMoveService.RetrieveRemoteAET += new DIMSEServiceBase2.RetrieveRemoteAETEventHandler(BaseDIMSEService_RetrieveRemoteAET);
            ourCStoreService.RetrieveRemoteAET += new DIMSEServiceBase2.RetrieveRemoteAETEventHandler(BaseDIMSEService_RetrieveRemoteAET);
            ourNCreateService.RetrieveRemoteAET += new DIMSEServiceBase2.RetrieveRemoteAETEventHandler(BaseDIMSEService_RetrieveRemoteAET);
            ourNGetService.RetrieveRemoteAET += new DIMSEServiceBase2.RetrieveRemoteAETEventHandler(BaseDIMSEService_RetrieveRemoteAET);
            ourNSetService.RetrieveRemoteAET += new DIMSEServiceBase2.RetrieveRemoteAETEventHandler(BaseDIMSEService_RetrieveRemoteAET);
            ourNActionService.RetrieveRemoteAET += new DIMSEServiceBase2.RetrieveRemoteAETEventHandler(BaseDIMSEService_RetrieveRemoteAET);
            ourNEventReportService.RetrieveRemoteAET += new DIMSEServiceBase2.RetrieveRemoteAETEventHandler(BaseDIMSEService_RetrieveRemoteAET);

            // The remote address callback uses a bool result with an out string. The subscriber
            // can therefore report that no address is available, and the service receives that
            // flag unchanged.
            ourCEchoService.RetrieveRemoteIPAddress += new DIMSEServiceBase2.RetrieveRemoteIPAddressEventHandler(BaseDIMSEService_RetrieveRemoteIPAddress);
            ourCFindService.RetrieveRemoteIPAddress += new DIMSEServiceBase2.RetrieveRemoteIPAddressEventHandler(BaseDIMSEService_RetrieveRemoteIPAddress);
            ourCGetService.RetrieveRemoteIPAddress += new DIMSEServiceBase2.RetrieveRemoteIPAddressEventHandler(BaseDIMSEService_RetrieveRemoteIPAddress);
            ourCMoveService.RetrieveRemoteIPAddress += new DIMSEServiceBase2.RetrieveRemoteIPAddressEventHandler(BaseDIMSEService_RetrieveRemoteIPAddress);
            ourCStoreService.RetrieveRemoteIPAddress += new DIMSEServiceBase2.RetrieveRemoteIPAddressEventHandler(BaseDIMSEService_RetrieveRemoteIPAddress);
            ourNCreateService.RetrieveRemoteIPAddress += new DIMSEServiceBase2.RetrieveRemoteIPAddressEventHandler(BaseDIMSEService_RetrieveRemoteIPAddress);
            ourNGetService.RetrieveRemoteIPAddress += new DIMSEServiceBase2.RetrieveRemoteIPAddressEventHandler(BaseDIMSEService_RetrieveRemoteIPAddress);
            ourNSetService.RetrieveRemoteIPAddress += new DIMSEServiceBase2.RetrieveRemoteIPAddressEventHandler(BaseDIMSEService_RetrieveRemoteIPAddress);
            ourNActionService.RetrieveRemoteIPAddress += new DIMSEServiceBase2.RetrieveRemoteIPAddressEventHandler(BaseDIMSEService_RetrieveRemoteIPAddress);
            ourNEventReportService.RetrieveRemoteIPAddress += new DIMSEServiceBase2.RetrieveRemoteIPAddressEventHandler(BaseDIMSEService_RetrieveRemoteIPAddress);

            // The local AE title is shared in the same way as the remote one. All services see a
            // single calling or called identity for this association.
            ourCEchoService.RetrieveLocalAET += new DIMSEServiceBase2.RetrieveLocalAETEventHandler(BaseDIMSEService_RetrieveLocalAET);
            ourCFindService.RetrieveLocalAET += new DIMSEServiceBase2.RetrieveLocalAETEventHandler(BaseDIMSEService_RetrieveLocalAET);
            ourCGetService.RetrieveLocalAET += new DIMSEServiceBase2.RetrieveLocalAETEventHandler(BaseDIMSEService_RetrieveLocalAET);
            ourCMoveService.RetrieveLocalAET += new DIMSEServiceBase2.RetrieveLocalAETEventHandler(BaseDIMSEService_RetrieveLocalAET);
            ourCStoreService.RetrieveLocalAET += new DIMSEServiceBase2.RetrieveLocalAETEventHandler(BaseDIMSEService_RetrieveLocalAET);
            ourNCreateService.RetrieveLocalAET += new DIMSEServiceBase2.RetrieveLocalAETEventHandler(BaseDIMSEService_RetrieveLocalAET);
            ourNGetService.RetrieveLocalAET += new DIMSEServiceBase2.RetrieveLocalAETEventHandler(BaseDIMSEService_RetrieveLocalAET);
            ourNSetService.RetrieveLocalAET += new DIMSEServiceBase2.RetrieveLocalAETEventHandler(BaseDIMSEService_RetrieveLocalAET);
            ourNActionService.RetrieveLocalAET += new DIMSEServiceBase2.RetrieveLocalAETEventHandler(BaseDIMSEService_RetrieveLocalAET);
            ourNEventReportService.RetrieveLocalAET += new DIMSEServiceBase2.RetrieveLocalAETEventHandler(BaseDIMSEService_RetrieveLocalAET);

            // The association id is an int returned by the owner. Services that use it in logs or
            // reports all get the same number for this exchanger.
            ourCEchoService.RetrieveAssociationId += new DIMSEServiceBase2.RetrieveAssociationIdEventHandler(BaseDIMSEService_RetrieveAssociationId);
            ourCFindService.RetrieveAssociationId += new DIMSEServiceBase2.RetrieveAssociationIdEventHandler(BaseDIMSEService_RetrieveAssociationId);
            ourCGetService.RetrieveAssociationId += new DIMSEServiceBase2.RetrieveAssociationIdEventHandler(BaseDIMSEService_RetrieveAssociationId);
            ourCMoveService.RetrieveAssociationId += new DIMSEServiceBase2.RetrieveAssociationIdEventHandler(BaseDIMSEService_RetrieveAssociationId);
            ourCStoreService.RetrieveAssociationId += new DIMSEServiceBase2.RetrieveAssociationIdEventHandler(BaseDIMSEService_RetrieveAssociationId);
            ourNCreateService.RetrieveAssociationId += new DIMSEServiceBase2.RetrieveAssociationIdEventHandler(BaseDIMSEService_RetrieveAssociationId);
            ourNGetService.RetrieveAssociationId += new DIMSEServiceBase2.RetrieveAssociationIdEventHandler(BaseDIMSEService_RetrieveAssociationId);
            ourNSetService.RetrieveAssociationId += new DIMSEServiceBase2.RetrieveAssociationIdEventHandler(BaseDIMSEService_RetrieveAssociationId);
            ourNActionService.RetrieveAssociationId += new DIMSEServiceBase2.RetrieveAssociationIdEventHandler(BaseDIMSEService_RetrieveAssociationId);
            ourNEventReportService.RetrieveAssociationId += new DIMSEServiceBase2.RetrieveAssociationIdEventHandler(BaseDIMSEService_RetrieveAssociationId);

            // Incoming C-STORE data is streamed. InitiateStore supplies the target stream before
            // data arrives, and FinalizeStore turns the filled stream into the status sent back.
            ourCStoreService.InitiateStore += new CStore.InitiateStoreEventHandler(ourCStoreService_InitiateStore);
            // The two store callbacks are wired only on the C-STORE service. No other service can
            // open or close a target stream through this exchanger.
            ourCStoreService.FinalizeStore += new CStore.FinalizeStoreEventHandler(ourCStoreService_FinalizeStore);

            // C-MOVE as SCP needs four things from outside: the query that picks resources, the
            // datasets themselves, the address of the move destination, and an association to that
            // destination. Progress is reported after sub-operations.
            ourCMoveService.ExecuteCMoveQuery += new CMove.ExecuteCMoveQueryEventHandler(ourCMoveService_ExecuteCMoveQuery);
            ourCMoveService.GetDatasetFromLocalResource += new CMove.GetDatasetFromLocalResourceEventHandler(ourCMoveService_GetDatasetFromLocalResource);
            ourCMoveService.GetPresentationAddress += new CMove.GetPresentationAddressEventHandler(ourCMoveService_GetPresentationAddress);
            // The delegate passes a remote address, a remote AET and the presentation context
            // items to offer. The subscriber therefore has what it needs to hand back an
            // association to that peer through the out parameter.
            ourCMoveService.GetEstablishedAssociation += new CMove.GetEstablishedAssociationEventHandler(ourCMoveService_GetEstablishedAssociation);
            // The progression callback carries four ushort counters: remaining, completed, failed
            // and warning sub-operations, in that order.
            ourCMoveService.NotifyCMOVEProgression += new CMove.NotifyCMOVEProgressionEventHandler(ourCMoveService_NotifyCMOVEProgression);

            // C-GET sends its sub-operations back over the current association rather than a new
            // one. That is why it asks for GetCurrentAssociation instead of an established
            // association.
            ourCGetService.GetCurrentAssociation += new CGet.GetCurrentAssociationEventHandler(ourCGetService_GetCurrentAssociation);
            // The C-GET query callback has the same shape as the C-MOVE one. It takes the
            // identifier dataset and returns the matching AEResource list.
            ourCGetService.ExecuteCGetQuery += new CGet.ExecuteCGetQueryEventHandler(ourCGetService_ExecuteCGetQuery);
            ourCGetService.GetDatasetFromLocalResource += new CGet.GetDatasetFromLocalResourceEventHandler(ourCGetService_GetDatasetFromLocalResource);
            // C-GET progress is raised through its own event, NotifyCGetProgression, kept apart
            // from the C-MOVE one. A subscriber can therefore tell which retrieve kind is
            // reporting.
            ourCGetService.NotifyCGetProgression += new CGet.NotifyCGetProgressionEventHandler(ourCGetService_NotifyCGetProgression);

            // Only the find, move, get, store, N-ACTION and N-EVENT-REPORT services hand incoming
            // work to the application. Incoming N-CREATE, N-SET and N-GET requests have no
            // application handler wired here.
            ourCFindService.ExecuteCFindQuery += new CFind.ExecuteCFindQueryEventHandler(ourCFindService_ExecuteCFindQuery);

            // The dataset the subscriber assigns to theResult travels back to the NAction service
            // unchanged through ourNActionService_ExecuteNAction and RaiseExecuteNAction.
            ourNActionService.ExecuteNAction += new NAction.ExecuteNActionEventHandler(ourNActionService_ExecuteNAction);

            // The event type reaches the application as a ushort, ahead of the affected SOP class
            // and instance UIDs and the event dataset.
            ourNEventReportService.NotifyNEventReport += new NEventReport.NotifyNEventReportEventHandler(ourNEventReportService_NotifyNEventReport);
            #endregion Implementation
        }
        #endregion
        #region Events
        /// <summary>
        /// Raised with the exception and a fixed call-point id just before a caught exception is
        /// rethrown. Subscribers can log without catching.
        /// </summary>
        internal event UnexpectedErrorEventHandler UnexpectedError;
        /// <summary>
        /// Every event below has the same delegate signature as the service callback it mirrors. A
        /// subscriber's out values and return flag therefore reach the service without conversion.
        /// </summary>
        internal event GetEstablishedAssociationEventHandler GetEstablishedAssociation;
        internal event GetCurrentAssociationEventHandler GetCurrentAssociation;
        /// <summary>
        /// Incoming C-FIND requests reach the application here. The subscriber fills the out list
        /// with matching datasets and returns whether the query ran.
        /// </summary>
        internal event ExecuteCFindQueryEventHandler ExecuteCFindQuery;
        /// <summary>
        /// One event serves both retrieve kinds, because the C-GET and C-MOVE handlers both forward
        /// to RaiseGetDatasetFromLocalResource.
        /// </summary>
        internal event GetDatasetFromLocalResourceEventHandler GetDatasetFromLocalResource;
        /// <summary>
        /// Used by C-MOVE as SCP to turn the move destination AE title into a network address
        /// before GetEstablishedAssociation is asked for an association.
        /// </summary>
        internal event GetPresentationAddressEventHandler GetPresentationAddress;
        internal event ExecuteCMoveQueryEventHandler ExecuteCMoveQuery;
        internal event ExecuteCGetQueryEventHandler ExecuteCGetQuery;
        /// <summary>
        /// First half of the incoming store pair. The subscriber supplies the stream, and
        /// FinalizeStore later receives a stream together with the affected UIDs.
        /// </summary>
        internal event InitiateStoreEventHandler InitiateStore;
        internal event FinalizeStoreEventHandler FinalizeStore;
        internal event NotifyCMOVEProgressionEventHandler NotifyCMOVEProgression;
        internal event NotifyCGetProgressionEventHandler NotifyCGetProgression;
        /// <summary>
        /// The max PDU size is a uint, so it can describe any negotiated 32-bit maximum length.
        /// </summary>
        internal event RetrieveMaxPDUSizeEventHandler RetrieveMaxPDUSize;
        internal event RetrieveTransferSyntaxNameEventHandler RetrieveTransferSyntaxName;
        /// <summary>
        /// Besides UnexpectedError, only this event and PDataRequest have raisers that check for a
        /// missing subscriber.
        /// </summary>
        internal event RetrievePresentationContextIdEventHandler RetrievePresentationContextId;
        internal event PDataRequestEventHandler PDataRequest;
        /// <summary>
        /// Only the five composite services are wired to CheckPDataResponse, so only they can reach
        /// this event.
        /// </summary>
        internal event CheckPDataResponseEventHandler CheckPDataResponse;
        internal event RetrieveRemoteAETEventHandler RetrieveRemoteAET;
        internal event RetrieveRemoteIPAddressEventHandler RetrieveRemoteIPAddress;
        internal event RetrieveLocalAETEventHandler RetrieveLocalAET;
        /// <summary>
        /// The association id is an int. The exchanger only forwards it and never stores or checks
        /// it.
        /// </summary>
        internal event RetrieveAssociationIdEventHandler RetrieveAssociationId;
        internal event ExecuteNActionEventHandler ExecuteNAction;
        /// <summary>
        /// The subscriber can return a dataset through the out parameter and a success flag for the
        /// event report indication.
        /// </summary>
        internal event NotifyNEventReportEventHandler NotifyNEventReport;
        #endregion
        #region EventRaiser
        /// <summary>
        /// The only raiser that tolerates a missing subscriber. Errors are reported only when
        /// someone listens, and the rethrow that follows happens either way.
        /// </summary>
        void RaiseUnexpectedError(Exception theException, string theCallPointID)
        {
            // The null check is on the field itself, so a subscriber removed on another thread
            // between the check and the call can still produce a NullReferenceException there.
            if (UnexpectedError != null)
            {
                UnexpectedError(theException, theCallPointID);
            }
        }
        /// <summary>
        /// The raisers below invoke their event directly. A handler must be attached before the
        /// matching service can fire the callback, or the call fails with a NullReferenceException.
        /// </summary>
        bool RaiseGetEstablishedAssociation(PresentationAddress theRemoteAddress, string theRemoteAET, List<PresentationContextDefinitionListItem> thePresentationContext, out AEAssociation theAssociation)
        {
            // The out association is whatever the subscriber assigns. The bool result is passed
            // back to the move service, which decides what a false value means.
            return GetEstablishedAssociation(theRemoteAddress, theRemoteAET, thePresentationContext, out theAssociation);
        }
        bool RaiseGetCurrentAssociation(out AEAssociation theAssociation)
        {
            return GetCurrentAssociation(out theAssociation);
        }
        bool RaiseGetDatasetFromLocalResource(string theDatasetId, out Dataset theDataset)
        {
            // Shared by both retrieve kinds. A subscriber that serves C-MOVE datasets serves C-GET
            // datasets through the same call.
            return GetDatasetFromLocalResource(theDatasetId, out theDataset);
        }
        bool RaiseGetPresentationAddress(string theMoveDestinationAET, out PresentationAddress theTargetAddress)
        {
            return GetPresentationAddress(theMoveDestinationAET, out theTargetAddress);
        }
        bool RaiseExecuteCFindQuery(string theAffectedSOPClassUID, Dataset theDataSet, out List<Dataset> theResult)
        {
            // The affected SOP class UID lets one subscriber tell a study root query from a
            // modality worklist query, because both use this one event.
            return ExecuteCFindQuery(theAffectedSOPClassUID, theDataSet, out theResult);
        }
        bool RaiseExecuteCMoveQuery(Dataset theDataset, out List<AEResource> theAEResources)
        {
            return ExecuteCMoveQuery(theDataset, out theAEResources);
        }
        bool RaiseExecuteCGetQuery(Dataset theDataset, out List<AEResource> theAEResources)
        {
            return ExecuteCGetQuery(theDataset, out theAEResources);
        }
        bool RaiseInitiateStore(FileMetaInformation theFileMetaInformation, out Stream theTargetStream)
        {
            // The stream from the subscriber goes straight back to the store service. This class
            // keeps no reference to it.
            return InitiateStore(theFileMetaInformation, out theTargetStream);
        }
        bool RaiseFinalizeStore(string theAffectedSOPClassUID, string theAffectedSOPInstanceUID, Stream theTargetStream, out StatusTypes.ICStoreStatus theCStoreStatus)
        {
            // The C-STORE status chosen by the subscriber is returned through the out parameter of
            // the type StatusTypes.ICStoreStatus, aliased at the top of the file.
            return FinalizeStore(theAffectedSOPClassUID, theAffectedSOPInstanceUID, theTargetStream, out theCStoreStatus);
        }
        bool RaiseNotifyCMOVEProgression(ushort theRemainingSubOperations, ushort theCompletedSubOperations, ushort theFailedSubOperations, ushort theWarningSubOperations)
        {
            return NotifyCMOVEProgression(theRemainingSubOperations, theCompletedSubOperations, theFailedSubOperations, theWarningSubOperations);
        }
        bool RaiseNotifyCGetProgression(ushort theRemainingSubOperations, ushort theCompletedSubOperations, ushort theFailedSubOperations, ushort theWarningSubOperations)
        {
            return NotifyCGetProgression(theRemainingSubOperations, theCompletedSubOperations, theFailedSubOperations, theWarningSubOperations);
        }
        uint RaiseRetrieveMaxPDUSize()
        {
            // The value is returned as is. Any limit check or fragmentation based on it belongs to
            // the calling service.
            return RetrieveMaxPDUSize();
        }
        string RaiseRetrieveTransferSyntaxName(byte thePresentationContextId)
        {
            return RetrieveTransferSyntaxName(thePresentationContextId);
        }
        /// <summary>
        /// Returns 0 when no handler is attached. Callers must treat 0 as "no context found", never
        /// as a real context id.
        /// </summary>
        byte RaiseRetrievePresentationContextId(string theAffectedSOPClassUID, string thePreferredTransferSyntaxUID)
        {
            // Example: with no subscriber a service asking for any SOP class gets 0. A subscriber
            // that finds no accepted context and also returns 0 looks the same to the caller.
            return RetrievePresentationContextId != null ? RetrievePresentationContextId(theAffectedSOPClassUID, thePreferredTransferSyntaxUID) : (byte)0;
        }
        /// <summary>
        /// Returns false when no handler is attached, so the service sees the send as not done
        /// instead of getting an exception.
        /// </summary>
        bool RaisePDataRequest(List<PresentationDataValueItem> thePresentationDataValueItems)
        {
            // The PDV list is passed by reference. The subscriber sends the items the service
            // built, in list order.
            return PDataRequest != null ? PDataRequest(thePresentationDataValueItems) : false;
        }
        bool RaiseCheckPDataResponse(out List<PresentationDataValueItem> thePresentationDataValueItems)
        {
            // Invoked without a null check. A composite service that asks for a response before
            // the owner subscribes gets a NullReferenceException.
            return CheckPDataResponse(out thePresentationDataValueItems);
        }
        string RaiseRetrieveRemoteAET()
        {
            return RetrieveRemoteAET();
        }
        bool RaiseRetrieveRemoteIPAddress(out string theRemoteIPAddress)
        {
            // The remote IP address comes back through the out string. The bool result is how the
            // subscriber reports whether an address was available.
            return RetrieveRemoteIPAddress(out theRemoteIPAddress);
        }
        string RaiseRetrieveLocalAET()
        {
            return RetrieveLocalAET();
        }
        int RaiseRetrieveAssociationId()
        {
            return RetrieveAssociationId();
        }
        bool RaiseExecuteNAction(string theRequestedSOPClassUID, string theRequestedSOPInstanceUID, Dataset theDataSet, out Dataset theResult)
        {
            // Both the requested SOP class and instance UIDs are passed, because N-ACTION
            // addresses one specific instance.
            return ExecuteNAction(theRequestedSOPClassUID, theRequestedSOPInstanceUID, theDataSet, out theResult);
        }
        bool RaiseNotifyNEventReport(ushort theEventType, string theAffectedSOPClassUID, string theAffectedSOPInstanceUID, Dataset theDataSet, out Dataset theResult)
        {
            // The event type id is passed first, unchanged from the N-EVENT-REPORT indication.
            return NotifyNEventReport(theEventType, theAffectedSOPClassUID, theAffectedSOPInstanceUID, theDataSet, out theResult);
        }
        #endregion
        #region DIMSE Events Handlers
        /// <summary>
        /// Each handler in this region only forwards its service's callback to the matching raiser.
        /// The out values and the return flag pass through unchanged.
        /// </summary>
        bool ourCMoveService_GetEstablishedAssociation(PresentationAddress theRemoteAddress, string theRemoteAET, List<PresentationContextDefinitionListItem> thePresentationContext, out AEAssociation theAssociation)
        {
            // The presentation context list reaches the subscriber unchanged, so the contexts
            // offered to the move destination are the ones the move service built.
            return RaiseGetEstablishedAssociation(theRemoteAddress, theRemoteAET, thePresentationContext, out theAssociation);
        }
        bool ourCMoveService_GetPresentationAddress(string theMoveDestinationAET, out PresentationAddress theTargetAddress)
        {
            // This handler and the one above it serve only C-MOVE. C-GET has no destination
            // address to resolve.
            return RaiseGetPresentationAddress(theMoveDestinationAET, out theTargetAddress);
        }
        bool ourCMoveService_GetDatasetFromLocalResource(string theDatasetId, out Dataset theDataset)
        {
            return RaiseGetDatasetFromLocalResource(theDatasetId, out theDataset);
        }
        bool ourCFindService_ExecuteCFindQuery(string theAffectedSOPClassUID, Dataset theDataSet, out List<Dataset> theResult)
        {
            // Forwards the query to the application. The matching datasets come back through
            // theResult for the find service to answer with.
            return RaiseExecuteCFindQuery(theAffectedSOPClassUID, theDataSet, out theResult);
        }
        bool ourCMoveService_ExecuteCMoveQuery(Dataset theDataset, out List<AEResource> theAEResources)
        {
            return RaiseExecuteCMoveQuery(theDataset, out theAEResources);
        }
        bool ourCStoreService_FinalizeStore(string theAffectedSOPClassUID, string theAffectedSOPInstanceUID, Stream theTargetStream, out StatusTypes.ICStoreStatus theCStoreStatus)
        {
            // The stream passed here is whatever the store service hands back. The subscriber
            // usually receives the one it returned from InitiateStore earlier.
            return RaiseFinalizeStore(theAffectedSOPClassUID, theAffectedSOPInstanceUID, theTargetStream, out theCStoreStatus);
        }
        bool ourCStoreService_InitiateStore(FileMetaInformation theFileMetaInformation, out Stream theTargetStream)
        {
            return RaiseInitiateStore(theFileMetaInformation, out theTargetStream);
        }
        bool ourCMoveService_NotifyCMOVEProgression(ushort theRemainingSubOperations, ushort theCompletedSubOperations, ushort theFailedSubOperations, ushort theWarningSubOperations)
        {
            // The four counters are forwarded in the same order, remaining, completed, failed,
            // warning. The application sees the move service's numbers as they were raised.
            return RaiseNotifyCMOVEProgression(theRemainingSubOperations, theCompletedSubOperations, theFailedSubOperations, theWarningSubOperations);
        }
        uint BaseDIMSEService_RetrieveMaxPDUSize()
        {
            // All ten services reach this one handler. A change to the max PDU answer affects
            // every command kind at once.
            return RaiseRetrieveMaxPDUSize();
        }
        string BaseDIMSEService_RetrieveTransferSyntaxName(byte thePresentationContextId)
        {
            return RaiseRetrieveTransferSyntaxName(thePresentationContextId);
        }
        string BaseDIMSEService_RetrieveRemoteAET()
        {
            return RaiseRetrieveRemoteAET();
        }
        bool BaseDIMSEService_RetrieveRemoteIPAddress(out string theRemoteIPAddress)
        {
            return RaiseRetrieveRemoteIPAddress(out theRemoteIPAddress);
        }
        string BaseDIMSEService_RetrieveLocalAET()
        {
            return RaiseRetrieveLocalAET();
        }
        int BaseDIMSEService_RetrieveAssociationId()
        {
            return RaiseRetrieveAssociationId();
        }
        byte BaseDIMSEService_RetrievePresentationContextId(string theAffectedSOPClassUID, string thePreferredTransferSyntaxUID)
        {
            // The preferred transfer syntax UID is passed along with the SOP class. The subscriber
            // can choose among several accepted contexts for the same class.
            return RaiseRetrievePresentationContextId(theAffectedSOPClassUID, thePreferredTransferSyntaxUID);
        }
        bool BaseDIMSEService_PDataRequest(List<PresentationDataValueItem> thePresentationDataValueItems)
        {
            // The result flag tells the service whether the association took the PDV list. It is
            // false when no PDataRequest subscriber exists.
            return RaisePDataRequest(thePresentationDataValueItems);
        }
        bool BaseDIMSEService_CheckPDataResponse(out List<PresentationDataValueItem> thePresentationDataValueItems)
        {
            // Only the five composite services are registered to this handler, so an N- service
            // never reaches it.
            return RaiseCheckPDataResponse(out thePresentationDataValueItems);
        }
        bool ourCGetService_GetCurrentAssociation(out AEAssociation theAEAssociation)
        {
            // Answers with the association this exchanger belongs to. The C-GET sub-operation
            // stores then share the connection with the C-GET request itself.
            return RaiseGetCurrentAssociation(out theAEAssociation);
        }
        bool ourCGetService_ExecuteCGetQuery(Dataset theDataset, out List<AEResource> theAEResources)
        {
            // Same signature as the C-MOVE query handler. A subscriber can run one shared query
            // for both retrieve kinds.
            return RaiseExecuteCGetQuery(theDataset, out theAEResources);
        }
        /// <summary>
        /// C-GET and C-MOVE share GetDatasetFromLocalResource. One subscriber serves the datasets
        /// for both retrieve kinds.
        /// </summary>
        bool ourCGetService_GetDatasetFromLocalResource(string theDatasetId, out Dataset theDataset)
        {
            return RaiseGetDatasetFromLocalResource(theDatasetId, out theDataset);
        }
        bool ourCGetService_NotifyCGetProgression(ushort theRemainingSubOperations, ushort theCompletedSubOperations, ushort theFailedSubOperations, ushort theWarningSubOperations)
        {
            // C-GET progress goes out through a separate event from C-MOVE, even though the
            // counters are the same.
            return RaiseNotifyCGetProgression(theRemainingSubOperations, theCompletedSubOperations, theFailedSubOperations, theWarningSubOperations);
        }
        bool ourNActionService_ExecuteNAction(string theRequestedSOPClassUID, string theRequestedSOPInstanceUID, Dataset theDataSet, out Dataset theResult)
        {
            // The dataset the application assigns to theResult is the reply that the N-ACTION
            // service receives.
            return RaiseExecuteNAction(theRequestedSOPClassUID, theRequestedSOPInstanceUID, theDataSet, out theResult);
        }
        bool ourNEventReportService_NotifyNEventReport(ushort theEventType, string theAffectedSOPClassUID, string theAffectedSOPInstanceUID, Dataset theDataSet, out Dataset theResult)
        {
            // The event type, affected UIDs and dataset pass through unchanged, and the
            // application's reply comes back through theResult.
            return RaiseNotifyNEventReport(theEventType, theAffectedSOPClassUID, theAffectedSOPInstanceUID, theDataSet, out theResult);
        }
        #endregion
        #region Private Methods
        /// <summary>
        /// Checks a requested change of the exchange state against the current ourStatus and
        /// decides whether it is allowed. The outer switch picks the requested state, and the inner
        /// switch picks the current one. An allowed change returns true. A cancel that arrives
        /// after the exchange is already answered returns false. Every other pair throws a
        /// protocol, synchronicity or role violation. Example: with ourStatus IDLE, asking for
        /// REQUESTOR_REQUEST_SENT returns true for an SCU and throws DIMSERoleViolationException
        /// for an SCP.
        /// </summary>
        private bool SetStatus(Statuses theStatus, MessageCommand.DIMSEOperationTypes theOperationType)
        {
            // Holding ourStatusLock makes the read of ourStatus and the decision one step for all
            // callers that take the same lock.
            lock (ourStatusLock)
            {
                switch (theStatus)
                {
                    // Returning to IDLE is allowed only from a finished exchange: after this side
                    // sent its response as acceptor, or after it received the confirmation as
                    // requestor.
                    case Statuses.IDLE:
                        {
                            switch (ourStatus)
                            {
                                case Statuses.IDLE:
                                    {
                                        // Going idle from idle, or from any exchange still open,
                                        // throws the protocol violation. An open exchange cannot
                                        // simply be dropped back to IDLE.
                                        throw new DIMSEProtocolViolationException();
                                    }
                                case Statuses.ACCEPTOR_INDICATION_RECEIVED:
                                    {
                                        throw new DIMSEProtocolViolationException();
                                    }
                                case Statuses.ACCEPTOR_CANCELED_RECEIVED:
                                    {
                                        throw new DIMSEProtocolViolationException();
                                    }
                                case Statuses.ACCEPTOR_RESPONSE_SENT:
                                    {
                                        return true;
                                    }
                                case Statuses.REQUESTOR_REQUEST_SENT:
                                    {
                                        throw new DIMSEProtocolViolationException();
                                    }
                                case Statuses.REQUESTOR_CANCEL_SENT:
                                    {
                                        throw new DIMSEProtocolViolationException();
                                    }
                                case Statuses.REQUESTOR_CONFIRMATION_RECEIVED:
                                    {
                                        return true;
                                    }
                            }
                        } break;
                    // An indication can only start from IDLE. This is the acceptor side's entry
                    // point, and it is refused for the SCU role.
                    case Statuses.ACCEPTOR_INDICATION_RECEIVED:
                        {
                            switch (ourStatus)
                            {
                                case Statuses.IDLE:
                                    {
                                        // Example: an SCU exchanger that receives an indication
                                        // while IDLE throws DIMSERoleViolationException instead of
                                        // returning true.
                                        if (ourRole == Roles.SCU) { throw new DIMSERoleViolationException(); };
                                        return true;
                                    }
                                case Statuses.ACCEPTOR_INDICATION_RECEIVED:
                                    {
                                        // A second indication while the acceptor side is still
                                        // busy throws the synchronicity exception. States on the
                                        // requestor side throw the protocol exception instead.
                                        throw new DIMSESynchronicityViolationException();
                                    }
                                case Statuses.ACCEPTOR_CANCELED_RECEIVED:
                                    {
                                        throw new DIMSESynchronicityViolationException();
                                    }
                                case Statuses.ACCEPTOR_RESPONSE_SENT:
                                    {
                                        throw new DIMSESynchronicityViolationException();
                                    }
                                case Statuses.REQUESTOR_REQUEST_SENT:
                                    {
                                        throw new DIMSEProtocolViolationException();
                                    }
                                case Statuses.REQUESTOR_CANCEL_SENT:
                                    {
                                        throw new DIMSEProtocolViolationException();
                                    }
                                case Statuses.REQUESTOR_CONFIRMATION_RECEIVED:
                                    {
                                        throw new DIMSEProtocolViolationException();
                                    }
                            }
                        } break;
                    // Cancel on the acceptor side is valid while the indication is pending.
                    case Statuses.ACCEPTOR_CANCELED_RECEIVED:
                        {
                            switch (ourStatus)
                            {
                                case Statuses.IDLE:
                                    {
                                        throw new DIMSEProtocolViolationException();
                                    }
                                case Statuses.ACCEPTOR_INDICATION_RECEIVED:
                                    {
                                        return true;
                                    }
                                case Statuses.ACCEPTOR_CANCELED_RECEIVED:
                                    {
                                        throw new DIMSEProtocolViolationException();
                                    }
                                case Statuses.ACCEPTOR_RESPONSE_SENT:
                                    {
                                        // Example: the peer cancels after this side has already
                                        // sent its response. The method returns false instead of
                                        // throwing, so the cancel is reported as not applied.
                                        return false;
                                    }
                                case Statuses.REQUESTOR_REQUEST_SENT:
                                    {
                                        throw new DIMSEProtocolViolationException();
                                    }
                                case Statuses.REQUESTOR_CANCEL_SENT:
                                    {
                                        throw new DIMSEProtocolViolationException();
                                    }
                                case Statuses.REQUESTOR_CONFIRMATION_RECEIVED:
                                    {
                                        throw new DIMSEProtocolViolationException();
                                    }
                            }
                        } break;
                    // A response may follow an indication or a received cancel. After a cancel,
                    // the response is still expected to be sent.
                    case Statuses.ACCEPTOR_RESPONSE_SENT:
                        {
                            switch (ourStatus)
                            {
                                case Statuses.IDLE:
                                    {
                                        throw new DIMSEProtocolViolationException();
                                    }
                                case Statuses.ACCEPTOR_INDICATION_RECEIVED:
                                    {
                                        return true;
                                    }
                                case Statuses.ACCEPTOR_CANCELED_RECEIVED:
                                    {
                                        return true;
                                    }
                                case Statuses.ACCEPTOR_RESPONSE_SENT:
                                    {
                                        throw new DIMSEProtocolViolationException();
                                    }
                                case Statuses.REQUESTOR_REQUEST_SENT:
                                    {
                                        throw new DIMSEProtocolViolationException();
                                    }
                                case Statuses.REQUESTOR_CANCEL_SENT:
                                    {
                                        throw new DIMSEProtocolViolationException();
                                    }
                                case Statuses.REQUESTOR_CONFIRMATION_RECEIVED:
                                    {
                                        throw new DIMSEProtocolViolationException();
                                    }
                            }
                        } break;
                    // A request can only start from IDLE. This is the requestor side's entry
                    // point, and it is refused for the SCP role.
                    case Statuses.REQUESTOR_REQUEST_SENT:
                        {
                            switch (ourStatus)
                            {
                                case Statuses.IDLE:
                                    {
                                        if (ourRole == Roles.SCP) { throw new DIMSERoleViolationException(); };
                                        return true;
                                    }
                                case Statuses.ACCEPTOR_INDICATION_RECEIVED:
                                    {
                                        throw new DIMSEProtocolViolationException();
                                    }
                                case Statuses.ACCEPTOR_CANCELED_RECEIVED:
                                    {
                                        throw new DIMSEProtocolViolationException();
                                    }
                                case Statuses.ACCEPTOR_RESPONSE_SENT:
                                    {
                                        throw new DIMSEProtocolViolationException();
                                    }
                                // Issuing a request while a requestor exchange is pending, being
                                // cancelled or just confirmed throws the synchronicity exception.
                                // The state must first go back to IDLE.
                                case Statuses.REQUESTOR_REQUEST_SENT:
                                    {
                                        throw new DIMSESynchronicityViolationException();
                                    }
                                case Statuses.REQUESTOR_CANCEL_SENT:
                                    {
                                        throw new DIMSESynchronicityViolationException();
                                    }
                                case Statuses.REQUESTOR_CONFIRMATION_RECEIVED:
                                    {
                                        throw new DIMSESynchronicityViolationException();
                                    }
                            }
                        } break;
                    // A cancel from this side is valid only after the request went out.
                    case Statuses.REQUESTOR_CANCEL_SENT:
                        {
                            switch (ourStatus)
                            {
                                case Statuses.IDLE:
                                    {
                                        throw new DIMSEProtocolViolationException();
                                    }
                                case Statuses.ACCEPTOR_INDICATION_RECEIVED:
                                    {
                                        throw new DIMSEProtocolViolationException();
                                    }
                                case Statuses.ACCEPTOR_CANCELED_RECEIVED:
                                    {
                                        throw new DIMSEProtocolViolationException();
                                    }
                                case Statuses.ACCEPTOR_RESPONSE_SENT:
                                    {
                                        throw new DIMSEProtocolViolationException();
                                    }
                                case Statuses.REQUESTOR_REQUEST_SENT:
                                    {
                                        return true;
                                    }
                                case Statuses.REQUESTOR_CANCEL_SENT:
                                    {
                                        throw new DIMSEProtocolViolationException();
                                    }
                                case Statuses.REQUESTOR_CONFIRMATION_RECEIVED:
                                    {
                                        // Example: a cancel that reaches this check after the
                                        // confirmation has already arrived returns false rather
                                        // than throwing.
                                        return false;
                                    }
                            }
                        } break;
                    // A confirmation is accepted after the request was sent or after a cancel was
                    // sent. In both cases the peer still answers the original request.
                    case Statuses.REQUESTOR_CONFIRMATION_RECEIVED:
                        {
                            switch (ourStatus)
                            {
                                case Statuses.IDLE:
                                    {
                                        throw new DIMSEProtocolViolationException();
                                    }
                                case Statuses.ACCEPTOR_INDICATION_RECEIVED:
                                    {
                                        throw new DIMSEProtocolViolationException();
                                    }
                                case Statuses.ACCEPTOR_CANCELED_RECEIVED:
                                    {
                                        throw new DIMSEProtocolViolationException();
                                    }
                                case Statuses.ACCEPTOR_RESPONSE_SENT:
                                    {
                                        throw new DIMSEProtocolViolationException();
                                    }
                                case Statuses.REQUESTOR_REQUEST_SENT:
                                    {
                                        return true;
                                    }
                                case Statuses.REQUESTOR_CANCEL_SENT:
                                    {
                                        return true;
                                    }
                                case Statuses.REQUESTOR_CONFIRMATION_RECEIVED:
                                    {
                                        throw new DIMSEProtocolViolationException();
                                    }
                            }
                        } break;
                    // Any value outside the seven declared states, such as an integer cast to
                    // Statuses, throws here.
                    default:
                        throw new InvalidOperationException();
                }
                // Reached only when ourStatus holds a value none of the inner switches list. Every
                // listed inner case either returns or throws before the break.
                throw new InvalidOperationException();
            }
        }
        /// <summary>
        /// Message ids are per exchanger and start at 1 for the first request. ushort arithmetic
        /// wraps, so after 65535 the next id is 0, then 1 again. The increment is not locked, so
        /// two requests issued at once from different threads can race on it.
        /// </summary>
        ushort GetNextMessageId()
        {
            // Example: with ourLastMessageId at 41, the next request is issued with id 42, and the
            // field then holds 42.
            ourLastMessageId++;
            return ourLastMessageId;
        }
        #endregion

        #region Processing
        /// <summary>
        /// Entry point for PDV items received on the association. Each command PDV picks the
        /// service that will handle it, and each data PDV is passed to the service chosen by the
        /// last command. Commands and data from one message must therefore arrive in order, command
        /// first.
        /// </summary>
        internal void NotifyPData(List<PresentationDataValueItem> thePresentationDataValueItems)
        {
            // The try wraps the whole loop, so an exception on one item stops the rest of the list
            // from being processed.
            try
            {
                // Items are processed in list order. A data item later in the same list goes to
                // the service picked by an earlier command item in that list or in a previous
                // call.
                foreach (PresentationDataValueItem tPresentationDataValueItem in thePresentationDataValueItems)
                {
                    // Anything that is not a command is cast to MessageData. A PDV of another type
                    // makes the cast throw, which the catch below reports and rethrows.
                    if (tPresentationDataValueItem.PresentationDataValue.PresentationDataValueType == PresentationDataValueTypes.Command)
                    {
                        // The cast relies on every PDV marked as Command being a MessageCommand
                        // object.
                        MessageCommand tMessageCommand = (MessageCommand)tPresentationDataValueItem.PresentationDataValue;
                        // A command without a command field is skipped silently. It also leaves
                        // the previous data target in place.
                        MessageCommand.DIMSEOperationTypes? tCommandField = tMessageCommand.CommandField;
                        // A null CommandField means the command dataset carried no command field
                        // to dispatch on.
                        if (tCommandField.HasValue)
                        {
                            // Confirmations (_RSP) go to the requestor side of a service and carry
                            // no context id. Indications (_RQ) carry the PDV's presentation
                            // context id so the response is sent on the same context. Command
                            // fields not listed here, such as N-GET, N-SET and N-CREATE requests
                            // or cancels, are ignored, and the data target is left as it was.
                            switch (tCommandField.Value)
                            {
                                case MessageCommand.DIMSEOperationTypes.C_ECHO_RSP:
                                    {
                                        // The data target is set before the primitive is handed
                                        // over. Any data PDVs that follow the command then reach
                                        // this service even if handling the command starts waiting
                                        // for them.
                                        ourDataTargetService = ourCEchoService;
                                        // Echo uses its own method names,
                                        // ManageCECHOConfirmationPrimitive and
                                        // ManageCECHOIndicationPrimitive. The other services share
                                        // ManageConfirmationPrimitive and
                                        // ManageIndicationPrimitive.
                                        ourCEchoService.ManageCECHOConfirmationPrimitive(new CEchoResponse(tMessageCommand.GetDataset()));
                                        break;
                                    }
                                case MessageCommand.DIMSEOperationTypes.C_STORE_RSP:
                                    {
                                        ourDataTargetService = ourCStoreService;
                                        // The store confirmation ends an outgoing C-STORE.
                                        // WaitCStoreConfirmation then reads its status through
                                        // ourCStoreService.RequestorConfirmation.
                                        ourCStoreService.ManageConfirmationPrimitive(new CStoreResponse(tMessageCommand.GetDataset()));
                                        break;
                                    }
                                case MessageCommand.DIMSEOperationTypes.C_FIND_RSP:
                                    {
                                        ourDataTargetService = ourCFindService;
                                        // C-FIND can return several responses for one request.
                                        // Each arrives here as a separate command PDV and is
                                        // handed to the same find service.
                                        ourCFindService.ManageConfirmationPrimitive(new CFindResponse(tMessageCommand.GetDataset()));
                                        break;
                                    }
                                case MessageCommand.DIMSEOperationTypes.C_MOVE_RSP:
                                    {
                                        ourDataTargetService = ourCMoveService;
                                        ourCMoveService.ManageConfirmationPrimitive(new CMoveResponse(tMessageCommand.GetDataset()));
                                        break;
                                    }
                                case MessageCommand.DIMSEOperationTypes.C_GET_RSP:
                                    {
                                        ourDataTargetService = ourCGetService;
                                        // A C-GET confirmation sets RequestorConfirmation on the
                                        // get service. NotifyPData then stops counting incoming
                                        // data as C-GET store sub-operations.
                                        ourCGetService.ManageConfirmationPrimitive(new CGetResponse(tMessageCommand.GetDataset()));
                                        break;
                                    }
                                case MessageCommand.DIMSEOperationTypes.C_ECHO_RQ:
                                    {
                                        ourDataTargetService = ourCEchoService;
                                        ourCEchoService.ManageCECHOIndicationPrimitive(new CEchoRequest(tMessageCommand.GetDataset(), tPresentationDataValueItem.PresentationContextId));
                                        break;
                                    }
                                case MessageCommand.DIMSEOperationTypes.C_STORE_RQ:
                                    {
                                        ourDataTargetService = ourCStoreService;
                                        // The store indication only announces the object. Its
                                        // dataset follows in data PDVs, which the branch below
                                        // passes to this service while it stays the data target.
                                        ourCStoreService.ManageIndicationPrimitive(new CStoreRequest(tMessageCommand.GetDataset(), tPresentationDataValueItem.PresentationContextId));
                                        break;
                                    }
                                case MessageCommand.DIMSEOperationTypes.C_FIND_RQ:
                                    {
                                        ourDataTargetService = ourCFindService;
                                        // The context id of the request PDV goes into the
                                        // indication, so the find responses can later be sent on
                                        // the same presentation context.
                                        ourCFindService.ManageIndicationPrimitive(new CFindRequest(tMessageCommand.GetDataset(), tPresentationDataValueItem.PresentationContextId));
                                        break;
                                    }
                                case MessageCommand.DIMSEOperationTypes.C_MOVE_RQ:
                                    {
                                        ourDataTargetService = ourCMoveService;
                                        // The move service handles the indication. It can reach
                                        // the application only through the move callbacks wired in
                                        // InitializeDIMSEServices.
                                        ourCMoveService.ManageIndicationPrimitive(new CMoveRequest(tMessageCommand.GetDataset(), tPresentationDataValueItem.PresentationContextId));
                                        break;
                                    }
                                case MessageCommand.DIMSEOperationTypes.C_GET_RQ:
                                    {
                                        ourDataTargetService = ourCGetService;
                                        // The get service handles the indication as SCP and uses
                                        // GetCurrentAssociation to send its stores back on this
                                        // association.
                                        ourCGetService.ManageIndicationPrimitive(new CGetRequest(tMessageCommand.GetDataset(), tPresentationDataValueItem.PresentationContextId));
                                        break;
                                    }
                                case MessageCommand.DIMSEOperationTypes.N_GET_RSP:
                                    {
                                        ourDataTargetService = ourNGetService;
                                        // N-GET confirmations are routed, but no N-GET request is
                                        // ever issued or accepted through this class.
                                        ourNGetService.ManageConfirmationPrimitive(new NGetResponse(tMessageCommand.GetDataset()));
                                        break;
                                    }
                                case MessageCommand.DIMSEOperationTypes.N_CREATE_RSP:
                                    {
                                        ourDataTargetService = ourNCreateService;
                                        // The N-CREATE confirmation is read by PerformNCreate
                                        // after its WaitConfirmation returns.
                                        ourNCreateService.ManageConfirmationPrimitive(new NCreateResponse(tMessageCommand.GetDataset()));
                                        break;
                                    }
                                case MessageCommand.DIMSEOperationTypes.N_SET_RSP:
                                    {
                                        ourDataTargetService = ourNSetService;
                                        ourNSetService.ManageConfirmationPrimitive(new NSetResponse(tMessageCommand.GetDataset()));
                                        break;
                                    }
                                case MessageCommand.DIMSEOperationTypes.N_ACTION_RSP:
                                    {
                                        ourDataTargetService = ourNActionService;
                                        ourNActionService.ManageConfirmationPrimitive(new NActionResponse(tMessageCommand.GetDataset()));
                                        break;
                                    }
                                case MessageCommand.DIMSEOperationTypes.N_ACTION_RQ:
                                    {
                                        ourDataTargetService = ourNActionService;
                                        // Incoming N-ACTION requests reach the application through
                                        // ExecuteNAction, wired in InitializeDIMSEServices.
                                        ourNActionService.ManageIndicationPrimitive(new NActionRequest(tMessageCommand.GetDataset(), tPresentationDataValueItem.PresentationContextId));
                                        break;
                                    }
                                case MessageCommand.DIMSEOperationTypes.N_EVENT_REPORT_RQ:
                                    {
                                        ourDataTargetService = ourNEventReportService;
                                        // The PDV's context id is passed on, so the event report
                                        // response can go back on the same presentation context.
                                        ourNEventReportService.ManageIndicationPrimitive(new NEventReportRequest(tMessageCommand.GetDataset(), tPresentationDataValueItem.PresentationContextId));
                                        break;
                                    }
                                case MessageCommand.DIMSEOperationTypes.N_EVENT_REPORT_RSP:
                                    {
                                        ourDataTargetService = ourNEventReportService;
                                        // Ends an event report this side sent with
                                        // PerformNEventReport, which reads the status after
                                        // WaitConfirmation returns.
                                        ourNEventReportService.ManageConfirmationPrimitive(new NEventReportResponse(tMessageCommand.GetDataset()));
                                        break;
                                    }
                            }
                        }
                    }
                    else
                    {
                        // A data PDV before any command has been seen has no target, so it raises
                        // an error.
                        MessageData tMessageData = (MessageData)tPresentationDataValueItem.PresentationDataValue;
                        if (ourDataTargetService != null)
                        {
                            ((DIMSEServiceBase2)ourDataTargetService).ManageDataIndication(tMessageData, tPresentationDataValueItem.PresentationContextId);
                            // While this side has a C-GET request outstanding with no final
                            // confirmation, incoming data belongs to C-STORE sub-operations the
                            // peer sends back on this association. The C-GET service is signalled
                            // so it can count that sub-operation.
                            if (ourCGetService.RequestorRequest != null && ourCGetService.RequestorConfirmation == null)
                            {
                                // Example: this side issued a C-GET, and three C-STORE data PDVs
                                // arrive before the C-GET confirmation. Each of them triggers this
                                // signal, once per data PDV.
                                ourCGetService.RegisterRemoteSignalFromCStore();
                            }

                        }
                        else
                        {
                            // A plain Exception with no message is thrown. The catch below then
                            // reports it under this method's call-point id before rethrowing.
                            throw new Exception();
                        }
                    }
                }
            }
            catch (Exception tEx)
            {
                // The call-point id identifies this catch in error reports. Rethrowing with "throw
                // tEx" restarts the stack trace at this line.
                RaiseUnexpectedError(tEx, "{90DE9F58-D299-4ebf-AD52-9829E23C3411}");
                throw tEx;
            }
        }
        #endregion

        #region Comunication Methods
        /// <summary>
        /// Sends a study root C-FIND and blocks until the final confirmation or the timeout.
        /// Returns true only on Success. Then theMatchingIdenfiers holds the service's collected
        /// results. In all other cases it stays null, and theDIMSERequestResult holds the reason.
        /// </summary>
        internal bool PerformCFindStudyRootQuery(QueryRetrieveLevel theQueryRetrieveLevel, Dataset theMatchingKeys, TimeSpan theTimeOut, out List<Dataset> theMatchingIdenfiers, out DIMSERequestResult theDIMSERequestResult)
        {
            // The try covers the dataset change and the whole wait. An exception thrown inside
            // WaitConfirmation is therefore also reported through UnexpectedError.
            try
            {
                // Out parameters must be assigned on every path. Clearing this one first means
                // only the Success branch ever sets it.
                theMatchingIdenfiers = null;

                // Adds the Query/Retrieve Level element to the caller's dataset, so the caller's
                // object is changed by this call. Reusing the same dataset for a second query adds
                // the element again.
                theMatchingKeys.AddDataElement(new DataElement(new DataElementTag(TAG_QueryRetrieveLevel), new CS(theQueryRetrieveLevel.ToString())));

                // Uses the study root C-FIND model UID, a fresh message id, and priority 0.
                if (ourCFindService.IssueRequestPrimitive(new CFindRequest("1.2.840.10008.5.1.4.1.2.2.1", GetNextMessageId(), 0, theMatchingKeys)))
                {
                    // The confirmation arrives only through NotifyPData. That method must
                    // therefore run on a thread other than the one blocked here for the full
                    // timeout.
                    if (ourCFindService.WaitConfirmation(theTimeOut))
                    {
                        // Only the final status is checked. Pending responses are assumed to be
                        // absorbed by the service before WaitConfirmation returns.
                        switch (ourCFindService.RequestorConfirmation.Status.ToUShort())
                        {
                            case STATUS_SUCCESS:
                                {
                                    theDIMSERequestResult = new DIMSERequestResult(ourCFindService.RequestorConfirmation.CFindStatus, DIMSERequestResultTypes.Success);
                                    // The matches are read only on Success. On every other status
                                    // the out list stays null, even if the service's Result holds
                                    // entries.
                                    theMatchingIdenfiers = ourCFindService.Result;
                                    return true;
                                }
                            // The three refusal and failure codes for C-FIND map to Failed.
                            // Warning is not listed for C-FIND, so a warning status falls to
                            // UnexpectedStatus.
                            case STATUS_REFUSED_OUT_OF_RESOURCES:
                            case STATUS_IDENTIFIER_DOES_NOT_MATCH_SOP_CLASS:
                            case STATUS_UNABLE_TO_PROCESS:
                                {
                                    // Failures keep the status object from the confirmation. A
                                    // caller can still read the exact code behind the Failed
                                    // result.
                                    theDIMSERequestResult = new DIMSERequestResult(ourCFindService.RequestorConfirmation.CFindStatus, DIMSERequestResultTypes.Failed);
                                    return false;
                                }
                            case STATUS_CANCEL:
                                {
                                    // Example: a confirmation status of 0xFE00 gives the Canceled
                                    // result type, a false return and a null match list.
                                    theDIMSERequestResult = new DIMSERequestResult(ourCFindService.RequestorConfirmation.CFindStatus, DIMSERequestResultTypes.Canceled);
                                    return false;
                                }
                            // Unlisted status codes carry no status object, only the
                            // UnexpectedStatus type.
                            default:
                                {
                                    // Example: a 0xB000 warning on C-FIND gives UnexpectedStatus
                                    // with a null status object and a false return.
                                    theDIMSERequestResult = new DIMSERequestResult(null, DIMSERequestResultTypes.UnexpectedStatus);
                                    return false;
                                }
                        }
                    }
                    // Reached when the issue succeeded but no confirmation arrived within the
                    // timeout.
                    theDIMSERequestResult = new DIMSERequestResult(null, DIMSERequestResultTypes.TimeoutExpired);
                    return false;
                }
                // Reached when the service refused to issue the request, for example while another
                // request is still outstanding.
                theDIMSERequestResult = new DIMSERequestResult(null, DIMSERequestResultTypes.UnableToIssueRequest);
                return false;
            }
            catch (Exception tEx)
            {
                // The same call-point id is used by the worklist C-FIND catch.
                RaiseUnexpectedError(tEx, "{66621113-B8DD-4733-AA8C-AF0395FECF6D}");
                throw tEx;
            }
        }
        /// <summary>
        /// Sends a study root C-MOVE toward theMoveDestination. Success and Warning both return
        /// true. Only Warning, Cancel and Failed return the response identifier, which is the
        /// confirmation's data set listing failed instances. On Success it stays null.
        /// </summary>
        internal bool PerformCMoveStudyRootQuery(QueryRetrieveLevel theQueryRetrieveLevel, Dataset theMatchingKeys, TimeSpan theTimeOut, string theMoveDestination, out Dataset theResponseIdentifier, out DIMSERequestResult theDIMSERequestResult)
        {
            try
            {
                // Cleared first so that only the Warning, Cancel and Failed branches assign it.
                theResponseIdentifier = null;

                // Changes the caller's dataset in the same way as the C-FIND query.
                theMatchingKeys.AddDataElement(new DataElement(new DataElementTag(TAG_QueryRetrieveLevel), new CS(theQueryRetrieveLevel.ToString())));

                // The request carries the study root move model UID, a fresh message id, priority
                // 0 and the destination AE title. The peer sends the sub-operation stores to that
                // destination, not back to this side.
                if (ourCMoveService.IssueRequestPrimitive(new CMoveRequest("1.2.840.10008.5.1.4.1.2.2.2", GetNextMessageId(), 0, theMoveDestination, theMatchingKeys)))
                {
                    // While this call blocks, the move responses that precede the final
                    // confirmation are handled by the move service through NotifyPData.
                    if (ourCMoveService.WaitConfirmation(theTimeOut))
                    {
                        switch (ourCMoveService.RequestorConfirmation.Status.ToUShort())
                        {
                            case STATUS_SUCCESS:
                                {
                                    theDIMSERequestResult = new DIMSERequestResult(ourCMoveService.RequestorConfirmation.CMoveStatus, DIMSERequestResultTypes.Success);
                                    // Success returns true with the identifier left null, even if
                                    // the confirmation carries a data set.
                                    return true;
                                }
                            case STATUS_CANCEL:
                                {
                                    theDIMSERequestResult = new DIMSERequestResult(ourCMoveService.RequestorConfirmation.CMoveStatus, DIMSERequestResultTypes.Canceled);
                                    theResponseIdentifier = ourCMoveService.RequestorConfirmation.Data;
                                    return false;
                                }
                            case STATUS_WARNING:
                                {
                                    theDIMSERequestResult = new DIMSERequestResult(ourCMoveService.RequestorConfirmation.CMoveStatus, DIMSERequestResultTypes.Warning);
                                    theResponseIdentifier = ourCMoveService.RequestorConfirmation.Data;
                                    // Warning returns true as Success does. A caller that checks
                                    // only the return value must read the result type to notice
                                    // failed sub-operations.
                                    return true;
                                }
                            // 0xA801 applies to move only. It is absent from the C-GET mapping
                            // because C-GET has no separate destination.
                            case STATUS_REFUSED_OUT_OF_RESOURCES_MATCHES:
                            case STATUS_REFUSED_OUT_OF_RESOURCES_SUB_OPERATIONS:
                            case STATUS_REFUSED_MOVE_DESTINATION_UNKNOWN:
                            case STATUS_IDENTIFIER_DOES_NOT_MATCH_SOP_CLASS:
                            case STATUS_UNABLE_TO_PROCESS:
                                {
                                    theDIMSERequestResult = new DIMSERequestResult(ourCMoveService.RequestorConfirmation.CMoveStatus, DIMSERequestResultTypes.Failed);
                                    theResponseIdentifier = ourCMoveService.RequestorConfirmation.Data;
                                    // Example: status 0xA801 gives the Failed type, a false return
                                    // and the confirmation's data set as the identifier.
                                    return false;
                                }
                            default:
                                {
                                    theDIMSERequestResult = new DIMSERequestResult(null, DIMSERequestResultTypes.UnexpectedStatus);
                                    // Example: a status value not in this list, such as 0xA700,
                                    // gives UnexpectedStatus with no status object and a null
                                    // identifier.
                                    return false;
                                }
                        }
                    }
                    theDIMSERequestResult = new DIMSERequestResult(null, DIMSERequestResultTypes.TimeoutExpired);
                    return false;
                }
                theDIMSERequestResult = new DIMSERequestResult(null, DIMSERequestResultTypes.UnableToIssueRequest);
                return false;
            }
            catch (Exception tEx)
            {
                RaiseUnexpectedError(tEx, "{83E29BA9-A7C7-4b78-884F-D73882FF2FFF}");
                throw tEx;
            }
        }
        /// <summary>
        /// Same flow as C-MOVE, but the sub-operations come back over this association as C-STOREs.
        /// NotifyPData's C-GET check depends on RequestorRequest staying set until the confirmation
        /// arrives.
        /// </summary>
        internal bool PerformCGetStudyRootQuery(QueryRetrieveLevel theQueryRetrieveLevel, Dataset theMatchingKeys, TimeSpan theTimeOut, out Dataset theResponseIdentifier, out DIMSERequestResult theDIMSERequestResult)
        {
            try
            {
                theResponseIdentifier = null;

                // The Query/Retrieve Level element is added to the caller's dataset here too,
                // exactly as in the C-FIND and C-MOVE queries.
                theMatchingKeys.AddDataElement(new DataElement(new DataElementTag(TAG_QueryRetrieveLevel), new CS(theQueryRetrieveLevel.ToString())));

                // There is no destination argument. While WaitConfirmation blocks, incoming
                // C-STORE data on this association is routed by NotifyPData and counted through
                // RegisterRemoteSignalFromCStore.
                if (ourCGetService.IssueRequestPrimitive(new CGetRequest("1.2.840.10008.5.1.4.1.2.2.3", GetNextMessageId(), 0, theMatchingKeys)))
                {
                    if (ourCGetService.WaitConfirmation(theTimeOut))
                    {
                        switch (ourCGetService.RequestorConfirmation.Status.ToUShort())
                        {
                            case STATUS_SUCCESS:
                                {
                                    theDIMSERequestResult = new DIMSERequestResult(ourCGetService.RequestorConfirmation.CGetStatus, DIMSERequestResultTypes.Success);
                                    // Success leaves theResponseIdentifier null, as in the C-MOVE
                                    // query.
                                    return true;
                                }
                            case STATUS_CANCEL:
                                {
                                    theDIMSERequestResult = new DIMSERequestResult(ourCGetService.RequestorConfirmation.CGetStatus, DIMSERequestResultTypes.Canceled);
                                    theResponseIdentifier = ourCGetService.RequestorConfirmation.Data;
                                    return false;
                                }
                            case STATUS_WARNING:
                                {
                                    theDIMSERequestResult = new DIMSERequestResult(ourCGetService.RequestorConfirmation.CGetStatus, DIMSERequestResultTypes.Warning);
                                    theResponseIdentifier = ourCGetService.RequestorConfirmation.Data;
                                    // Warning returns true with the identifier set. The caller can
                                    // read which instances were not retrieved.
                                    return true;
                                }
                            case STATUS_REFUSED_OUT_OF_RESOURCES_MATCHES:
                            case STATUS_REFUSED_OUT_OF_RESOURCES_SUB_OPERATIONS:
                            case STATUS_IDENTIFIER_DOES_NOT_MATCH_SOP_CLASS:
                            case STATUS_UNABLE_TO_PROCESS:
                                {
                                    theDIMSERequestResult = new DIMSERequestResult(ourCGetService.RequestorConfirmation.CGetStatus, DIMSERequestResultTypes.Failed);
                                    theResponseIdentifier = ourCGetService.RequestorConfirmation.Data;
                                    // The C-GET failure list matches the C-MOVE one except for
                                    // 0xA801. A move destination error from the peer therefore
                                    // gives UnexpectedStatus here.
                                    return false;
                                }
                            default:
                                {
                                    theDIMSERequestResult = new DIMSERequestResult(null, DIMSERequestResultTypes.UnexpectedStatus);
                                    return false;
                                }
                        }
                    }
                    theDIMSERequestResult = new DIMSERequestResult(null, DIMSERequestResultTypes.TimeoutExpired);
                    return false;
                }
                theDIMSERequestResult = new DIMSERequestResult(null, DIMSERequestResultTypes.UnableToIssueRequest);
                return false;
            }
            catch (Exception tEx)
            {
                // Shares its call-point id with the C-MOVE catch, so error reports cannot tell the
                // two apart by that id alone.
                RaiseUnexpectedError(tEx, "{83E29BA9-A7C7-4b78-884F-D73882FF2FFF}");
                throw tEx;
            }
        }
        /// <summary>
        /// Worklist C-FIND. Unlike the study root query, no Query/Retrieve Level is added, so the
        /// caller's keys are sent unchanged.
        /// </summary>
        internal bool PerformCFindModalityWorklistQuery(Dataset theMatchingKeys, TimeSpan theTimeOut, out List<Dataset> theMatchingIdenfiers, out DIMSERequestResult theDIMSERequestResult)
        {
            try
            {
                // Cleared first, so the out list stays null on every path except Success.
                theMatchingIdenfiers = null;

                // The request carries the modality worklist find model UID and priority 0.
                // theMatchingKeys is sent exactly as the caller built it.
                if (ourCFindService.IssueRequestPrimitive(new CFindRequest("1.2.840.10008.5.1.4.31", GetNextMessageId(), 0, theMatchingKeys)))
                {
                    if (ourCFindService.WaitConfirmation(theTimeOut))
                    {
                        switch (ourCFindService.RequestorConfirmation.Status.ToUShort())
                        {
                            case STATUS_SUCCESS:
                                {
                                    theDIMSERequestResult = new DIMSERequestResult(ourCFindService.RequestorConfirmation.CFindStatus, DIMSERequestResultTypes.Success);
                                    // Worklist matches come from the same find service Result as
                                    // the study root query, because both share ourCFindService.
                                    theMatchingIdenfiers = ourCFindService.Result;
                                    return true;
                                }
                            case STATUS_REFUSED_OUT_OF_RESOURCES:
                            case STATUS_IDENTIFIER_DOES_NOT_MATCH_SOP_CLASS:
                            case STATUS_UNABLE_TO_PROCESS:
                                {
                                    theDIMSERequestResult = new DIMSERequestResult(ourCFindService.RequestorConfirmation.CFindStatus, DIMSERequestResultTypes.Failed);
                                    return false;
                                }
                            case STATUS_CANCEL:
                                {
                                    theDIMSERequestResult = new DIMSERequestResult(ourCFindService.RequestorConfirmation.CFindStatus, DIMSERequestResultTypes.Canceled);
                                    // The status mapping is the same as in the study root C-FIND,
                                    // including Cancel as Canceled and Warning as
                                    // UnexpectedStatus.
                                    return false;
                                }
                            default:
                                {
                                    theDIMSERequestResult = new DIMSERequestResult(null, DIMSERequestResultTypes.UnexpectedStatus);
                                    return false;
                                }
                        }
                    }
                    theDIMSERequestResult = new DIMSERequestResult(null, DIMSERequestResultTypes.TimeoutExpired);
                    return false;
                }
                theDIMSERequestResult = new DIMSERequestResult(null, DIMSERequestResultTypes.UnableToIssueRequest);
                return false;
            }
            catch (Exception tEx)
            {
                // Shares its call-point id with the study root C-FIND catch.
                RaiseUnexpectedError(tEx, "{66621113-B8DD-4733-AA8C-AF0395FECF6D}");
                throw tEx;
            }
        }
        /// <summary>
        /// The void overloads drop the bool result. Callers read the outcome only from
        /// theDIMSERequestResult.
        /// </summary>
        internal void PerformCStore(Dataset theDataset, TimeSpan theTimeOut, string thePreferredTransferSyntaxUID, out DIMSERequestResult theDIMSERequestResult)
        {
            // Passing null for both move fields marks this store as an ordinary store, not a
            // sub-operation of a C-MOVE.
            PerformCStore(theDataset, theTimeOut, null, null, thePreferredTransferSyntaxUID, out theDIMSERequestResult);
        }
        /// <summary>
        /// Reads the SOP class and instance UIDs from (0008,0016) and (0008,0018) of the dataset.
        /// If either element is missing, the lookup fails inside the try and is reported and
        /// rethrown. Move originator AET and message id are passed only when this store is a
        /// sub-operation of a C-MOVE, and are null otherwise.
        /// </summary>
        internal bool PerformCStore(Dataset theDataset, TimeSpan theTimeOut, string theMoveOriginatorAET, ushort? theMoveOriginatorMessageID, string thePreferredTransferSyntaxUID, out DIMSERequestResult theDIMSERequestResult)
        {
            try
            {
                // Value.ToString is used directly. The SOP Class UID element must be present with
                // a value, or the call throws inside the try.
                string tAffectedSOPClassUID = theDataset.GetDataElement(new DataElementTag("0008,0016")).Value.ToString();
                // The SOP Instance UID is read the same way. Its string is passed unchanged as the
                // affected instance of the request.
                string tAffectedSOPInstanceUID = theDataset.GetDataElement(new DataElementTag("0008,0018")).Value.ToString();

                // Store requests pass the named MEDIUM priority, where the query requests pass the
                // number 0. The preferred transfer syntax UID goes to the store service, which
                // chooses how to encode the data.
                if (ourCStoreService.IssueRequestPrimitive(GetNextMessageId(), tAffectedSOPClassUID, tAffectedSOPInstanceUID, MessageCommand.PriorityTypes.MEDIUM, theMoveOriginatorAET, theMoveOriginatorMessageID, theDataset, thePreferredTransferSyntaxUID))
                {
                    // The outcome, including the timeout case, comes from WaitCStoreConfirmation,
                    // shared with the stream form below.
                    return WaitCStoreConfirmation(theTimeOut, out theDIMSERequestResult);
                }
                theDIMSERequestResult = new DIMSERequestResult(null, DIMSERequestResultTypes.UnableToIssueRequest);
                return false;
            }
            catch (Exception tEx)
            {
                RaiseUnexpectedError(tEx, "{5DB1749D-72D1-4db0-A78E-30A755E6E392}");
                throw tEx;
            }
        }
        internal void PerformCStore(Stream theDataset, string theSOPClassUID, string theSOPInstanceUID, TimeSpan theTimeOut, string thePreferredTransferSyntaxUID, out DIMSERequestResult theDIMSERequestResult)
        {
            // Same as the dataset overload: null move fields mean an ordinary store, and the bool
            // result is dropped.
            PerformCStore(theDataset, theSOPClassUID, theSOPInstanceUID, theTimeOut, null, null, thePreferredTransferSyntaxUID, out theDIMSERequestResult);
        }
        /// <summary>
        /// Stream form: the UIDs are supplied by the caller because the data is not parsed here.
        /// They must match the encoded object.
        /// </summary>
        internal bool PerformCStore(Stream theDataset, string theSOPClassUID, string theSOPInstanceUID, TimeSpan theTimeOut, string theMoveOriginatorAET, ushort? theMoveOriginatorMessageID, string thePreferredTransferSyntaxUID, out DIMSERequestResult theDIMSERequestResult)
        {
            try
            {
                // The stream and the caller's UIDs go straight to the store service. No element of
                // the stream is read or checked here.
                if (ourCStoreService.IssueRequestPrimitive(GetNextMessageId(), theSOPClassUID, theSOPInstanceUID, MessageCommand.PriorityTypes.MEDIUM, theMoveOriginatorAET, theMoveOriginatorMessageID, theDataset, thePreferredTransferSyntaxUID))
                {
                    // An exception inside WaitCStoreConfirmation is reported there and again by
                    // the catch below after it propagates.
                    return WaitCStoreConfirmation(theTimeOut, out theDIMSERequestResult);
                }
                theDIMSERequestResult = new DIMSERequestResult(null, DIMSERequestResultTypes.UnableToIssueRequest);
                return false;
            }
            catch (Exception tEx)
            {
                RaiseUnexpectedError(tEx, "{A9CBBEB3-A804-4560-B369-BD5FA5EDD0F0}");
                throw tEx;
            }
        }
        /// <summary>
        /// Shared status mapping for both store paths. The three warning codes return true with
        /// Warning, so a true result alone does not mean an unchanged store.
        /// </summary>
        bool WaitCStoreConfirmation(TimeSpan theTimeOut, out DIMSERequestResult theDIMSERequestResult)
        {
            // This method has its own try and call-point id. An error while waiting is reported
            // once here and once more by the calling PerformCStore catch.
            try
            {
                // Blocks up to theTimeOut. False means no C-STORE confirmation arrived through
                // NotifyPData in that time.
                if (ourCStoreService.WaitConfirmation(theTimeOut))
                {
                    switch (ourCStoreService.RequestorConfirmation.Status.ToUShort())
                    {
                        case STATUS_SUCCESS:
                            {
                                // Success keeps the confirmation's store status object, so the
                                // caller can read it from the result.
                                theDIMSERequestResult = new DIMSERequestResult(ourCStoreService.RequestorConfirmation.CStoreStatus, DIMSERequestResultTypes.Success);
                                return true;
                            }
                        case STATUS_WARNING:
                        case STATUS_WARNING_ELEMENTS_DISCARDED:
                        case STATUS_WARNING_DATA_SET_DOES_NOT_MATCH_SOP_CLASS:
                            {
                                theDIMSERequestResult = new DIMSERequestResult(ourCStoreService.RequestorConfirmation.CStoreStatus, DIMSERequestResultTypes.Warning);
                                // Example: a status of 0xB007 gives the Warning type and a true
                                // return, the same return value as Success.
                                return true;
                            }
                        // 0x0122 is listed only here, the store-specific refusal for a SOP class
                        // the peer does not accept.
                        case STATUS_SOP_CLASS_NOT_SUPPORTED:
                        case STATUS_REFUSED_OUT_OF_RESOURCES:
                        case STATUS_IDENTIFIER_DOES_NOT_MATCH_SOP_CLASS:
                        case STATUS_UNABLE_TO_PROCESS:
                            {
                                theDIMSERequestResult = new DIMSERequestResult(ourCStoreService.RequestorConfirmation.CStoreStatus, DIMSERequestResultTypes.Failed);
                                // Example: a 0x0122 confirmation gives the Failed type and a false
                                // return. The status object is kept for the caller.
                                return false;
                            }
                        default:
                            {
                                // Example: a 0xFE00 store status is not listed here, so it gives
                                // UnexpectedStatus with no status object.
                                theDIMSERequestResult = new DIMSERequestResult(null, DIMSERequestResultTypes.UnexpectedStatus);
                                return false;
                            }
                    }
                }
                // Reached when WaitConfirmation returns false, meaning no confirmation arrived
                // within theTimeOut.
                theDIMSERequestResult = new DIMSERequestResult(null, DIMSERequestResultTypes.TimeoutExpired);
                return false;
            }
            catch (Exception tEx)
            {
                RaiseUnexpectedError(tEx, "{EC297D5F-7461-478b-BBF0-270A5424E125}");
                throw tEx;
            }
        }
        /// <summary>
        /// Verification (C-ECHO). Any status other than Success is reported as UnexpectedStatus
        /// with no status object. No failure or warning class is kept for echo.
        /// </summary>
        internal bool PerformCEcho(TimeSpan theTimeOut, out DIMSERequestResult theDIMSERequestResult)
        {
            try
            {
                // Echo uses its own issue method, which takes only a message id and the
                // verification SOP class UID. No dataset is sent.
                if (ourCEchoService.IssueCECHORequestPrimitive(GetNextMessageId(), "1.2.840.10008.1.1"))
                {
                    if (ourCEchoService.WaitConfirmation(theTimeOut))
                    {
                        if (ourCEchoService.RequestorConfirmation.Status.ToUShort() == STATUS_SUCCESS)
                        {
                            // Only Success keeps the echo status object. Every other code drops it
                            // and gives UnexpectedStatus.
                            theDIMSERequestResult = new DIMSERequestResult(ourCEchoService.RequestorConfirmation.CEchoStatus, DIMSERequestResultTypes.Success);
                            return true;
                        }
                        else
                        {
                            theDIMSERequestResult = new DIMSERequestResult(null, DIMSERequestResultTypes.UnexpectedStatus);
                            return false;
                        }
                    }
                    // A refused issue and an expired timeout are told apart only by the result
                    // type. Both return false with no status object.
                    theDIMSERequestResult = new DIMSERequestResult(null, DIMSERequestResultTypes.TimeoutExpired);
                    return false;
                }
                theDIMSERequestResult = new DIMSERequestResult(null, DIMSERequestResultTypes.UnableToIssueRequest);
                return false;
            }
            catch (Exception tEx)
            {
                RaiseUnexpectedError(tEx, "{A64C1816-9273-4e94-9532-62634C5477C5}");
                throw tEx;
            }
        }
        /// <summary>
        /// Unlike the C- methods, the N- methods have no try/catch, so exceptions reach the caller
        /// without UnexpectedError being raised. The failure statuses listed here return true with
        /// a Failed result, so callers must check the result type, not the return value, to tell
        /// success from failure.
        /// </summary>
        internal bool PerformNCreate(TimeSpan theTimeOut, string theAffectedSOPClassUID, string theAffectedSOPInstanceUID, Dataset theAttributeList, out string theCreatedSOPInstanceUID, out Dataset theCreatedAttributeList, out DIMSERequestResult theDIMSERequestResult)
        {
            // Both outputs are cleared first. They are set only on Success, so a Failed result
            // leaves them null despite the true return.
            theCreatedSOPInstanceUID = null;
            theCreatedAttributeList = null;
            // NCreateRequest takes the class UID, the instance UID, then the message id.
            // NActionRequest and NEventReportRequest take the message id second, before the
            // instance UID.
            if (ourNCreateService.IssueRequestPrimitive(new NCreateRequest(theAffectedSOPClassUID, theAffectedSOPInstanceUID, GetNextMessageId(), theAttributeList)))
            {
                // Blocks for up to theTimeOut. There is no catch here, so any exception from the
                // wait goes straight to the caller.
                if (ourNCreateService.WaitConfirmation(theTimeOut))
                {
                    switch (ourNCreateService.RequestorConfirmation.Status.ToUShort())
                    {
                        case STATUS_SUCCESS:
                            {
                                theDIMSERequestResult = new DIMSERequestResult(ourNCreateService.RequestorConfirmation.NCreateStatus, DIMSERequestResultTypes.Success);
                                // On success the created instance UID is taken from the
                                // confirmation's Affected SOP Instance UID. This covers the case
                                // where the request left it for the peer to assign. The
                                // confirmation must carry that UID, or ToString on it fails.
                                theCreatedSOPInstanceUID = ourNCreateService.RequestorConfirmation.AffectedSOPInstanceUID.ToString();
                                // The attribute list from the confirmation is passed on as
                                // returned. It may differ from the one sent if the peer changed or
                                // added values.
                                theCreatedAttributeList = ourNCreateService.RequestorConfirmation.Data;
                                return true;
                            }
                        case STATUS_NO_SUCH_ATTRIBUTE:
                        case STATUS_INVALID_ATTRIBUTE_VALUE:
                        case STATUS_PROCESSING_FAILURE:
                        // Duplicate SOP instance and Missing attribute apply only to N-CREATE.
                        // That is why they are absent from the N-SET list.
                        case STATUS_DUPLICATE_SOP_INSTANCE:
                        // Example: a 0x0111 confirmation gives the Failed type, yet the method
                        // returns true, and both created outputs stay null.
                        case STATUS_NO_SUCH_SOP_INSTANCE:
                        case STATUS_INVALID_OBJECT_INSTANCE:
                        case STATUS_NO_SUCH_SOP_CLASS:
                        case STATUS_CLASS_INSTANCE_CONFLICT:
                        case STATUS_MISSING_ATTRIBUTE:
                        case STATUS_MISSING_ATTRIBUTE_VALUE:
                        case STATUS_DUPLICATE_INVOCATION:
                        case STATUS_UNRECOGNIZED_OPERATION:
                        case STATUS_MISTYPED_ARGUMENT:
                        case STATUS_RESOURCE_LIMITATION:
                            {
                                theDIMSERequestResult = new DIMSERequestResult(ourNCreateService.RequestorConfirmation.NCreateStatus, DIMSERequestResultTypes.Failed);
                                return true;
                            }
                        default:
                            {
                                // Example: 0xB000 is not in the N-CREATE list, so it gives
                                // UnexpectedStatus, a false return and no status object.
                                theDIMSERequestResult = new DIMSERequestResult(null, DIMSERequestResultTypes.UnexpectedStatus);
                                return false;
                            }
                    }
                }
                // A timeout returns false, unlike the listed failure statuses, which return true.
                theDIMSERequestResult = new DIMSERequestResult(null, DIMSERequestResultTypes.TimeoutExpired);
                return false;
            }
            theDIMSERequestResult = new DIMSERequestResult(null, DIMSERequestResultTypes.UnableToIssueRequest);
            return false;
        }
        /// <summary>
        /// Same contract as PerformNCreate: listed failures return true with Failed, and unlisted
        /// codes return false with UnexpectedStatus.
        /// </summary>
        internal bool PerformNSet(TimeSpan theTimeOut, string theRequestedSOPClassUID, string theRequestedSOPInstanceUID, Dataset theModificationList, out string theAffectedSOPInstanceUID, out Dataset theAttributeList, out DIMSERequestResult theDIMSERequestResult)
        {
            // Cleared first, so only Success fills the instance UID and the attribute list.
            theAffectedSOPInstanceUID = null;
            theAttributeList = null;
            // Takes the class UID, the instance UID, then the message id, in the same order as
            // NCreateRequest.
            if (ourNSetService.IssueRequestPrimitive(new NSetRequest(theRequestedSOPClassUID, theRequestedSOPInstanceUID, GetNextMessageId(), theModificationList)))
            {
                if (ourNSetService.WaitConfirmation(theTimeOut))
                {
                    switch (ourNSetService.RequestorConfirmation.Status.ToUShort())
                    {
                        case STATUS_SUCCESS:
                            {
                                theDIMSERequestResult = new DIMSERequestResult(ourNSetService.RequestorConfirmation.NSetStatus, DIMSERequestResultTypes.Success);
                                // Success reads the Affected SOP Instance UID from the
                                // confirmation with ToString. The confirmation must carry it, as
                                // in N-CREATE.
                                theAffectedSOPInstanceUID = ourNSetService.RequestorConfirmation.AffectedSOPInstanceUID.ToString();
                                theAttributeList = ourNSetService.RequestorConfirmation.Data;
                                return true;
                            }
                        case STATUS_NO_SUCH_ATTRIBUTE:
                        case STATUS_INVALID_ATTRIBUTE_VALUE:
                        case STATUS_PROCESSING_FAILURE:
                        case STATUS_NO_SUCH_SOP_INSTANCE:
                        case STATUS_INVALID_OBJECT_INSTANCE:
                        case STATUS_NO_SUCH_SOP_CLASS:
                        case STATUS_CLASS_INSTANCE_CONFLICT:
                        // Missing attribute value is kept for N-SET. Missing attribute and
                        // Duplicate SOP instance are listed only for N-CREATE.
                        case STATUS_MISSING_ATTRIBUTE_VALUE:
                        case STATUS_DUPLICATE_INVOCATION:
                        case STATUS_UNRECOGNIZED_OPERATION:
                        case STATUS_MISTYPED_ARGUMENT:
                        case STATUS_RESOURCE_LIMITATION:
                            {
                                theDIMSERequestResult = new DIMSERequestResult(ourNSetService.RequestorConfirmation.NSetStatus, DIMSERequestResultTypes.Failed);
                                // Listed failures return true with the Failed type, so the return
                                // value alone does not show whether the modification was applied.
                                return true;
                            }
                        default:
                            {
                                theDIMSERequestResult = new DIMSERequestResult(null, DIMSERequestResultTypes.UnexpectedStatus);
                                return false;
                            }
                    }
                }
                theDIMSERequestResult = new DIMSERequestResult(null, DIMSERequestResultTypes.TimeoutExpired);
                return false;
            }
            theDIMSERequestResult = new DIMSERequestResult(null, DIMSERequestResultTypes.UnableToIssueRequest);
            return false;
        }
        /// <summary>
        /// On success, the affected class and instance UIDs and the action reply are copied from
        /// the confirmation. On any other outcome they stay null.
        /// </summary>
        internal bool PerformNAction(TimeSpan theTimeOut, string theRequestedSOPClassUID, string theRequestedSOPInstanceUID, UInt16 theActionTypeID, Dataset theActionInformation, out string theAffectedSOPClassUID, out string theAffectedSOPInstanceUID, out Dataset theActionReply, out DIMSERequestResult theDIMSERequestResult)
        {
            theAffectedSOPClassUID = null;
            theAffectedSOPInstanceUID = null;
            theActionReply = null;
            // NActionRequest takes the message id second and the action type id fourth.
            if (ourNActionService.IssueRequestPrimitive(new NActionRequest(theRequestedSOPClassUID, GetNextMessageId(), theRequestedSOPInstanceUID, theActionTypeID, theActionInformation)))
            {
                if (ourNActionService.WaitConfirmation(theTimeOut))
                {
                    switch (ourNActionService.RequestorConfirmation.Status.ToUShort())
                    {
                        case STATUS_SUCCESS:
                            {
                                theDIMSERequestResult = new DIMSERequestResult(ourNActionService.RequestorConfirmation.NActionStatus, DIMSERequestResultTypes.Success);
                                // Both affected UIDs are read with ToString. The success
                                // confirmation must carry the class and the instance UID, or this
                                // branch throws.
                                theAffectedSOPClassUID = ourNActionService.RequestorConfirmation.AffectedSOPClassUID.ToString();
                                theAffectedSOPInstanceUID = ourNActionService.RequestorConfirmation.AffectedSOPInstanceUID.ToString();
                                theActionReply = ourNActionService.RequestorConfirmation.Data;
                                return true;
                            }
                        case STATUS_PROCESSING_FAILURE:
                        case STATUS_NO_SUCH_SOP_INSTANCE:
                        case STATUS_NO_SUCH_ARGUMENT:
                        case STATUS_INVALID_ARGUMENT_VALUE:
                        case STATUS_INVALID_OBJECT_INSTANCE:
                        case STATUS_NO_SUCH_SOP_CLASS:
                        case STATUS_CLASS_INSTANCE_CONFLICT:
                        // No such action, 0x0123, appears only in the N-ACTION and N-EVENT-REPORT
                        // mappings.
                        case STATUS_NO_SUCH_ACTION:
                        case STATUS_DUPLICATE_INVOCATION:
                        case STATUS_UNRECOGNIZED_OPERATION:
                        case STATUS_MISTYPED_ARGUMENT:
                        case STATUS_RESOURCE_LIMITATION:
                            {
                                theDIMSERequestResult = new DIMSERequestResult(ourNActionService.RequestorConfirmation.NActionStatus, DIMSERequestResultTypes.Failed);
                                // A true return here still means a failed action. The caller must
                                // check for the Failed result type.
                                return true;
                            }
                        default:
                            {
                                theDIMSERequestResult = new DIMSERequestResult(null, DIMSERequestResultTypes.UnexpectedStatus);
                                return false;
                            }
                    }
                }
                theDIMSERequestResult = new DIMSERequestResult(null, DIMSERequestResultTypes.TimeoutExpired);
                return false;
            }
            theDIMSERequestResult = new DIMSERequestResult(null, DIMSERequestResultTypes.UnableToIssueRequest);
            return false;
        }
        /// <summary>
        /// Same mapping as N-ACTION, including No such action, although this sends an event report
        /// rather than an action.
        /// </summary>
        internal bool PerformNEventReport(TimeSpan theTimeOut, string theAffectedSOPClassUID, string theAffectedSOPInstanceUID, UInt16 theEventTypeID, Dataset theEventInformation, out string theResponseAffectedSOPClassUID, out string theResponseAffectedSOPInstanceUID, out Dataset theEventReply, out DIMSERequestResult theDIMSERequestResult)
        {
            theResponseAffectedSOPClassUID = null;
            theResponseAffectedSOPInstanceUID = null;
            theEventReply = null;
            // The request carries the affected class UID, a fresh message id, the instance UID,
            // the event type id and the event information, in that order.
            if (ourNEventReportService.IssueRequestPrimitive(new NEventReportRequest(theAffectedSOPClassUID, GetNextMessageId(), theAffectedSOPInstanceUID, theEventTypeID, theEventInformation)))
            {
                if (ourNEventReportService.WaitConfirmation(theTimeOut))
                {
                    switch (ourNEventReportService.RequestorConfirmation.Status.ToUShort())
                    {
                        case STATUS_SUCCESS:
                            {
                                theDIMSERequestResult = new DIMSERequestResult(ourNEventReportService.RequestorConfirmation.NEventReportStatus, DIMSERequestResultTypes.Success);
                                // On success, the response's affected class and instance UIDs are
                                // read from the confirmation with ToString, as in N-ACTION. Both
                                // must be present.
                                theResponseAffectedSOPClassUID = ourNEventReportService.RequestorConfirmation.AffectedSOPClassUID.ToString();
                                theResponseAffectedSOPInstanceUID = ourNEventReportService.RequestorConfirmation.AffectedSOPInstanceUID.ToString();
                                theEventReply = ourNEventReportService.RequestorConfirmation.Data;
                                return true;
                            }
                        case STATUS_PROCESSING_FAILURE:
                        case STATUS_NO_SUCH_SOP_INSTANCE:
                        case STATUS_NO_SUCH_ARGUMENT:
                        case STATUS_INVALID_ARGUMENT_VALUE:
                        case STATUS_INVALID_OBJECT_INSTANCE:
                        case STATUS_NO_SUCH_SOP_CLASS:
                        case STATUS_CLASS_INSTANCE_CONFLICT:
                        // No such action is listed here with the same mapping as in N-ACTION.
                        case STATUS_NO_SUCH_ACTION:
                        case STATUS_DUPLICATE_INVOCATION:
                        case STATUS_UNRECOGNIZED_OPERATION:
                        case STATUS_MISTYPED_ARGUMENT:
                        case STATUS_RESOURCE_LIMITATION:
                            {
                                theDIMSERequestResult = new DIMSERequestResult(ourNEventReportService.RequestorConfirmation.NEventReportStatus, DIMSERequestResultTypes.Failed);
                                // Example: a 0x0112 confirmation gives the Failed type with a true
                                // return, and all three reply outputs stay null.
                                return true;
                            }
                        default:
                            {
                                theDIMSERequestResult = new DIMSERequestResult(null, DIMSERequestResultTypes.UnexpectedStatus);
                                return false;
                            }
                    }
                }
                theDIMSERequestResult = new DIMSERequestResult(null, DIMSERequestResultTypes.TimeoutExpired);
                return false;
            }
            theDIMSERequestResult = new DIMSERequestResult(null, DIMSERequestResultTypes.UnableToIssueRequest);
            return false;
        }
        #endregion

        #region  Members
        /// <summary>
        /// States of one DIMSE exchange that SetStatus checks. Values 1 to 3 are the acceptor side,
        /// 4 to 6 the requestor side, and IDLE is shared by both.
        /// </summary>
        internal enum Statuses
        {
            /// <summary>
            /// IDLE is the zero value, so a new exchanger's ourStatus starts here.
            /// </summary>
            IDLE = 0,
            ACCEPTOR_INDICATION_RECEIVED = 1,
            ACCEPTOR_CANCELED_RECEIVED = 2,
            ACCEPTOR_RESPONSE_SENT = 3,
            REQUESTOR_REQUEST_SENT = 4,
            REQUESTOR_CANCEL_SENT = 5,
            REQUESTOR_CONFIRMATION_RECEIVED = 6
        }
        /// <summary>
        /// Signature of UnexpectedError: the caught exception and the fixed call-point id string of
        /// the catch that reports it.
        /// </summary>
        internal delegate void UnexpectedErrorEventHandler(Exception theException, string theCallPointID);
        /// <summary>
        /// SCU may only send requests and SCP may only receive indications.
        /// </summary>
        internal enum Roles
        {
            SCU,
            SCP
        }
        /// <summary>
        /// Read by SetStatus under ourStatusLock. SetStatus compares the requested state against
        /// this value.
        /// </summary>
        Statuses ourStatus;        
        /// <summary>
        /// Set once in the constructor. Used by SetStatus's role checks and passed to every service
        /// at creation.
        /// </summary>
        Roles ourRole;
        /// <summary>
        /// Each service field is assigned once in InitializeDIMSEServices and never replaced in
        /// this class. The handlers wired there stay attached for the exchanger's life.
        /// </summary>
        CEcho ourCEchoService;
        CFind ourCFindService;
        /// <summary>
        /// Besides handling C-GET traffic, this service is queried by NotifyPData through
        /// RequestorRequest and RequestorConfirmation for every data PDV.
        /// </summary>
        CGet ourCGetService;
        CMove ourCMoveService;
        CStore ourCStoreService;
        NCreate ourNCreateService;
        NGet ourNGetService;
        NSet ourNSetService;
        NAction ourNActionService;
        NEventReport ourNEventReportService;
        /// <summary>
        /// Last id handed out. It starts at 0, so the first id is 1.
        /// </summary>
        ushort ourLastMessageId;
        /// <summary>
        /// The service that received the last command. Later data PDVs are routed to it. It stays
        /// set after a message completes and is replaced only by the next routed command.
        /// </summary>
        object ourDataTargetService;
        /// <summary>
        /// Query/Retrieve Level tag, added by the study root C-FIND, C-MOVE and C-GET requests.
        /// </summary>
        const string TAG_QueryRetrieveLevel = "0008,0052";
        /// <summary>
        /// Only SetStatus takes this lock. The message counter and ourDataTargetService are read
        /// and written without it.
        /// </summary>
        object ourStatusLock = new object();

        /// <summary>
        /// DIMSE status values compared against the confirmation status as unsigned 16-bit numbers.
        /// Each Perform method accepts only the subset listed in its own switch, and any other
        /// value yields UnexpectedStatus.
        /// </summary>
        const ushort STATUS_SUCCESS = 0x0000;
        /// <summary>
        /// The 0x01xx failure codes below are used by the N- mappings. 0x0122 is used only by
        /// C-STORE and 0x0123 only by N-ACTION and N-EVENT-REPORT.
        /// </summary>
        const ushort STATUS_NO_SUCH_ATTRIBUTE = 0x0105;
        const ushort STATUS_INVALID_ATTRIBUTE_VALUE = 0x0106;
        const ushort STATUS_PROCESSING_FAILURE = 0x0110;
        const ushort STATUS_DUPLICATE_SOP_INSTANCE = 0x0111;
        const ushort STATUS_NO_SUCH_SOP_INSTANCE = 0x0112;
        const ushort STATUS_NO_SUCH_ARGUMENT = 0x0114;
        const ushort STATUS_INVALID_ARGUMENT_VALUE = 0x0115;
        const ushort STATUS_INVALID_OBJECT_INSTANCE = 0x0117;
        const ushort STATUS_NO_SUCH_SOP_CLASS = 0x0118;
        const ushort STATUS_CLASS_INSTANCE_CONFLICT = 0x0119;
        const ushort STATUS_MISSING_ATTRIBUTE = 0x0120;
        const ushort STATUS_MISSING_ATTRIBUTE_VALUE = 0x0121;
        const ushort STATUS_SOP_CLASS_NOT_SUPPORTED = 0x0122;
        const ushort STATUS_NO_SUCH_ACTION = 0x0123;
        /// <summary>
        /// The 0x021x codes are listed in all four N- mappings: duplicate invocation, unrecognized
        /// operation, mistyped argument and resource limitation.
        /// </summary>
        const ushort STATUS_DUPLICATE_INVOCATION = 0x0210;
        const ushort STATUS_UNRECOGNIZED_OPERATION = 0x0211;
        const ushort STATUS_MISTYPED_ARGUMENT = 0x0212;
        const ushort STATUS_RESOURCE_LIMITATION = 0x0213;
        /// <summary>
        /// 0xA700 is listed by find and store. 0xA701 and 0xA702 are listed by move and get.
        /// </summary>
        const ushort STATUS_REFUSED_OUT_OF_RESOURCES = 0xA700;
        const ushort STATUS_REFUSED_OUT_OF_RESOURCES_MATCHES = 0xA701;
        const ushort STATUS_REFUSED_OUT_OF_RESOURCES_SUB_OPERATIONS = 0xA702;
        const ushort STATUS_REFUSED_MOVE_DESTINATION_UNKNOWN = 0xA801;
        /// <summary>
        /// 0xA900 is a failure in the find, move, get and store mappings.
        /// </summary>
        const ushort STATUS_IDENTIFIER_DOES_NOT_MATCH_SOP_CLASS = 0xA900;
        /// <summary>
        /// 0xB000 is mapped to Warning for move, get and store. It does not appear in the C-FIND
        /// mapping, where it yields UnexpectedStatus.
        /// </summary>
        const ushort STATUS_WARNING = 0xB000;
        /// <summary>
        /// 0xB006 and 0xB007 are listed only by the C-STORE mapping, where they give Warning with a
        /// true return.
        /// </summary>
        const ushort STATUS_WARNING_ELEMENTS_DISCARDED = 0xB006;
        const ushort STATUS_WARNING_DATA_SET_DOES_NOT_MATCH_SOP_CLASS = 0xB007;
        /// <summary>
        /// 0xC000 is a failure in the find, move, get and store mappings. The N- operations do not
        /// list it and give UnexpectedStatus for it.
        /// </summary>
        const ushort STATUS_UNABLE_TO_PROCESS = 0xC000;
        /// <summary>
        /// Cancel maps to Canceled for find, move and get. Store and the N- operations have no
        /// cancel case, so 0xFE00 there yields UnexpectedStatus.
        /// </summary>
        const ushort STATUS_CANCEL = 0xFE00;

        /// <summary>
        /// The subscriber returns an association to the described peer through the out parameter.
        /// The bool result tells the move service whether one was obtained.
        /// </summary>
        internal delegate bool GetEstablishedAssociationEventHandler(PresentationAddress theRemoteAddress, string theRemoteAET, List<PresentationContextDefinitionListItem> thePresentationContext, out AEAssociation theAssociation);
        internal delegate bool GetCurrentAssociationEventHandler(out AEAssociation theAssociation);
        /// <summary>
        /// Receives the affected SOP class UID and the query dataset, and returns the matches
        /// through theResult.
        /// </summary>
        internal delegate bool ExecuteCFindQueryEventHandler(string theAffectedSOPClassUID, Dataset theDataSet, out List<Dataset> theResult);
        /// <summary>
        /// theDatasetId names one dataset for the subscriber to load. It is shared by C-MOVE and
        /// C-GET.
        /// </summary>
        internal delegate bool GetDatasetFromLocalResourceEventHandler(string theDatasetId, out Dataset theDataset);
        /// <summary>
        /// Resolves a move destination AE title to a PresentationAddress. A false result tells the
        /// move service the destination could not be resolved.
        /// </summary>
        internal delegate bool GetPresentationAddressEventHandler(string theMoveDestinationAET, out PresentationAddress theTargetAddress);
        /// <summary>
        /// Returns the AEResource entries that match the move identifier. Each entry can later be
        /// loaded through GetDatasetFromLocalResource.
        /// </summary>
        internal delegate bool ExecuteCMoveQueryEventHandler(Dataset theDataset, out List<AEResource> theAEResources);
        internal delegate bool ExecuteCGetQueryEventHandler(Dataset theDataset, out List<AEResource> theAEResources);
        /// <summary>
        /// The handler supplies the stream incoming store data is written into. Returning false is
        /// how the handler declines the store before any data is written.
        /// </summary>
        internal delegate bool InitiateStoreEventHandler(FileMetaInformation theFileMetaInformation, out Stream theTargetStream);
        /// <summary>
        /// Receives the filled stream and returns the status for the C-STORE response through the
        /// out value.
        /// </summary>
        internal delegate bool FinalizeStoreEventHandler(string theAffectedSOPClassUID, string theAffectedSOPInstanceUID, Stream theTargetStream, out StatusTypes.ICStoreStatus theCStoreStatus);
        /// <summary>
        /// Sub-operation counters are ushort, so each count is limited to 65535.
        /// </summary>
        internal delegate bool NotifyCMOVEProgressionEventHandler(ushort theRemainingSubOperations, ushort theCompletedSubOperations, ushort theFailedSubOperations, ushort theWarningSubOperations);
        internal delegate bool NotifyCGetProgressionEventHandler(ushort theRemainingSubOperations, ushort theCompletedSubOperations, ushort theFailedSubOperations, ushort theWarningSubOperations);
        /// <summary>
        /// Returns the negotiated maximum PDU size as a uint. It is shared by all services for
        /// sizing outgoing data.
        /// </summary>
        internal delegate uint RetrieveMaxPDUSizeEventHandler();
        internal delegate string RetrieveTransferSyntaxNameEventHandler(byte thePresentationContextId);
        /// <summary>
        /// Returns the presentation context id as a byte. 0 stands for no context, as
        /// RaiseRetrievePresentationContextId shows.
        /// </summary>
        internal delegate byte RetrievePresentationContextIdEventHandler(string theAffectedSOPClassUID, string thePreferredTransferSyntaxUID);
        /// <summary>
        /// Returns whether the association accepted the PDV items for sending.
        /// </summary>
        internal delegate bool PDataRequestEventHandler(List<PresentationDataValueItem> thePresentationDataValueItems);
        /// <summary>
        /// Returns received PDV items through the out list, with a bool result telling the
        /// composite service whether any were available.
        /// </summary>
        internal delegate bool CheckPDataResponseEventHandler(out List<PresentationDataValueItem> thePresentationDataValueItems);
        internal delegate string RetrieveRemoteAETEventHandler();
        internal delegate bool RetrieveRemoteIPAddressEventHandler(out string theRemoteIPAddress);
        internal delegate string RetrieveLocalAETEventHandler();
        /// <summary>
        /// Returns the association id as an int. The exchanger only forwards it.
        /// </summary>
        internal delegate int RetrieveAssociationIdEventHandler();
        /// <summary>
        /// Receives the requested class and instance UIDs and the action dataset, and returns the
        /// reply dataset through theResult.
        /// </summary>
        internal delegate bool ExecuteNActionEventHandler(string theRequestedSOPClassUID, string theRequestedSOPInstanceUID, Dataset theDataSet, out Dataset theResult);
        /// <summary>
        /// Receives the event type and the affected UIDs with the event dataset, and returns a
        /// reply dataset through theResult.
        /// </summary>
        internal delegate bool NotifyNEventReportEventHandler(ushort theEventType, string theAffectedSOPClassUID, string theAffectedSOPInstanceUID, Dataset theDataSet, out Dataset theResult);
        #endregion
    }
}
