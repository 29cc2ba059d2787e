/*
 * Negotiates DICOM associations for one local AET. It checks incoming association parameters:
 * application context name, called and calling AET, and proposed presentation contexts. It also
 * drives outgoing associate, release and abort requests. None of the network work happens here:
 * each step is raised as an event, and the handler issues the request, waits for the confirmation,
 * or supplies the PDU size, transfer syntax or presentation context id. Each method reports an
 * exception through UnexpectedError with its own call-point id and then rethrows it.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using Taldaro.Logger.Core;

using D360V4.Service.UpperLayer.Parameters;
using D360V4.Service.UpperLayer;
using D360V4.Core;
using D360V4.Service.TCPIP;

namespace D360V4.Service.ApplicationEntity
{
    /// <summary>
    /// This class can negotiate an association with another DICOM application.
    /// </summary>
    internal class AEAssociationNegotiator
    {
        /// <summary>
        /// Timeout in seconds, used by the Establish and Release overloads that take no timeout.
        /// Establish turns it into a TimeSpan of 00:00:10.
        /// </summary>
        public const int ASSOCIATION_DEFAULT_TIMEOUT = 10;

        #region PrivateMemberFields

        /// <summary>
        /// Set once by the constructor. EvaluateCalledAET accepts a called AET only when it equals
        /// this value.
        /// </summary>
        private String ourLocalAET;

        #endregion

        #region Constructors

        public AEAssociationNegotiator(String theLocalAET)
        {
            this.ourLocalAET = theLocalAET;
        }

        #endregion

        #region Events

        internal event UnexpectedErrorEventHandler UnexpectedError;
        internal delegate void UnexpectedErrorEventHandler(Exception theException, String theCallPointID);
        /// <summary>
        /// Unlike the other Raise helpers that return a value, this one checks for a subscriber
        /// first. With no listener the error is only rethrown by the caller, not reported.
        /// </summary>
        void RaiseUnexpectedError(Exception theException, String theCallPointID)
        {
            if (this.UnexpectedError != null)
                this.UnexpectedError(theException, theCallPointID);
        }

        internal event WaitAAssociateConfirmationEventHandler WaitAAssociateConfirmation;
        internal delegate void WaitAAssociateConfirmationEventHandler
                                    (TimeSpan theTimeout, out ServiceStack.EstablishingResult theEstablishingResult);
        /// <summary>
        /// Called without a null check, so a handler must be attached before Establish runs. The
        /// handler fills theEstablishingResult, and Establish returns that result unchanged.
        /// </summary>
        void RaiseWaitAAssociateConfirmation(TimeSpan theTimeout, out ServiceStack.EstablishingResult theEstablishingResult)
        {
            this.WaitAAssociateConfirmation(theTimeout, out theEstablishingResult);
        }

        internal event IssueAAssociateRequestEventHandler IssueAAssociateRequest;
        internal delegate Boolean IssueAAssociateRequestEventHandler
                                    (String theCalledAET, PresentationAddress theRemoteAddress, List<PresentationContextDefinitionListItem> thePresentationContextDefinitionList, out String theErrorMessage);
        /// <summary>
        /// Requires a subscriber. A false return makes Establish stop with RequestFailure before it
        /// waits for any confirmation.
        /// </summary>
        Boolean RaiseIssueAAssociateRequest(String theCalledAET, PresentationAddress theRemoteAddress, List<PresentationContextDefinitionListItem> thePresentationContextDefinitionList, out String theErrorMessage)
        {
            return this.IssueAAssociateRequest(theCalledAET, theRemoteAddress, thePresentationContextDefinitionList, out theErrorMessage);
        }

        internal delegate void WaitAReleaseConfirmationEventHandler
                                    (TimeSpan theTimeout, out AReleaseRequestorConfirmation theConfirmation);

        internal event IssueAReleaseRequestEventHandler IssueAReleaseRequest;
        internal delegate Boolean IssueAReleaseRequestEventHandler(out String theErrorMessage);
        /// <summary>
        /// With no subscriber this returns false and a null message, which Release reports as
        /// RequestFailure instead of throwing.
        /// </summary>
        Boolean RaiseIssueAReleaseRequest(out String theErrorMessage)
        {
            if (IssueAReleaseRequest != null)
                return this.IssueAReleaseRequest(out theErrorMessage);
            theErrorMessage = null;
            return false;
        }

        internal event IssueAAbortRequestEventHandler IssueAAbortRequest;
        internal delegate Boolean IssueAAbortRequestEventHandler(out String theErrorMessage);
        /// <summary>
        /// There is no null check here, so Abort can only succeed with a handler attached. Without
        /// one, the resulting exception is reported through UnexpectedError and rethrown.
        /// </summary>
        Boolean RaiseIssueAAbortRequest(out String theErrorMessage)
        {
            return this.IssueAAbortRequest(out theErrorMessage);
        }

        internal event RetrieveMaxPDUSizeEventHandler RetrieveMaxPDUSize;
        internal delegate UInt32 RetrieveMaxPDUSizeEventHandler();
        /// <summary>
        /// Like the two Raise helpers after it, this calls its event directly and returns the
        /// handler's value. The matching Get method adds the report-and-rethrow wrapper.
        /// </summary>
        UInt32 RaiseRetrieveMaxPDUSize()
        {
            return this.RetrieveMaxPDUSize();
        }

        internal event RetrieveTransferSyntaxNameEventHandler RetrieveTransferSyntaxName;
        internal delegate String RetrieveTransferSyntaxNameEventHandler(Byte thePresentationContextId);
        String RaiseRetrieveTransferSyntaxName(Byte thePresentationContextId)
        {
            return this.RetrieveTransferSyntaxName(thePresentationContextId);
        }


        internal event RetrievePresentationContextIdEventHandler RetrievePresentationContextId;
        internal delegate Byte RetrievePresentationContextIdEventHandler(String theAffectedSOPClassUID, String thePreferredTransferSyntaxUID);
        Byte RaiseRetrievePresentationContextId(String theAffectedSOPClassUID, String thePreferredTransferSyntaxUID)
        {
            return this.RetrievePresentationContextId(theAffectedSOPClassUID, thePreferredTransferSyntaxUID);
        }

        #endregion

        #region InternalProperties

        public String LocalAET
        {
            get { return this.ourLocalAET; }
        }

        #endregion

        #region InternalMethods

        /// <summary>
        /// Sets theAccepted to true for any input, including null, and compares nothing against the
        /// negotiator's own state.
        /// </summary>
        internal void EvaluateCallingAET(String theAET, out Boolean theAccepted)
        {
            try
            {
                /* This negotiator accepts all AETs */
                theAccepted = true;
            }
            catch (Exception theError)
            {
                this.RaiseUnexpectedError(theError, "{B1E919BD-7B47-46ce-AD97-2E91A45C2D87}");
                throw theError;
            }
        }

        /// <summary>
        /// Builds one result item for each proposed presentation context, in the same order and
        /// with the same Id. A context whose abstract syntax Conformance does not support is
        /// rejected as ABSTRACT_SYNTAX_NOT_SUPPORTED, and this check comes first. Otherwise it is
        /// rejected as TRANSFER_SYNTAX_NOT_SUPPORTED when none of its transfer syntaxes is
        /// supported. An accepted context gets the first supported transfer syntax in the
        /// proposer's order, and a rejected one gets an empty name. An empty input list gives an
        /// empty result list.
        /// </summary>
        internal void EvaluatePresentationContext(List<PresentationContextDefinitionListItem> thePresentationContextDefinitionList, out List<PresentationContextDefinitionResultListItem> thePresentationContextDefinitionResultList)
        {
            try
            {
                thePresentationContextDefinitionResultList = new List<PresentationContextDefinitionResultListItem>();
                foreach (PresentationContextDefinitionListItem theContextItem in thePresentationContextDefinitionList)
                {
                    /* This negotiator saves all Transfer Syntaxes supported */
                    ArrayList theTransferSyntaxesSupported = new ArrayList();
                    // Keeps the proposer's order. For proposed syntaxes X, Y, Z where only Y and Z
                    // pass Conformance, the list becomes Y, Z, and Y is chosen further down.
                    foreach (String theTransferSyntaxName in theContextItem.TransferSyntaxNames)
                    {
                        if (Conformance.TransferSynyaxIsSupported(theTransferSyntaxName))
                            theTransferSyntaxesSupported.Add(theTransferSyntaxName);
                    }

                    /* This negotiator checks is the AbstractSyntaxName is supported */
                    Boolean theAbstractNameSupported = true;
                    if (!Conformance.AbstractSyntaxIsSupported(theContextItem.AbstractSyntaxName))
                        theAbstractNameSupported = false;

                    /* This negotiator defines the final Result */
                    PresentationContextDefinitionResultListItem.ResultTypes theResultType = PresentationContextDefinitionResultListItem.ResultTypes.ACCEPTANCE;
                    // The abstract syntax is checked first, so a context that fails both checks is
                    // reported as ABSTRACT_SYNTAX_NOT_SUPPORTED.
                    if (!theAbstractNameSupported)
                        theResultType = PresentationContextDefinitionResultListItem.ResultTypes.ABSTRACT_SYNTAX_NOT_SUPPORTED;
                    else if (theTransferSyntaxesSupported.Count == 0)
                        theResultType = PresentationContextDefinitionResultListItem.ResultTypes.TRANSFER_SYNTAX_NOT_SUPPORTED;

                    /* This negotiator gets the first supported Transfer Syntax */
                    String theSupportedTransferSyntaxName = "";
                    // Index 0 is only read on ACCEPTANCE, which requires at least one supported
                    // syntax, so it cannot be out of range.
                    if (theResultType == PresentationContextDefinitionResultListItem.ResultTypes.ACCEPTANCE)
                        theSupportedTransferSyntaxName = theTransferSyntaxesSupported[0].ToString();

                    /* Add the Presentation Context to the Output */
                    PresentationContextDefinitionResultListItem theContextResult = new PresentationContextDefinitionResultListItem(theContextItem.Id, theResultType, theSupportedTransferSyntaxName);
                    thePresentationContextDefinitionResultList.Add(theContextResult);
                }
            }
            catch (Exception theError)
            {
                this.RaiseUnexpectedError(theError, "{8707257B-215D-4ec6-AF72-0DD4DEC84C73}");
                throw theError;
            }
        }

        /// <summary>
        /// Uses ordinal string equality, so a null name or one that differs by even one character
        /// is refused.
        /// </summary>
        internal void EvaluateApplicationContextName(String theApplicationContextName, out Boolean theAccepted)
        {
            try
            {
                /* This negotiator accepts only the DICOM Application Context */
                theAccepted = (theApplicationContextName == "1.2.840.10008.3.1.1.1");
            }
            catch (Exception theError)
            {
                this.RaiseUnexpectedError(theError, "{EB28BA56-198C-4f98-9011-1790A0BAC0D3}");
                throw theError;
            }
        }

        /// <summary>
        /// Exact, case-sensitive comparison with no trimming, so a called AET with a trailing space
        /// does not match a local AET without one.
        /// </summary>
        internal void EvaluateCalledAET(String theAET, out Boolean theAccepted)
        {
            try
            {
                theAccepted = (theAET == this.ourLocalAET);
            }
            catch (Exception theError)
            {
                this.RaiseUnexpectedError(theError, "{79A184F6-42FF-4d89-BD05-C0EC32F92DFB}");
                throw theError;
            }
        }

        /// <summary>
        /// Passes the call to the RetrieveTransferSyntaxName handler. Any exception is reported and
        /// rethrown, including the one raised when no handler is attached.
        /// </summary>
        internal String GetTransferSyntaxName(Byte thePresentationContextId)
        {
            try
            {
                return this.RaiseRetrieveTransferSyntaxName(thePresentationContextId);
            }
            catch (Exception theError)
            {
                this.RaiseUnexpectedError(theError, "{9CD9328C-8C1B-4cf1-BDDC-5EA427F6B394}");
                throw theError;
            }
        }

        /// <summary>
        /// Works like GetTransferSyntaxName, but asks the handler for a presentation context id
        /// that matches a SOP class and a preferred transfer syntax.
        /// </summary>
        internal Byte GetPresentationContextId(String theAffectedSOPClassUID, String thePreferredTransferSyntaxUID)
        {
            try
            {
                return this.RaiseRetrievePresentationContextId(theAffectedSOPClassUID, thePreferredTransferSyntaxUID);
            }
            catch (Exception theError)
            {
                this.RaiseUnexpectedError(theError, "{CB76E045-673C-49ac-8271-F9539FDA107F}");
                throw theError;
            }
        }

        /// <summary>
        /// Returns whatever maximum PDU size the handler gives, with no check on its range.
        /// </summary>
        internal UInt32 GetMaxPDUSize()
        {
            try
            {
                return this.RaiseRetrieveMaxPDUSize();
            }
            catch (Exception theError)
            {
                this.RaiseUnexpectedError(theError, "{9FED960D-E2DC-496c-8395-D7F334CFFCE6}");
                throw theError;
            }
        }
        #endregion
        // Methods responsible for Associate/Release Process

        internal ServiceStack.EstablishingResult Establish(String theRemoteAET, PresentationAddress theRemoteAddress, List<PresentationContextDefinitionListItem> thePresentationContextDefinitionList, out String theErrorMessage)
        {
            // theRemoteAddress is read for the log before anything else happens, so it must not be
            // null.
            try
            {
                /* Log Method Call */
                Logger.LogEvent(LogLevels.logTRACE, "{1F29A8FE-3089-4d56-888F-3C2BE40090C8}", LogCodes.METHOD_DESCRIPTION,
                                 LogModules.ASSOC_AE_ASSNEGOTIATOR, "Establishing Association", new String[2] { "theRemoteAET=" + theRemoteAET, "theRemoteIPAddress=" + theRemoteAddress.IPAddress });

                // Uses the default timeout of 10 seconds.
                return this.Establish(AEAssociationNegotiator.ASSOCIATION_DEFAULT_TIMEOUT, theRemoteAET, theRemoteAddress, thePresentationContextDefinitionList, out theErrorMessage);
            }
            catch (Exception theError)
            {
                this.RaiseUnexpectedError(theError, "{1A43AD9B-CFD8-4b51-B9A5-8DD5902AF54B}");
                throw theError;
            }
        }
        /// <summary>
        /// Returns RequestFailure without waiting when the request cannot be issued. Otherwise it
        /// passes theTimeout, read as seconds, to the wait handler and returns the result that
        /// handler reports.
        /// </summary>
        internal ServiceStack.EstablishingResult Establish(Int32 theTimeout, String theRemoteAET, PresentationAddress theRemoteAddress, List<PresentationContextDefinitionListItem> thePresentationContextDefinitionList, out String theErrorMessage)
        {
            try
            {
                /* Issue Dicom Associate Request */
                if (!this.RaiseIssueAAssociateRequest(theRemoteAET, theRemoteAddress, thePresentationContextDefinitionList, out theErrorMessage))
                    return ServiceStack.EstablishingResult.RequestFailure;

                /* Wait Dicom Associate Confirmation (Accept, Reject...) */
                ServiceStack.EstablishingResult theEstablishingResult;
                // The TimeSpan arguments are days, hours, minutes and seconds, so a theTimeout of
                // 10 gives 00:00:10.
                this.RaiseWaitAAssociateConfirmation(new TimeSpan(0, 0, 0, theTimeout), out theEstablishingResult);

                return theEstablishingResult;
            }
            catch (Exception theError)
            {
                this.RaiseUnexpectedError(theError, "{D3F7B5FD-A67C-4737-B0D2-596C46A1A2AA}");
                throw theError;
            }
        }

        internal ServiceStack.ReleasingResult Release(out String theErrorMessage)
        {
            try
            {
                /* Log Method Call */
                Logger.LogEvent(LogLevels.logTRACE, "{30004F95-BDC2-4945-A664-AE3D1BC376B5}", LogCodes.METHOD_DESCRIPTION,
                                 LogModules.ASSOC_AE_ASSNEGOTIATOR, "Releasing Association", null);

                // Uses the default timeout of 10 seconds.
                return this.Release(AEAssociationNegotiator.ASSOCIATION_DEFAULT_TIMEOUT, out theErrorMessage);
            }
            catch (Exception theError)
            {
                this.RaiseUnexpectedError(theError, "{1A43AD9B-CFD8-4b51-B9A5-8DD5902AF54B}");
                throw theError;
            }
        }

        /// <summary>
        /// Here Success means only that the release request was issued. This method does not wait
        /// for a release confirmation.
        /// </summary>
        internal ServiceStack.ReleasingResult Release(Int32 theTimeout, out String theErrorMessage)
        {
            try
            {
                /* Log Method Call */
                Logger.LogEvent(LogLevels.logTRACE, "{153915A3-871E-4f18-9D58-23CEC5883AC9}", LogCodes.METHOD_DESCRIPTION,
                                 LogModules.ASSOC_AE_ASSNEGOTIATOR, "Releasing Association", null);

                /* Issue Dicom Release Request */
                if (!this.RaiseIssueAReleaseRequest(out theErrorMessage))
                    return ServiceStack.ReleasingResult.RequestFailure;

                return ServiceStack.ReleasingResult.Success;
            }
            catch (Exception theError)
            {
                this.RaiseUnexpectedError(theError, "{E3827BA3-4055-4bc4-816E-66D65EF0B077}");
                throw theError;
            }
        }

        /// <summary>
        /// Success means the abort request was issued. A false from the handler becomes
        /// RequestFailure, with the handler's message in theErrorMessage.
        /// </summary>
        internal ServiceStack.AbortingResult Abort(out String theErrorMessage)
        {
            try
            {
                /* Log Method Call */
                Logger.LogEvent(LogLevels.logTRACE, "{86B65A45-ED0B-4c85-A590-19968E579ACB}", LogCodes.METHOD_DESCRIPTION,
                                 LogModules.ASSOC_AE_ASSNEGOTIATOR, "Aborting Association", null);

                /* Issue Dicom Abort Request */
                if (!this.RaiseIssueAAbortRequest(out theErrorMessage))
                    return ServiceStack.AbortingResult.RequestFailure;

                return ServiceStack.AbortingResult.Success;
            }
            catch (Exception theError)
            {
                this.RaiseUnexpectedError(theError, "{B068A2EE-7F1F-4dc8-8303-40913D028FBB}");
                throw theError;
            }
        }
    }
}
