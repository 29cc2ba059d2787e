/*
 * Implements both sides of a C-STORE exchange over one shared set of state. As requestor,
 * IssueRequestPrimitive clears old state, sends the command on a presentation context, then
 * streams the dataset bytes through SendPDUs. TaskCompleted later reads incoming items and turns
 * command items into the confirmation. As acceptor, ManageIndicationPrimitive records the incoming
 * request, and each data fragment passes through ManageDataIndication into ManageIndicationData.
 * There the first fragment opens a target stream through the InitiateStore event and writes the
 * file meta header, later fragments are appended, and the last one triggers FinalizeStore and the
 * response. The four primitive fields and the writer guarded by StreamLock are the shared state,
 * so an indication must arrive before its data.
 */
using System;
using System.IO;
using System.Text;
using System.Collections.Generic;
using Taldaro.Logger.Core;
using D360V4.Core;
using D360V4.Core.Data;
using D360V4.Core.Data.IO;
using D360V4.Core.Data.VR;
using D360V4.Service.Modules;
using D360V4.Service.MediaStorage;
using D360V4.Service.UpperLayer.PDU.Items;
using D360V4.Service.ApplicationEntity.DIMSE.StatusTypes;

namespace D360V4.Service.ApplicationEntity.DIMSE
{
    /// <summary>
    /// One instance carries at most one C-STORE exchange at a time, because every new request or
    /// indication first calls ResetServiceState, which clears both roles' primitives and closes any
    /// open writer.
    /// </summary>
    internal class CStore : DIMSEServiceBase2
    {

        ///////////////////////////////////////////////////////////////////////
        // Think of the primitives as a single instance "container"
        private CStoreRequest ourAcceptorIndication;
        /// <summary>
        /// The acceptor pair is filled by ManageIndicationPrimitive and IssueResponsePrimitive.
        /// Once the response is non-null, ManageIndicationData drops any further data fragments.
        /// </summary>
        private CStoreResponse ourAcceptorResponse;
        internal CStoreRequest AcceptorIndication { get { return ourAcceptorIndication; } }
        internal CStoreResponse AcceptorResponse { get { return ourAcceptorResponse; } }
        /// <summary>
        /// The requestor pair is filled by IssueRequestPrimitive and ManageConfirmationPrimitive. A
        /// non-null confirmation is the only condition under which TaskCompleted reports true.
        /// </summary>
        private CStoreRequest ourRequestorRequest;
        private CStoreResponse ourRequestorConfirmation;
        internal CStoreRequest RequestorRequest { get { return ourRequestorRequest; } }
        internal CStoreResponse RequestorConfirmation { get { return ourRequestorConfirmation; } }

        /// <summary>
        /// Wraps the stream returned by InitiateStore. It is null between stores and non-null only
        /// while an acceptor dataset is being received, so null marks the next fragment as the
        /// first one.
        /// </summary>
        private BinaryWriter MyBinaryWriter;
        /// <summary>
        /// Guards MyBinaryWriter, so a reset cannot close the writer while a fragment is being
        /// written or finalized.
        /// </summary>
        private Object StreamLock = new Object();

        ///////////////////////////////////////////////////////////////////////
        internal CStore(AEDIMSEExchanger.Roles theRole) : base(theRole) {}

        ///////////////////////////////////////////////////////////////////////
        internal override bool TaskCompleted()
        {
            List<PresentationDataValueItem> MyPresentationDataValueItems = null;
            // The list is read only when the check returns true; otherwise nothing new arrived and
            // only the completion test runs.
            if (RaiseCheckPDataResponse(out MyPresentationDataValueItems) == true)
            {
                foreach (PresentationDataValueItem MyPresentationDataValueItem in MyPresentationDataValueItems)
                {
                    // Command items on this side are read as the remote C-STORE response and
                    // become the requestor confirmation.
                    if (MyPresentationDataValueItem.PresentationDataValue.PresentationDataValueType == PresentationDataValueTypes.Command)
                    {
                        MessageCommand MyMessageCommand = (MessageCommand) MyPresentationDataValueItem.PresentationDataValue;
                        ManageConfirmationPrimitive(new CStoreResponse(MyMessageCommand.GetDataset()));
                    }
                    else
                    {
                        // Every item that is not a command is cast to data and routed with its
                        // presentation context id, which throws unless an acceptor indication is
                        // present.
                        MessageData MyMessageData = (MessageData) MyPresentationDataValueItem.PresentationDataValue;
                        ManageDataIndication(MyMessageData, MyPresentationDataValueItem.PresentationContextId);
                    }
                }
            }

            // Check the methods to understand the logic here.
            if (ourRequestorConfirmation != null)
            {
                // Acceptor state never makes this true; the method reports completion only for the
                // requestor role.
                return true; // For the requestor, a confirmation is all be need to see that we are done.
            }
            else return false;
        }

        ///////////////////////////////////////////////////////////////////////
        internal override String AffectedSOPClassUID()
        {
            // The acceptor indication is checked first, but ResetServiceState clears both roles,
            // so normally only one of the two is set. With neither set there is no UID to report
            // and the method throws.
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


        ///////////////////////////////////////////////////////////////////////
        private void ResetServiceState()
        {
            try
            {
                Logger.LogEvent(LogLevels.Event_Informational, "{DFA6016E-93F5-4bdd-AF5D-D10A12583335}", LogCodes.METHOD_DESCRIPTION, LogModules.C_STORE, "Resetting requestor state");

                // Use for some basic state integrity protection
                lock (StreamLock)
                {
                    // The field is set to null before Close, so later calls see no open writer
                    // even if Close throws.
                    if (MyBinaryWriter != null)
                    {
                        BinaryWriter MyOpenWriter = MyBinaryWriter;
                        MyBinaryWriter = null;
                        MyOpenWriter.Close();
                    }
                }
                // Both roles are cleared together. If Close threw above, these assignments are
                // skipped and the exception is only logged.
                ourRequestorRequest = null;
                ourRequestorConfirmation = null;

                ourAcceptorIndication = null;
                ourAcceptorResponse = null;
            }
            catch (Exception KnownException)
            {
                // Failures are logged and swallowed, so callers go on as if the reset succeeded.
                Logger.LogEvent(LogLevels.Event_UnexpectedException, "{8F87C5B5-92D7-4271-8E9C-7442E31C80AF}", LogCodes.UNEXPECTED_METHOD_EXCEPTION, LogModules.C_STORE, KnownException.Message);
            }
        }

        ///////////////////////////////////////////////////////////////////////
        public bool IssueRequestPrimitive(
            UInt16 theMessageId,
            String theAffectedSOPClassUID,
            String theAffectedSOPInstanceUID,
            MessageCommand.PriorityTypes thePriority,
            String theMoveOriginatoreAET,
            UInt16? theMoveOriginatorMessageID,
            Dataset theDataset,
            String thePreferredTransferSyntaxUID)
        {
            // This overload encodes a Dataset object in memory with the transfer syntax of the
            // chosen presentation context, then sends the encoded bytes.
            try
            {
                Logger.LogEvent(LogLevels.Event_Informational, "{C6E08D78-E6AC-42a9-8D15-D908FD3A718C}", LogCodes.METHOD_DESCRIPTION, LogModules.C_STORE, "Issuing C-STORE Request Primitive",
                    "theMessageId="+theMessageId.ToString(),
                    "theAffectedSOPClassUID="+theAffectedSOPClassUID,
                    "theAffectedSOPInstanceUID="+theAffectedSOPInstanceUID,
                    "thePriority="+thePriority.ToString(),
                    "theMoveOriginatoreAET="+theMoveOriginatoreAET,
                    "theMoveOriginatorMessageID="+(theMoveOriginatorMessageID.HasValue ? theMoveOriginatorMessageID.Value.ToString():""));

                // The reset discards any earlier exchange, including a half-written acceptor
                // stream, before the new request is recorded.
                ResetServiceState();
                // The priority enum is cast to its UInt16 value for the command.
                ourRequestorRequest = new CStoreRequest(theAffectedSOPClassUID, theMessageId, (UInt16) thePriority, theAffectedSOPInstanceUID, theMoveOriginatoreAET, theMoveOriginatorMessageID);

                Boolean MyIsLast = true;
                // The whole command goes as a single fragment, marked as the last one.
                MessageCommand2 MyMessageCommand = new MessageCommand2(MyIsLast, ourRequestorRequest.ToDataset());

                List<PresentationDataValueItem> MyPresentationDataValueItems = new List<PresentationDataValueItem>();

                // The context id is chosen from the SOP class and preferred syntax. It is kept so
                // that the same context carries the command and also supplies the transfer syntax
                // name used to encode the dataset.
                Byte MyRetrievePresentationContextId = RaiseRetrievePresentationContextId(theAffectedSOPClassUID, thePreferredTransferSyntaxUID);
                MyPresentationDataValueItems.Add(new PresentationDataValueItem(MyRetrievePresentationContextId, MyMessageCommand));

                // If the command could not be sent, no data is sent and the method returns false;
                // false also comes from SendPDUs or an exception.
                if (RaisePDataRequest(MyPresentationDataValueItems) == true)
                {
                    // The dataset is fully encoded into memory before any data is sent, so its
                    // whole size is held in memory at once.
                    MemoryStream MyMemoryStream = new MemoryStream();
                    GenericStream MyGenericStream = new GenericStream(MyMemoryStream);

                    String MyRetrievedTransferSyntaxName = RaiseRetrieveTransferSyntaxName(MyRetrievePresentationContextId);
                    // Byte structure and value encoding come from the context's transfer syntax
                    // name, not from the preferred UID passed to SendPDUs.
                    DatasetWriter MyDatasetWriter = new DatasetWriter(MyGenericStream, TransferSyntaxConverter.GetDataElementStructure(MyRetrievedTransferSyntaxName), TransferSyntaxConverter.GetDataElementEncoding(MyRetrievedTransferSyntaxName));
                    MyDatasetWriter.WriteDataset(theDataset);

                    // Writing left the position at the end; rewinding lets SendPDUs read from the
                    // first encoded byte.
                    MyMemoryStream.Position = 0;
                    if (SendPDUs(MyMemoryStream, thePreferredTransferSyntaxUID) == false) return false;
                }
                else return false;
                // True only means the command and data were handed to the transport. The remote
                // status arrives later through TaskCompleted and RequestorConfirmation.
                return true;
            }
            catch (Exception KnownException)
            {
                Logger.LogEvent(LogLevels.Event_UnexpectedException, "{16245F4E-86C7-41a4-BA92-F4F23A6D548A}", LogCodes.UNEXPECTED_METHOD_EXCEPTION, LogModules.C_STORE, KnownException.Message);
                // Any exception, including one from ResetServiceState's callers or encoding,
                // yields false after logging.
                return false;
            }
        }

        ///////////////////////////////////////////////////////////////////////
        public bool IssueRequestPrimitive(
            UInt16 theMessageId,
            String theAffectedSOPClassUID,
            String theAffectedSOPInstanceUID,
            MessageCommand.PriorityTypes thePriority,
            String theMoveOriginatoreAET,
            UInt16? theMoveOriginatorMessageID,
            Stream theDataset,
            String thePreferredTransferSyntaxUID)
        {
            // This overload passes the caller's stream to SendPDUs as it stands: it does no
            // encoding and, unlike the Dataset overload, does not rewind the stream first.
            try
            {
                Logger.LogEvent(LogLevels.Event_Informational, "{C78B32E9-6955-4192-BBD5-EE3F82054ACE}", LogCodes.METHOD_DESCRIPTION, LogModules.C_STORE, "Issuing C-STORE Request Primitive",
                    "theMessageId="+theMessageId.ToString(),
                    "theAffectedSOPClassUID="+theAffectedSOPClassUID,
                    "theAffectedSOPInstanceUID="+theAffectedSOPInstanceUID,
                    "thePriority="+thePriority.ToString(),
                    "theMoveOriginatoreAET="+theMoveOriginatoreAET,
                    "theMoveOriginatorMessageID="+(theMoveOriginatorMessageID.HasValue ? theMoveOriginatorMessageID.Value.ToString():""));

                ResetServiceState();
                ourRequestorRequest = new CStoreRequest(theAffectedSOPClassUID, theMessageId, (UInt16) thePriority, theAffectedSOPInstanceUID, theMoveOriginatoreAET, theMoveOriginatorMessageID);

                Boolean MyIsLast = true;
                MessageCommand2 MyMessageCommand = new MessageCommand2(MyIsLast, ourRequestorRequest.ToDataset());

                List<PresentationDataValueItem> MyPresentationDataValueItems = new List<PresentationDataValueItem>();
                // The context id is looked up the same way as in the other overload, but it is
                // used only for the command item here.
                MyPresentationDataValueItems.Add(new PresentationDataValueItem(RaiseRetrievePresentationContextId(theAffectedSOPClassUID, thePreferredTransferSyntaxUID), MyMessageCommand));

                if (RaisePDataRequest(MyPresentationDataValueItems) == true)
                {
                    // Data is sent only after the command went out; a failed command send returns
                    // false with no data sent.
                    if (SendPDUs(theDataset, thePreferredTransferSyntaxUID) == false) return false;
                }
                else return false;
                return true;
            }
            catch (Exception KnownException)
            {
                Logger.LogEvent(LogLevels.Event_UnexpectedException, "{0454BBE0-0602-4a0f-B508-97188FD5CB3C}", LogCodes.UNEXPECTED_METHOD_EXCEPTION, LogModules.C_STORE, KnownException.Message);
                return false;
            }
        }

        ///////////////////////////////////////////////////////////////////////
        internal void ManageConfirmationPrimitive(CStoreResponse theCStoreResponse)
        {
            try
            {
                Logger.LogEvent(LogLevels.Event_Informational, "{3F699466-6582-411c-A199-06BFBF79B7FF}", LogCodes.METHOD_DESCRIPTION, LogModules.C_STORE, "Managing C-STORE Confirmation Primitive",
                    "Status="+theCStoreResponse.Status.ToString());

                // Storing the confirmation is what makes the next TaskCompleted call return true.
                ourRequestorConfirmation = theCStoreResponse;
                RegisterSignalFromRemote();
            }
            catch (Exception KnownException)
            {
                Logger.LogEvent(LogLevels.Event_UnexpectedException, "{B8D0697B-C69E-4fc9-98FF-DA4683169F03}", LogCodes.UNEXPECTED_METHOD_EXCEPTION, LogModules.C_STORE, KnownException.Message);
            }
        }

        ///////////////////////////////////////////////////////////////////////
        internal void ManageIndicationPrimitive(CStoreRequest theCStoreRequest)
        {
            try
            {
                Logger.LogEvent(LogLevels.Event_Informational, "{7F43C333-F092-4daf-9732-BBAC21AA4BE3}", LogCodes.METHOD_DESCRIPTION, LogModules.C_STORE, "Managing C-STORE Indication Primitive");
                        
                // The reset runs before the indication is stored, so a new incoming store starts
                // with no writer and no leftover response from an earlier one.
                ResetServiceState();
                ourAcceptorIndication = theCStoreRequest;
                RegisterSignalFromRemote();
            }
            catch (Exception KnownException)
            {
                Logger.LogEvent(LogLevels.Event_UnexpectedException, "{5B38F094-7AEC-4cb1-A048-AE72BADFED73}", LogCodes.UNEXPECTED_METHOD_EXCEPTION, LogModules.C_STORE, KnownException.Message);
            }
        }

        ///////////////////////////////////////////////////////////////////////
        internal void ManageIndicationData(MessageData theMessageData)
        {
            try
            {
                Logger.LogEvent(LogLevels.Event_Informational, "{CC80AC69-50D9-4f0b-A31A-F4D0B6737E6D}", LogCodes.METHOD_DESCRIPTION, LogModules.C_STORE, "Managing Data Indication");

                // Check for state confluence
                if (ourAcceptorResponse != null) return; // We do nothing in this case, it is a protocol error or jitter

                // If the remote address cannot be retrieved, the fragment is dropped with no
                // response issued.
                String MyRemoteIPAddress = null;
                if (RaiseRetrieveRemoteIPAddress(out MyRemoteIPAddress) == false) return;

                // All writer setup, appending and finalizing happen under the lock, so
                // ResetServiceState cannot close the writer partway through.
                lock (StreamLock)
                {
                    // Setup runs once per store, on the fragment that finds no writer open.
                    if (MyBinaryWriter == null)
                    {
                        // The refusal goes through IssueResponsePrimitive, which sets
                        // ourAcceptorResponse, so the check at the top of this method drops later
                        // fragments of the same dataset.
                        if (Licensing.TryGrant(Licensing.Modules.Storage) == false)
                        {
                            Logger.LogEvent(LogLevels.Event_UnexpectedException, "{2828E222-99B8-472c-947C-E3FDBBE0741A}", LogCodes.WARNING_CONDITION_INFO, LogModules.C_STORE, "Storage licence not found.");

                            StatusRefusedOutOfResources MyStatusRefusedOutOfResources = new StatusRefusedOutOfResources(new LO("Storage licence not found."));
                            IssueResponsePrimitive(MyStatusRefusedOutOfResources);
                            return;
                        }

                        FileMetaInformation MyFileMetaInformation = new FileMetaInformation(ourAcceptorIndication.AffectedSOPClassUID.ToString(), ourAcceptorIndication.AffectedSOPInstanceUID.ToString(),
                            RaiseRetrieveTransferSyntaxName(ourAcceptorIndication.PresentationContextId), RaiseRetrieveLocalAET(), "1.3.6.1.4.1.35672.0.4.20.0", Encoding.ASCII.GetBytes(RaiseRetrieveRemoteAET().PadRight(16,' ') + MyRemoteIPAddress.PadRight(15, ' ')));
                        // A validation failure throws ModuleValidationException, which the outer
                        // catch logs as a conformance error without issuing any response.
                        MyFileMetaInformation.ValidateModule();

                        Stream MyStreamReturn = null;
                        // Both a false result and a null stream from the handler refuse the store
                        // with the same status type but different messages.
                        if (RaiseInitiateStore(MyFileMetaInformation, out MyStreamReturn) == false)
                        {
                            StatusRefusedOutOfResources MyStatusRefusedOutOfResources = new StatusRefusedOutOfResources(new LO("Storage sub-system has not been initialized."));
                            IssueResponsePrimitive(MyStatusRefusedOutOfResources);
                            return;
                        }

                        if (MyStreamReturn == null)
                        {
                            StatusRefusedOutOfResources MyStatusRefusedOutOfResources = new StatusRefusedOutOfResources(new LO("Storage sub-system has not returned a valid stream."));
                            IssueResponsePrimitive(MyStatusRefusedOutOfResources);
                            return;
                        }

                        // The writer is created first, so the failure path below can close it. The
                        // meta header is written straight to the underlying stream before any
                        // fragment goes through the writer, so it precedes the dataset bytes.
                        MyBinaryWriter = new BinaryWriter(MyStreamReturn);

                        // The meta information is written directly to the target stream before any
                        // dataset bytes, so it forms the file header. A failure refuses the store.
                        if (WriteFileMetaInformation(MyStreamReturn, MyFileMetaInformation) == false)
                        {
                            // Closing the writer also releases the handler's stream, and setting
                            // the field to null lets a later indication start fresh.
                            MyBinaryWriter.Close();
                            MyBinaryWriter = null;
                            StatusRefusedOutOfResources MyStatusRefusedOutOfResources = new StatusRefusedOutOfResources(new LO("Storage sub-system could not write the file meta information."));
                            IssueResponsePrimitive(MyStatusRefusedOutOfResources);
                            return;
                        }
                    }

                    // Fragments are appended as raw bytes in arrival order; nothing here parses
                    // them.
                    MyBinaryWriter.Write(theMessageData.Data);
                    if (theMessageData.IsLast == true)
                    {
                        // The base stream is captured before the writer is released, so
                        // FinalizeStore receives the same stream InitiateStore returned.
                        Stream MyStream = MyBinaryWriter.BaseStream;
                        MyBinaryWriter.Flush();
                        MyBinaryWriter.Close();
                        MyBinaryWriter = null;

                        ICStoreStatus MyCStoreStatus = null;
                        // The handler's status becomes the response. A false result replaces it
                        // with an out-of-resources refusal.
                        if (RaiseFinalizeStore(ourAcceptorIndication.AffectedSOPClassUID.ToString(), ourAcceptorIndication.AffectedSOPInstanceUID.ToString(), MyStream, out MyCStoreStatus) == false)
                        {
                            StatusRefusedOutOfResources MyStatusRefusedOutOfResources = new StatusRefusedOutOfResources(new LO("Storage sub-system has not been initialized."));
                            IssueResponsePrimitive(MyStatusRefusedOutOfResources);
                        }
                        else IssueResponsePrimitive(MyCStoreStatus);
                    }
                }
            }
            catch (ModuleValidationException KnownException)
            {
                // Validation failures land here, logged as conformance errors with no response
                // sent to the remote.
                Logger.LogEvent(LogLevels.Event_UnexpectedException, "{FE532A91-F554-431a-8D1D-03185210FA12}", LogCodes.CONFORMANCE_ERROR, LogModules.C_STORE, KnownException.Message);
            }
            catch (Exception KnownException)
            {
                Logger.LogEvent(LogLevels.Event_UnexpectedException, "{2BF6C0CE-AB88-4aaf-8E53-8D29883AE8CE}", LogCodes.UNEXPECTED_METHOD_EXCEPTION, LogModules.C_STORE, KnownException.Message);
            }
        }

        ///////////////////////////////////////////////////////////////////////
        public void IssueResponsePrimitive(ICStoreStatus theCStoreStatus)
        {
            try
            {
                Logger.LogEvent(LogLevels.Event_Informational, "{74259056-FA3E-486a-9EB5-C16A462A5916}", LogCodes.METHOD_DESCRIPTION, LogModules.C_STORE, "Issuing C-STORE Response Primitive");

                // The response echoes the indication's SOP class UID, message ID and instance UID.
                // It needs a recorded indication; without one the exception is logged and nothing
                // is sent.
                ourAcceptorResponse = new CStoreResponse(ourAcceptorIndication.AffectedSOPClassUID.ToString(), ourAcceptorIndication.MessageID.ToUShort(), ourAcceptorIndication.AffectedSOPInstanceUID.ToString(), theCStoreStatus);

                Boolean MyIsLast = true;
                MessageCommand2 MyMessageCommand = new MessageCommand2(MyIsLast, ourAcceptorResponse.ToDataset());

                List<PresentationDataValueItem> MyPresentationDataValueItems = new List<PresentationDataValueItem>();
                // The response goes back on the presentation context the request arrived on.
                MyPresentationDataValueItems.Add(new PresentationDataValueItem(ourAcceptorIndication.PresentationContextId, MyMessageCommand));

                // The send result is not checked, so a failed send is neither logged nor reported
                // here.
                RaisePDataRequest(MyPresentationDataValueItems);
            }
            catch (Exception KnownException)
            {
                Logger.LogEvent(LogLevels.Event_UnexpectedException, "{3A5067B7-05ED-49fd-B790-6F4CD2163F25}", LogCodes.UNEXPECTED_METHOD_EXCEPTION, LogModules.C_STORE, KnownException.Message);
            }
        }

        ///////////////////////////////////////////////////////////////////////
        internal override void ManageDataIndication(MessageData theMessageData, Byte thePresentationContextId)
        {
            // This is a functional check, basically this could be valid in a saveas situation
            if ((ourRequestorRequest != null) && (ourRequestorConfirmation != null))
            {
                // Data arriving after a requestor exchange has both its request and confirmation
                // is rejected by throwing.
                throw new InvalidOperationException();
            }

            // Data is accepted only while an acceptor indication is present; in any other state
            // the method throws.
            if (ourAcceptorIndication != null)
            {
                ManageIndicationData(theMessageData);
            }
            else throw new InvalidOperationException();

            // The signal is registered only when no exception was thrown above.
            RegisterSignalFromRemote();
        }

        ///////////////////////////////////////////////////////////////////////
        // Events are being defined here --------------------
        internal delegate bool InitiateStoreEventHandler(FileMetaInformation theFileMetaInformation, out Stream theTargetStream);
        /// <summary>
        /// InitiateStore is handed the prepared file meta information and supplies the target
        /// stream. FinalizeStore receives that stream back along with the UIDs and supplies the
        /// C-STORE status to report.
        /// </summary>
        internal delegate bool FinalizeStoreEventHandler(String theAffectedSOPClassUID, String theAffectedSOPInstanceUID, Stream theTargetStream, out ICStoreStatus theCStoreStatus);

        /// <summary>
        /// The Raise methods below invoke these events directly. If no handler is attached, the
        /// call throws, and ManageIndicationData logs the exception without sending a response.
        /// </summary>
        internal event InitiateStoreEventHandler InitiateStore;
        internal event FinalizeStoreEventHandler FinalizeStore;

        private bool RaiseInitiateStore(FileMetaInformation theFileMetaInformation, out Stream theTargetStream)
        {
            // With several subscribers attached, the return value and out stream come from the
            // last handler invoked.
            return InitiateStore(theFileMetaInformation, out theTargetStream);
        }

        private bool RaiseFinalizeStore(String theAffectedSOPClassUID, String theAffectedSOPInstanceUID, Stream theTargetStream, out ICStoreStatus theCStoreStatus)
        {
            return FinalizeStore(theAffectedSOPClassUID, theAffectedSOPInstanceUID, theTargetStream, out theCStoreStatus);
        }

        /// <summary>
        /// Returns false instead of throwing, so the caller can close the writer and send a
        /// refusal.
        /// </summary>
        private Boolean WriteFileMetaInformation(Stream theTargetStream, FileMetaInformation theFileMetaInformation)
        {
            try
            {
                Logger.LogEvent(LogLevels.Event_Informational, "{A325CC20-9490-41ec-80DB-C8D3479D82E4}", LogCodes.METHOD_DESCRIPTION, LogModules.C_STORE, "Writing File Meta Information");
                // The meta information writer wraps the target stream itself rather than the
                // BinaryWriter, so its bytes go directly into the stream.
                FileMetaInformationWriter MyFileMetaInformationWriter = new FileMetaInformationWriter(new GenericStream(theTargetStream));
                MyFileMetaInformationWriter.WriteFileMetaInformation(theFileMetaInformation);

                return true;
            }
            catch (Exception KnownException)
            {
                Logger.LogEvent(LogLevels.Event_UnexpectedException, "{CDFA6392-1A06-49e6-A479-982F81567E7F}", LogCodes.UNEXPECTED_METHOD_EXCEPTION, LogModules.C_STORE, KnownException.Message);
                return false;
            }
        }
    }
}
