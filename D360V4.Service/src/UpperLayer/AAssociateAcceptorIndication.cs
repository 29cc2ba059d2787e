/*
 * Immutable snapshot of an incoming association request as the acceptor sees it: the application
 * context name, the calling and called AE titles, the user information items, both presentation
 * addresses and the proposed presentation contexts. The constructor stores every argument exactly
 * as given and the read-only properties hand the values back, with no validation, conversion or
 * copying in between. The same set of values appears on the requestor side in
 * AAssociateRequestorRequest.
 */
using System.Collections.Generic;
using D360V4.Service.TCPIP;
using D360V4.Service.UpperLayer.PDU;
using D360V4.Service.UpperLayer.PDU.Items;
using D360V4.Service.UpperLayer.Parameters;
namespace D360V4.Service.UpperLayer
{
    public class AAssociateAcceptorIndication : IIndicationOrConfirmation
    {
        /// <summary>
        /// Arguments are stored by reference without null checks. The two lists are therefore
        /// shared with whoever passed them, so adding or removing items through the caller's
        /// reference also changes what UserInfo and PresentationContextDefinitionList return.
        /// </summary>
        public AAssociateAcceptorIndication(string theApplicationContextName, string theCallingAET, string theCalledAET,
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
        /// User information sub-items, each held only as an IPDUAItem; their order is the order of
        /// the list passed in.
        /// </summary>
        private List<IPDUAItem> ourUserInfo;

        private PresentationAddress ourCallingPresentationAddress;

        private PresentationAddress ourCalledPresentationAddress;

        /// <summary>
        /// Proposed presentation contexts in the order supplied. Nothing here removes duplicates,
        /// so a repeated entry stays repeated.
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
