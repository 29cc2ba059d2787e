/*
 * Wraps a list of presentation data value items. The constructor keeps the caller's list reference
 * without copying it, so later changes to that list show through the property, and a null argument
 * gives a null property.
 */
using System.Collections.Generic;

using D360V4.Service.UpperLayer.PDU;
using D360V4.Service.UpperLayer.PDU.Items;

namespace D360V4.Service.UpperLayer
{
    public class PDataRequestorResponse
    {
        private List<PresentationDataValueItem> ourPresentationDataValueItems;

        public List<PresentationDataValueItem> PresentationDataValueItems
        {
            get
            {
                return ourPresentationDataValueItems;
            }
        }

        public PDataRequestorResponse(List<PresentationDataValueItem> thePresentationDataValueItems)
        {
            ourPresentationDataValueItems = thePresentationDataValueItems;
        }
    }
}
