/*
 * Immutable accept confirmation that the requestor receives. It carries the application context
 * name, the calling and called AE titles, the user information items, an
 * AAssociateService.ResultTypes result and the per-context results. It has the same fields as
 * AAssociateAcceptorResponseAC, apart from the presentation addresses, and it implements
 * IIndicationOrConfirmation.
 */
using System.Collections.Generic;
using D360V4.Service.TCPIP;
using D360V4.Service.UpperLayer.PDU;
using D360V4.Service.UpperLayer.PDU.Items;
using D360V4.Service.UpperLayer.Parameters;

namespace D360V4.Service.UpperLayer
{
    public class AAssociateRequestorConfirmationAC : IIndicationOrConfirmation
    {
        /// <summary>
        /// The constructor copies references only: both lists remain shared with the caller, and
        /// null arguments are stored as null, with no checks.
        /// </summary>
        public AAssociateRequestorConfirmationAC(string theApplicationContextName, string theCallingAET, string theCalledAET,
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
        /// Overall result code exactly as passed in; it is not compared with the per-context
        /// results.
        /// </summary>
        private AAssociateService.ResultTypes ourResult;

        /// <summary>
        /// Per-context results in the order supplied; a reader matches each entry to the context it
        /// answers.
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

        public List<PresentationContextDefinitionResultListItem> PresentationContextDefinitionResultList
        {
            get
            {
                return ourPresentationContextDefinitionResultList;
            }
        }
    }
}
