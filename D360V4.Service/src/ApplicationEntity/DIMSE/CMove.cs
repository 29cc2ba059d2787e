/*
 * Carries out the DICOM C-MOVE service for one association, on the requesting side or the
 * performing side according to the role given to the base class. As requestor,
 * IssueRequestPrimitive sends the command and identifier, and ManageConfirmationPrimitive and
 * ManageConfirmationData take in the responses. Pending responses raise a progress event, and the
 * first non-pending status ends the task. As acceptor, ManageIndicationPrimitive stores the
 * incoming request, and the identifier that follows goes through ManageDataIndication into
 * ManageIndicationData. That method resolves the destination, queries the resources to send, opens
 * an association to the destination and issues one C-STORE per resource. It sends a pending
 * response after each resource and a final status at the end. Storage, address lookup, association
 * setup and progress reporting are all handed to subscribers of the events declared here.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Taldaro.Logger.Core;
using D360V4.Core;
using D360V4.Core.Data;
using D360V4.Core.Data.IO;
using D360V4.Core.Data.VR;
using D360V4.Service.TCPIP;
using D360V4.Service.UpperLayer.Parameters;
using D360V4.Service.UpperLayer.PDU.Items;
using D360V4.Service.ApplicationEntity.Implementation;
using D360V4.Service.ApplicationEntity.DIMSE.StatusTypes;

namespace D360V4.Service.ApplicationEntity.DIMSE
{
    class CMove:DIMSEServiceBase2
    {
        /// <summary>
        /// Request received while acting as acceptor. ResetAcceptorState clears it,
        /// ManageIndicationPrimitive sets it, and ManageDataIndication uses it to pick the acceptor
        /// branch.
        /// </summary>
        private CMoveRequest ourAcceptorIndication=null;

        internal CMoveRequest AcceptorIndication
        {
            get { return ourAcceptorIndication; }
        }

        /// <summary>
        /// Last response sent by IssueResponsePrimitive, whether pending or final; it is
        /// overwritten on every response.
        /// </summary>
        private CMoveResponse ourAcceptorResponse = null;

        internal CMoveResponse AcceptorResponse
        {
            get { return ourAcceptorResponse; }
        }

        /// <summary>
        /// Request sent as requestor. It is set in IssueRequestPrimitive after ResetRequestorState
        /// has cleared both requestor fields.
        /// </summary>
        private CMoveRequest ourRequestorRequest = null;

        internal CMoveRequest RequestorRequest
        {
            get { return ourRequestorRequest; }
        }

        /// <summary>
        /// Latest confirmation received from the remote AE. TaskCompleted inspects it, and
        /// ManageConfirmationData attaches the decoded identifier to it.
        /// </summary>
        private CMoveResponse ourRequestorConfirmation=null;

        internal CMoveResponse RequestorConfirmation
        {
            get { return ourRequestorConfirmation; }
        }

        /// <summary>
        /// The role is passed unchanged to the base class; no other state is set up here.
        /// </summary>
        internal CMove(AEDIMSEExchanger.Roles theRole):base (theRole)
        {
            
        }

        /// <summary>
        /// Returns true only once a confirmation has arrived whose status is not 0xFF00, the
        /// pending code. For example, a series of pending responses followed by a success or
        /// failure status flips this to true only on that last response.
        /// </summary>
        internal override bool TaskCompleted()
        {
            if ((ourRequestorConfirmation != null)&&
                (ourRequestorConfirmation.Status.ToUShort() != 0xFF00))
                return true;
            else
                return false;
        }
        /// <summary>
        /// The acceptor request takes priority over the requestor request. If neither is set, no
        /// SOP class is known yet and an InvalidOperationException is thrown.
        /// </summary>
        internal override string AffectedSOPClassUID()
        {
            if (ourAcceptorIndication != null)
                return ourAcceptorIndication.AffectedSOPClassUID.ToString();
            else if (ourRequestorRequest != null)
                return ourRequestorRequest.AffectedSOPClassUID.ToString();
            else
                throw new InvalidOperationException();
        }

        /// <summary>
        /// Contract for the storage query: it receives the identifier dataset of the request and
        /// outputs the resources to move. A false return and a null list each produce a refused
        /// response, and an empty list produces an immediate success.
        /// </summary>
        internal delegate bool ExecuteCMoveQueryEventHandler(Dataset theDataset,
            out List<AEResource> theResources);

        internal event ExecuteCMoveQueryEventHandler ExecuteCMoveQuery;

        /// <summary>
        /// Invokes the event directly and returns its result. With several subscribers, only the
        /// last handler's return value and out value reach the caller.
        /// </summary>
        private bool RaiseExecuteCMoveQuery(Dataset theDataset,
            out List<AEResource> theResources)
        {
            return ExecuteCMoveQuery(theDataset, out theResources);
        }

        /// <summary>
        /// Looks up one dataset by the resource's DatasetId. A false return aborts the whole move
        /// with a failed response, while true with a null dataset counts only that resource as
        /// failed.
        /// </summary>
        internal delegate bool GetDatasetFromLocalResourceEventHandler(string theDatasetId,
            out Dataset theDataset);

        internal event GetDatasetFromLocalResourceEventHandler GetDatasetFromLocalResource;

        private bool RaiseGetDatasetFromLocalResource(string theDatasetId,
            out Dataset theDataset)
        {
            return GetDatasetFromLocalResource(theDatasetId, out theDataset);
        }
        
        /// <summary>
        /// Supplies an association to the move destination, negotiated with the presentation
        /// contexts built in ManageIndicationData. A false return makes the final status failed,
        /// with no sub-operations performed.
        /// </summary>
        internal delegate bool GetEstablishedAssociationEventHandler(
            PresentationAddress theRemoteAddress,
            string theRemoteAET,
            List<PresentationContextDefinitionListItem> thePresentationContext,
            out AEAssociation theAssociation);

        internal event GetEstablishedAssociationEventHandler GetEstablishedAssociation;

        private bool RaiseGetEstablishedAssociation(
            PresentationAddress theRemoteAddress,
            string theRemoteAET,
            List<PresentationContextDefinitionListItem> thePresentationContext,
            out AEAssociation theAssociation)
        {
            return GetEstablishedAssociation(theRemoteAddress, theRemoteAET,
                thePresentationContext, out theAssociation);
        }

        /// <summary>
        /// Maps the Move Destination AE title to a network address. Both a false return and a null
        /// address lead to a refused response.
        /// </summary>
        internal delegate bool GetPresentationAddressEventHandler(
            string theMoveDestinationAET,
            out PresentationAddress theTargetAddress);

        internal event GetPresentationAddressEventHandler GetPresentationAddress;

        private bool RaiseGetPresentationAddress(
            string theMoveDestinationAET,
            out PresentationAddress theTargetAddress)
        {
            return GetPresentationAddress(theMoveDestinationAET, out theTargetAddress);
        }

        /// <summary>
        /// Progress callback fired for each pending confirmation on the requestor side. Its four
        /// arguments are the remaining, completed, failed and warning counts, in that order. The
        /// caller does not use the returned bool.
        /// </summary>
        internal delegate bool NotifyCMOVEProgressionEventHandler(ushort theRemainingSubOperations,
            ushort theCompletedSubOperations,
            ushort theFailedSubOperations,
            ushort theWarningSubOperations);

        internal event NotifyCMOVEProgressionEventHandler NotifyCMOVEProgression;

        private bool RaiseNotifyCMOVEProgression(ushort theRemainingSubOperations,
            ushort theCompletedSubOperations,
            ushort theFailedSubOperations,
            ushort theWarningSubOperations)
        {
            return NotifyCMOVEProgression(theRemainingSubOperations,
                theCompletedSubOperations,
                theFailedSubOperations,
                theWarningSubOperations);
        }

        /// <summary>
        /// Clears both requestor fields so that a confirmation left over from an earlier move
        /// cannot match the requestor branch in ManageDataIndication or end TaskCompleted early.
        /// </summary>
        private void ResetRequestorState()
        {
            try
            {
                Logger.LogEvent(LogLevels.logINFORMATION,
                    "{682BD04C-A84F-43d7-8A37-C59D68B6EC43}",
                    LogCodes.METHOD_DESCRIPTION,
                    LogModules.C_MOVE,
                    "Resetting requestor state",
                    null);

                ourRequestorRequest = null;

                ourRequestorConfirmation = null;                
                
            }
            catch (Exception theException)
            {
                Logger.LogEvent(LogLevels.logERROR,
                    "{DBF2BDC3-E477-4ab9-A646-C9BCFC726033}",
                    LogCodes.UNEXPECTED_METHOD_EXCEPTION,
                    LogModules.C_MOVE,
                    theException.Message,
                    null);
            }
        }

        /// <summary>
        /// Sends the C-MOVE command first, then the identifier dataset, over the presentation
        /// context that RaiseRetrievePresentationContextId gives for the affected SOP class.
        /// Returns false if the P-DATA request is refused, if SendPDUs fails, or if anything
        /// throws; exceptions are logged rather than rethrown.
        /// </summary>
        internal bool IssueRequestPrimitive(CMoveRequest theCMoveRequest)
        {
            try
            {
                Logger.LogEvent(LogLevels.logINFORMATION,
                    "{30D4ECA2-C0B1-4a44-9FC5-234F9E7CF9A8}",
                    LogCodes.METHOD_DESCRIPTION,
                    LogModules.C_MOVE,
                    "Issuing C-MOVE Request Primitive",
                    null);

                // Reset must come before the new request is stored, or the old confirmation would
                // still pair with the new request.
                ResetRequestorState();

                ourRequestorRequest = theCMoveRequest;

                List<PresentationDataValueItem> aDataValueItemList = new List<PresentationDataValueItem>();
                MessageCommand2 aCommandMessage = new MessageCommand2(true, ourRequestorRequest.ToDataset());

                // The same context id labels the command and selects the transfer syntax used to
                // encode the identifier below.
                byte aPresentationContextId= RaiseRetrievePresentationContextId(
                    ourRequestorRequest.AffectedSOPClassUID.ToString(),
                    null);

                PresentationDataValueItem aCommandDataValue =
                    new PresentationDataValueItem(aPresentationContextId, aCommandMessage);

                aDataValueItemList.Add(aCommandDataValue);                

                // The identifier is written only after the command has been accepted for sending.
                if (RaisePDataRequest(aDataValueItemList))
                {
                    MemoryStream aPayloadDataStream = new MemoryStream();

                    GenericStream aStream = new GenericStream(aPayloadDataStream);

                    // The negotiated transfer syntax name sets both the element structure and the
                    // encoding of the DatasetWriter.
                    String aTransferSyntaxName = RaiseRetrieveTransferSyntaxName(aPresentationContextId);

                    DatasetWriter aWriter = new DatasetWriter(
                        aStream,
                        TransferSyntaxConverter.GetDataElementStructure(aTransferSyntaxName),
                        TransferSyntaxConverter.GetDataElementEncoding(aTransferSyntaxName));

                    aWriter.WriteDataset(ourRequestorRequest.Data);

                    // The writer leaves the stream positioned at its end; rewinding lets SendPDUs
                    // read the whole encoded identifier from the start.
                    aPayloadDataStream.Position = 0;

                    if (SendPDUs(aPayloadDataStream, null))
                        return true;
                    else
                        return false;
                }
                else
                    return false;
            }
            catch (Exception theException)
            {
                Logger.LogEvent(LogLevels.logERROR,
                    "{14B76D74-2705-4689-A818-454DBA73FD25}",
                    LogCodes.UNEXPECTED_METHOD_EXCEPTION,
                    LogModules.C_MOVE,
                    theException.Message,
                    null);
                return false;
                
            }
        }

        /// <summary>
        /// Records each response as it arrives and signals the base class through
        /// RegisterSignalFromRemote. Only pending responses (0xFF00) raise the progress event;
        /// TaskCompleted detects final statuses. Any identifier that follows is attached later by
        /// ManageConfirmationData.
        /// </summary>
        internal void ManageConfirmationPrimitive(CMoveResponse theCMoveResponse)
        {
            try
            {
                Logger.LogEvent(LogLevels.logINFORMATION,
                    "{225B8375-42B6-4878-B503-225913576B33}",
                    LogCodes.METHOD_DESCRIPTION,
                    LogModules.C_MOVE,
                    "Managing C_MOVE Confirmation Primitive",
                    null);

                ourRequestorConfirmation = theCMoveResponse;

                RegisterSignalFromRemote();

                if ((ourRequestorConfirmation != null) &&
                    (ourRequestorConfirmation.Status.ToUShort() == 0xFF00))
                    RaiseNotifyCMOVEProgression(
                        ourRequestorConfirmation.NumberOfRemainingSubOperation.ToUShort(),
                        ourRequestorConfirmation.NumberOfCompleteSubOperation.ToUShort(),
                        ourRequestorConfirmation.NumberOfFailedSubOperation.ToUShort(),
                        ourRequestorConfirmation.NumberOfWarningSubOperation.ToUShort());
                                                    
            }
            catch (Exception theException)
            {
                Logger.LogEvent(LogLevels.logERROR,
                    "{63AEF22B-6318-49fe-93BC-630846AC8D5B}",
                    LogCodes.UNEXPECTED_METHOD_EXCEPTION,
                    LogModules.C_MOVE,
                    theException.Message,
                    null);
            }
        }        

        /// <summary>
        /// Decodes the data fragment with the transfer syntax of the given context and attaches it
        /// to the latest confirmation. ManageDataIndication calls this only after checking that the
        /// confirmation exists.
        /// </summary>
        private void ManageConfirmationData(MessageData theMessageData, byte thePresentationContextId)
        {
            ourRequestorConfirmation.Data = GetDatasetFromMessageData(theMessageData, thePresentationContextId);
        }

        /// <summary>
        /// Clears the stored request and the last response before a new indication is taken, so
        /// that responses cannot carry over data from a previous move.
        /// </summary>
        private void ResetAcceptorState()
        {
            try
            {
                Logger.LogEvent(LogLevels.logINFORMATION,
                    "{E792EF32-69FD-48d2-AFA9-C50C7D30180E}",
                    LogCodes.METHOD_DESCRIPTION,
                    LogModules.C_MOVE,
                    "Resetting acceptor state",
                    null);

                ourAcceptorIndication = null;

                ourAcceptorResponse = null;
                
            }
            catch (Exception theException)
            {
                Logger.LogEvent(LogLevels.logERROR,
                    "{B8075493-F7B2-4beb-86D0-C5A192A81CD1}",
                    LogCodes.UNEXPECTED_METHOD_EXCEPTION,
                    LogModules.C_MOVE,
                    theException.Message,
                    null);
            }
        }

        /// <summary>
        /// Only stores the request and signals. The actual move starts when the identifier arrives,
        /// in ManageIndicationData.
        /// </summary>
        internal void ManageIndicationPrimitive(CMoveRequest theCMoveRequest)
        {
            try
            {
                Logger.LogEvent(LogLevels.logINFORMATION,
                    "{F9E86586-D940-4801-8677-9CB703A4C229}",
                    LogCodes.METHOD_DESCRIPTION,
                    LogModules.C_MOVE,
                    "...",
                    null);

                ResetAcceptorState();

                ourAcceptorIndication = theCMoveRequest;                
                
                RegisterSignalFromRemote();

            }
            catch (Exception theException)
            {
                Logger.LogEvent(LogLevels.logERROR,
                    "{3CA15647-FDED-4b86-9081-0B9B6EA2F5A4}",
                    LogCodes.UNEXPECTED_METHOD_EXCEPTION,
                    LogModules.C_MOVE,
                    theException.Message,
                    null);
            }
        }

                        
        /// <summary>
        /// Performs the whole move on the acceptor side. Exceptions are not caught here; they
        /// propagate to the catch in ManageDataIndication, which logs them. Each early exit sends
        /// one response built with the counts at that moment, all zero before any sub-operation
        /// starts.
        /// </summary>
        private void ManageIndicationData(MessageData theMessageData, byte thePresentationContextId)
        {
            // no need to construct a single IOD. All elements are either  UL or US.

            ourAcceptorIndication.Data = GetDatasetFromMessageData(theMessageData, thePresentationContextId);

            // Counters reported in every response. Remaining starts at the resource count and
            // drops by one per resource, whatever its outcome.
            ushort aRemainingSubOperation = 0, aCompleteSuboperation = 0, aFailedSubOperation = 0, aWarningSubOperation = 0;

            // Collects the SOP Instance UIDs of failed sub-operations, separated by backslashes,
            // the DICOM multi-value separator.
            string aFailedSOPInstanceUIDList="";

            // Without the licence grant, a refused-out-of-resources response with zero counts is
            // sent and nothing is queried.
            if (!Licensing.TryGrant(Licensing.Modules.QUERY_RETRIEVE))
            {
                Logger.LogEvent(
                    LogLevels.logERROR,
                    "{0F3D098D-A950-426a-B3A4-F2C95BE1CDD2}",
                    LogCodes.WARNING_CONDITION_INFO,
                    LogModules.C_MOVE,
                    "QueryRetrieve licence not found.",
                    null);

                StatusRefusedOutOfResources aStatus = new StatusRefusedOutOfResources(
                    new LO("QueryRetrieve licence not found."));

                CMoveResponse aResponse = new CMoveResponse(
                    ourAcceptorIndication.AffectedSOPClassUID.ToString(),
                    ourAcceptorIndication.MessageID.ToUShort(),
                    aRemainingSubOperation,
                    aCompleteSuboperation,
                    aFailedSubOperation,
                    aWarningSubOperation,
                    null,
                    aStatus);

                IssueResponsePrimitive(aResponse);
                return;
            }

            /*
             * STEP 1: Retrieve the remote address or exit with error status
             */

            PresentationAddress aRemoteAddress = null;
            // A false return means the lookup itself could not run, while a true return with a
            // null address means the AE title is unknown. Both end in the same refused status with
            // different texts.
            if (!RaiseGetPresentationAddress(ourAcceptorIndication.MoveDestination.ToString(),
                out aRemoteAddress))
            {
                StatusRefusedMoveDestinationUnknown theStatus=
                    new StatusRefusedMoveDestinationUnknown((ushort)0xA801,
                    "Local AE has not been right initialized and it is not able to retrieve the destination presentation address.");

                CMoveResponse aResponse = new CMoveResponse(
                    ourAcceptorIndication.AffectedSOPClassUID.ToString(),
                    ourAcceptorIndication.MessageID.ToUShort(),
                    aRemainingSubOperation,
                    aCompleteSuboperation,
                    aFailedSubOperation,
                    aWarningSubOperation,
                    null,
                    theStatus);

                // create response and send it
                IssueResponsePrimitive(aResponse);

                return;
            }

            // the move destination does not appear in the current map
            if (aRemoteAddress == null)
            {
                // Same refused status as above, but here the lookup ran and found no entry for the
                // destination AE title.
                StatusRefusedMoveDestinationUnknown aStatus = new StatusRefusedMoveDestinationUnknown((ushort)0xA801,
                    "The destination presentation address was not found.");

                CMoveResponse aResponse = new CMoveResponse(
                    ourAcceptorIndication.AffectedSOPClassUID.ToString(),
                    ourAcceptorIndication.MessageID.ToUShort(),
                    aRemainingSubOperation,
                    aCompleteSuboperation,
                    aFailedSubOperation,
                    aWarningSubOperation,
                    null,
                    aStatus);

                // create response and send it
                IssueResponsePrimitive(aResponse);

                return;
            }

            /*
             * STEP 2: Must be able to retrieve the list of number of SOP instances that have to be
             * sent to the remote move destination or exit with error status
             */
            List<AEResource> aResourcesList;

            // The query receives the decoded identifier from the request, so the subscriber
            // decides which instances match.
            if (!RaiseExecuteCMoveQuery(
                ourAcceptorIndication.Data,
                out aResourcesList))
            {

                StatusRefusedOutOfResources theStatus = new StatusRefusedOutOfResources((ushort)0xA701,
                    new LO("Storage sub-system has not been initialized."));

                CMoveResponse aResponse = new CMoveResponse(
                    ourAcceptorIndication.AffectedSOPClassUID.ToString(),
                        ourAcceptorIndication.MessageID.ToUShort(),
                        aRemainingSubOperation,
                        aCompleteSuboperation,
                        aFailedSubOperation,
                        aWarningSubOperation,
                        null,
                        theStatus);

                // create response and send it
                IssueResponsePrimitive(aResponse);

                return;
            }

            // A true return with a null list is kept apart from a false return so that the two log
            // texts can tell a failed query from an invalid result.
            if (aResourcesList == null)
            {
                StatusRefusedOutOfResources theStatus = new StatusRefusedOutOfResources((ushort)0xA701,
                    new LO("Storage sub-system has not returned a valid result."));

                CMoveResponse aResponse = new CMoveResponse(
                    ourAcceptorIndication.AffectedSOPClassUID.ToString(),
                        ourAcceptorIndication.MessageID.ToUShort(),
                        aRemainingSubOperation,
                        aCompleteSuboperation,
                        aFailedSubOperation,
                        aWarningSubOperation,
                        null,
                        theStatus);

                // create response and send it
                IssueResponsePrimitive(aResponse);

                return;

            }
            
            // if 0==, no need to send async responses
            if (aResourcesList.Count == 0)
            {
                // Nothing matches: a success status with all counts at zero is the only response,
                // and no association to the destination is opened.
                CMoveResponse theResponse = new CMoveResponse(
                    ourAcceptorIndication.AffectedSOPClassUID.ToString(),
                    ourAcceptorIndication.MessageID.ToUShort(),
                    aRemainingSubOperation,
                    aCompleteSuboperation,
                    aFailedSubOperation,
                    aWarningSubOperation,
                    null,
                    new StatusSuccess());

                // create response and send it
                IssueResponsePrimitive(theResponse);

                return;
            }

            /*
             * STEP 4. Retrieve the established association for the indicated
             * Presentation Address
             */

            // status to use for the final status of the C-Move
            ICMoveStatus aMoveStatus = new StatusSuccess();

            /*
             * Step 5: retrieve the established association to make the response
             */
            aRemainingSubOperation = (ushort)aResourcesList.Count;
                

            // Filled by RaiseGetEstablishedAssociation; it is used only inside the branch where
            // that call returned true.
            AEAssociation aResponseAssociation = null;

            // One presentation context per distinct SOP class and transfer syntax pair, each
            // offering exactly one transfer syntax.
            List<PresentationContextDefinitionListItem> aContextList = new
                List<PresentationContextDefinitionListItem>();

            // Pairs are kept as "sopClass|transferSyntax" strings so that List.Contains removes
            // duplicates. For example, two CT resources with the same syntax and one MR resource
            // yield two entries.
            List<string> aSupportedDefinitionList = new List<string>();

            foreach (AEResource aResponseResource in aResourcesList)
                {
                    String aCombination = aResponseResource.SOPClassUID + "|" + aResponseResource.TransferSyntaxUID;
                    if (!aSupportedDefinitionList.Contains(aCombination))
                        aSupportedDefinitionList.Add(aCombination);
                }

                // Context ids start at 1 and rise by 2, giving the odd ids DICOM requires: 1, 3, 5
                // and so on. The 128th distinct pair gets 255, the largest odd byte value.
                byte anIndex = 1;
                for (int i = 0; i < aSupportedDefinitionList.Count; i++)
                {
                    // UIDs consist of digits and dots, so splitting on '|' returns the SOP class
                    // at index 0 and the transfer syntax at index 1.
                    string aSOPClassUID = aSupportedDefinitionList[i].Split('|')[0];
                    string aTransferSyntaxUID = aSupportedDefinitionList[i].Split('|')[1];

                    List<string> aTransferSyntaxList = new List<string>();
                    aTransferSyntaxList.Add(aTransferSyntaxUID);

                    PresentationContextDefinitionListItem aContext = new
                        PresentationContextDefinitionListItem(
                        anIndex,
                        aSOPClassUID,
                        aTransferSyntaxList);

                    aContextList.Add(aContext);

                    anIndex += 2;
                }

                // The destination is addressed by both its network address and the Move
                // Destination AE title from the request.
                if (RaiseGetEstablishedAssociation(
                    aRemoteAddress,
                    ourAcceptorIndication.MoveDestination.ToString(),
                    aContextList, out aResponseAssociation))
                {
                    // Each resource is processed in list order, so the pending responses report
                    // counts that change one resource at a time.
                    foreach (AEResource aResponseResource in aResourcesList)
                    {
                        Dataset aResponseDataset = null;
                        // If the lookup cannot run at all, the move stops at once. The failed
                        // response carries the counts reached so far, and no final response
                        // follows.
                        if (!RaiseGetDatasetFromLocalResource(aResponseResource.DatasetId, out aResponseDataset))
                        {
                            StatusFailed aStatus = new StatusFailed(
                                0xC000, "Local AE has not been right initialized and it is not able to retrieve the requested dataset.", null);

                            // create response and send it
                            IssueResponsePrimitive(new CMoveResponse(
                                ourAcceptorIndication.AffectedSOPClassUID.ToString(),
                                ourAcceptorIndication.MessageID.ToUShort(),
                                aRemainingSubOperation,
                                aCompleteSuboperation,
                                aFailedSubOperation,
                                aWarningSubOperation,
                                null,
                                aStatus));

                            return;
                        }

                        // a situation where the requested SOP class UID is supported by
                        // the remote but there is no dataset. At the moment, this could
                        // happen only if we do not have a QIDO-RS repository first suppplying a list
                        // of available datasets associated with the request.
                        if (aResponseDataset == null)
                        {
                            // A missing dataset is counted as failed. The UID comes from the
                            // resource, because there is no dataset to read it from.
                            aRemainingSubOperation--;
                            aFailedSOPInstanceUIDList += aFailedSOPInstanceUIDList == "" ? "" : @"\";
                            aFailedSOPInstanceUIDList += aResponseResource.SOPInstanceUID;
                            aFailedSubOperation++;
                        }
                        // not supported SOP class UID, abort the transfer and move to next element
                        else if (!aResponseAssociation.SOPClassIsSupported(
                            aResponseDataset.GetDataElementUIValue(
                            new DataElementTag("0008,0016")).ToString(),
                            aResponseResource.TransferSyntaxUID))
                        {
                            // The association does not support the dataset's SOP class (tag
                            // 0008,0016) with the resource's transfer syntax, so no C-STORE is
                            // tried. The instance UID from tag 0008,0018 is recorded as failed.
                            aRemainingSubOperation--;
                            aFailedSOPInstanceUIDList += aFailedSOPInstanceUIDList == "" ? "" : @"\";
                            aFailedSOPInstanceUIDList += aResponseDataset.GetDataElement(
                                new DataElementTag("0008,0018")).Value.ToString();
                            aFailedSubOperation++;
                        }
                        else
                        {
                            // Issue a C-STORE request to the remote AE destination

                            DIMSERequestResult aResult = null;

                            // One C-STORE per resource, given a 30-minute TimeSpan, the AE title
                            // from RaiseRetrieveRemoteAET, the C-MOVE message ID and the
                            // resource's transfer syntax.
                            aResponseAssociation.PerformCStore(aResponseDataset,
                            new TimeSpan(0,30,0),
                            RaiseRetrieveRemoteAET(),
                            ourAcceptorIndication.MessageID.ToUShort(),
                            aResponseResource.TransferSyntaxUID,
                            out aResult);

                            // update the number of remainning suboperations
                            aRemainingSubOperation--;

                            // manage the result
                            switch (aResult.ResultType)
                            {
                                // Success and Warning results each add to their own counter; they
                                // do not add to the failed list.
                                case DIMSERequestResultTypes.Success:
                                    aCompleteSuboperation++;
                                    break;

                                case DIMSERequestResultTypes.Warning:
                                    aWarningSubOperation++;
                                    break;

                                // Any other result type counts as a failure, and its SOP Instance
                                // UID is appended to the failed list.
                                default:
                                    aFailedSOPInstanceUIDList += aFailedSOPInstanceUIDList != "" ? "\\" : "";
                                    aFailedSOPInstanceUIDList += aResponseDataset.GetDataElement(
                                        new DataElementTag("0008,0018")).Value.ToString();
                                    aFailedSubOperation++;
                                    break;
                            }
                        }

                        // A pending response follows every resource, including those that failed
                        // before a C-STORE. For three resources, the Remaining count reads 2, 1
                        // and 0 in turn.
                        CMoveResponse aResponse = new CMoveResponse(
                            ourAcceptorIndication.AffectedSOPClassUID.ToString(),
                            ourAcceptorIndication.MessageID.ToUShort(),
                            aRemainingSubOperation,
                            aCompleteSuboperation,
                            aFailedSubOperation,
                            aWarningSubOperation,
                            null,
                            new StatusPending(0xFF00));

                        // create response and send it
                        IssueResponsePrimitive(aResponse);
                    }// end foreach

                    ServiceStack.ReleasingResult aReleaseResult;

                    string aReleaseMessage = null;

                    // The association is released after the loop and before the final status is
                    // chosen. If every resource failed, the status is failed; if any failed or any
                    // warned, it is a warning; otherwise it stays success. For example, 3
                    // resources with 1 failed and 2 completed give a warning with identifier.
                    aResponseAssociation.Release(
                        out aReleaseResult,
                        out aReleaseMessage);

                    // if we have failed all sub-operation, return a failed status
                    if ((aFailedSubOperation == aResourcesList.Count) &&
                        (aResourcesList.Count > 0))
                        aMoveStatus = new StatusFailed(0xC000, "All sub operations have failed", null);
                    else if (aFailedSubOperation > 0)
                        aMoveStatus = new StatusWarning(0xB000, "One or more sub operation have failed", null);
                    else if (aWarningSubOperation > 0)
                        aMoveStatus = new StatusWarning(0xB000, "One or more sub operation have a warning status", null);
                        
                }
                else // unable to request association
                {
                    // Association setup failed, so no sub-operation ran. The failed counter stays
                    // 0, and the final response below goes without an identifier and keeps
                    // Remaining at the full resource count.
                    aMoveStatus = new StatusFailed(
                        0xC000, "Unable to establish association to move destination", null);
                }

                /*
                 * STEP 5. Send final response status
                 */

                // no failed sub-operation, so the final response carries no identifier
                if (aFailedSubOperation == 0)
                {
                    // The final response carries the status chosen above and the final counts.
                    CMoveResponse aResponse = new CMoveResponse(
                        ourAcceptorIndication.AffectedSOPClassUID.ToString(),
                        ourAcceptorIndication.MessageID.ToUShort(),
                        aRemainingSubOperation,
                        aCompleteSuboperation,
                        aFailedSubOperation,
                        aWarningSubOperation,
                        null,
                        aMoveStatus);

                    // create response and send it
                    IssueResponsePrimitive(aResponse);
                }
                else
                {
                    Dataset aFinalIdentifier = new Dataset(
                        new List<DataElement> { 
                    new DataElement(new DataElementTag("0008,0058"),
                        ValueRepresentations.UI,
                        Utility.GetBytesFromString(aFailedSOPInstanceUIDList))});

                    CMoveResponse aResponse = new CMoveResponse(
                        ourAcceptorIndication.AffectedSOPClassUID.ToString(),
                        ourAcceptorIndication.MessageID.ToUShort(),
                        aRemainingSubOperation,
                        aCompleteSuboperation,
                        aFailedSubOperation,
                        aWarningSubOperation,
                        aFinalIdentifier,
                        aMoveStatus);

                    // create response and send it
                    IssueResponsePrimitive(aResponse);
                }
        }
        
        /// <summary>
        /// Single exit for every acceptor-side response, pending or final. It records the response,
        /// sends the command on the presentation context of the original request and, when Data is
        /// present, sends that dataset encoded with the same context's transfer syntax. Failures
        /// are logged and not reported to the caller.
        /// </summary>
        private void IssueResponsePrimitive(CMoveResponse theCMoveResponse)
        {
            try
            {
                Logger.LogEvent(LogLevels.logINFORMATION,
                    "{25678D1C-4271-43d2-ADB3-B7EFA96D82A8}",
                    LogCodes.METHOD_DESCRIPTION,
                    LogModules.C_MOVE,
                    "Issuing response primitive",
                    null);

                // Stored before sending, so AcceptorResponse shows the last response attempted
                // even if sending then throws.
                ourAcceptorResponse = theCMoveResponse;

                // The command's last-fragment flag is set only when no identifier follows, as in
                // the C-GET response. Only the final response with failures carries one.
                bool aDatasetPresence = !(ourAcceptorResponse.Data == null);

                List<PresentationDataValueItem> aDataValueItemList = new List<PresentationDataValueItem>();
                MessageCommand2 aCommandMessage = new MessageCommand2(!aDatasetPresence, 
                    ourAcceptorResponse.ToDataset());

                // Responses reuse the context id on which the request arrived, not one looked up
                // by SOP class.
                PresentationDataValueItem aCommandDataValue =
                    new PresentationDataValueItem(ourAcceptorIndication.PresentationContextId, aCommandMessage);

                aDataValueItemList.Add(aCommandDataValue);

                // The dataset is sent only after the command has been accepted; a refused P-DATA
                // request drops both parts.
                if (RaisePDataRequest(aDataValueItemList))
                {
                    if (aDatasetPresence)
                        {
                            MemoryStream aPayloadDataStream = new MemoryStream();

                            GenericStream aStream = new GenericStream(aPayloadDataStream);

                            string aTransferSyntaxName = RaiseRetrieveTransferSyntaxName(ourAcceptorIndication.PresentationContextId);
                            DatasetWriter aWriter = new DatasetWriter(
                                aStream,
                                TransferSyntaxConverter.GetDataElementStructure(aTransferSyntaxName),
                                TransferSyntaxConverter.GetDataElementEncoding(aTransferSyntaxName));

                            aWriter.WriteDataset(ourAcceptorResponse.Data);

                            // Rewound so that SendPDUs reads the encoded identifier from its first
                            // byte.
                            aPayloadDataStream.Position = 0;

                            SendPDUs(aPayloadDataStream, null);
                        }
                }                
            }
            catch (Exception theException)
            {
                Logger.LogEvent(LogLevels.logERROR,
                    "{973CEC2F-7BCC-44ec-A372-83B653FE3F25}",
                    LogCodes.UNEXPECTED_METHOD_EXCEPTION,
                    LogModules.C_MOVE,
                    theException.Message,
                    null);
            }
        }

        /// <summary>
        /// Routes an incoming data fragment by state. It goes to the requestor side only when a
        /// request has been sent and a confirmation has arrived; otherwise it goes to the acceptor
        /// side if an indication is stored. With neither, it throws, and the exception is logged.
        /// </summary>
        internal override void ManageDataIndication(MessageData theMessageData, byte thePresentationContextId)
        {
            try
            {
                Logger.LogEvent(LogLevels.logINFORMATION,
                    "{6C2E3940-51B5-4792-AE5E-1F8FEEBA1FA2}",
                    LogCodes.METHOD_DESCRIPTION,
                    LogModules.C_MOVE,
                    "Managing data indication",
                    null);

                // Both fields are needed, since ManageConfirmationData writes into the
                // confirmation. Data arriving before any confirmation skips this branch.
                if (
                    (ourRequestorRequest != null) &&
                    (ourRequestorConfirmation != null)
                    )
                {
                    ManageConfirmationData(theMessageData, thePresentationContextId);
                }
                // Acceptor
                else if (ourAcceptorIndication != null)
                {
                    // The entire move, including all C-STOREs and responses, runs inside this
                    // call, before RegisterSignalFromRemote below.
                    ManageIndicationData(theMessageData, thePresentationContextId);

                }
                else
                    throw new InvalidOperationException();

                // Reached only if routing and handling finished without an exception; a throw
                // skips this signal.
                RegisterSignalFromRemote();
            }
            catch (Exception theException)
            {
                Logger.LogEvent(LogLevels.logERROR,
                    "{5502372F-9C62-41cc-92B9-595B0766BD43}",
                    LogCodes.UNEXPECTED_METHOD_EXCEPTION,
                    LogModules.C_MOVE,
                    theException.Message,
                    null);
            }
        }
    }
}
