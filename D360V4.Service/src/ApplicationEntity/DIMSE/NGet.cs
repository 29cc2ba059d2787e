/*
 * Carries out one N-GET exchange in either role, keeping the requestor's and the acceptor's
 * request and response objects in separate fields. As requestor, IssueRequestPrimitive clears the
 * earlier exchange and sends only a command, and ManageConfirmationPrimitive stores the reply.
 * ManageDataIndication then attaches the reply's attribute data set so TaskCompleted can turn
 * true. Data that arrives while only an acceptor indication is held is refused by an exception,
 * which ManageDataIndication catches and logs.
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
	internal partial class NGet : DIMSEServiceBase2 {

		/// <summary>
		/// Acceptor side: the received request and its response.
		/// </summary>
		NGetRequest ourAcceptorIndication = null;
		NGetResponse ourAcceptorResponse = null;

		/// <summary>
		/// Requestor side: the request last sent and its confirmation, cleared together by
		/// ResetRequestorState.
		/// </summary>
		NGetRequest ourRequestorRequest = null;
		NGetResponse ourRequestorConfirmation = null;

		internal NGetRequest AcceptorIndication {
			get { return ourAcceptorIndication; }
		}

		internal NGetResponse AcceptorResponse {
			get { return ourAcceptorResponse; }
		}

		internal NGetRequest RequestorRequest {
			get { return ourRequestorRequest; }
		}

		internal NGetResponse RequestorConfirmation {
			get { return ourRequestorConfirmation; }
		}

		internal NGet(AEDIMSEExchanger.Roles theRole)
			: base(theRole) { }

		/// <summary>
		/// True once the confirmation primitive arrives and, when it announced an attribute data
		/// set, once that data set has followed.
		/// </summary>
		internal override bool TaskCompleted() {
			// Example: a reply that announces a data set stays incomplete while Data is null; a
			// reply with DataSetFollows false completes at once.
			if (ourRequestorConfirmation != null && (ourRequestorConfirmation.Data != null || !ourRequestorConfirmation.DataSetFollows)) {
				return true;
			} else {
				return false;
			}
		}

		/// <summary>
		/// Prefers the acceptor side's requested SOP class; with neither side held the call throws.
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
				Logger.LogEvent(LogLevels.logDEBUG, "{2A0D409F-6B6D-43da-94F0-0EC872AAA93C}", LogCodes.METHOD_DESCRIPTION, LogModules.N_GET, "...", null);
				ourRequestorRequest = null;
				ourRequestorConfirmation = null;
			}
			catch (Exception ex) {
				Logger.LogEvent(LogLevels.logERROR, "{A25E471C-CD11-49d7-AD35-4E25040E4882}", LogCodes.UNEXPECTED_METHOD_EXCEPTION, LogModules.N_GET, ex.Message, null);
			}
		}

		internal Boolean IssueRequestPrimitive(NGetRequest theNGetRequest) {
			try {
				Logger.LogEvent(LogLevels.logDEBUG, "{6243956C-FA47-4d8c-924A-C6DDBEE19F09}", LogCodes.METHOD_DESCRIPTION, LogModules.N_GET, "...", null);

				// Clearing the old confirmation first keeps TaskCompleted from counting a previous
				// reply.
				ResetRequestorState();

				ourRequestorRequest = theNGetRequest;

				MessageCommand2 theMessageCommand = new MessageCommand2(true, theNGetRequest.ToDataset());

				List<PresentationDataValueItem> theDataItems = new List<PresentationDataValueItem>();
				// The presentation context is chosen by the requested SOP class.
				byte presentationContextId = RaiseRetrievePresentationContextId(theNGetRequest.RequestedSOPClassUID.ToString(), null);
				theDataItems.Add(new PresentationDataValueItem(presentationContextId, theMessageCommand));

				// We shouldn't have any data for N-GET.RQ, so let's just send it
				// Returns false when the command send fails.
				return RaisePDataRequest(theDataItems);
			}
			catch (Exception ex) {
				Logger.LogEvent(LogLevels.logERROR, "{85E6B241-D93F-4321-9C7C-7B3F5B258C41}", LogCodes.UNEXPECTED_METHOD_EXCEPTION, LogModules.N_GET, ex.Message, null);
				return false;
			}
		}

		internal void ManageConfirmationPrimitive(NGetResponse theNGetResponse) {
			try {
				Logger.LogEvent(LogLevels.logDEBUG, "{E8B56FE0-7EE3-46f2-85BA-232ABF470570}", LogCodes.METHOD_DESCRIPTION, LogModules.N_GET, "...", null);

				// Stored without a reset, so it pairs with the request kept by
				// IssueRequestPrimitive.
				ourRequestorConfirmation = theNGetResponse;

				RegisterSignalFromRemote();
			}
			catch (Exception ex) {
				Logger.LogEvent(LogLevels.logERROR, "{AE723205-80C5-4d66-A8FB-CBD5DCB3BEC0}", LogCodes.UNEXPECTED_METHOD_EXCEPTION, LogModules.N_GET, ex.Message, null);
			}
		}

		private void ManageConfirmationData(MessageData theMessageData, byte thePresentationContextId) {
			// This data set arrives after the confirmation and is decoded with the presentation
			// context it came on.
			ourRequestorConfirmation.Data = GetDatasetFromMessageData(theMessageData, thePresentationContextId);
		}

		private void ManageIndicationData(MessageData theMessageData, byte thePresentationContextId) {
			// An N-GET request carries no data set, so data for an acceptor indication is refused.
			throw new InvalidOperationException();
		}

		internal override void ManageDataIndication(MessageData theData, byte thePresentationContextId) {
			try {
				Logger.LogEvent(LogLevels.logDEBUG, "{E07C0159-57C0-44ce-9838-53576468CF08}", LogCodes.METHOD_DESCRIPTION, LogModules.N_GET, "...", null);

				// The requestor check comes first, and data reaching the acceptor branch throws.
				// In either throw case the catch logs it and RegisterSignalFromRemote is skipped.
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
				Logger.LogEvent(LogLevels.logERROR, "{F65227D8-CFB5-4605-84B8-8850DBC518D5}", LogCodes.UNEXPECTED_METHOD_EXCEPTION, LogModules.N_GET, ex.Message, null);
			}
		}
	}
}
