/*
 * Immutable data request that wraps a list of presentation data value items to send. The list is
 * kept by reference, not copied, so later changes to it change what this request holds.
 */
using System.Collections.Generic;
using D360V4.Service.UpperLayer.PDU.Items;

namespace D360V4.Service.UpperLayer
{
    public class PDataRequestorRequest
    {
        public PDataRequestorRequest(List<PresentationDataValueItem> thePresentationDataValueItems)
        {
            ourPresentationDataValueItems=thePresentationDataValueItems;
        }
      
        private List<PresentationDataValueItem> ourPresentationDataValueItems;

        public List<PresentationDataValueItem> PresentationDataValueItems
        {
            get
            {
                return ourPresentationDataValueItems;
            }
        }
    }
}
