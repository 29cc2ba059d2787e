/*
 * Relays presentation data value items for one association between the layer below and its user,
 * through events. Incoming data enters via NotifyPDataIndication, is stored in the PDataService
 * acceptor and is passed on through PDataIndication. Outgoing data enters via IssuePDataRequest,
 * is stored in the requestor and is handed to the PDataRequestPrimitive handler, whose bool
 * becomes the result. CheckPDataResponse polls the CheckPDataResponsePrimitive handler for a
 * reply. Failures inside these paths are reported through UnexpectedError with a fixed call-point
 * ID string instead of being thrown to the caller.
 */
using System;
using System.Collections.Generic;
using Taldaro.Logger.Core;
using D360V4.Core;
using D360V4.Service.TCPIP;
using D360V4.Service.UpperLayer.PDU;
using D360V4.Service.UpperLayer.PDU.Items;

namespace D360V4.Service.UpperLayer
{
    public class ULDataService
    {
        // Constructor
        public ULDataService()
        {
            // The one PDataService lives as long as this object; its acceptor and requestor keep
            // the indication and request set through them between calls.
            ourDataService = new PDataService();
        }

        // Delegates
        internal delegate void UnexpectedErrorEventHandler(Exception theException, string theCallPointID);
        internal delegate bool PDataRequestPrimitiveEventHandler(PDataRequestorRequest thePDataRequestorRequest);
        /// <summary>
        /// The handler returns true when a response is available and fills the out parameter;
        /// CheckPDataResponse reads items from it only in that case.
        /// </summary>
        internal delegate bool CheckPDataResponsePrimitiveEventHandler(out PDataRequestorResponse thePDataRequestorResponse);

        // Events
        internal event UnexpectedErrorEventHandler UnexpectedError;
        internal event PDataRequestPrimitiveEventHandler PDataRequestPrimitive;
        internal event CheckPDataResponsePrimitiveEventHandler CheckPDataResponsePrimitive;

        #region Providers
        /// <summary>
        /// This is the one raiser with a null check; with no UnexpectedError subscriber, reported
        /// errors are dropped.
        /// </summary>
        private void RaiseUnexpectedError(Exception theException, string theCallPointID)
        {
            // Invoke Event
            if (UnexpectedError != null)
            {
                UnexpectedError(theException, theCallPointID);
            }
        }

        /// <summary>
        /// Invoked without a null check, so a PDataRequestPrimitive handler must be attached; with
        /// none, the call throws and IssuePDataRequest reports it and returns false.
        /// </summary>
        private bool RaisePDataRequestPrimitive(PDataRequestorRequest thePDataRequestorRequest)
        {
            // Return
            return PDataRequestPrimitive(thePDataRequestorRequest);
        }

        /// <summary>
        /// Same precondition for CheckPDataResponsePrimitive; with no handler, CheckPDataResponse
        /// reports an error and outputs null.
        /// </summary>
        private bool RaiseCheckPDataResponsePrimitive(out PDataRequestorResponse thePDataRequestorResponse)
        {
            // Return
            return CheckPDataResponsePrimitive(out thePDataRequestorResponse);
        }
        #endregion

        #region PDataService
        // Delegates
        internal delegate void PDataIndicationEventHandler(List<PresentationDataValueItem> thePresentationDataValueItems);

        // Events
        internal event PDataIndicationEventHandler PDataIndication;

        /// <summary>
        /// Also unchecked; with no PDataIndication subscriber, NotifyPDataIndication ends in
        /// UnexpectedError.
        /// </summary>
        private void RaisePDataIndication(List<PresentationDataValueItem> thePresentationDataValueItems)
        {
            // Invoke Event
            PDataIndication(thePresentationDataValueItems);
        }

        /// <summary>
        /// The indication is stored first and its items are then read back from
        /// Acceptor.Indication, so subscribers get what the acceptor holds after SetIndication.
        /// </summary>
        internal void NotifyPDataIndication(PDataAcceptorIndication thePDataAcceptorIndication)
        {
            try
            {
                // Set Incoming Indication
                ourDataService.Acceptor.SetIndication(thePDataAcceptorIndication);

                // Raise PDataIndication
                RaisePDataIndication(ourDataService.Acceptor.Indication.PresentationDataValueItems);
            }
            catch (Exception ex)
            {
                // Raise UnexpectedError
                RaiseUnexpectedError(ex, "{E29E3E71-86F0-4643-B419-A72585614CC6}");
            }
        }

        /// <summary>
        /// Returns the handler's verdict; false also when anything on the way throws.
        /// </summary>
        internal bool IssuePDataRequest(List<PresentationDataValueItem> thePresentationDataValueItems)
        {
            try
            {
                // Prepare PDataRequest for OUTGOING transaction
                PreparePDataRequest(thePresentationDataValueItems);

                // Raise PDataRequestPrimitive
                return RaisePDataRequestPrimitive(ourDataService.Requestor.Request);
            }
            catch (Exception ex)
            {
                // Raise UnexpectedError
                RaiseUnexpectedError(ex, "{84AE4039-1E6A-43e8-A9E6-A31C8D00E20D}");

                // Return
                return false;
            }
        }

        /// <summary>
        /// On true the out list is the response's items; on false or any exception it is null, so
        /// callers must test the return before using the list.
        /// </summary>
        internal bool CheckPDataResponse(out List<PresentationDataValueItem> thePresentationDataValueItems)
        {
            try
            {
                // Main Request Response
                PDataRequestorResponse requestResponse = null;

                // Check Response
                if (RaiseCheckPDataResponsePrimitive(out requestResponse))
                {
                    // Outputs
                    thePresentationDataValueItems = requestResponse.PresentationDataValueItems;

                    // Return
                    return true;
                }
                else
                {
                    // Outputs
                    thePresentationDataValueItems = null;

                    // Return
                    return false;
                }
            }
            catch (Exception ex)
            {
                // Raise UnexpectedError
                RaiseUnexpectedError(ex, "{54C6F1B7-D26A-410e-B104-0C7D4D68DF60}");

                // Outputs
                thePresentationDataValueItems = null;

                // Return
                return false;
            }
        }

        /// <summary>
        /// Errors here are reported and not rethrown, so IssuePDataRequest still goes on to raise
        /// the primitive with whatever Requestor.Request then holds.
        /// </summary>
        private void PreparePDataRequest(List<PresentationDataValueItem> thePresentationDataValueItems)
        {
            try
            {
                // Set Request
                ourDataService.Requestor.SetRequest(new PDataRequestorRequest(thePresentationDataValueItems));
            }
            catch (Exception ex)
            {
                // Raise UnexpectedError
                RaiseUnexpectedError(ex, "{44286D92-453B-4d7e-973A-A3D3DFE9C477}");
            }
        }
        #endregion

        // Public Class Properties
        public PDataService DataService { get { return ourDataService; } }
        // Private Members
        private PDataService ourDataService;
    }
}
