/*
 * Immutable association request built by the local requestor. It holds the application context
 * name, the calling and called AE titles, the user information items, the calling and called
 * presentation addresses and the proposed presentation contexts. It has the same fields, in the
 * same order, as AAssociateAcceptorIndication, which the acceptor side reads. There are no
 * setters, so a changed request means building a new instance.
 */
using System.Collections.Generic;
using D360V4.Service.TCPIP;
using D360V4.Service.UpperLayer.PDU;
using D360V4.Service.UpperLayer.PDU.Items;
using D360V4.Service.UpperLayer.Parameters;
namespace D360V4.Service.UpperLayer
{
    public class AAssociateRequestorRequest
    {
        /// <summary>
        /// Each argument is stored by reference without null checks or copying. Changes made later
        /// to either list through the caller's reference are therefore visible through UserInfo and
        /// PresentationContextDefinitionList.
        /// </summary>
        public AAssociateRequestorRequest(string theApplicationContextName, string theCallingAET, string theCalledAET,
            List<IPDUAItem> theUserInfo, PresentationAddress theCallingPresentationAddress, PresentationAddress theCalledPresentationAddress,
            List<PresentationContextDefinitionListItem> thePresentationContextDefinitionList)
        {
            ourApplicationContextName = theApplicationContextName;
            ourCallingAET = theCallingAET;
            ourCalledAET = theCalledAET;
            ourUserInfo = theUserInfo;
            ourCallingPresentationAddress = theCallingPresentationAddress;
            ourCalledPresentationAddress = theCalledPresentationAddress;
            ourPresentationContextDefinitionList = thePresentationContextDefinitionList;
        }

        private string ourApplicationContextName;

        private string ourCallingAET;

        private string ourCalledAET;

        /// <summary>
        /// User information sub-items in the order passed in, each typed only as IPDUAItem.
        /// </summary>
        private List<IPDUAItem> ourUserInfo;

        private PresentationAddress ourCallingPresentationAddress;

        private PresentationAddress ourCalledPresentationAddress;

        /// <summary>
        /// Proposed presentation contexts exactly as supplied; duplicates and an empty list are
        /// kept as they are.
        /// </summary>
        private List<PresentationContextDefinitionListItem> ourPresentationContextDefinitionList;

        

        public string ApplicationContextName
        {
            get
            {
                return ourApplicationContextName;
            }
        }

        public string CallingAET
        {
            get
            {
                return ourCallingAET;
            }
        }

        public string CalledAET
        {
            get
            {
                return ourCalledAET;
            }
        }

        public List<IPDUAItem> UserInfo
        {
            get
            {
                return ourUserInfo;
            }
        }

        public PresentationAddress CallingPresentationAddress
        {
            get
            {
                return ourCallingPresentationAddress;
            }
        }

        public PresentationAddress CalledPresentationAddress
        {
            get
            {
                return ourCalledPresentationAddress;
            }
        }

        public List<PresentationContextDefinitionListItem> PresentationContextDefinitionList
        {
            get
            {
                return ourPresentationContextDefinitionList;
            }
        }

    }
}
