/*
 * Drives the upper-layer association protocol for one association: it builds A-ASSOCIATE,
 * A-RELEASE and A-ABORT primitives, hands them out through events, and takes in the peer's
 * indications and confirmations. Each Issue method calls the matching Prepare method to store a
 * request in its service object, then raises the primitive event with that stored object. As
 * acceptor, NotifyAAssociateIndication stores the indication, lets subscribers judge the AE
 * titles, application context and presentation contexts, and sends back an accept or a reject.
 * Failures are reported through UnexpectedError; most events are invoked without a null check, so
 * they need subscribers.
 */
using System;
using System.Collections.Generic;

using D360V4.Service.TCPIP;
using D360V4.Service.UpperLayer.PDU.Items;
using D360V4.Service.UpperLayer.Parameters;

namespace D360V4.Service.UpperLayer {

	internal class ULAssociationService {
		/// <summary>
		/// The three service objects keep the latest request, response, indication or confirmation
		/// of each kind; other code reads agreed values from them through these properties.
		/// </summary>
		private AAssociateService ourAssociateService;
		public AAssociateService AssociateService {
			get {
     			return this.ourAssociateService;
     		}
		}
		private AReleaseService ourReleaseService;
		public AReleaseService ReleaseService {
			get {
     			return this.ourReleaseService;
			}
		}
		private AAbortService ourAbortService;
		public AAbortService AbortService {
			get {
     			return this.ourAbortService;
			}
		}

		private PresentationAddress ourLocalIPAddress;
		public PresentationAddress LocalIPAddress {
			get {
     			return this.ourLocalIPAddress;
			}
		}

		/// <summary>
		/// Our own receive limit; GetUserInfo puts it into every outgoing association request and
		/// acceptance as a MaximumLengthSubItem.
		/// </summary>
		private UInt32 ourMaxPDUSize;
		public UInt32 MaxPDUSize {
			get {
     			return this.ourMaxPDUSize;
			}
		}
		
		/// <summary>
		/// The role is passed on to AAssociateService, which creates only its acceptor or requestor
		/// part; the release and abort services are created for both roles.
		/// </summary>
		internal ULAssociationService(bool theActAsAcceptor, PresentationAddress theLocalAddress, UInt32 theMaxPDUSize) {
			this.ourLocalIPAddress			= theLocalAddress;
			this.ourMaxPDUSize				= theMaxPDUSize;
			this.ourAssociateService		= new AAssociateService(theActAsAcceptor);
			this.ourReleaseService			= new AReleaseService();
			this.ourAbortService			= new AAbortService();
		}


		
		internal delegate void UnexpectedErrorEventHandler(Exception theException, System.String theCallPointID);
		internal event UnexpectedErrorEventHandler UnexpectedError;

		/// <summary>
		/// UnexpectedError is the only event checked for subscribers before raising; the other
		/// Raise methods call their events directly.
		/// </summary>
		private void RaiseUnexpectedError(Exception theException, System.String theCallPointID) {
			if (UnexpectedError != null) {
				UnexpectedError(theException, theCallPointID);
			}
		}
		
		internal delegate void AAssociateAcceptorIsReadyEventHandler();
		internal event AAssociateAcceptorIsReadyEventHandler AAssociateAcceptorIsReady;

		private void RaiseAAssociateAcceptorIsReady() {
			this.AAssociateAcceptorIsReady();
		}
		
		/// <summary>
		/// Request events return whether sending succeeded and fill an error message; the Issue
		/// methods pass both back to their caller unchanged.
		/// </summary>
		internal delegate bool AAssociateRequestPrimitiveEventHandler(AAssociateRequestorRequest theAAssociateRequestorRequest, out string theErrorMessage);
		internal event AAssociateRequestPrimitiveEventHandler AAssociateRequestPrimitive;

		private bool RaiseAAssociateRequestPrimitive(AAssociateRequestorRequest theAAssociateRequestorRequest, out string theErrorMessage) {
			return this.AAssociateRequestPrimitive(theAAssociateRequestorRequest, out theErrorMessage);
		}
		
		/// <summary>
		/// The boolean results of the response events are ignored by the Notify methods that raise
		/// them.
		/// </summary>
		internal delegate bool AAssociateResponseACPrimitiveEventHandler(AAssociateAcceptorResponseAC theAAssociateAcceptorResponseAC);
		internal event AAssociateResponseACPrimitiveEventHandler AAssociateResponseACPrimitive;

		private bool RaiseAAssociateResponseACPrimitive(AAssociateAcceptorResponseAC theAAssociateAcceptorResponseAC) {
			return this.AAssociateResponseACPrimitive(theAAssociateAcceptorResponseAC);
		}

		internal delegate bool AAssociateResponseRJPrimitiveEventHandler(AAssociateAcceptorResponseRJ theAAssociateAcceptorResponseRJ);
		internal event AAssociateResponseRJPrimitiveEventHandler AAssociateResponseRJPrimitive;

		private bool RaiseAAssociateResponseRJPrimitive(AAssociateAcceptorResponseRJ theAAssociateAcceptorResponseRJ) {
			return this.AAssociateResponseRJPrimitive(theAAssociateAcceptorResponseRJ);
		}

		internal delegate bool AReleaseRequestPrimitiveEventHandler(AReleaseRequestorRequest theAReleaseRequestorRequest, out string theErrorMessage);
		internal event AReleaseRequestPrimitiveEventHandler AReleaseRequestPrimitive;

		private bool RaiseAReleaseRequestPrimitive(AReleaseRequestorRequest theAReleaseRequestorRequest, out string theErrorMessage) {
			return this.AReleaseRequestPrimitive(theAReleaseRequestorRequest, out theErrorMessage);
		}

		internal delegate bool AReleaseResponsePrimitiveEventHandler(AReleaseAcceptorResponse theAReleaseAcceptorResponse);
		internal event AReleaseResponsePrimitiveEventHandler AReleaseResponsePrimitive;

		private bool RaiseAReleaseResponsePrimitive(AReleaseAcceptorResponse theAReleaseAcceptorResponse) {
			return this.AReleaseResponsePrimitive(theAReleaseAcceptorResponse);
		}

		internal delegate bool AAbortRequestPrimitiveEventHandler(AAbortRequestorRequest theAAbortRequestorRequest, out string theErrorMessage);
		internal event AAbortRequestPrimitiveEventHandler AAbortRequestPrimitive;

		private bool RaiseAAbortRequestPrimitive(AAbortRequestorRequest theAAbortRequestorRequest, out string theErrorMessage) {
			return this.AAbortRequestPrimitive(theAAbortRequestorRequest, out theErrorMessage);
		}
		
		/// <summary>
		/// PrepareAAssociateResponse always raises the calling AE title, called AE title and
		/// application context name checks, and the presentation context one only when all three
		/// pass.
		/// </summary>
		internal delegate void EvaluateCallingAETEventHandler(System.String theAET, out bool theAccepted);
		internal event EvaluateCallingAETEventHandler EvaluateCallingAET;

		internal delegate void EvaluateCalledAETEventHandler(System.String theAET, out bool theAccepted);
		internal event EvaluateCalledAETEventHandler EvaluateCalledAET;

		internal delegate void EvaluateApplicationContextNameEventHandler(System.String theApplicationContextName, out bool theAccepted);
		internal event EvaluateApplicationContextNameEventHandler EvaluateApplicationContextName;

		/// <summary>
		/// The handler's result list goes unchanged into the acceptance response.
		/// </summary>
		internal delegate void EvaluatePresentationContextEventHandler(List<PresentationContextDefinitionListItem> thePresentationContextDefinitionList, out List<PresentationContextDefinitionResultListItem> thePresentationContextDefinitionResultList);
		internal event EvaluatePresentationContextEventHandler EvaluatePresentationContext;

		private void RaiseEvaluateCallingAET(System.String theAET, out bool theAccepted) {
			this.EvaluateCallingAET(theAET, out theAccepted);
		}

		private void RaiseEvaluateCalledAET(System.String theAET, out bool theAccepted) {
			this.EvaluateCalledAET(theAET, out theAccepted);
		}

		private void RaiseEvaluateApplicationContextName(System.String theApplicationContextName, out bool theAccepted) {
			this.EvaluateApplicationContextName(theApplicationContextName, out theAccepted);
		}

		private void RaiseEvaluatePresentationContext(List<PresentationContextDefinitionListItem> thePresentationContextDefinitionList, out List<PresentationContextDefinitionResultListItem> thePresentationContextDefinitionResultList) {
			this.EvaluatePresentationContext(thePresentationContextDefinitionList, out thePresentationContextDefinitionResultList);
		}
		
		/// <summary>
		/// Returns false, with the exception text as message, when building or sending throws;
		/// otherwise the event's own result and message.
		/// </summary>
		internal bool IssueAAssociateRequest(System.String theCallingAET, System.String theCalledAET, PresentationAddress theRemoteAddress, List<PresentationContextDefinitionListItem> thePresentationContextDefinitionList, out string theErrorMessage) {
			try {
				// PrepareAAssociateRequest reports and rethrows its exceptions, so a failed build
				// ends in the catch below instead of passing Requestor.Request on.
				this.PrepareAAssociateRequest(theCallingAET, theCalledAET, theRemoteAddress, thePresentationContextDefinitionList);
				return (this.RaiseAAssociateRequestPrimitive(this.ourAssociateService.Requestor.Request, out theErrorMessage));
				
			} catch (Exception theException) {
				this.RaiseUnexpectedError(theException, "{0A5EB62A-8A27-40e6-B3C7-059D3F594AEB}");
				theErrorMessage = theException.Message;
				return false;
			}
		}


		internal bool IssueAReleaseRequest(out string theErrorMessage) {
			try {
				// PrepareAReleaseRequest reports its own errors without rethrowing, so the
				// primitive is still raised with whatever Request the release requestor holds
				// afterwards.
				this.PrepareAReleaseRequest();
				return (this.RaiseAReleaseRequestPrimitive(this.ourReleaseService.Requestor.Request, out theErrorMessage));
				
			} catch (Exception theException) {
				this.RaiseUnexpectedError(theException, "{6ECB2668-32A9-478c-9AD3-0D6AAC042A06}");
				theErrorMessage = theException.Message;
				return false;
			}
		}

		internal bool IssueAAbortRequest(out string theErrorMessage) {
			try {
				// Same pattern as release: a failure in PrepareAAbortRequest is reported there,
				// and the stored Request is raised anyway.
				this.PrepareAAbortRequest();
				return this.RaiseAAbortRequestPrimitive(this.ourAbortService.Requestor.Request, out theErrorMessage);
				
			} catch (Exception theException) {
				this.RaiseUnexpectedError(theException, "{9C9CB882-404D-4eef-A0CE-3473AFA585D6}");
				theErrorMessage = theException.Message;
				return false;
			}
		}


		internal void NotifyAAssociateIndication(AAssociateAcceptorIndication theAAssociateAcceptorIndication) {
			try {
				// The indication is stored first, because PrepareAAssociateResponse reads the AE
				// titles and contexts back from Acceptor.Indication.
				ourAssociateService.Acceptor.SetIndication(theAAssociateAcceptorIndication);
				// Raised before PrepareAAssociateResponse, so it fires even when the association
				// is then rejected.
				this.RaiseAAssociateAcceptorIsReady();
				this.PrepareAAssociateResponse();
				// A null ResponseAC means the request was rejected, so ResponseRJ is sent. If
				// PrepareAAssociateResponse fails, it rethrows and no response is sent.
				if (ourAssociateService.Acceptor.ResponseAC != null) {
					// The boolean returned by either send event is not checked here.
					this.RaiseAAssociateResponseACPrimitive(ourAssociateService.Acceptor.ResponseAC);
				} else {
					this.RaiseAAssociateResponseRJPrimitive(ourAssociateService.Acceptor.ResponseRJ);
				}
			} catch (Exception theException) {
				this.RaiseUnexpectedError(theException, "{423F4349-380F-467c-8815-34C4D326E26C}");
			}
		}

		internal void NotifyAAssociateConfirmationAC(AAssociateRequestorConfirmationAC theAAssociateRequestorConfirmationAC) {
			try {
				// Only passed to the requestor; no event is raised from here.
				ourAssociateService.Requestor.SetConfirmationAC(theAAssociateRequestorConfirmationAC);
			} catch (Exception theException) {
				this.RaiseUnexpectedError(theException, "{18319DE7-C17C-4e1b-9D47-8453A610A168}");
			}
		}

		internal void NotifyAAssociateConfirmationRJ(AAssociateRequestorConfirmationRJ theAAssociateRequestorConfirmationRJ) {
			try {
				ourAssociateService.Requestor.SetConfirmationRJ(theAAssociateRequestorConfirmationRJ);
			} catch (Exception theException) {
				this.RaiseUnexpectedError(theException, "{20614761-305E-4dc7-AC06-9DA85AE2D797}");
			}
		}

		
		internal void NotifyAReleaseIndication(AReleaseAcceptorIndication theAReleaseAcceptorIndication) {
			try {
				// Release is handled in three steps: store the indication, build the response,
				// then raise it; PrepareAReleaseResponse always builds the same accepting
				// response.
				ourReleaseService.Acceptor.SetIndication(theAReleaseAcceptorIndication);
				this.PrepareAReleaseResponse();
				this.RaiseAReleaseResponsePrimitive(ourReleaseService.Acceptor.Response);
			} catch (Exception theException) {
				this.RaiseUnexpectedError(theException, "{BB82711F-D811-4347-8405-BFEF0368FF0B}");
			}
		}

		internal void NotifyAReleaseConfirmation(AReleaseRequestorConfirmation theAReleaseRequestorConfirmation) {
			try {
				ourReleaseService.Requestor.SetConfirmation(theAReleaseRequestorConfirmation);
			} catch (Exception theException) {
				this.RaiseUnexpectedError(theException, "{C3AC3DA9-FE63-47f9-9760-130EAA1DAC78}");
			}
		}


		/// <summary>
		/// Abort indications, like confirmations, are only stored; nothing is sent back.
		/// </summary>
		internal void NotifyAAbortIndication(AAbortAcceptorIndication theAAbortAcceptorIndication) {
			try {
				ourAbortService.Acceptor.SetIndication(theAAbortAcceptorIndication);
			} catch (Exception theException) {
				this.RaiseUnexpectedError(theException, "{BB0F5C0E-745D-439b-A183-F0A7454B74D3}");
			}
		}
		
		/// <summary>
		/// Kept apart from NotifyAAbortIndication by using SetPIndication on the same acceptor
		/// object.
		/// </summary>
		internal void NotifyAPAbortIndication(AAbortAcceptorPIndication theAAbortAcceptorPIndication) {
			try {
				ourAbortService.Acceptor.SetPIndication(theAAbortAcceptorPIndication);
			} catch (Exception theException) {
				this.RaiseUnexpectedError(theException, "{D3D4A0A3-88F8-47ca-88C2-651214AD3E13}");
			}
		}

		// Output of
		// <= AAssociateAcceptor.SetResponseAC
		// <= AAssociateAcceptor.SetResponseRJ
		private void PrepareAAssociateResponse() {
			try {
				// Starts as ACCEPTED and is changed only by a failed check, so an indication that
				// passes all three checks is accepted.
				AAssociateService.ResultTypes theAssociationResult=AAssociateService.ResultTypes.ACCEPTED;
				byte theDiagnostic=0;
				bool theCallingAETOK=false;
				bool theCalledAETOK=false;
				bool theApplicationContextNameOK=false;
				// All three checks are raised before any result is decided, so each handler runs
				// even when an earlier one fails.
				this.RaiseEvaluateCallingAET(this.AssociateService.Acceptor.Indication.CallingAET, out theCallingAETOK);
				this.RaiseEvaluateCalledAET(this.AssociateService.Acceptor.Indication.CalledAET, out theCalledAETOK);
				this.RaiseEvaluateApplicationContextName(this.AssociateService.Acceptor.Indication.ApplicationContextName, out theApplicationContextNameOK);
				// Only the first failure in this order is reported: called AE title, then calling
				// AE title, then application context. Example: both titles unknown gives
				// REJECTED_PERMANENT with diagnostic 7 (CALLED_AE_TITLE_NOT_RECOGNIZED).
				if (!theCalledAETOK) {
					theAssociationResult=AAssociateService.ResultTypes.REJECTED_PERMANENT;
					theDiagnostic=AAssociateService.CALLED_AE_TITLE_NOT_RECOGNIZED;
				} else if (!theCallingAETOK) {
					theAssociationResult=AAssociateService.ResultTypes.REJECTED_PERMANENT;
					theDiagnostic=AAssociateService.CALLING_AE_TITLE_NOT_RECOGNIZED;
				} else if (!theApplicationContextNameOK) {
					theAssociationResult=AAssociateService.ResultTypes.REJECTED_PERMANENT;
					theDiagnostic=AAssociateService.APPLICATION_CONTEXT_NAME_NOT_SUPPORTED;
				}

				if (theAssociationResult == AAssociateService.ResultTypes.ACCEPTED) {
					List<PresentationContextDefinitionResultListItem> thePresentationContextDefinitionResultList=null;
					RaiseEvaluatePresentationContext(this.AssociateService.Acceptor.Indication.PresentationContextDefinitionList, out thePresentationContextDefinitionResultList);
					// The acceptance echoes the peer's AE titles from the indication and adds our
					// own user info, including MaxPDUSize.
					ourAssociateService.Acceptor.SetResponseAC(new AAssociateAcceptorResponseAC(
						/* Implicit since not implemented: theApplicationContextName */	"1.2.840.10008.3.1.1.1",
						/* Implicit since not implemented: theCallingAET */				this.AssociateService.Acceptor.Indication.CallingAET,
						/* Implicit since not implemented: theCalledAET */				this.AssociateService.Acceptor.Indication.CalledAET,
						/* Implicit since not implemented: theUserInfo */				GetUserInfo(),
						theAssociationResult,
						thePresentationContextDefinitionResultList
						));
				} else {
					// A rejection carries only the result and diagnostic; presentation contexts
					// are not evaluated on this path.
					ourAssociateService.Acceptor.SetResponseRJ(
						new AAssociateAcceptorResponseRJ(
							theAssociationResult,
							theDiagnostic
							));
				}
			} catch (Exception theException) {
				this.RaiseUnexpectedError(theException, "{ADEA3D3B-4BAA-415d-9494-768103266885}");
				// Rethrown so NotifyAAssociateIndication skips sending; the error is then reported
				// twice, here and again in the caller.
				throw;
			}
		}


		// Output of
		// <= AReleaseAcceptor.SetResponse
		private void PrepareAReleaseResponse() {
			try {
				// Set to accept release.
				ourReleaseService.Acceptor.SetResponse( 
					new AReleaseAcceptorResponse()
					);
			} catch (Exception theException) {
				// Not rethrown: NotifyAReleaseIndication still raises whatever Response the
				// release acceptor holds.
				this.RaiseUnexpectedError(theException, "{8C500650-E065-4db7-925E-0665E2B79BF4}");
			}
		}


		// Output of
		// <= AAssociateRequestor.SetRequest
		private void PrepareAAssociateRequest(string theCallingAET, string theCalledAET, PresentationAddress theRemoteAddress, List<PresentationContextDefinitionListItem> thePresentationContextDefinitionList) {
			// Exceptions are reported and rethrown here, so IssueAAssociateRequest can tell
			// that building the request failed.
			try {
				// Stores the request in the requestor; IssueAAssociateRequest then raises it from
				// there.
				ourAssociateService.Requestor.SetRequest(
					new AAssociateRequestorRequest(
					/* Implicit since not implemented: theApplicationContextName */		"1.2.840.10008.3.1.1.1",
														theCallingAET,
														theCalledAET,
					/* Implicit since not implemented: theUserInfo */					GetUserInfo(),
														this.ourLocalIPAddress,
														theRemoteAddress,
														thePresentationContextDefinitionList
														));
			} catch (Exception theException) {
				this.RaiseUnexpectedError(theException, "{B5622B02-11EE-473f-996F-92B2942D41AE}");
				throw;
			}
		}

		// Output of
		// <= AReleaseRequestor.SetRequest
		private void PrepareAReleaseRequest() {
			try {
				// The release request takes no parameters; each call stores a new one.
				ourReleaseService.Requestor.SetRequest(
					new AReleaseRequestorRequest(
					)
					);
			} catch (Exception theException) {
				this.RaiseUnexpectedError(theException, "{8AB96BC6-43E5-4127-933D-C62CF66D51CB}");
			}
		}

		// Output of
		// <= AAbortRequestor.SetRequest
		private void PrepareAAbortRequest() {
			try {
				ourAbortService.Requestor.SetRequest(
					new AAbortRequestorRequest(
					)
					);
			} catch (Exception theException) {
				this.RaiseUnexpectedError(theException, "{BED27326-C7E4-4a7c-82B4-91408C24F82D}");
			}
		}


		// Output of
		// <- PrepareAAssociateRequest
		// <- PrepareAAssociateResponse
		private List<IPDUAItem> GetUserInfo() {
			try {
				// Builds a new list on every call with three sub-items: our MaxPDUSize as a
				// MaximumLengthSubItem, then a fixed implementation class UID and a fixed version
				// name.
				return new List<IPDUAItem>(new IPDUAItem[] {
					new MaximumLengthSubItem(this.ourMaxPDUSize),
					new ImplementationClassUIDSubItem("1.3.6.1.4.1.35672.0.4.20.0"),
					new ImplementationVersionNameSubItem("D360-4-30-0"),
				});
			} catch (Exception theException) {
				this.RaiseUnexpectedError(theException, "{319CFD47-A861-4451-99AA-D49E27EF649B}");
				// On failure the request or response is built with a null user info list.
				return null;
			}
		}
	}

}
