/*
 * Base for DIMSE service handlers that reach the association only through events: subclasses call
 * the protected Raise methods, and the owner subscribes handlers that supply AE titles, PDU size,
 * presentation contexts and transfer syntaxes and carry P-DATA. SendPDUs cuts an outgoing stream
 * into PDU-sized fragments, and GetDatasetFromMessageData lets subclasses decode received message
 * data. WaitConfirmation polls the abstract TaskCompleted, and RegisterSignalFromRemote keeps its
 * inactivity timer from running out.
 */
using D360V4.Core;
using D360V4.Core.Data;
using D360V4.Core.Data.IO;
using D360V4.Service.UpperLayer.PDU.Items;
using System;
using System.Collections.Generic;
using System.Threading;
using Taldaro.Logger.Core;
using System.IO;

namespace D360V4.Service.ApplicationEntity.DIMSE
{
    internal abstract class DIMSEServiceBase2
    {

        internal delegate string RetrieveRemoteAETEventHandler();
        internal delegate string RetrieveLocalAETEventHandler();
        internal delegate bool RetrieveRemoteIPAddressEventHandler(out string theRemoteIPAddress);
        internal delegate int RetrieveAssociationIdEventHandler();
        internal delegate uint RetrieveMaxPDUSizeEventHandler();
        internal delegate string RetrieveTransferSyntaxNameEventHandler(byte thePresentationContextId);
        internal delegate byte RetrievePresentationContextIdEventHandler(string theAffectedSOPClassUID, string thePreferredTransferSyntaxUID);
        internal delegate bool PDataRequestEventHandler(List<PresentationDataValueItem> thePresentationDataValueItems);
        internal delegate bool CheckPDataResponseEventHandler(out List<PresentationDataValueItem> thePresentationDataValueItems);

        internal event RetrieveRemoteAETEventHandler RetrieveRemoteAET;
        internal event RetrieveLocalAETEventHandler RetrieveLocalAET;
        internal event RetrieveRemoteIPAddressEventHandler RetrieveRemoteIPAddress;
        internal event RetrieveAssociationIdEventHandler RetrieveAssociationId;
        internal event RetrieveMaxPDUSizeEventHandler RetrieveMaxPDUSize;
        internal event RetrieveTransferSyntaxNameEventHandler RetrieveTransferSyntaxName;
        internal event RetrievePresentationContextIdEventHandler RetrievePresentationContextId;
        internal event PDataRequestEventHandler PDataRequest;
        internal event CheckPDataResponseEventHandler CheckPDataResponse;

        private AEDIMSEExchanger.Roles ourRole;

        internal AEDIMSEExchanger.Roles Role
        {
            get { return ourRole; }
        }


        /// <summary>
        /// Time of the last remote signal. It starts at construction time and is moved forward only
        /// by RegisterSignalFromRemote, and WaitConfirmation compares it with its own snapshot to
        /// decide when to restart its timeout.
        /// </summary>
        private DateTime ourLastRemoteSignal = DateTime.Now;


        internal abstract bool TaskCompleted();
        internal abstract string AffectedSOPClassUID();
        internal abstract void ManageDataIndication(MessageData theMessageData, byte thePresentationContextId);


        internal DIMSEServiceBase2(AEDIMSEExchanger.Roles theRole)
        {
            ourRole = theRole;
        }

        /// <summary>
        /// Returns true as soon as TaskCompleted does, and false on timeout or on any exception,
        /// which is logged. The timeout is an inactivity limit that restarts on each remote signal:
        /// with a 5 s timeout and a signal at 4 s, the wait lasts until about 9 s, and steady
        /// signals can keep it waiting indefinitely.
        /// </summary>
        internal bool WaitConfirmation(TimeSpan theTimeout)
        {
            try
            {
                Logger.LogEvent(LogLevels.lgINFO, "{3FEBFB25-7DBB-4c00-845D-D93519708666}", LogCodes.METHOD_DESCRIPTION, LogModules.DIMSE_SERVICE_BASE, "Waiting for status change", null);
                int aTimeout = 0;
                DateTime aLastCheck = ourLastRemoteSignal;

                // The counter adds a nominal 10 ms per pass, so sleep overshoot makes real time
                // exceed the timeout. A zero or negative timeout skips the loop and returns false
                // without ever checking TaskCompleted.
                while (aTimeout < theTimeout.TotalMilliseconds)
                {
                    if (TaskCompleted())
                        return true;


                    Thread.Sleep(10);

                    aTimeout = aTimeout + 10;
                    if (ourLastRemoteSignal > aLastCheck)
                    {
                        aTimeout = 0;
                        aLastCheck = ourLastRemoteSignal;
                    }
                }
                return false;
            }
            catch (Exception e)
            {
                Logger.LogEvent(LogLevels.lgERROR, "{67C70389-D650-486d-A9A7-90EEF2666BB8}", LogCodes.UNEXPECTED_METHOD_EXCEPTION, LogModules.DIMSE_SERVICE_BASE, e.Message, null);
                return false;
            }
        }

        /// <summary>
        /// Calling this restarts the timeout of any WaitConfirmation loop in progress.
        /// </summary>
        protected void RegisterSignalFromRemote()
        {
            ourLastRemoteSignal = DateTime.Now;
        }

        /// <summary>
        /// Decodes the whole MessageData buffer as one dataset, taking structure and encoding from
        /// the transfer syntax that the handler reports for the given presentation context id.
        /// </summary>
        protected Dataset GetDatasetFromMessageData(MessageData theMessageData, byte thePresentationContextId)
        {
            string aTransferSyntaxUID = RaiseRetrieveTransferSyntaxName(thePresentationContextId);
            DatasetReader anDatasetReader = new DatasetReader(new GenericStream(new MemoryStream(theMessageData.Data)), TransferSyntaxConverter.GetDataElementStructure(aTransferSyntaxUID), TransferSyntaxConverter.GetDataElementEncoding(aTransferSyntaxUID));

            Dataset aDataset = anDatasetReader.ReadDataset(theMessageData.Data.Length, true);
            return aDataset;
        }


        /// <summary>
        /// Sends the stream from its current position, not from the start, with each fragment of at
        /// most max PDU size minus 6 bytes in its own request. It returns false at the first
        /// refused request, leaving the rest unsent, and true otherwise, including when nothing was
        /// left. For 40000 bytes and a max PDU size of 16384, the chunks are 16378, 16378 and 7244
        /// bytes, and only the last is flagged isLast.
        /// </summary>
        protected bool SendPDUs(Stream theSourceStream, string thePreferredTransferSyntaxUID)
        {
            uint aPDULength = RaiseRetrieveMaxPDUSize() - 6; 
            long aRemainingBytes = theSourceStream.Length - theSourceStream.Position;
            while (aRemainingBytes > 0)
            {
                byte[] aData = new byte[aRemainingBytes < aPDULength ? aRemainingBytes : aPDULength];
                int aRead = 0;
                int aCount;
                while (aRead < aData.Length && (aCount = theSourceStream.Read(aData, aRead, aData.Length - aRead)) > 0)
                    aRead = aRead + aCount;
                // Read may return fewer bytes than asked; reading repeats until the chunk is full,
                // and if the stream ends early the chunk is trimmed and sent as the last one.
                if (aRead < aData.Length)
                {
                    Array.Resize(ref aData, aRead);
                    aRemainingBytes = aRead;
                }
                // After a full chunk this counts down what is left; after a short read it gives
                // zero, which flags the chunk as last and ends the loop.
                aRemainingBytes = aRemainingBytes - aRead;
                List<PresentationDataValueItem> anPresentationDataValueItemList = new List<PresentationDataValueItem>();
                bool isLast = false;
                if (aRemainingBytes == 0)
                    isLast = true;


                // The presentation context id is asked for again for every chunk, using the
                // subclass's AffectedSOPClassUID and the preferred transfer syntax.
                MessageData aMessageData = new MessageData(isLast, aData); anPresentationDataValueItemList.Add(new PresentationDataValueItem(RaiseRetrievePresentationContextId(this.AffectedSOPClassUID(), thePreferredTransferSyntaxUID), aMessageData));


                if (!RaisePDataRequest(anPresentationDataValueItemList))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Each Raise method invokes its event directly, so a handler must be subscribed first:
        /// invoking an event with none throws NullReferenceException, and with several subscribers
        /// only the last handler's return value is kept.
        /// </summary>
        protected string RaiseRetrieveRemoteAET()
        {
            return RetrieveRemoteAET();
        }
        protected string RaiseRetrieveLocalAET()
        {
            return RetrieveLocalAET();
        }
        protected bool RaiseRetrieveRemoteIPAddress(out string theRemoteIPAddress)
        {
            return RetrieveRemoteIPAddress(out theRemoteIPAddress);
        }
        protected int RaiseRetrieveAssociationId()
        {
            return RetrieveAssociationId();
        }
        protected uint RaiseRetrieveMaxPDUSize()
        {
            return RetrieveMaxPDUSize();
        }
        protected string RaiseRetrieveTransferSyntaxName(byte thePresentationContextId)
        {
            return RetrieveTransferSyntaxName(thePresentationContextId);
        }
        protected byte RaiseRetrievePresentationContextId(string theAffectedSOPClassUID, string thePreferredTransferSyntaxUID)
        {
            return RetrievePresentationContextId(theAffectedSOPClassUID, thePreferredTransferSyntaxUID);
        }
        protected bool RaisePDataRequest(List<PresentationDataValueItem> thePresentationDataValueItems)
        {
            return PDataRequest(thePresentationDataValueItems);
        }
        protected bool RaiseCheckPDataResponse(out List<PresentationDataValueItem> thePresentationDataValueItems)
        {
            return CheckPDataResponse(out thePresentationDataValueItems);
        }

    }
}
