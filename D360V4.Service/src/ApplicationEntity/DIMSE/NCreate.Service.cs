/*
 * Carries out one N-CREATE exchange in either role, holding the requestor's request and
 * confirmation and the acceptor's indication and response in separate fields. As requestor,
 * IssueRequestPrimitive clears the earlier exchange, sends the command and then any data set, and
 * ManageConfirmationPrimitive stores the reply. ManageDataIndication then attaches the reply's
 * data set so TaskCompleted can turn true. On the acceptor side, ManageDataIndication stores an
 * arriving data set on the held indication, and each stored item is followed by
 * RegisterSignalFromRemote.
 */
using System;
using System.Collections.Generic;

using D360V4.Core;

using Taldaro.Logger.Core;

using D360V4.Service.ApplicationEntity;
using D360V4.Service.ApplicationEntity.DIMSE;
using D360V4.Service.UpperLayer.PDU.Items;
using D360V4.Core.Data;

namespace D360V4.Service.ApplicationEntity.DIMSE {
	internal partial class NCreate : DIMSEServiceBase2 {

		/// <summary>
		/// Acceptor side: the last received request and its response.
		/// </summary>
		NCreateRequest ourAcceptorIndication = null;
		NCreateResponse ourAcceptorResponse = null;

		/// <summary>
		/// Requestor side: the request last sent and its confirmation, both cleared by
		/// ResetRequestorState.
		/// </summary>
		NCreateRequest ourRequestorRequest = null;
		NCreateResponse ourRequestorConfirmation = null;

		internal NCreateRequest AcceptorIndication {
			get { return ourAcceptorIndication; }
		}

		internal NCreateResponse AcceptorResponse {
			get { return ourAcceptorResponse; }
		}

		internal NCreateRequest RequestorRequest {
			get { return ourRequestorRequest; }
		}

		internal NCreateResponse RequestorConfirmation {
			get { return ourRequestorConfirmation; }
		}

		internal NCreate(AEDIMSEExchanger.Roles theRole)
			: base(theRole) { }

		/// <summary>
		/// Completion waits for the confirmation primitive and, when it announced a data set, for
		/// that data set to be received.
		/// </summary>
		internal override bool TaskCompleted() {
			// Example: DataSetFollows true with Data null gives false until ManageConfirmationData
			// stores the data set; DataSetFollows false gives true as soon as the confirmation is
			// stored.
			if (ourRequestorConfirmation != null && (ourRequestorConfirmation.Data != null || !ourRequestorConfirmation.DataSetFollows)) {
				return true;
			} else {
				return false;
			}
		}

		/// <summary>
		/// Reports the request's affected SOP class, preferring the acceptor side; with neither
		/// side held the call throws.
		/// </summary>
		internal override String AffectedSOPClassUID() {
			if (ourAcceptorIndication != null) {
				return ourAcceptorIndication.AffectedSOPClassUID.ToString();
			}
			else if (ourRequestorRequest != null) {
				return ourRequestorRequest.AffectedSOPClassUID.ToString();
			}
			else {
				throw new InvalidOperationException();
			}
		}

		private void ResetRequestorState() {
			try {
				Logger.LogEvent(LogLevels.logDEBUG, "{B2046CB2-C890-459b-9260-0389FE766F3E}", LogCodes.METHOD_DESCRIPTION, LogModules.N_CREATE, "Resetting Requestor State", null);
				ourRequestorRequest = null;
				ourRequestorConfirmation = null;
			}
			catch (Exception ex) {
				Logger.LogEvent(LogLevels.logERROR, "{BF5D5117-BEC7-4b67-8D9E-1067FA2C2262}", LogCodes.UNEXPECTED_METHOD_EXCEPTION, LogModules.N_CREATE, ex.Message, null);
			}
		}

		internal Boolean IssueRequestPrimitive(NCreateRequest theNCreateRequest) {
			try {
				Logger.LogEvent(LogLevels.logDEBUG, "{3F81F13A-F04B-47f2-A136-67D47396C6A3}", LogCodes.METHOD_DESCRIPTION, LogModules.N_CREATE, "Issuing N-CREATE-RQ Primitive", null);

				// Clearing the previous confirmation first keeps TaskCompleted from treating an
				// old reply as this request's.
				ResetRequestorState();

				ourRequestorRequest = theNCreateRequest;

				MessageCommand2 theMessageCommand = new MessageCommand2(true, theNCreateRequest.ToDataset());

				List<PresentationDataValueItem> theDataItems = new List<PresentationDataValueItem>();
				// The context is looked up by affected SOP class, and its id also selects the
				// transfer syntax used to encode the data set.
				byte presentationContextId = RaiseRetrievePresentationContextId(ourRequestorRequest.AffectedSOPClassUID.ToString(), null);
				theDataItems.Add(new PresentationDataValueItem(presentationContextId, theMessageCommand));

				// The data set is written only after the command goes out; a failed command send
				// returns false.
				if (RaisePDataRequest(theDataItems)) {
					if (ourRequestorRequest.Data != null) {
						System.IO.MemoryStream theMemoryStream = new System.IO.MemoryStream();
						D360V4.Core.Data.IO.GenericStream newGenericStream = new D360V4.Core.Data.IO.GenericStream(theMemoryStream);

						String transferSyntaxName = RaiseRetrieveTransferSyntaxName(presentationContextId);
						D360V4.Core.Data.IO.DatasetWriter newDatasetWriter = new D360V4.Core.Data.IO.DatasetWriter(newGenericStream, TransferSyntaxConverter.GetDataElementStructure(transferSyntaxName), TransferSyntaxConverter.GetDataElementEncoding(transferSyntaxName));

						newDatasetWriter.WriteDataset(ourRequestorRequest.Data);

						// Rewound so SendPDUs reads the encoded bytes from the start.
						theMemoryStream.Position = 0;
						if (!(SendPDUs(theMemoryStream, null))) {
							return false;
						}
					}
				} else {
					return false;
				}

				return true;
			}
			catch (Exception ex) {
				Logger.LogEvent(LogLevels.logERROR, "{CEE8C41A-D822-4726-AE00-9C5BADAC8EE2}", LogCodes.UNEXPECTED_METHOD_EXCEPTION, LogModules.N_CREATE, ex.Message, null);
				return false;
			}
		}

		internal void ManageConfirmationPrimitive(NCreateResponse theNCreateResponse) {
			try {
				Logger.LogEvent(LogLevels.logDEBUG, "{342D373E-9BF5-42c6-8056-578149A21F0D}", LogCodes.METHOD_DESCRIPTION, LogModules.N_CREATE, "...", null);

				// Stored without a reset, so it pairs with the request kept by
				// IssueRequestPrimitive.
				ourRequestorConfirmation = theNCreateResponse;

				RegisterSignalFromRemote();
			}
			catch (Exception ex) {
				Logger.LogEvent(LogLevels.logERROR, "{51B8F468-19BD-4a4d-BD0F-B0FD89FE4259}", LogCodes.UNEXPECTED_METHOD_EXCEPTION, LogModules.N_CREATE, ex.Message, null);
			}
		}

		private void ManageConfirmationData(MessageData theMessageData, byte thePresentationContextId) {
			ourRequestorConfirmation.Data = GetDatasetFromMessageData(theMessageData, thePresentationContextId);
		}

		private void ManageIndicationData(MessageData theMessageData, byte thePresentationContextId) {
			// Decodes the data set with the presentation context it arrived on and stores the
			// result on the held indication.
			ourAcceptorIndication.Data = GetDatasetFromMessageData(theMessageData, thePresentationContextId);
		}

		internal override void ManageDataIndication(MessageData theData, byte thePresentationContextId) {
			try {
				Logger.LogEvent(LogLevels.logDEBUG, "{DBC4F62F-4977-414a-A81B-EA8F6B24A2A7}", LogCodes.METHOD_DESCRIPTION, LogModules.N_CREATE, "...", null);

				// A held request with a received confirmation routes the data to the confirmation
				// ahead of any acceptor indication. With neither side held, the throw is caught
				// and logged and no signal is raised.
				if ((ourRequestorRequest != null) && (ourRequestorConfirmation != null)) {
					ManageConfirmationData(theData, thePresentationContextId);
				} else if (ourAcceptorIndication != null) {
					ManageIndicationData(theData, thePresentationContextId);
				} else {
					throw new InvalidOperationException();
				}

				RegisterSignalFromRemote();
			}
			catch (Exception ex) {
				Logger.LogEvent(LogLevels.logERROR, "{779F3905-7ED1-4df2-B963-409FA5AC41D6}", LogCodes.UNEXPECTED_METHOD_EXCEPTION, LogModules.N_CREATE, ex.Message, null);
			}
		}
	}
}
