/*
 * Holds the abort request the local side issues. It is null until the internal setter stores one,
 * and each later call replaces the earlier value.
 */
namespace D360V4.Service.UpperLayer
{
    public class AAbortRequestor
    {
        private AAbortRequestorRequest ourRequest;

        public AAbortRequestorRequest Request
        {
            get
            {
                return ourRequest;
            }
        }

        internal void SetRequest(AAbortRequestorRequest theRequest)
        {
            ourRequest = theRequest;
        }
    }
}
