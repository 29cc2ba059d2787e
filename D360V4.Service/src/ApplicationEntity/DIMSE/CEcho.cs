/*
 * Runs both sides of a C-ECHO exchange on top of DIMSEServiceBase2. As requestor,
 * IssueCECHORequestPrimitive clears earlier requestor state, stores a CEchoRequest and sends its
 * command set through the base class's P-DATA request. The peer's reply later arrives through
 * ManageCECHOConfirmationPrimitive, which stores it and signals the base; from then on
 * TaskCompleted reports true. As acceptor, ManageCECHOIndicationPrimitive stores the incoming
 * request and answers at once with a success response, reusing that request's message ID and
 * presentation context.
 */
using System;
using System.Collections.Generic;

using Taldaro.Logger.Core;

using D360V4.Core;
using D360V4.Service.ApplicationEntity.DIMSE.StatusTypes;
using D360V4.Service.UpperLayer.PDU.Items;

namespace D360V4.Service.ApplicationEntity.DIMSE
{
    class CEcho : DIMSEServiceBase2
    {
        #region private member variables

        /// <summary>
        /// IssueCECHOResponsePrimitive reads the SOP class UID, message ID and presentation context
        /// ID from this field, so it must be stored before a response is built.
        /// </summary>
        private CEchoRequest ourAcceptorIndication = null;
        private CEchoResponse ourAcceptorResponse = null;
        /// <summary>
        /// These two fields are the requestor pair. ResetRequestorState clears both before each new
        /// request, and a non-null confirmation is what TaskCompleted treats as the end of the
        /// exchange.
        /// </summary>
        private CEchoRequest ourRequestorRequest = null;
        private CEchoResponse ourRequestorConfirmation = null;

        #endregion

        #region public static member methods

        #endregion
        
        #region internal properties

        internal CEchoRequest AcceptorIndication
        {
            get
            {
                return ourAcceptorIndication;
            }
        }

        internal CEchoResponse AcceptorResponse
        {
            get
            {
                return ourAcceptorResponse;
            }
        }

        internal CEchoRequest RequestorRequest
        {
            get
            {
                return ourRequestorRequest;
            }
        }

        internal CEchoResponse RequestorConfirmation
        {
            get
            {
                return ourRequestorConfirmation;
            }
        }

        #endregion
        
        #region internal constructors

        internal CEcho(AEDIMSEExchanger.Roles theRole) : base(theRole)
        {
        }

        #endregion

        #region internal methods

        /// <summary>
        /// The acceptor-side request wins when one was received; otherwise the requestor's own
        /// request is used. With neither stored, for example before any echo was sent or received,
        /// the call throws InvalidOperationException.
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
            else
            {
                throw new System.InvalidOperationException();
            }
        }

        /// <summary>
        /// Only the requestor's confirmation counts here; acceptor-side fields never affect the
        /// result.
        /// </summary>
        internal override bool TaskCompleted()
        {
            if (ourRequestorConfirmation != null)
            {
                return true;
            }

            return false;
        }

        #endregion
        
        #region private static methods

        #endregion

        #region private methods

        private void ResetRequestorState()
        {
            try
            {
                Logger.LogEvent(LogLevels.eInformational, "{3CCEA772-DC11-4dd1-B0B8-E3410E9CDB19}", LogCodes.METHOD_DESCRIPTION, LogModules.C_ECHO, "Resetting requestor state");
                // Acceptor fields are left alone. Clearing the old confirmation keeps a previous
                // reply from making TaskCompleted report the new request as already done.
                ourRequestorRequest = null;
                ourRequestorConfirmation = null;
            }
            catch (Exception myException)
            {
                Logger.LogEvent(LogLevels.eError, "{5CE46D58-9F73-454d-A230-4DA544A9CB67}", LogCodes.UNEXPECTED_METHOD_EXCEPTION, LogModules.C_ECHO, myException.Message);
            }
        }

        #endregion

        #region public methods

        /// <summary>
        /// Returns true only when RaisePDataRequest accepts the P-DATA request; it does not wait
        /// for the reply. Any exception is logged and turned into false.
        /// </summary>
        public bool IssueCECHORequestPrimitive(ushort theMessageId, string theAffectedSOPClassUID)
        {
            try
            {
                Logger.LogEvent(LogLevels.eInformational, "{25411EA5-AB1E-4145-B3E3-65AC62E62411}", LogCodes.METHOD_DESCRIPTION, LogModules.C_ECHO, "Issuing C-ECHO-RQ Primitive", new string[] { "theMessageId=" + theMessageId, "theAffectedSOPClassUID=" + theAffectedSOPClassUID });
                ResetRequestorState();

                // The request is stored before sending, so AffectedSOPClassUID can answer while
                // the reply is outstanding.
                ourRequestorRequest = new CEchoRequest(theAffectedSOPClassUID, theMessageId);

                MessageCommand2 myMessageCommand = new MessageCommand2(true, ourRequestorRequest.ToDataset());

                List<PresentationDataValueItem> myPresentationDataValues = new List<PresentationDataValueItem>();
                // The presentation context ID is looked up by SOP class UID, and the whole command
                // travels as a single presentation data value.
                myPresentationDataValues.Add(new PresentationDataValueItem(RaiseRetrievePresentationContextId(theAffectedSOPClassUID, null), myMessageCommand));

                if (RaisePDataRequest(myPresentationDataValues) == true)
                {
                    return true;
                }

                return false;
            }
            catch (Exception myException)
            {
                Logger.LogEvent(LogLevels.eError, "{47900A4F-71E6-4cf4-B352-C9321BD0455E}", LogCodes.UNEXPECTED_METHOD_EXCEPTION, LogModules.C_ECHO, myException.Message);
                return false;
            }
        }

        internal void ManageCECHOConfirmationPrimitive(CEchoResponse theCEchoResponse)
        {
            try
            {
                Logger.LogEvent(LogLevels.eInformational, "{73F743FC-821A-49fd-BDCD-8547728B3846}", LogCodes.METHOD_DESCRIPTION, LogModules.C_ECHO, "Managing C-ECHO Confirmation Primitive");

                // The reply is stored before RegisterSignalFromRemote, so it is already visible
                // through RequestorConfirmation and TaskCompleted when the signal is registered.
                ourRequestorConfirmation = theCEchoResponse;

                RegisterSignalFromRemote();
            }
            catch (Exception myException)
            {
                Logger.LogEvent(LogLevels.eError, "{87944BC9-AC76-48a3-9EA8-CC81AB272C43}", LogCodes.UNEXPECTED_METHOD_EXCEPTION, LogModules.C_ECHO, myException.Message);
            }
        }

        internal void ManageCECHOIndicationPrimitive(CEchoRequest theCEchoRequest)
        {
            try
            {
                Logger.LogEvent(LogLevels.eInformational, "{DB557C76-A54F-4f0c-97D2-AA5BF5FB6E99}", LogCodes.METHOD_DESCRIPTION, LogModules.C_ECHO, "Managing C-ECHO Indication Primitive");

                ourAcceptorIndication = theCEchoRequest;

                // The answer is always success. A failure while sending it is logged inside
                // IssueCECHOResponsePrimitive and does not stop the signal below.
                IssueCECHOResponsePrimitive(new StatusSuccess());

                RegisterSignalFromRemote();
            }
            catch (Exception myException)
            {
                Logger.LogEvent(LogLevels.eError, "{846A28D6-532D-4076-B71B-E7ABB8F51D7C}", LogCodes.UNEXPECTED_METHOD_EXCEPTION, LogModules.C_ECHO, myException.Message);
            }
        }

        private void IssueCECHOResponsePrimitive(ICEchoStatus theCEchoStatus)
        {
            try
            {
                Logger.LogEvent(LogLevels.eInformational, "{7DA6D482-8FB2-4900-A962-EE37D058C1EA}", LogCodes.METHOD_DESCRIPTION, LogModules.C_ECHO, "Issuing C-ECHO Response Primitive");

                // The response echoes the request's SOP class UID and message ID, so the peer can
                // match it to the request it sent.
                ourAcceptorResponse = new CEchoResponse(ourAcceptorIndication.AffectedSOPClassUID.ToString(), ourAcceptorIndication.MessageID.ToUShort(), theCEchoStatus);

                MessageCommand2 myMessageCommand = new MessageCommand2(true, ourAcceptorResponse.ToDataset());
                List<PresentationDataValueItem> myPresentationDataValues = new List<PresentationDataValueItem>();
                // The response goes back on the presentation context the request arrived on,
                // rather than one looked up again.
                myPresentationDataValues.Add(new PresentationDataValueItem(ourAcceptorIndication.PresentationContextId, myMessageCommand));
                RaisePDataRequest(myPresentationDataValues);
            }
            catch (Exception myException)
            {
                Logger.LogEvent(LogLevels.eError, "{8CBB2ED3-6D31-4a80-B383-822E268C94D7}", LogCodes.UNEXPECTED_METHOD_EXCEPTION, LogModules.C_ECHO, myException.Message);
            }
        }

        internal override void ManageDataIndication(MessageData theData, byte thePresentationContextId)
        {
            try
            {
                Logger.LogEvent(LogLevels.eInformational, "{59F26049-2368-483f-BAE3-8E9DA0E8376C}", LogCodes.METHOD_DESCRIPTION, LogModules.C_ECHO, "...");

                // Any data message reaching this exchange is rejected. The exception is raised and
                // caught within this method, so it is only logged and the caller sees a normal
                // return.
                throw new InvalidOperationException();
            }
            catch (Exception myException)
            {
                Logger.LogEvent(LogLevels.eError, "{14FDC449-35AF-4d48-AC3E-548BDFB5B2E8}", LogCodes.UNEXPECTED_METHOD_EXCEPTION, LogModules.C_ECHO, myException.Message);
            }
        }
        
        #endregion
    }
}
