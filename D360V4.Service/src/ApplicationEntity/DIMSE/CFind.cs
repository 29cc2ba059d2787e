/*
 * Handles the DIMSE C-FIND exchange in both roles of an association. As requestor,
 * IssueRequestPrimitive sends the command and its identifier, ManageConfirmationPrimitive records
 * each response command, and ManageDataIndication routes the data set that follows into Result.
 * TaskCompleted reports completion once a confirmation carries a status other than 0xFF00 or
 * 0xFF01. As acceptor, ManageIndicationPrimitive stores the incoming request, and
 * ManageDataIndication then decodes its identifier, checks a licence, runs the query through the
 * ExecuteCFindQuery event and issues one response per match plus a closing response. Requestor and
 * acceptor fields are kept apart, and each side resets only its own state when a new exchange
 * starts.
 */
using System;
using System.Collections.Generic;
using Taldaro.Logger.Core;
using D360V4.Core;
using D360V4.Core.Data;
using D360V4.Core.Data.IO;
using D360V4.Service.ApplicationEntity.DIMSE.StatusTypes;
using D360V4.Service.UpperLayer.PDU.Items;
using System.IO;
using D360V4.Core.Data.VR;

namespace D360V4.Service.ApplicationEntity.DIMSE
{
    /// <summary>
    /// Derives from DIMSEServiceBase2, which supplies the Raise* transport callbacks, SendPDUs,
    /// GetDatasetFromMessageData and RegisterSignalFromRemote used below; the role given to the
    /// constructor is passed on to that base.
    /// </summary>
    class CFind : DIMSEServiceBase2
    {
        #region DIMSE C-FIND Instance State
        /// <summary>
        /// Request received from the remote peer. ManageIndicationPrimitive sets it, and every
        /// acceptor step reads it, including for the presentation context ID that its responses are
        /// sent on.
        /// </summary>
        CFindRequest ourAcceptorIndication;
        internal CFindRequest AcceptorIndication
        {
            get
            {
                return ourAcceptorIndication;
            }
        }

        /// <summary>
        /// Last response issued as acceptor. Each IssueResponsePrimitive call replaces it, so after
        /// a query it holds the closing response.
        /// </summary>
        CFindResponse ourAcceptorResponse;
        internal CFindResponse AcceptorResponse
        {
            get
            {
                return ourAcceptorResponse;
            }
        }

        //Requestor
        CFindRequest ourRequestorRequest;
        internal CFindRequest RequestorRequest
        {
            get
            {
                return ourRequestorRequest;
            }
        }

        /// <summary>
        /// Most recent response command from the peer. Each data set that follows overwrites its
        /// Data, and its status drives TaskCompleted.
        /// </summary>
        CFindResponse ourRequestorConfirmation;
        internal CFindResponse RequestorConfirmation
        {
            get
            {
                return ourRequestorConfirmation;
            }
        }

        /// <summary>
        /// Each data set received after a response command for the current request, in arrival
        /// order. Only ResetRequestorState empties it.
        /// </summary>
        List<Dataset> ourResult = new List<Dataset>();
        internal List<Dataset> Result
        {
            get
            {
                return ourResult;
            }
        }
        #endregion

        internal CFind(AEDIMSEExchanger.Roles theRole)
            : base(theRole)
        {
            
        }

        /// <summary>
        /// Returns true only after a confirmation arrives whose status is neither 0xFF00 nor
        /// 0xFF01. For example, a confirmation of 0xFF00 leaves it false and one of 0x0000 makes it
        /// true. With no confirmation yet it returns false, and acceptor state never affects it.
        /// </summary>
        internal override bool TaskCompleted()
        {
            if (ourRequestorConfirmation != null && (ourRequestorConfirmation.Status.ToUShort() != (ushort)0xFF00) && (ourRequestorConfirmation.Status.ToUShort() != (ushort)0xFF01))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// The acceptor indication is checked first, so an instance that has handled both roles
        /// reports the acceptor's class. With neither request set, no class is known and the call
        /// throws.
        /// </summary>
        internal override string AffectedSOPClassUID()
        {
            if (ourAcceptorIndication != null)
            {
                return ourAcceptorIndication.AffectedSOPClassUID.ToString();
            }
            else if (ourRequestorRequest != null)
            {
                return ourRequestorRequest.AffectedSOPClassUID.ToString();
            }

            throw new InvalidOperationException();
        }

        #region C-FIND Requestor DIMSE Methods
        /// <summary>
        /// Called at the start of each new request so that Result and a confirmation from an
        /// earlier query do not mix with the new one.
        /// </summary>
        private void ResetRequestorState()
        {
            try
            {
                Logger.LogEvent(LogLevels.logDEBUG, "{868DCEC9-E840-4686-8CD6-795147B78940}", LogCodes.METHOD_DESCRIPTION, LogModules.C_FIND, "Resetting requestor status");
                ourResult.Clear();
                ourRequestorRequest = null;
                ourRequestorConfirmation = null;
            }
            catch (Exception exc)
            {
                Logger.LogEvent(LogLevels.logERROR, "{970EE00F-7CFA-48d0-A839-F680133CAA01}", LogCodes.UNEXPECTED_METHOD_EXCEPTION, LogModules.C_FIND, exc.Message);
            }
        }

        /// <summary>
        /// Sends the request command, then its identifier data set, on the presentation context
        /// found for the request's affected SOP class. Returns false when the command transfer is
        /// refused, when SendPDUs reports failure, or when any step throws; the exception is
        /// logged, not rethrown. Returning true means both parts were handed to transport, not that
        /// any response has arrived.
        /// </summary>
        internal bool IssueRequestPrimitive(CFindRequest theCFindRequest)
        {
            try
            {
                Logger.LogEvent(LogLevels.logDEBUG, "{3760340C-5401-47c1-B899-F794A71EB3CD}", LogCodes.METHOD_DESCRIPTION, LogModules.C_FIND, "Issuing C-FIND Request Primitive");
                //Reset the state
                ResetRequestorState();
                // Stored before transport so that a confirmation arriving later finds a non-null
                // request in ManageDataIndication.
                ourRequestorRequest = theCFindRequest;

                //Encapsulate the "CFindRequest" in a MessageCommand2 dataitem for transport		
                MessageCommand2 mc = new MessageCommand2(true, ourRequestorRequest.ToDataset());

                //Add a PresentatationDataValueItem with Command (optional?) to a List
                List<PresentationDataValueItem> theList = new List<PresentationDataValueItem>();
                // Looks up the context by SOP class UID alone. The same ID is used for the command
                // item and, below, to choose the transfer syntax of the data set.
                byte thePresentationContextId = RaiseRetrievePresentationContextId(ourRequestorRequest.AffectedSOPClassUID.ToString(), null);

                theList.Add(new PresentationDataValueItem(thePresentationContextId, mc));

                //Pass the data to the SCU-FSM for transport
                if (RaisePDataRequest(theList))
                {
                    //Create a MemoryStream to store the data to be broken up into PDUs
                    MemoryStream ms = new MemoryStream();

                    //Wrap the memory stream in a D360 Generic stream
                    GenericStream gs = new GenericStream(ms);
                    // The context's transfer syntax name decides both the element structure and
                    // the encoding the writer uses, so the data set is encoded the way that
                    // context was negotiated.
                    string transferSyntax = RaiseRetrieveTransferSyntaxName(thePresentationContextId);

                    //Serialize the Dataset and fragment it into a single item
                    DatasetWriter dsw = new DatasetWriter(gs, TransferSyntaxConverter.GetDataElementStructure(transferSyntax), TransferSyntaxConverter.GetDataElementEncoding(transferSyntax));
                    // The whole data set is serialized into memory first. The stream is rewound
                    // before SendPDUs so that the PDUs are cut from its start.
                    dsw.WriteDataset(ourRequestorRequest.Data);

                    //Fragment the MemorySTream and send It
                    ms.Position = 0;

                    // A failure to send the data set is reported as false, as is a refused command
                    // transfer.
                    if (!SendPDUs(ms, null))
                    {
                        return false;
                    }
                }
                else return false;
            }
            catch (Exception exc)
            {
                Logger.LogEvent(LogLevels.logERROR, "{331396AF-23CA-4b7c-8580-C3B9990528C5}", LogCodes.UNEXPECTED_METHOD_EXCEPTION, LogModules.C_FIND, exc.Message);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Records a response command from the peer and signals the waiting side. Any data set that
        /// follows is attached to this confirmation by ManageConfirmationData, so this must run
        /// before the matching data indication.
        /// </summary>
        internal void ManageConfirmationPrimitive(CFindResponse theCFindResponse)
        {
            try
            {
                Logger.LogEvent(LogLevels.logDEBUG, "{34998B58-6154-4cc4-992D-3C48F727DC0A}", LogCodes.METHOD_DESCRIPTION, LogModules.C_FIND, "Managing C_FIND Confirmation Primitive");
                ourRequestorConfirmation = theCFindResponse;
                RegisterSignalFromRemote();
            }
            catch (Exception exc)
            {
                Logger.LogEvent(LogLevels.logERROR, "{0FCC2C68-5E29-4ecf-9C68-55D1CB0E7A88}", LogCodes.UNEXPECTED_METHOD_EXCEPTION, LogModules.C_FIND, exc.Message);
            }
        }

        /// <summary>
        /// Decodes the received data with the context's settings, sets it as the current
        /// confirmation's Data and appends it to Result. Assumes a confirmation is present, which
        /// ManageDataIndication checks before calling.
        /// </summary>
        private void ManageConfirmationData(MessageData theMessageData, byte thePresentationContextId)
        {
            ourRequestorConfirmation.Data = GetDatasetFromMessageData(theMessageData, thePresentationContextId);
            ourResult.Add(ourRequestorConfirmation.Data);
        }
        #endregion

        #region C-FIND Acceptor DIMSE Methods

        /// <summary>
        /// Reset all acceptor state.
        /// </summary>
        private void ResetAcceptorState()
        {

            try
            {
                Logger.LogEvent(LogLevels.logDEBUG, "{6571D452-11FE-4d74-BE0C-30549AA2A6F5}", LogCodes.METHOD_DESCRIPTION, LogModules.C_FIND, "Resetting acceptor state");
                ourAcceptorIndication = null;
                ourAcceptorResponse = null;
            }
            catch (Exception exc)
            {
                Logger.LogEvent(LogLevels.logERROR, "{2BCCD235-5AAE-42e3-9F2A-C1A0502094C5}", LogCodes.UNEXPECTED_METHOD_EXCEPTION, LogModules.C_FIND, exc.Message);
            }
        }

        /// <summary>
        /// Old acceptor state is cleared first, so a new indication replaces both the previous
        /// request and the last response issued.
        /// </summary>
        internal void ManageIndicationPrimitive(CFindRequest theCFindRequest)
        {
            try
            {
                Logger.LogEvent(LogLevels.logDEBUG, "{0D9AB2F1-4555-4cd7-AE05-A6C42C975BB5}", LogCodes.METHOD_DESCRIPTION, LogModules.C_FIND, "Managing C_FIND Indication Primitive");
                //Reset the local state because THE AE must forget old State before storing new State
                ResetAcceptorState();
                ourAcceptorIndication = theCFindRequest;
                RegisterSignalFromRemote();
            }
            catch (Exception exc)
            {
                Logger.LogEvent(LogLevels.logERROR, "{1E341A97-478A-46bc-8F79-CC1922D78F34}", LogCodes.UNEXPECTED_METHOD_EXCEPTION, LogModules.C_FIND, exc.Message);
            }
        }

        /// <summary>
        /// Decodes the request's identifier, then answers the request completely before returning.
        /// A missing licence, a failed query call or a null result each sends one response with no
        /// data set and stops. Otherwise each match goes out as its own response with status 0xFF00
        /// and its data set, followed by a last response with status 0x0000 and no data set; three
        /// matches therefore produce four responses.
        /// </summary>
        private void ManageIndicationData(MessageData theMessageData, byte thePresentationContextId)
        {
            ourAcceptorIndication.Data = GetDatasetFromMessageData(theMessageData, thePresentationContextId);
            List<Dataset> resultDatasets;

            //Check license
            if (ourAcceptorIndication.AffectedSOPClassUID.ToString() != "1.2.840.10008.5.1.4.31")
            {
                // Only the one SOP class UID compared above needs the ModalityWorklistRole
                // licence; every other class needs QueryRetrieveRole, checked here.
                if (!Licensing.TryGrant(Licensing.Modules.QueryRetrieveRole))
                {
                    Logger.LogEvent(LogLevels.logERROR, "{E8F0A871-BD8B-45d0-8FA0-301A1F37784D}", LogCodes.WARNING_CONDITION_INFO, LogModules.C_FIND, "QueryRetrieve licence not found.");
                    // The refusal text is carried in the status as an LO value. The response
                    // echoes the request's class and message ID so the peer can match it to its
                    // request.
                    StatusRefusedOutOfResources qSOSE = new StatusRefusedOutOfResources(new LO("QueryRetrieve licence not found."));
                    CFindResponse qCFRQueryLicence = new CFindResponse(ourAcceptorIndication.AffectedSOPClassUID.ToString(), ourAcceptorIndication.MessageID.ToUShort(), null, qSOSE);
                    IssueResponsePrimitive(qCFRQueryLicence);
                    return;
                }
            }
            else
            {
                if (!Licensing.TryGrant(Licensing.Modules.ModalityWorklistRole))
                {
                    Logger.LogEvent(LogLevels.logERROR, "{8D1AAA75-6989-44cb-897D-6C04632D4EF0}", LogCodes.WARNING_CONDITION_INFO, LogModules.C_FIND, "Modality Worklist licence not found.");
                    StatusRefusedOutOfResources qSOSE = new StatusRefusedOutOfResources(new LO("Modality Worklist licence not found."));
                    CFindResponse qCFRQueryLicence = new CFindResponse(ourAcceptorIndication.AffectedSOPClassUID.ToString(), ourAcceptorIndication.MessageID.ToUShort(), null, qSOSE);
                    IssueResponsePrimitive(qCFRQueryLicence);
                    return;
                }
            }

            //Send dataset to StorageServiceClass to execute the Query
            if (!RaiseExecuteCFindQuery(ourAcceptorIndication.AffectedSOPClassUID.ToString(), ourAcceptorIndication.Data, out resultDatasets))
            {
                //Send Response
                StatusRefusedOutOfResources qSOSE = new StatusRefusedOutOfResources(new LO("Storage sub-system has not been initialized."));
                // A false return from the query handler is answered the same way as a licence
                // refusal, with its own text.
                CFindResponse qCFRQueryLicence = new CFindResponse(ourAcceptorIndication.AffectedSOPClassUID.ToString(), ourAcceptorIndication.MessageID.ToUShort(), null, qSOSE);
                IssueResponsePrimitive(qCFRQueryLicence);
                return;
            }

            // A true return with a null list is still refused. An empty list instead falls through
            // and yields only the closing response.
            if (resultDatasets == null)
            {
                //Send Response
                StatusRefusedOutOfResources qSOSE = new StatusRefusedOutOfResources(new LO("Storage sub-system has not returned a valid result."));
                CFindResponse qCFRQueryLicence = new CFindResponse(ourAcceptorIndication.AffectedSOPClassUID.ToString(), ourAcceptorIndication.MessageID.ToUShort(), null, qSOSE);
                IssueResponsePrimitive(qCFRQueryLicence);
                return;
            }

            //Respond with each dataset in a loop
            foreach (Dataset resultDataset in resultDatasets)
            {
                //Send response
                CFindResponse qCFindResponse = new CFindResponse(ourAcceptorIndication.AffectedSOPClassUID.ToString(), ourAcceptorIndication.MessageID.ToUShort(), resultDataset, new StatusPending((ushort)0xFF00));
                // Responses are sent one after another in list order, each waiting for
                // IssueResponsePrimitive to hand its command and data set to transport.
                IssueResponsePrimitive(qCFindResponse);
            }

            //Send last response with status success.
            //Send response
            CFindResponse qCFindResponseSuccess = new CFindResponse(ourAcceptorIndication.AffectedSOPClassUID.ToString(), ourAcceptorIndication.MessageID.ToUShort(), null, new StatusPending((ushort)0x0000));
            IssueResponsePrimitive(qCFindResponseSuccess);
        }

        /// <summary>
        /// Sends a response command on the request's presentation context and, when the response
        /// has a data set, serializes and sends that data set afterwards. It needs
        /// ourAcceptorIndication for the context ID; if that is null, the exception is caught and
        /// logged. Nothing is returned, so ManageIndicationData continues with the next response
        /// regardless of the outcome.
        /// </summary>
        internal void IssueResponsePrimitive(CFindResponse theCFindResponse)
        {
            try
            {
                Logger.LogEvent(LogLevels.logDEBUG, "{2F1F6A7C-7737-48d8-BFAE-FA419D07058A}", LogCodes.METHOD_DESCRIPTION, LogModules.C_FIND, "...");
                ourAcceptorResponse = theCFindResponse;

                //Is there a data? or not
                bool containsData = ourAcceptorResponse.Data != null;

                //Create a MessageCommand2 and populate it
                MessageCommand2 theMessageCommand = new MessageCommand2(true, theCFindResponse.ToDataset());
                List<PresentationDataValueItem> theList = new List<PresentationDataValueItem>();
                theList.Add(new PresentationDataValueItem(ourAcceptorIndication.PresentationContextId, theMessageCommand));

                //Pass off to statemachine for transport
                if (RaisePDataRequest(theList))
                {
                    // Responses without data, such as refusals and the closing response, stop
                    // after the command.
                    if (containsData)
                    {
                        //Create a MemoryStream to store the dataset.
                        MemoryStream ms = new MemoryStream();

                        //Wrap the MemoryStream contents in a GenericStream for serialization.
                        GenericStream gs = new GenericStream(ms);

                        //Get the appropriate transfer syntax.
                        string transferSyntax = RaiseRetrieveTransferSyntaxName(ourAcceptorIndication.PresentationContextId);

                        //Serialize the Dataset and fragment it into a single item
                        DatasetWriter dsw = new DatasetWriter(gs, TransferSyntaxConverter.GetDataElementStructure(transferSyntax), TransferSyntaxConverter.GetDataElementEncoding(transferSyntax));
                        dsw.WriteDataset(ourAcceptorResponse.Data);

                        //Fragment the MemorySTream and send It
                        gs.Position = 0;
                        SendPDUs(ms, null);                        
                    }
                }                
            }
            catch (Exception exc)
            {
                Logger.LogEvent(LogLevels.logERROR, "{27B9E9DA-6F04-49c9-9B0B-F47FFC1D9294}", LogCodes.UNEXPECTED_METHOD_EXCEPTION, LogModules.C_FIND, exc.Message);
            }
        }
        #endregion

        #region DIMSE Methods Common to Requestor and Acceptor

        /// <summary>
        /// Routes a data set that arrives after a command to the side expecting it. The requestor
        /// branch is taken only when both a request and a confirmation exist, so data that reaches
        /// a requestor before any response command falls through to the acceptor check or throws.
        /// That throw, and any error inside either branch, is caught and logged, and
        /// RegisterSignalFromRemote is then skipped.
        /// </summary>
        internal override void ManageDataIndication(MessageData theMessageData, byte thePresentationContextId)
        {
            try
            {           
                Logger.LogEvent(LogLevels.logDEBUG, "{9BE6FCE4-4F95-4c1e-94DE-7F3B868856F4}", LogCodes.METHOD_DESCRIPTION, LogModules.C_FIND, "Managind Data Indication");

                //Confirmation
                if ((ourRequestorRequest != null) && (ourRequestorConfirmation != null))
                {
                    ManageConfirmationData(theMessageData, thePresentationContextId);
                }
                //Response
                else if (ourAcceptorIndication != null)
                {
                    ManageIndicationData(theMessageData, thePresentationContextId);
                }
                else
                {
                    throw new InvalidOperationException();
                }
                RegisterSignalFromRemote();                
            }
            catch (Exception exc)
            {
                Logger.LogEvent(LogLevels.logERROR, "{87BCF669-5204-41a0-9C3D-D2A0D54B70FA}", LogCodes.UNEXPECTED_METHOD_EXCEPTION, LogModules.C_FIND, exc.Message);
            }
        }
        #endregion

        /// <summary>
        /// Invokes every handler attached to ExecuteCFindQuery. With several handlers, the return
        /// value and out list come from the last one called. With none attached, the invocation
        /// throws; ManageIndicationData then ends without sending a response, and
        /// ManageDataIndication logs the exception.
        /// </summary>
        private bool RaiseExecuteCFindQuery(string theAffectedSOPClassUID, Dataset theDataSet, out List<Dataset> theResult)
        {
            return ExecuteCFindQuery.Invoke(theAffectedSOPClassUID, theDataSet, out theResult);
        }
        /// <summary>
        /// Handlers receive the affected SOP class UID and the request identifier. They return
        /// false when the query could not run, and they put matching data sets in theResult.
        /// </summary>
        internal delegate bool ExecuteCFindQueryEventHandler(string theAffectedSOPClassUID, Dataset theDataSet, out List<Dataset> theResult);
        internal event ExecuteCFindQueryEventHandler ExecuteCFindQuery;
    }
}
