/*
 * Accept response that the acceptor returns for an association request. It carries the application
 * context name, the calling and called AE titles, the user information items, an
 * AAssociateService.ResultTypes result and the per-context results list. Unlike the indication and
 * confirmation classes, it does not implement IIndicationOrConfirmation.
 */
using System.Collections.Generic;
using D360V4.Service.TCPIP;
using D360V4.Service.UpperLayer.PDU;
using D360V4.Service.UpperLayer.PDU.Items;
using D360V4.Service.UpperLayer.Parameters;

namespace D360V4.Service.UpperLayer
{
    public class AAssociateAcceptorResponseAC
    {
        /// <summary>
        /// Every argument is stored as given, with no null checks or copies. The two lists stay
        /// shared with the caller, so later changes to them show through UserInfo and
        /// PresentationContextDefinitionResultList.
        /// </summary>
        public AAssociateAcceptorResponseAC(string theApplicationContextName, string theCallingAET, string theCalledAET,
            List<IPDUAItem> theUserInfo, AAssociateService.ResultTypes theResult, List<PresentationContextDefinitionResultListItem> thePresentationContextDefinitionResultList)
        {
            ourApplicationContextName = theApplicationContextName;
            ourCallingAET = theCallingAET;
            ourCalledAET = theCalledAET;
            ourUserInfo = theUserInfo;
            ourResult = theResult;
            ourPresentationContextDefinitionResultList = thePresentationContextDefinitionResultList;
        }

        private string ourApplicationContextName;

        private string ourCallingAET;

        private string ourCalledAET;

        private List<IPDUAItem> ourUserInfo;

        /// <summary>
        /// Overall result code, kept unchanged; nothing in this class checks that it is consistent
        /// with the per-context results.
        /// </summary>
        private AAssociateService.ResultTypes ourResult;

        private string ourCallingPresentationAddress;

        private string ourCalledPresentationAddress;

        /// <summary>
        /// One result item per presentation context, in the order supplied; an empty list is kept
        /// as empty.
        /// </summary>
        private List<PresentationContextDefinitionResultListItem> ourPresentationContextDefinitionResultList;

        
        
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

        public AAssociateService.ResultTypes Result
        {
            get
            {
                return ourResult;
            }
        }

        public string CallingPresentationAddress
        {
            get
            {
                return ourCallingPresentationAddress;
            }
        }

        public string CalledPresentationAddress
        {
            get
            {
                return ourCalledPresentationAddress;
            }
        }

        public List<PresentationContextDefinitionResultListItem> PresentationContextDefinitionResultList
        {
            get
            {
                return ourPresentationContextDefinitionResultList;
            }
        }
    }
}
