/*
 * Holds the release indication the acceptor receives and the response it returns. Both start null
 * and change only through the internal setters, and each set replaces the earlier value.
 */
namespace D360V4.Service.UpperLayer
{
    public class AReleaseAcceptor
    {
        private AReleaseAcceptorResponse ourResponse;

        private AReleaseAcceptorIndication ourIndication;

        public AReleaseAcceptorResponse Response
        {
            get
            {
                return ourResponse;
            }
        }

        public AReleaseAcceptorIndication Indication
        {
            get
            {
                return ourIndication;
            }
        }

        /// <summary>
        /// Passing null clears the stored indication.
        /// </summary>
        internal void SetIndication(AReleaseAcceptorIndication theIndication)
        {
            ourIndication = theIndication;
        }

        internal void SetResponse(AReleaseAcceptorResponse theResponse)
        {
            ourResponse = theResponse;
        }
    }
}
