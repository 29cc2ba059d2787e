/*
 * Builds and handles N-EVENT-REPORT DIMSE exchanges in both directions. NEventReportRequest holds
 * the command fields, either supplied by a caller or read from a received command dataset, and
 * turns them back into a command dataset that ends with a group length. NEventReport keeps
 * separate requestor and acceptor state. A requestor sends the command, then any data set, and
 * waits for a confirmation. An acceptor records the indication, waits for its data message, asks
 * the NotifyNEventReport subscriber for a result and answers with a success or resource-limitation
 * response. ManageDataIndication routes each incoming data message to whichever side has pending
 * state.
 */
using System;
using System.Collections.Generic;
using System.IO;

using Taldaro.Logger.Core;

using D360V4.Core;
using D360V4.Core.Data;
using D360V4.Core.Data.IO;
using D360V4.Core.Data.VR;
using VR = D360V4.Core.Data.VR;

using D360V4.Service.ApplicationEntity;
using D360V4.Service.ApplicationEntity.DIMSE.StatusTypes;
using D360V4.Service.UpperLayer;
using D360V4.Service.UpperLayer.PDU;
using D360V4.Service.UpperLayer.PDU.Items;

namespace D360V4.Service.ApplicationEntity.DIMSE
{
    /// <summary>
    /// Command-set fields of an N-EVENT-REPORT request; the optional Data set travels separately,
    /// after the command.
    /// </summary>
    internal class NEventReportRequest
    {
        /// <summary>
        /// Tags are group,element strings passed to DataElementTag; group 0000 is the command
        /// group.
        /// </summary>
        public const string TAG_CommandGroupLength = "0000,0000";
        public const string TAG_AffectedSOPClassUID = "0000,0002";
        public const string TAG_CommandField = "0000,0100";
        public const string TAG_MessageID = "0000,0110";
        public const string TAG_CommandDataSetType = "0000,0800";
        public const string TAG_AffectedSOPInstanceUID = "0000,1000";
        public const string TAG_EventTypeID = "0000,1002";
  
        private VR.UI ourAffectedSOPClassUID;
        private VR.US ourMessageID;
        private VR.UI ourAffectedSOPInstanceUID;
        private VR.US ourEventTypeID;

        private Dataset ourData;

        /// <summary>
        /// Only the constructor that reads a received command sets this; for locally built requests
        /// it stays 0.
        /// </summary>
        private byte ourPresentationContextId;

        public byte PresentationContextId
        {
            get
            {
                return ourPresentationContextId;
            }
        }

        public VR.UI AffectedSOPClassUID
        {
            get
            {
                return ourAffectedSOPClassUID;
            }
        }

        /// <summary>
        /// Always the fixed N-EVENT-REPORT-RQ code, so it is neither stored nor read back from a
        /// received command.
        /// </summary>
        public VR.US CommandField
        {
            get
            {
                return new VR.US((ushort)MessageCommand.DIMSEOperationTypes.N_EVENT_REPORT_RQ);
            }
        }

        public VR.US MessageID
        {
            get
            {
                return ourMessageID;
            }
        }

        /// <summary>
        /// As in NGetResponse's DataSetFollows rule, 0x0101 marks that no data set follows, and any
        /// attached data yields 0. Data is read at call time, so setting Data after construction
        /// changes what ToDataset emits.
        /// </summary>
        public VR.US CommandDataSetType
        {
            get
            {
                if (ourData != null)
                {
                    return new VR.US(0);
                }
                return new VR.US(0x101);
            }
        }

        public VR.UI AffectedSOPInstanceUID
        {
            get
            {
                return ourAffectedSOPInstanceUID;
            }
        }

        public VR.US EventTypeID
        {
            get
            {
                return ourEventTypeID;
            }
        }

        public Dataset Data
        {
            get
            {
                return ourData;
            }
            set
            {
                ourData = value;
            }
        }

        /// <summary>
        /// Null UIDs stay null and are then left out of ToDataset, while the message and event IDs
        /// always become values.
        /// </summary>
        public NEventReportRequest(string theAffectedSOPClassUID, ushort theMessageID, string theAffectedSOPInstanceUID, ushort theEventTypeID, Dataset theData)
        {
            ourAffectedSOPClassUID = (theAffectedSOPClassUID != null) ? new VR.UI(theAffectedSOPClassUID) : null;
            ourMessageID = new VR.US(theMessageID);
            ourAffectedSOPInstanceUID = (theAffectedSOPInstanceUID != null) ? new VR.UI(theAffectedSOPInstanceUID) : null;
            ourEventTypeID = new VR.US(theEventTypeID);
            ourData = theData;
        }

        /// <summary>
        /// Reads the command fields from a received command dataset. Data is not read here; it is
        /// attached later, when the data message arrives. The presentation context id is kept so
        /// the response goes out on the same context.
        /// </summary>
        public NEventReportRequest(Dataset theRequestDataset, byte thePresentationContextId)
        {
            ourAffectedSOPClassUID = theRequestDataset.GetDataElementUIValue(new DataElementTag(NEventReportRequest.TAG_AffectedSOPClassUID));
            ourMessageID = theRequestDataset.GetDataElementUSValue(new DataElementTag(NEventReportRequest.TAG_MessageID));
            ourAffectedSOPInstanceUID = theRequestDataset.GetDataElementUIValue(new DataElementTag(NEventReportRequest.TAG_AffectedSOPInstanceUID));
            ourEventTypeID = theRequestDataset.GetDataElementUSValue(new DataElementTag(NEventReportRequest.TAG_EventTypeID));
            ourPresentationContextId = thePresentationContextId;
        }

        /// <summary>
        /// Elements are added in tag order and null optional fields are skipped. The command group
        /// length is added last, after everything else it measures.
        /// </summary>
        public Dataset ToDataset()
        {
            Dataset myDataset = new Dataset();
            if (ourAffectedSOPClassUID != null)
            {
                myDataset.AddDataElement(new DataElement(new DataElementTag(NEventReportRequest.TAG_AffectedSOPClassUID), ourAffectedSOPClassUID));
            }
            myDataset.AddDataElement(new DataElement(new DataElementTag(NEventReportRequest.TAG_CommandField), this.CommandField));
            if (ourMessageID != null)
            {
                myDataset.AddDataElement(new DataElement(new DataElementTag(NEventReportRequest.TAG_MessageID), ourMessageID));
            }
            myDataset.AddDataElement(new DataElement(new DataElementTag(NEventReportRequest.TAG_CommandDataSetType), this.CommandDataSetType));
            if (ourAffectedSOPInstanceUID != null)
            {
                myDataset.AddDataElement(new DataElement(new DataElementTag(NEventReportRequest.TAG_AffectedSOPInstanceUID), ourAffectedSOPInstanceUID));
            }
            if (ourEventTypeID != null)
            {
                myDataset.AddDataElement(new DataElement(new DataElementTag(NEventReportRequest.TAG_EventTypeID), ourEventTypeID));
            }
            // GetLength in explicit VR is taken before this element exists, so the value covers
            // only the other command elements; BitConverter writes it in the machine's byte order.
            myDataset.AddDataElement(new DataElement(new DataElementTag(NEventReportRequest.TAG_CommandGroupLength), ValueRepresentations.UL, BitConverter.GetBytes(myDataset.GetLength(DataElementStructures.ExplicitVR))));
            return myDataset;
        }
    }

    /// <summary>
    /// Runs one N-EVENT-REPORT exchange per role; a new request or indication clears only that
    /// role's previous state.
    /// </summary>
    internal class NEventReport : DIMSEServiceBase2
    {
        private NEventReportRequest ourAcceptorIndication;
        private NEventReportResponse ourAcceptorResponse;

        private NEventReportRequest ourRequestorRequest;
        private NEventReportResponse ourRequestorConfirmation;

        internal NEventReportRequest AcceptorIndication
        {
            get
            {
                return ourAcceptorIndication;
            }
        }

        internal NEventReportResponse AcceptorResponse
        {
            get
            {
                return ourAcceptorResponse;
            }
        }

        internal NEventReportRequest RequestorRequest
        {
            get
            {
                return ourRequestorRequest;
            }
        }

        internal NEventReportResponse RequestorConfirmation
        {
            get
            {
                return ourRequestorConfirmation;
            }
        }

        internal NEventReport(AEDIMSEExchanger.Roles theRole)
            : base(theRole)
        {
        }

        /// <summary>
        /// Completion depends on the requestor side only: it turns true once a confirmation has
        /// been recorded, whatever the acceptor state.
        /// </summary>
        internal override bool TaskCompleted()
        {
            if (ourRequestorConfirmation != null)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Acceptor state wins when both sides are set. With neither set, no UID is known and the
        /// call throws InvalidOperationException.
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

        #region Requestor Roles

        /// <summary>
        /// Clears the previous request and confirmation so that a new request starts with
        /// TaskCompleted false.
        /// </summary>
        private void ResetRequestorState()
        {
            try
            {
                Logger.LogEvent(LogLevels.logDEBUG, "{85130D42-2BD4-44A2-B383-A8EC42B684DF}", LogCodes.METHOD_DESCRIPTION, LogModules.N_EVENT_REPORT, "Resetting Requestor State");
                ourRequestorRequest = null;
                ourRequestorConfirmation = null;
            }
            catch (Exception e)
            {
                Logger.LogEvent(LogLevels.logERROR, "{7E3822F3-3061-418B-ADC1-9CA64B816C53}", LogCodes.UNEXPECTED_METHOD_EXCEPTION, LogModules.N_EVENT_REPORT, e.Message);
            }
        }

        /// <summary>
        /// Returns false if either send reports failure or any exception occurs. True means the
        /// command and, when present, the data set were handed to the sending methods.
        /// </summary>
        internal Boolean IssueRequestPrimitive(NEventReportRequest theNEventReportRequest)
        {
            try
            {
                Logger.LogEvent(LogLevels.logDEBUG, "{21DCAAF0-3975-4590-B6B8-7116B213D7E0}", LogCodes.METHOD_DESCRIPTION, LogModules.N_EVENT_REPORT, "Issuing N-EventReport-RQ Primitive");

                // Clearing first keeps TaskCompleted false until the confirmation for this request
                // arrives.
                ResetRequestorState();
                ourRequestorRequest = theNEventReportRequest;
                MessageCommand2 myMessageCommand = new MessageCommand2(true, theNEventReportRequest.ToDataset());

                List<PresentationDataValueItem> myPDVs = new List<PresentationDataValueItem>();

                // The context is looked up by SOP class UID rather than taken from the request's
                // PresentationContextId. The same id then selects the transfer syntax for the data
                // set below.
                byte myRetrievePresentationContextId = this.RaiseRetrievePresentationContextId(ourRequestorRequest.AffectedSOPClassUID.ToString(), null);
                myPDVs.Add(new PresentationDataValueItem(myRetrievePresentationContextId, myMessageCommand));

                // The data set is only sent after the command has gone out; if the command send
                // fails, the method returns false.
                if (this.RaisePDataRequest(myPDVs))
                {
                    if (ourRequestorRequest.Data != null)
                    {
                        MemoryStream myStream = new MemoryStream();
                        GenericStream myGenericStream = new GenericStream(myStream);
                        // The data set is encoded with the element structure and encoding of the
                        // transfer syntax retrieved for this same context, so command and data
                        // share one context.
                        string myTransferSytnaxName = this.RaiseRetrieveTransferSyntaxName(myRetrievePresentationContextId);
                        DatasetWriter myWriter = new DatasetWriter(myGenericStream, TransferSyntaxConverter.GetDataElementStructure(myTransferSytnaxName), TransferSyntaxConverter.GetDataElementEncoding(myTransferSytnaxName));

                        myWriter.WriteDataset(ourRequestorRequest.Data);

                        // Rewinds after writing so that SendPDUs reads the encoded bytes from
                        // their start.
                        myStream.Position = 0;
                        if (!base.SendPDUs(myStream, null)) return false;

                    }
                }
                else return false;


                return true;
            }
            catch (Exception e)
            {
                Logger.LogEvent(LogLevels.logERROR, "{5CAF3BE4-29E4-492E-AC63-671A88C90B9F}", LogCodes.UNEXPECTED_METHOD_EXCEPTION, LogModules.N_EVENT_REPORT, e.Message);
                return false;
            }
        }

        /// <summary>
        /// Records the response for the requestor and signals the waiting side; any data set is
        /// attached later by ManageConfirmationData.
        /// </summary>
        internal void ManageConfirmationPrimitive(NEventReportResponse theNEventReportResponse)
        {
            try
            {
                Logger.LogEvent(LogLevels.logDEBUG, "{821F8A08-808A-4461-AFF0-A1E39E0F5B34}", LogCodes.METHOD_DESCRIPTION, LogModules.N_EVENT_REPORT, "...");

                ourRequestorConfirmation = theNEventReportResponse;

                base.RegisterSignalFromRemote();
            }
            catch (Exception e)
            {
                Logger.LogEvent(LogLevels.logERROR, "{AA867C57-71E3-4609-9BD0-6CCF01209048}", LogCodes.UNEXPECTED_METHOD_EXCEPTION, LogModules.N_EVENT_REPORT, e.Message);
            }
        }

        /// <summary>
        /// Needs ourRequestorConfirmation to be set, which ManageDataIndication checks before
        /// calling here.
        /// </summary>
        private void ManageConfirmationData(MessageData theMessageData, byte thePresentationContextId)
        {
            ourRequestorConfirmation.Data = base.GetDatasetFromMessageData(theMessageData, thePresentationContextId);
        }

        #endregion

        #region Acceptor Roles

        private void ResetAcceptorState()
        {
            try
            {
                Logger.LogEvent(LogLevels.logDEBUG, "{0E293A5F-B244-48C0-8B45-4B5528E36C33}", LogCodes.METHOD_DESCRIPTION, LogModules.N_EVENT_REPORT, "Resetting acceptor state");

                ourAcceptorIndication = null;
                ourAcceptorResponse = null;
            }
            catch (Exception e)
            {
                Logger.LogEvent(LogLevels.logERROR, "{077AC220-F35C-446F-B3E3-3AAA60E66C38}", LogCodes.UNEXPECTED_METHOD_EXCEPTION, LogModules.N_EVENT_REPORT, e.Message);
            }
        }

        /// <summary>
        /// Records a new incoming request and drops any previous acceptor response. The reply is
        /// not sent here but in ManageIndicationData, once the data message arrives.
        /// </summary>
        internal void ManageIndicationPrimitive(NEventReportRequest theNEventReportRequest)
        {
            try
            {
                Logger.LogEvent(LogLevels.logDEBUG, "{35BB0B2F-069F-494C-AB31-B3EC1B5BB0CB}", LogCodes.METHOD_DESCRIPTION, LogModules.N_EVENT_REPORT, "Managing N-ACTION Indication Primitive");

                ResetAcceptorState();
                ourAcceptorIndication = theNEventReportRequest;

                base.RegisterSignalFromRemote();
            }
            catch (Exception e)
            {
                Logger.LogEvent(LogLevels.logERROR, "{E62715DE-4738-4DE2-9417-2758A4CBED63}", LogCodes.UNEXPECTED_METHOD_EXCEPTION, LogModules.N_EVENT_REPORT, e.Message);
            }
        }

        /// <summary>
        /// Attaches the received data set and lets the NotifyNEventReport subscriber handle the
        /// event. The reply echoes the request's class UID, message ID, instance UID and event
        /// type. Exceptions here are not caught locally but reach ManageDataIndication's handler.
        /// </summary>
        private void ManageIndicationData(MessageData theMessageData, byte thePresentationContextId)
        {
            ourAcceptorIndication.Data = base.GetDatasetFromMessageData(theMessageData, thePresentationContextId);

            Dataset myResult = null;

            // A false return from the subscriber becomes a resource-limitation status with no data
            // set, and myResult is ignored in that case.
            if (!this.RaiseNotifyNEventReport(ourAcceptorIndication.EventTypeID.ToUShort(), ourAcceptorIndication.AffectedSOPClassUID.ToString(), ourAcceptorIndication.AffectedSOPInstanceUID.ToString(), ourAcceptorIndication.Data, out myResult))
            {
                StatusResourceLimitation myStatus = new StatusResourceLimitation();
                NEventReportResponse myResponse = new NEventReportResponse(ourAcceptorIndication.AffectedSOPClassUID.ToString(), ourAcceptorIndication.MessageID.ToUShort(), ourAcceptorIndication.AffectedSOPInstanceUID.ToString(), ourAcceptorIndication.EventTypeID.ToUShort(), null, myStatus);

                this.IssueResponsePrimitive(myResponse, thePresentationContextId);
                return;
            }

            // On success the subscriber's result becomes the response data set; if that result is
            // null, the response announces no data set.
            StatusSuccess mySuccess = new StatusSuccess();
            NEventReportResponse myEventResponse = new NEventReportResponse(ourAcceptorIndication.AffectedSOPClassUID.ToString(), ourAcceptorIndication.MessageID.ToUShort(), ourAcceptorIndication.AffectedSOPInstanceUID.ToString(), ourAcceptorIndication.EventTypeID.ToUShort(), myResult, mySuccess);

            this.IssueResponsePrimitive(myEventResponse, thePresentationContextId);
        }

        /// <summary>
        /// Stores the response and sends its command set. Only if the command went out and the
        /// response has data does the encoded data set follow. Failures are logged, not returned to
        /// the caller.
        /// </summary>
        internal void IssueResponsePrimitive(NEventReportResponse theNEventReportResponse, byte thePresentationContextId)
        {
            try
            {
                Logger.LogEvent(LogLevels.logDEBUG, "{D944D380-9C4F-4EC8-B302-3A82FEB7F965}", LogCodes.METHOD_DESCRIPTION, LogModules.N_EVENT_REPORT, "...");
                ourAcceptorResponse = theNEventReportResponse;

                // Decides whether a second send carrying the data set follows the command.
                bool OpBool = (ourAcceptorResponse.Data == null) ? false : true;

                MessageCommand2 myMessageCommand = new MessageCommand2(true, theNEventReportResponse.ToDataset());

                List<PresentationDataValueItem> myPDVs = new List<PresentationDataValueItem>();

                // The reply goes on the presentation context stored in the indication, whose
                // transfer syntax also encodes the data set below.
                myPDVs.Add(new PresentationDataValueItem(ourAcceptorIndication.PresentationContextId, myMessageCommand));

                if (this.RaisePDataRequest(myPDVs))
                {
                    if (OpBool)
                    {
                        MemoryStream myStream = new MemoryStream();
                        GenericStream myGenericStream = new GenericStream(myStream);
                        string myTransferSytnaxName = this.RaiseRetrieveTransferSyntaxName(ourAcceptorIndication.PresentationContextId);
                        DatasetWriter myWriter = new DatasetWriter(myGenericStream, TransferSyntaxConverter.GetDataElementStructure(myTransferSytnaxName), TransferSyntaxConverter.GetDataElementEncoding(myTransferSytnaxName));

                        myWriter.WriteDataset(ourAcceptorResponse.Data);

                        // Sets the position back to 0 before sending, so the encoded bytes are
                        // read from their start.
                        myGenericStream.Position = 0;
                        base.SendPDUs(myStream, null);
                    }
                }
            }
            catch (Exception e)
            {
                Logger.LogEvent(LogLevels.logERROR, "{A92B1BE6-9AE6-4CD3-9071-F0E114DB973A}", LogCodes.UNEXPECTED_METHOD_EXCEPTION, LogModules.N_EVENT_REPORT, e.Message);
            }
        }

        #endregion

        /// <summary>
        /// Routes an incoming data message. A requestor with a recorded confirmation takes it as
        /// confirmation data; otherwise a pending indication takes it as request data. With
        /// neither, InvalidOperationException is thrown and only logged.
        /// </summary>
        internal override void ManageDataIndication(MessageData theData, byte thePresentationContextId)
        {
            try
            {
                Logger.LogEvent(LogLevels.logDEBUG, "{65C179CD-C3E4-4111-BF2D-2489A678F9B4}", LogCodes.METHOD_DESCRIPTION, LogModules.N_EVENT_REPORT, "...");

                // The requestor branch is checked first, so when both roles hold state the data
                // goes to the confirmation.
                if (ourRequestorRequest != null && ourRequestorConfirmation != null)
                {
                    this.ManageConfirmationData(theData, thePresentationContextId);
                }
                else if (ourAcceptorIndication != null)
                {
                    this.ManageIndicationData(theData, thePresentationContextId);
                }
                else
                {
                    throw new InvalidOperationException();
                }

                // Signalled only after the data is attached and, on the acceptor branch, after the
                // response has been issued.
                base.RegisterSignalFromRemote();
            }
            catch (Exception e)
            {
                Logger.LogEvent(LogLevels.logERROR, "{80D9C5C9-2FA8-4709-BCFD-AC818F665992}", LogCodes.UNEXPECTED_METHOD_EXCEPTION, LogModules.N_EVENT_REPORT, e.Message);
            }
        }

        #region Event Handling

        /// <summary>
        /// The subscriber gets the event type, UIDs and received data set. It returns false to
        /// refuse the event and may supply a result data set through theResult.
        /// </summary>
        internal delegate bool NotifyNEventReportEventHandler(ushort theEventType, string theAffectedSOPClassUID, string theAffectedSOPInstanceUID, Dataset theDataSet, out Dataset theResult);
        internal event NotifyNEventReportEventHandler NotifyNEventReport;

        private bool RaiseNotifyNEventReport(ushort theEventType, string theAffectedSOPClassUID, string theAffectedSOPInstanceUID, Dataset theDataSet, out Dataset theResult)
        {
            // With several subscribers, the returned bool and theResult come from the last one
            // invoked, as with any multicast delegate.
            return NotifyNEventReport(theEventType, theAffectedSOPClassUID, theAffectedSOPInstanceUID, theDataSet, out theResult);
        }

        #endregion
    }
}
