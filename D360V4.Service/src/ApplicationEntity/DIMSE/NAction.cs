/*
 * Carries out one N-ACTION exchange in either role, keeping the requestor's request and
 * confirmation and the acceptor's indication and response in separate field pairs. As requestor,
 * IssueRequestPrimitive sends the command and any data set, ManageConfirmationPrimitive stores the
 * reply, and ManageDataIndication attaches a following data set, after which TaskCompleted turns
 * true. As acceptor, ManageIndicationPrimitive stores the incoming request; when its data set
 * arrives through ManageDataIndication, the ExecuteNAction handler runs and IssueResponsePrimitive
 * sends back a success or resource-limitation response. Each stored primitive or data set is
 * followed by RegisterSignalFromRemote.
 */
using System;
using System.Collections.Generic;

using D360V4.Core;

using Taldaro.Logger.Core;

using D360V4.Service.ApplicationEntity;
using D360V4.Service.ApplicationEntity.DIMSE;
using D360V4.Service.UpperLayer.PDU.Items;
using D360V4.Core.Data;
using D360V4.Service.ApplicationEntity.DIMSE.StatusTypes;

namespace D360V4.Service.ApplicationEntity.DIMSE {
	internal class NAction : DIMSEServiceBase2 {

		/// <summary>
		/// The handler receives the request's SOP class UID, SOP instance UID and data set.
		/// Returning true means success, and the out value becomes the response data set; returning
		/// false produces a resource-limitation response.
		/// </summary>
		internal delegate Boolean ExecuteNActionEventHandler(string theRequestedSOPClassUID, String theRequestedSOPInstanceUID, Dataset theDataSet, out Dataset theResult);

		internal event ExecuteNActionEventHandler ExecuteNAction;

		/// <summary>
		/// Invokes the event directly, so a handler must be attached before acceptor data arrives.
		/// Without one the call throws, the catch in ManageDataIndication only logs it, and no
		/// response goes out.
		/// </summary>
		private Boolean RaiseExecuteNAction(string theRequestedSOPClassUID, String theRequestedSOPInstanceUID, Dataset theDataSet, out Dataset theResult) {
			return ExecuteNAction(theRequestedSOPClassUID, theRequestedSOPInstanceUID, theDataSet, out theResult);
		}

		/// <summary>
		/// Acceptor side: the last received request and the response sent for it.
		/// ResetAcceptorState clears both together.
		/// </summary>
		NActionRequest ourAcceptorIndication = null;
		NActionResponse ourAcceptorResponse = null;

		/// <summary>
		/// Requestor side: the request last sent and the confirmation received for it.
		/// ResetRequestorState clears both at the start of each new request.
		/// </summary>
		NActionRequest ourRequestorRequest = null;
		NActionResponse ourRequestorConfirmation = null;

		internal NActionRequest AcceptorIndication {
			get { return ourAcceptorIndication; }
		}

		internal NActionResponse AcceptorResponse {
			get { return ourAcceptorResponse; }
		}

		internal NActionRequest RequestorRequest {
			get { return ourRequestorRequest; }
		}

		internal NActionResponse RequestorConfirmation {
			get { return ourRequestorConfirmation; }
		}

		internal NAction(AEDIMSEExchanger.Roles theRole)
			: base(theRole) { }

		/// <summary>
		/// The requestor side counts as done once the confirmation primitive has arrived and, when
		/// it announced a data set, once that data set has too.
		/// </summary>
		internal override bool TaskCompleted() {
			// Example: a confirmation with DataSetFollows true and Data still null gives false.
			// Once ManageDataIndication fills Data it gives true. A confirmation with
			// DataSetFollows false gives true at once.
			if (ourRequestorConfirmation != null && (ourRequestorConfirmation.Data != null || !ourRequestorConfirmation.DataSetFollows)) {
				return true;
			} else {
				return false;
			}
		}

		/// <summary>
		/// The acceptor side is checked first, so while an indication is held its requested SOP
		/// class is reported even if a requestor request also exists. With neither side held the
		/// call throws.
		/// </summary>
		internal override String AffectedSOPClassUID() {
			if (ourAcceptorIndication != null) {
				return ourAcceptorIndication.RequestedSOPClassUID.ToString();
			}
			else if (ourRequestorRequest != null) {
				return ourRequestorRequest.RequestedSOPClassUID.ToString();
			}
			else {
				throw new InvalidOperationException();
			}
		}

		private void ResetRequestorState() {
			try {
				Logger.LogEvent(LogLevels.logDEBUG, "{1631912B-A5C9-4e72-8DAC-2DF260139FD6}", LogCodes.METHOD_DESCRIPTION, LogModules.N_ACTION, "Resetting Requestor State", null);
				ourRequestorRequest = null;
				ourRequestorConfirmation = null;
			}
			catch (Exception ex) {
				Logger.LogEvent(LogLevels.logERROR, "{0B0ABCBA-5077-41f5-ABD4-39C4D47D57AF}", LogCodes.UNEXPECTED_METHOD_EXCEPTION, LogModules.N_ACTION, ex.Message, null);
			}
		}

		internal Boolean IssueRequestPrimitive(NActionRequest theNActionRequest) {
			try {
				Logger.LogEvent(LogLevels.logDEBUG, "{4986B85D-822A-4bb4-99FE-5A7AD70A3E5F}", LogCodes.METHOD_DESCRIPTION, LogModules.N_ACTION, "Issuing N-ACTION-RQ Primitive", null);

				// Clearing the old confirmation first keeps TaskCompleted from reporting a
				// previous exchange as done for this one.
				ResetRequestorState();

				ourRequestorRequest = theNActionRequest;

				MessageCommand2 theMessageCommand = new MessageCommand2(true, theNActionRequest.ToDataset());

				List<PresentationDataValueItem> theDataItems = new List<PresentationDataValueItem>();
				// The presentation context is chosen by the requested SOP class, and the same id
				// later picks the transfer syntax used to encode the data set.
				byte presentationContextId = RaiseRetrievePresentationContextId(ourRequestorRequest.RequestedSOPClassUID.ToString(), null);
				theDataItems.Add(new PresentationDataValueItem(presentationContextId, theMessageCommand));

				// The data set goes out only after the command succeeds; if the command send fails
				// the method returns false.
				if (RaisePDataRequest(theDataItems)) {
					if (ourRequestorRequest.Data != null) {
						System.IO.MemoryStream theMemoryStream = new System.IO.MemoryStream();
						D360V4.Core.Data.IO.GenericStream newGenericStream = new D360V4.Core.Data.IO.GenericStream(theMemoryStream);

						String transferSyntaxName = RaiseRetrieveTransferSyntaxName(presentationContextId);
						D360V4.Core.Data.IO.DatasetWriter newDatasetWriter = new D360V4.Core.Data.IO.DatasetWriter(newGenericStream, TransferSyntaxConverter.GetDataElementStructure(transferSyntaxName), TransferSyntaxConverter.GetDataElementEncoding(transferSyntaxName));

						newDatasetWriter.WriteDataset(ourRequestorRequest.Data);

						// Rewinds the stream after writing so SendPDUs reads the encoded data set
						// from its start.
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
				// Any exception, including one raised while encoding, is logged and reported as
				// false.
				Logger.LogEvent(LogLevels.logERROR, "{A58C9912-5DC2-4a36-A117-641A48D60F3A}", LogCodes.UNEXPECTED_METHOD_EXCEPTION, LogModules.N_ACTION, ex.Message, null);
				return false;
			}
		}

		internal void ManageConfirmationPrimitive(NActionResponse theNActionResponse) {
			try {
				Logger.LogEvent(LogLevels.logDEBUG, "{4507CDB2-18B6-4219-B94E-80F484D0E604}", LogCodes.METHOD_DESCRIPTION, LogModules.N_ACTION, "...", null);

				// The requestor state is not reset here, so this confirmation pairs with the
				// request stored by IssueRequestPrimitive.
				ourRequestorConfirmation = theNActionResponse;

				RegisterSignalFromRemote();
			}
			catch (Exception ex) {
				Logger.LogEvent(LogLevels.logERROR, "{91D8EE6C-E7CB-447c-995C-E1C5A2D11336}", LogCodes.UNEXPECTED_METHOD_EXCEPTION, LogModules.N_ACTION, ex.Message, null);
			}
		}

		private void ManageConfirmationData(MessageData theMessageData, byte thePresentationContextId) {
			// Setting Data on the stored confirmation is what lets TaskCompleted turn true when a
			// data set was announced.
			ourRequestorConfirmation.Data = GetDatasetFromMessageData(theMessageData, thePresentationContextId);
		}

		private void ResetAcceptorState() {
			try {
				Logger.LogEvent(LogLevels.logDEBUG, "{B3775C35-4D05-402E-B2DB-3E140A99977E}", LogCodes.METHOD_DESCRIPTION, LogModules.N_ACTION, "Resetting acceptor state", null);
				ourAcceptorIndication = null;
				ourAcceptorResponse = null;
			}
			catch (Exception ex) {
				Logger.LogEvent(LogLevels.logERROR, "{B05E01AA-D59C-4B6F-AD2D-528F91749421}", LogCodes.UNEXPECTED_METHOD_EXCEPTION, LogModules.N_ACTION, ex.Message, null);
			}
		}

		internal void ManageIndicationPrimitive(NActionRequest theNActionRequest) {
			try {
				Logger.LogEvent(LogLevels.logDEBUG, "{980542B7-02A4-4974-941D-60A2C1123EE4}", LogCodes.METHOD_DESCRIPTION, LogModules.N_ACTION, "Managing N-ACTION Indication Primitive", null);
				// Resetting first drops the response sent for any earlier indication, so
				// AcceptorResponse always belongs to the current request.
				ResetAcceptorState();
				ourAcceptorIndication = theNActionRequest;
				RegisterSignalFromRemote();
			}
			catch (Exception ex) {
				Logger.LogEvent(LogLevels.logERROR, "{B48698DC-4959-47E4-9C3F-A86878A51F04}", LogCodes.UNEXPECTED_METHOD_EXCEPTION, LogModules.N_ACTION, ex.Message, null);
			}
		}

		private void ManageIndicationData(MessageData theMessageData, byte thePresentationContextId) {
			ourAcceptorIndication.Data = GetDatasetFromMessageData(theMessageData, thePresentationContextId);

			Dataset theDataSet = null;
			// The response copies the request's SOP class UID, message ID, SOP instance UID and
			// action type ID. Only the status and the data set differ between the two branches.
			if (!(RaiseExecuteNAction(ourAcceptorIndication.RequestedSOPClassUID.ToString(),
													ourAcceptorIndication.RequestedSOPInstanceUID.ToString(),
													ourAcceptorIndication.Data, out theDataSet))) {
				StatusResourceLimitation theStatusResourceLimitation = new StatusResourceLimitation();
				// A false return sends no data set, only the resource-limitation status.
				NActionResponse theNActionResponse = new NActionResponse(ourAcceptorIndication.RequestedSOPClassUID.ToString(), ourAcceptorIndication.MessageID.ToUShort(), ourAcceptorIndication.RequestedSOPInstanceUID.ToString(), ourAcceptorIndication.ActionTypeID.ToUShort(), null, theStatusResourceLimitation);
				IssueResponsePrimitive(theNActionResponse, thePresentationContextId);
			} else {
				StatusSuccess theStatusSuccess = new StatusSuccess();
				// theDataSet may be null here; IssueResponsePrimitive then sends the command
				// alone.
				NActionResponse theNActionResponse = new NActionResponse(ourAcceptorIndication.RequestedSOPClassUID.ToString(), ourAcceptorIndication.MessageID.ToUShort(), ourAcceptorIndication.RequestedSOPInstanceUID.ToString(), ourAcceptorIndication.ActionTypeID.ToUShort(), theDataSet, theStatusSuccess);
				IssueResponsePrimitive(theNActionResponse, thePresentationContextId);
			}
		}

		internal void IssueResponsePrimitive(NActionResponse theNActionResponse, byte thePresentationContextId) {
			try {
				Logger.LogEvent(LogLevels.logDEBUG, "{0D4E688F-29FB-4E9B-A010-56A6D5D7ED7E}", LogCodes.METHOD_DESCRIPTION, LogModules.N_ACTION, "...", null);
				ourAcceptorResponse = theNActionResponse;

				// Captured before sending; a data set goes out only after the command send
				// succeeds.
				bool hasData = ourAcceptorResponse.Data != null;

				MessageCommand2 theMessageCommand = new MessageCommand2(true, theNActionResponse.ToDataset());

				List<PresentationDataValueItem> theDataItems = new List<PresentationDataValueItem>();
				// The command and the transfer syntax lookup both use the stored indication's
				// presentation context id.
				theDataItems.Add(new PresentationDataValueItem(ourAcceptorIndication.PresentationContextId, theMessageCommand));

				if (RaisePDataRequest(theDataItems)) {
					if (hasData == true) {
						// Write dataset to a memory stream so we can chunk in correctly
						System.IO.MemoryStream theMemoryStream = new System.IO.MemoryStream();
						D360V4.Core.Data.IO.GenericStream newGenericStream = new D360V4.Core.Data.IO.GenericStream(theMemoryStream);

						String transferSyntaxName = RaiseRetrieveTransferSyntaxName(ourAcceptorIndication.PresentationContextId);
						D360V4.Core.Data.IO.DatasetWriter newDatasetWriter = new D360V4.Core.Data.IO.DatasetWriter(newGenericStream, TransferSyntaxConverter.GetDataElementStructure(transferSyntaxName), TransferSyntaxConverter.GetDataElementEncoding(transferSyntaxName));

						newDatasetWriter.WriteDataset(ourAcceptorResponse.Data);

						newGenericStream.Position = 0;
						SendPDUs(theMemoryStream, null);
					}
				}
			}
			catch (Exception ex) {
				Logger.LogEvent(LogLevels.logERROR, "{0A9B6ABD-296C-40DB-9E32-D69D9E1A8EFB}", LogCodes.UNEXPECTED_METHOD_EXCEPTION, LogModules.N_ACTION, ex.Message, null);
			}
		}

		internal override void ManageDataIndication(MessageData theData, byte thePresentationContextId) {
			try {
				Logger.LogEvent(LogLevels.logDEBUG, "{3F714BE3-89B2-43a3-8627-6765F59B0B39}", LogCodes.METHOD_DESCRIPTION, LogModules.N_ACTION, "...", null);

				// A held request together with a received confirmation means the requestor side is
				// awaiting data, and this check wins over the acceptor check. Otherwise a held
				// indication takes the data; with neither, the throw is logged by the catch below.
				if ((ourRequestorRequest != null) && (ourRequestorConfirmation != null)) {
					ManageConfirmationData(theData, thePresentationContextId);
				} else if (ourAcceptorIndication != null) {
					ManageIndicationData(theData, thePresentationContextId);
				} else {
					throw new InvalidOperationException();
				}

				// Reached only when the data was handled without an exception; a throw above skips
				// the signal.
				RegisterSignalFromRemote();
			}
			catch (Exception ex) {
				Logger.LogEvent(LogLevels.logERROR, "{BB0E3C6F-72BC-4352-A358-4738E6AE587B}", LogCodes.UNEXPECTED_METHOD_EXCEPTION, LogModules.N_ACTION, ex.Message, null);
			}
		}
	}
}
