/*
 * Holds the data request the local side sends; it is null until the internal setter stores one,
 * and each later call replaces it.
 */
namespace D360V4.Service.UpperLayer
{
    public class PDataRequestor
    {
        private PDataRequestorRequest ourRequest;

        public PDataRequestorRequest Request
        {
            get
            {
                return ourRequest;
            }
        }

        internal void SetRequest(PDataRequestorRequest thePDataRequestorRequest)
        {
            ourRequest = thePDataRequestorRequest;
        }
    }
}
