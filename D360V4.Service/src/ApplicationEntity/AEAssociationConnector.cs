/*
 * Connects the association layer to the application that handles its requests. Each IN method
 * passes its arguments unchanged to the OUT event of the same name. It returns that handler's
 * bool, and whatever the handler writes to the out parameters goes back to the caller. The class
 * keeps no state of its own, so decisions on stores, queries, address lookups, AET acceptance and
 * progress belong to the subscriber. No event is checked for null before it is invoked, so a
 * handler must be attached to an OUT event before its IN method is first called.
 */
using System;
using System.Collections.Generic;

using Taldaro.Logger.Core;

using D360V4.Core;
using D360V4.Core.Data;

using D360V4.Service.TCPIP;
using D360V4.Service.UpperLayer.Parameters;
using D360V4.Service.MediaStorage;
using D360V4.Service.ApplicationEntity.DIMSE.StatusTypes;
using D360V4.Service.ApplicationEntity.Implementation;

namespace D360V4.Service.ApplicationEntity
{
    /// <summary>
    /// Apart from the event delegates it holds no fields, so how it behaves depends only on the
    /// handlers subscribed to it.
    /// </summary>
    internal class AEAssociationConnector : IAEServiceConnector, IAEAssociationConnector
    {
        /// <summary>
        /// The handler gets the remote address, the called AET and the proposed presentation
        /// contexts, and supplies the association through theAssociation. Its bool comes back
        /// unchanged.
        /// </summary>
        public bool INGetEstablishedAssociation(PresentationAddress theRemoteAddress, string theRemoteAET, List<PresentationContextDefinitionListItem> thePresentationContext, out AEAssociation theAssociation)
        {
            return this.OUTGetEstablishedAssociation(theRemoteAddress,theRemoteAET, thePresentationContext, out theAssociation);
        }

        public event OUTGetEstablishedAssociationEventHandler    OUTGetEstablishedAssociation;

        /// <summary>
        /// The handler chooses the stream that incoming data is written to. INFinalizeStore takes a
        /// target stream and the same association id, so a caller can hand this stream back once
        /// the data is written.
        /// </summary>
        public bool INInitiateStore(int theAssociationId, FileMetaInformation theFileMetaInformation, out System.IO.Stream theTargetStream)
        {
            return this.OUTInitiateStore(theAssociationId, theFileMetaInformation, out theTargetStream);
        }

        public event OUTInitiateStoreEventHandler OUTInitiateStore;

        /// <summary>
        /// The C-STORE status object comes from the handler through theCStoreStatus. This method
        /// does not build or change it.
        /// </summary>
        public bool INFinalizeStore(int theAssociationId, string theAffectedSOPClassUID, string theAffectedSOPInstanceUID, System.IO.Stream theTargetStream, out ICStoreStatus theCStoreStatus)
        {
            return this.OUTFinalizeStore(theAssociationId, theAffectedSOPClassUID, theAffectedSOPInstanceUID, theTargetStream, out theCStoreStatus);
        }

        public event OUTFinalizeStoreEventHandler OUTFinalizeStore;

        /// <summary>
        /// Each AEResource the handler returns carries a DatasetId string. That is the kind of id
        /// INGetDatasetFromLocalResource accepts.
        /// </summary>
        public bool INExecuteCMoveQuery(int theAssociationId, Dataset theDataset, out List<AEResource> theAEResources)
        {
            return this.OUTExecuteCMoveQuery(theAssociationId, theDataset, out theAEResources);
        }

        public event OUTExecuteCMoveQueryEventHandler OUTExecuteCMoveQuery;

        public bool INExecuteCFindQuery(int theAssociationId, string theAffectedSOPClassUID, Dataset theDataSet, out List<Dataset> theResult)
        {
            return this.OUTExecuteCFindQuery(theAssociationId, theAffectedSOPClassUID, theDataSet, out theResult);
        }

        public event OUTExecuteCFindQueryEventHandler OUTExecuteCFindQuery;

        public bool INExecuteCGetQuery(int theAssociationId, Dataset theDataset, out List<AEResource> theAEResources)
        {
            return this.OUTExecuteCGetQuery(theAssociationId, theDataset, out theAEResources);
        }

        public event OUTExecuteCGetQueryEventHandler OUTExecuteCGetQuery;

        /// <summary>
        /// Turns a move destination AET into a network address for the given association. A lookup
        /// that fails can only be reported through the handler's bool.
        /// </summary>
        public bool INGetPresentationAddress(int theAssociationId, string theMoveDestinationAET, out PresentationAddress theTargetAddress)
        {
            return this.OUTGetPresentationAddress(theAssociationId, theMoveDestinationAET, out theTargetAddress);
        }

        public event OUTGetPresentationAddressEventHandler OUTGetPresentationAddress;

        public bool INGetRemoteIPAddress(int theAssociationId, out string theRemoteIPAddress)
        {
            return this.OUTGetRemoteIPAddress(theAssociationId, out theRemoteIPAddress);
        }

        public event OUTGetRemoteIPAddressEventHandler OUTGetRemoteIPAddress;

        public bool INGetDatasetFromLocalResource(int theAssociationId, string theDatasetId, out Dataset theDataset)
        {
            return this.OUTGetDatasetFromLocalResource(theAssociationId, theDatasetId, out theDataset);
        }

        public event OUTGetDatasetFromLocalResourceEventHandler OUTGetDatasetFromLocalResource;

        /// <summary>
        /// The four counters are UInt16, so each one is limited to 0 to 65535. They are passed on
        /// without any check or sum.
        /// </summary>
        public bool INNotifyCMOVEProgression(int theAssociationId, UInt16 theRemainingSubOperations, UInt16 theCompletedSubOperations, UInt16 theFailedSubOperations, UInt16 theWarningSubOperations)
        {
            return this.OUTNotifyCMOVEProgression(theAssociationId, theRemainingSubOperations, theCompletedSubOperations, theFailedSubOperations, theWarningSubOperations);
        }

        public event OUTNotifyCMOVEProgressionEventHandler OUTNotifyCMOVEProgression;

        public bool INNotifyCGetProgression(int theAssociationId, UInt16 theRemainingSubOperations, UInt16 theCompletedSubOperations, UInt16 theFailedSubOperations, UInt16 theWarningSubOperations)
        {
            return this.OUTNotifyCGetProgression(theAssociationId, theRemainingSubOperations, theCompletedSubOperations, theFailedSubOperations, theWarningSubOperations);
        }

        public event OUTNotifyCGetProgressionEventHandler OUTNotifyCGetProgression;

        /// <summary>
        /// The acceptance decision comes back in theAcceptance, separate from the bool the handler
        /// returns.
        /// </summary>
        public bool INEvaluateCallingAET(int theAssociationId, string theAET, out bool theAcceptance)
        {
            return this.OUTEvaluateCallingAET(theAssociationId, theAET, out theAcceptance);
        }

        public event OUTEvaluateCallingAETEventHandler OUTEvaluateCallingAET;

        public bool INExecuteNAction(int theAssociationId, string theRequestedSOPClassUID, string theRequestedSOPInstanceUID, Dataset theDataSet, out Dataset theResult)
        {
            return this.OUTExecuteNAction(theAssociationId, theRequestedSOPClassUID, theRequestedSOPInstanceUID, theDataSet, out theResult);
        }

        public event OUTExecuteNActionEventHandler OUTExecuteNAction;

        /// <summary>
        /// theEventType is passed on as a raw UInt16, and its meaning is left to the handler.
        /// </summary>
        public bool INNotifyNEventReport(int theAssociationId, UInt16 theEventType, string theAffectedSOPClassUID, string theAffectedSOPInstanceUID, Dataset theDataSet, out Dataset theResult)
        {
            return this.OUTNotifyNEventReport(theAssociationId, theEventType, theAffectedSOPClassUID, theAffectedSOPInstanceUID, theDataSet, out theResult);
        }

        public event OUTNotifyNEventReportEventHandler OUTNotifyNEventReport;
    }
}
