/*
 * Immutable data indication that wraps the list of presentation data value items received. The
 * list is stored by reference, so changes made through the caller's list show through the
 * property.
 */
using System.Collections.Generic;
using D360V4.Service.UpperLayer.PDU.Items;

namespace D360V4.Service.UpperLayer
{
    public class PDataAcceptorIndication: IIndicationOrConfirmation
    {
        public PDataAcceptorIndication(List<PresentationDataValueItem> thePresentationDataValueItems)
        {
            ourPresentationDataValueItems = thePresentationDataValueItems;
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
