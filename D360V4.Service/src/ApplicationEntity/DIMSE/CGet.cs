/*
 * Runs one DICOM C-GET exchange in either role. As requestor, IssueRequestPrimitive sends the
 * command and identifier, and confirmations and their data arrive through
 * ManageConfirmationPrimitive and ManageDataIndication, each raising the remote signal for whoever
 * waits. As acceptor, ManageIndicationPrimitive stores the incoming request, and once its
 * identifier arrives through ManageDataIndication, ManageIndicationData queries local storage
 * through events. It then pushes each match back with a C-STORE on the current association and
 * reports progress with pending responses before a final one. Each role keeps its own
 * request/response pair of fields, cleared when a new exchange starts on that side.
 */
using D360V4.Service.ApplicationEntity.DIMSE.StatusTypes;
using D360V4.Service.ApplicationEntity.Implementation;
using D360V4.Service.UpperLayer.PDU;
using Taldaro.Logger.Core;
using D360V4.Core;
using D360V4.Core.Data;
using D360V4.Core.Data.IO;
using D360V4.Core.Data.VR;
using D360V4.Service.UpperLayer.PDU.Items;
using System;
using System.Collections.Generic;
using System.IO;

namespace D360V4.Service.ApplicationEntity.DIMSE
{
    /// <summary>
    /// Manages a single instance of C-GET operation.
    /// </summary>
    internal class CGet : DIMSEServiceBase2
    {
        /// <summary>
        /// Acceptor-side pair: the received request and the latest response sent for it; both are
        /// cleared by ResetAcceptorState before a new indication is stored.
        /// </summary>
        private CGetRequest ourAcceptorIndication;
        private CGetResponse ourAcceptorResponse;
        /// <summary>
        /// Requestor-side pair: the request this side sent and the latest confirmation received;
        /// ManageDataIndication needs both set to route incoming data to the requestor path.
        /// </summary>
        private CGetRequest ourRequestorRequest;
        private CGetResponse ourRequestorConfirmation;

        internal CGetRequest AcceptorIndication
        {
            get
            {
                return ourAcceptorIndication;
            }
        }

        internal CGetResponse AcceptorResponse
        {
            get
            {
                return ourAcceptorResponse;
            }
        }

        internal CGetRequest RequestorRequest
        {
            get
            {
                return ourRequestorRequest;
            }
        }

        internal CGetResponse RequestorConfirmation
        {
            get
            {
                return ourRequestorConfirmation;
            }
        }

        /// <summary>
        /// The role goes to the base class; both pairs of fields exist whatever the role.
        /// </summary>
        internal CGet(AEDIMSEExchanger.Roles theRole)
            : base(theRole)
        {
        }

        /// <summary>
        /// The requestor's exchange is finished once a confirmation arrives whose status is
        /// anything other than the pending value 0xFF00, which each per-instance progress response
        /// carries. With no confirmation yet, or only pending ones, it stays open; acceptor-side
        /// state plays no part.
        /// </summary>
        internal override Boolean TaskCompleted()
        {
            if (ourRequestorConfirmation != null && ourRequestorConfirmation.Status.ToUShort() != 0xFF00)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Prefers the acceptor's received request over the requestor's own, so if both sides hold
        /// state the acceptor's class is reported; with neither set it throws.
        /// </summary>
        internal override String AffectedSOPClassUID()
        {
            if (ourAcceptorIndication != null)
            {
                return ourAcceptorIndication.AffectedSOPClassUID.ToString();
            }
            else if (ourRequestorRequest != null)
            {
                return ourRequestorRequest.AffectedSOPClassUID.ToString();
            }
            else
            {
                throw new InvalidOperationException();
            }
        }

        #region Issue Request Primitive

        /// <summary>
        /// Clears only the requestor pair, so a fresh request never inherits the confirmation of an
        /// earlier one.
        /// </summary>
        private void ResetRequestorState()
        {
            try
            {
                Logger.LogEvent(LogLevels.Detail, "{55221DB0-4409-4930-A01B-F52471720B7F}",
                    LogCodes.METHOD_DESCRIPTION, LogModules.C_GET, "Resetting requestor state");

                ourRequestorRequest = null;
                ourRequestorConfirmation = null;
            }
            catch (Exception anException)
            {
                Logger.LogEvent(LogLevels.Fatal, "{55221DB0-4409-4930-A01B-F52471720B7F}",
                    LogCodes.UNEXPECTED_METHOD_EXCEPTION, LogModules.C_GET, anException.Message);
            }
        }

        /// <summary>
        /// Sends the command and then the identifier data set; returns true only when both sends
        /// succeed, and false if either fails or any exception is thrown.
        /// </summary>
        internal Boolean IssueRequestPrimitive(CGetRequest theCGetRequest)
        {
            try
            {
                Logger.LogEvent(LogLevels.Detail, "{F4E1BA5B-610F-4431-9408-CEB360A0BCB4}",
                    LogCodes.METHOD_DESCRIPTION, LogModules.C_GET, "Issuing C-GET Request Primitive");

                // Reset must come before storing the new request, or a stale non-pending
                // confirmation would make TaskCompleted report the new exchange as already done.
                ResetRequestorState();

                ourRequestorRequest = theCGetRequest;

                // The command goes whole in one fragment, so it is marked as its last fragment; the
                // identifier data set follows in fragments of its own.
                var aMessageCommand = new MessageCommand2(true, ourRequestorRequest.ToDataset());
                var aPresentationDataValueItems = new List<PresentationDataValueItem>();

                // The presentation context is chosen by the request's SOP class; the same id then
                // selects the transfer syntax for the identifier, so command and data travel on
                // one context.
                var aPresentationContextId = RaiseRetrievePresentationContextId(ourRequestorRequest.AffectedSOPClassUID.ToString(), null);

                aPresentationDataValueItems.Add(new PresentationDataValueItem(aPresentationContextId, aMessageCommand));

                if (RaisePDataRequest(aPresentationDataValueItems))
                {
                    MemoryStream aDataStream = new MemoryStream();
                    GenericStream aGenericStream = new GenericStream(aDataStream);

                    // The identifier is encoded with the element structure and encoding derived
                    // from the transfer syntax negotiated for that context.
                    String aTransferSyntaxName = RaiseRetrieveTransferSyntaxName(aPresentationContextId);

                    DatasetWriter aDatasetWriter = new DatasetWriter(aGenericStream,
                        TransferSyntaxConverter.GetDataElementStructure(aTransferSyntaxName),
                        TransferSyntaxConverter.GetDataElementEncoding(aTransferSyntaxName));

                    aDatasetWriter.WriteDataset(ourRequestorRequest.Data);

                    // Rewinds after writing, since the writer leaves the position at the end, so
                    // SendPDUs reads the encoded bytes from the start.
                    aDataStream.Position = 0;

                    if (!SendPDUs(aDataStream, null))
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }

                // When the command P-DATA could not be sent, nothing else is sent and false is
                // returned above.
                return true;
            }
            catch (Exception anException)
            {
                Logger.LogEvent(LogLevels.Fatal, "{D2B08788-DE8F-445e-A6EB-0D25286C36BE}",
                    LogCodes.UNEXPECTED_METHOD_EXCEPTION, LogModules.C_GET, anException.Message);
                return false;
            }
        }
        #endregion

        #region Manage Confirmation Primitive
        /// <summary>
        /// Each response from the remote replaces the stored confirmation, so pending responses
        /// overwrite one another and only the latest is kept; the signal then wakes whoever waits
        /// on this operation.
        /// </summary>
        internal void ManageConfirmationPrimitive(CGetResponse theCGetResponse)
        {
            try
            {
                Logger.LogEvent(LogLevels.Detail, "{A7C89C89-DEF3-4a7a-ADEC-DC145D863AD1}",
                    LogCodes.METHOD_DESCRIPTION, LogModules.C_GET, "Managing C-GET Confirmation Primitive");

                ourRequestorConfirmation = theCGetResponse;

                RegisterSignalFromRemote();
            }
            catch (Exception anException)
            {
                Logger.LogEvent(LogLevels.Fatal, "{453A258D-A9B2-4f51-ABF1-A975860A8482}",
                    LogCodes.UNEXPECTED_METHOD_EXCEPTION, LogModules.C_GET, anException.Message);
            }
        }

        /// <summary>
        /// Attaches the received data set to the latest confirmation; ManageDataIndication calls
        /// this only once a confirmation exists, so the field is set here.
        /// </summary>
        private void ManageConfirmationData(MessageData theMessageData, byte thePresentationContextId)
        {
            ourRequestorConfirmation.Data = GetDatasetFromMessageData(theMessageData, thePresentationContextId);
        }
        #endregion

        /// <summary>
        /// Lets C-STORE sub-operations arriving while this requestor waits raise the same remote
        /// signal a confirmation would, without touching the stored request or confirmation.
        /// </summary>
        internal void RegisterRemoteSignalFromCStore()
        {
            try
            {
                Logger.LogEvent(LogLevels.Detail, "{EAB39A05-8F30-4f36-ABC4-9813B9EE1FB5}",
                    LogCodes.METHOD_DESCRIPTION, LogModules.C_GET, "Registering remote signal from CStore Service");

                RegisterSignalFromRemote();
            }
            catch (Exception anException)
            {
                Logger.LogEvent(LogLevels.Fatal, "{25855A61-4F59-4625-9B1B-3617C5FC30FA}",
                    LogCodes.UNEXPECTED_METHOD_EXCEPTION, LogModules.C_GET, anException.Message);
            }
        }

        #region Manager Indication Primitive
        private void ResetAcceptorState()
        {
            try
            {
                Logger.LogEvent(LogLevels.Detail, "{4BF5E151-BB2F-4539-ACC9-C51A39A7A09A}",
                    LogCodes.METHOD_DESCRIPTION, LogModules.C_GET,
                    "Resetting acceptor state");

                ourAcceptorIndication = null;
                ourAcceptorResponse = null;
            }
            catch (Exception anException)
            {
                Logger.LogEvent(LogLevels.Fatal, "{1AD0DE17-E656-4045-A23E-AECF3DC42E28}",
                    LogCodes.UNEXPECTED_METHOD_EXCEPTION, LogModules.C_GET, anException.Message);
            }
        }

        /// <summary>
        /// Stores the incoming request after clearing the acceptor pair; the retrieve itself starts
        /// only when the request's identifier arrives through ManageDataIndication.
        /// </summary>
        internal void ManageIndicationPrimitive(CGetRequest theCGetRequest)
        {
            try
            {
                Logger.LogEvent(LogLevels.Detail, "{9AE8AA83-D3DD-4559-9EA2-933487A1A112}",
                    LogCodes.METHOD_DESCRIPTION, LogModules.C_GET,
                    "Managing indication primitive");

                ResetAcceptorState();

                ourAcceptorIndication = theCGetRequest;

                RegisterSignalFromRemote();
            }
            catch (Exception anException)
            {
                Logger.LogEvent(LogLevels.Fatal, "{06F6848F-312D-41d1-9981-7DFBF3B6F56C}",
                    LogCodes.UNEXPECTED_METHOD_EXCEPTION, LogModules.C_GET, anException.Message);
            }
        }

        /// <summary>
        /// Does the acceptor's work: decodes the identifier, checks the licence, queries storage,
        /// sends one C-STORE per match and issues every response. Each early exit sends a single
        /// refusal or failure response with the counts as they stand and returns; all responses go
        /// out before this method returns.
        /// </summary>
        private void ManageIndicationData(MessageData theMessageData, byte thePresentationContextId)
        {
            ourAcceptorIndication.Data = GetDatasetFromMessageData(theMessageData, thePresentationContextId);

            // All four counters start at zero, so refusals issued before the query report zero
            // sub-operations.
            UInt16 aNumberOfRemainingSubOperations = 0;
            UInt16 aNumberOfCompletedSubOperations = 0;
            UInt16 aNumberOfFailedSubOperations = 0;
            UInt16 aNumberOfWarningSubOperations = 0;
            // Collects failed instance UIDs separated by backslashes, the multi-value separator of
            // a UI element; for failures A then B it grows from A to A\B.
            String aFailedAttributes = "";

            // Without a QueryRetrieve grant nothing is queried and the request is refused at once.
            if (!Licensing.TryGrant(Licensing.Modules.QueryRetrieve))
            {
                Logger.LogEvent(LogLevels.Fatal, "{41D9A3E1-3E15-47d3-8A99-D992BDD68948}",
                    LogCodes.WARNING_CONDITION_INFO, LogModules.C_GET,
                    "QueryRetrieve licence not found.");

                var aFailedStatus = new StatusRefusedOutOfResources(new LO("QueryRetrieve licence not found."));
                var aCGetResponse = new CGetResponse(ourAcceptorIndication.AffectedSOPClassUID.ToString(),
                    ourAcceptorIndication.MessageID.ToUShort(), aNumberOfRemainingSubOperations,
                    aNumberOfCompletedSubOperations, aNumberOfFailedSubOperations,
                    aNumberOfWarningSubOperations, null, aFailedStatus);

                IssueResponsePrimitive(aCGetResponse);
                return;
            }


            List<AEResource> aResources;
            // A false return means storage could not be searched; a true return with a null list
            // is handled below, while an empty list goes on with no sub-operations and ends in
            // success with zero counts.
            if (!RaiseExecuteCGetQuery(ourAcceptorIndication.Data, out aResources))
            {
                var aFailedStatus = new StatusRefusedOutOfResources(0xA701, new LO("Storage sub-system has not been initialized."));
                var aCGetResponse = new CGetResponse(ourAcceptorIndication.AffectedSOPClassUID.ToString(),
                    ourAcceptorIndication.MessageID.ToUShort(), aNumberOfRemainingSubOperations,
                    aNumberOfCompletedSubOperations, aNumberOfFailedSubOperations,
                    aNumberOfWarningSubOperations, null, aFailedStatus);

                IssueResponsePrimitive(aCGetResponse);
                return;
            }

            if (aResources == null)
            {
                var aFailedStatus = new StatusRefusedOutOfResources(0xA701, new LO("Storage sub-system has not returned a valid result."));
                var aCGetResponse = new CGetResponse(ourAcceptorIndication.AffectedSOPClassUID.ToString(),
                    ourAcceptorIndication.MessageID.ToUShort(), aNumberOfRemainingSubOperations,
                    aNumberOfCompletedSubOperations, aNumberOfFailedSubOperations,
                    aNumberOfWarningSubOperations, null, aFailedStatus);

                IssueResponsePrimitive(aCGetResponse);
                return;

            }

            ICGetStatus aGetStatus = new StatusSuccess();

            // Remaining starts at the number of matches and drops by one per handled resource
            // whatever its outcome, so it reaches zero after the loop; if no association is
            // obtained it stays at the full count.
            aNumberOfRemainingSubOperations = (UInt16)aResources.Count;

            AEAssociation anAssociation = null;
            // Sub-operations are C-STOREs sent back over the current association, so without it
            // none can be attempted and the final status is a failure.
            if (RaiseGetCurrentAssociation(out anAssociation))
            {
                foreach (AEResource anResource in aResources)
                {
                    Dataset aDataset = null;
                    // A false return aborts the whole retrieve with one failure response carrying
                    // the counts so far, and no final summary follows; a true return with a null
                    // data set fails only this instance.
                    if (!RaiseGetDatasetFromLocalResource(anResource.DatasetId, out aDataset))
                    {
                        var aFailedStatus = new StatusFailed(0xC000, "Local AE has not been right initialized and it is not able to retrieve the requested dataset.", null);
                        var aResponse = new CGetResponse(ourAcceptorIndication.AffectedSOPClassUID.ToString(),
                            ourAcceptorIndication.MessageID.ToUShort(), aNumberOfRemainingSubOperations,
                            aNumberOfCompletedSubOperations, aNumberOfFailedSubOperations,
                            aNumberOfWarningSubOperations, null, aFailedStatus);

                        IssueResponsePrimitive(aResponse);
                        return;
                    }

                    // A missing data set is recorded under the resource's own UID, as there is no
                    // data set to read one from.
                    if (aDataset == null)
                    {
                        aNumberOfRemainingSubOperations--;
                        aFailedAttributes += aFailedAttributes != "" ? "\\" : "";
                        aFailedAttributes += anResource.SOPInstanceUID;
                        aNumberOfFailedSubOperations++;
                    }
                    else if (!anAssociation.SOPClassIsSupported(aDataset.GetDataElementUIValue(new DataElementTag("0008,0016")).ToString(), anResource.TransferSyntaxUID))
                    {
                        aNumberOfRemainingSubOperations--;
                        aFailedAttributes += aFailedAttributes != "" ? "\\" : "";
                        aFailedAttributes += aDataset.GetDataElement(new DataElementTag("0008,0018")).Value.ToString();
                        aNumberOfFailedSubOperations++;
                    }
                    else
                    {
                        DIMSERequestResult aResult = null;
                        // Sent synchronously with a 30-minute timeout; the result type picks the
                        // counter, and anything other than success or warning counts as a failure.
                        anAssociation.PerformCStore(aDataset, TimeSpan.FromMinutes(30),
                            anResource.TransferSyntaxUID, out aResult);

                        aNumberOfRemainingSubOperations--;

                        switch (aResult.ResultType)
                        {
                            case DIMSERequestResultTypes.Success:
                                aNumberOfCompletedSubOperations++;
                                break;
                            case DIMSERequestResultTypes.Warning:
                                aNumberOfWarningSubOperations++;
                                break;
                            default:
                                aFailedAttributes += aFailedAttributes != "" ? "\\" : "";
                                aFailedAttributes += aDataset.GetDataElement(new DataElementTag("0008,0018")).Value.ToString();
                                aNumberOfFailedSubOperations++;
                                break;
                        }

                    }

                    // A pending response follows every resource, whatever its outcome. Example:
                    // three resources, the first missing, the second stored, the third stored with
                    // a warning, give remaining/completed/failed/warning of 2/0/1/0, then 1/1/1/0,
                    // then 0/1/1/1.
                    var aCGetResponse = new CGetResponse(ourAcceptorIndication.AffectedSOPClassUID.ToString(),
                        ourAcceptorIndication.MessageID.ToUShort(), aNumberOfRemainingSubOperations,
                        aNumberOfCompletedSubOperations, aNumberOfFailedSubOperations,
                        aNumberOfWarningSubOperations, null, new StatusPending(0xFF00));

                    IssueResponsePrimitive(aCGetResponse);
                }

                // Failed if every resource failed and there was at least one, warning if only some
                // failed or any warned, otherwise success; in the example above one of three
                // failed, so the result is a warning.
                if (aNumberOfFailedSubOperations == aResources.Count && aResources.Count > 0)
                {
                    aGetStatus = new StatusFailed(0xC000, "All sub operations have failed", null);
                }
                else if (aNumberOfFailedSubOperations > 0)
                {
                    aGetStatus = new StatusWarning(0xB000, "One or more sub operation have failed", null);
                }
                else if (aNumberOfWarningSubOperations > 0)
                {
                    aGetStatus = new StatusWarning(0xB000, "One or more sub operation have a warning status", null);
                }
            }
            else
            {
                 aGetStatus = new StatusFailed(0xC000, "Unable to retrieve current association", null);
            }

            // With no failures, which includes the case where the association was unavailable, the
            // final response carries no identifier.
            if (aNumberOfFailedSubOperations == 0)
            {
                var aCGetResponse = new CGetResponse(ourAcceptorIndication.AffectedSOPClassUID.ToString(),
                    ourAcceptorIndication.MessageID.ToUShort(), aNumberOfRemainingSubOperations,
                    aNumberOfCompletedSubOperations, aNumberOfFailedSubOperations,
                    aNumberOfWarningSubOperations, null, aGetStatus);

                IssueResponsePrimitive(aCGetResponse);
                return;
            }


            // Otherwise the identifier holds a single UI element with the backslash-joined UIDs
            // gathered above.
            Dataset aIdentifier = new Dataset(new List<DataElement>
                {
                    new DataElement(new DataElementTag("0008,0058"),
                    ValueRepresentations.UI,
                    Utility.GetBytesFromString(aFailedAttributes))
                });

            var aFinalResponse = new CGetResponse(ourAcceptorIndication.AffectedSOPClassUID.ToString(),
                    ourAcceptorIndication.MessageID.ToUShort(), aNumberOfRemainingSubOperations,
                    aNumberOfCompletedSubOperations, aNumberOfFailedSubOperations,
                    aNumberOfWarningSubOperations, aIdentifier, aGetStatus);

            IssueResponsePrimitive(aFinalResponse);
        }
        #endregion

        #region Issue Response Primitive
        /// <summary>
        /// Sends one response: the command, then that response's data set if it has one; the
        /// command is marked as the last fragment exactly when no data follows.
        /// </summary>
        private void IssueResponsePrimitive(CGetResponse theCGetResponse)
        {
            try
            {
                Logger.LogEvent(LogLevels.Detail, "{0A1859B4-71FF-4c1b-8217-5F0141985666}",
                    LogCodes.METHOD_DESCRIPTION, LogModules.C_GET,
                    "Issuing response primitive");

                // Kept as the latest response, so after a retrieve this holds the final one sent.
                ourAcceptorResponse = theCGetResponse;

                bool aTransferDataFlag = ourAcceptorResponse.Data != null;

                var aMessageCommand = new MessageCommand2(!aTransferDataFlag, ourAcceptorResponse.ToDataset());

                List<PresentationDataValueItem> aPresentationDataValueItems = new List<PresentationDataValueItem>();
                // Responses go back on the presentation context the request arrived on, and that
                // context's transfer syntax encodes any data set.
                aPresentationDataValueItems.Add(new PresentationDataValueItem(ourAcceptorIndication.PresentationContextId, aMessageCommand));

                if (RaisePDataRequest(aPresentationDataValueItems))
                {
                    if (aTransferDataFlag)
                    {
                        MemoryStream aDataStream = new MemoryStream();
                        GenericStream aGenericStream = new GenericStream(aDataStream);

                        String aTransferSyntaxName = RaiseRetrieveTransferSyntaxName(ourAcceptorIndication.PresentationContextId);

                        DatasetWriter aDatasetWriter = new DatasetWriter(aGenericStream,
                            TransferSyntaxConverter.GetDataElementStructure(aTransferSyntaxName),
                            TransferSyntaxConverter.GetDataElementEncoding(aTransferSyntaxName));

                        aDatasetWriter.WriteDataset(ourAcceptorResponse.Data);

                        // Rewound so the encoded data set is sent from its first byte.
                        aDataStream.Position = 0;

                        SendPDUs(aDataStream, null);
                    }
                }
            }
            catch (Exception anException)
            {
                Logger.LogEvent(LogLevels.Fatal, "{E9CAB45C-3077-41b5-94B7-3EA76985F148}",
                    LogCodes.UNEXPECTED_METHOD_EXCEPTION, LogModules.C_GET, anException.Message);
            }
        }
        #endregion

        #region Manage Data Indication

        /// <summary>
        /// Coordinates receipt of additional information.
        /// </summary>
        internal override void ManageDataIndication(MessageData theMessageData, byte thePresentationContextId)
        {
            try
            {
                Logger.LogEvent(LogLevels.Detail, "{182789B9-55B1-4f20-9C83-7FE74976FDB0}",
                    LogCodes.METHOD_DESCRIPTION, LogModules.C_GET,
                    "Managing data indication");

                // Requestor data is recognised by both a sent request and a received confirmation;
                // that check comes first, so if an acceptor indication is also held the data still
                // goes to the confirmation. Data with no matching state throws, and the catch
                // below logs it.
                if (ourRequestorRequest != null && ourRequestorConfirmation != null)
                {
                    ManageConfirmationData(theMessageData, thePresentationContextId);
                }
                else if (ourAcceptorIndication != null)
                {
                    // On the acceptor side this runs the whole retrieve, every C-STORE included,
                    // before returning.
                    ManageIndicationData(theMessageData, thePresentationContextId);
                }
                else
                {
                    throw new InvalidOperationException();
                }

                // Signalled only after the data has been handled, so a waiter sees the attached
                // data set or, on the acceptor side, the finished retrieve.
                RegisterSignalFromRemote();
            }
            catch (Exception anException)
            {
                Logger.LogEvent(LogLevels.Fatal, "{9CE857CA-5E5D-4d2f-AF5B-B7235AA3573D}",
                    LogCodes.UNEXPECTED_METHOD_EXCEPTION, LogModules.C_GET, anException.Message);
            }
        }
        #endregion

        /// <summary>
        /// These events let the owner supply the association, stored data sets and query results;
        /// each Raise method below invokes its event directly, so handlers must be attached before
        /// a retrieve runs or the call throws.
        /// </summary>
        internal delegate Boolean GetCurrentAssociationEventHandler(out AEAssociation theAssociation);

        internal event GetCurrentAssociationEventHandler GetCurrentAssociation;

        /// <summary>
        /// Looks up a stored data set by the id from a query result; the bool says whether the
        /// lookup could run at all, apart from whether a data set was found.
        /// </summary>
        internal delegate Boolean GetDatasetFromLocalResourceEventHandler(String theDatasetId, out Dataset theDataset);

        internal event GetDatasetFromLocalResourceEventHandler GetDatasetFromLocalResource;

        /// <summary>
        /// Turns the identifier data set into the list of matching resources; false means the query
        /// could not be run.
        /// </summary>
        internal delegate Boolean ExecuteCGetQueryEventHandler(Dataset theDataset,
            out List<AEResource> theResources);

        internal event ExecuteCGetQueryEventHandler ExecuteCGetQuery;

        /// <summary>
        /// Takes the same four sub-operation counters that the responses report.
        /// </summary>
        internal delegate Boolean NotifyCGetProgressionEventHandler(UInt16 theRemainingSubOperations,
            UInt16 theCompletedSubOperations, UInt16 theFailedSubOperations, UInt16 theWarningSubOperations);

        internal event NotifyCGetProgressionEventHandler NotifyCGetProgression;

        #region Invoke Events
        private Boolean RaiseGetCurrentAssociation(out AEAssociation theAssociation)
        {
            return GetCurrentAssociation(out theAssociation);
        }

        private Boolean RaiseGetDatasetFromLocalResource(String theDatasetId, out Dataset theDataset)
        {
            return GetDatasetFromLocalResource(theDatasetId, out theDataset);
        }

        private Boolean RaiseExecuteCGetQuery(Dataset theDataset, out List<AEResource> theResources)
        {
            return ExecuteCGetQuery(theDataset, out theResources);
        }

        private Boolean RaiseNotifyCGetProgression(UInt16 theRemainingSubOperations,
            UInt16 theCompletedSubOperations, UInt16 theFailedSubOperations, 
            UInt16 theWarningSubOperations)
        {
            return NotifyCGetProgression(theRemainingSubOperations,
                   theCompletedSubOperations, theFailedSubOperations, 
                   theWarningSubOperations);
        }
        #endregion
    }
}
