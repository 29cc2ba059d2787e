/*
 * Holds the release request the local side sends and the confirmation that answers it. Both start
 * null and change only through the internal setters, which replace any earlier value.
 */
namespace D360V4.Service.UpperLayer
{
    public class AReleaseRequestor
    {
        private AReleaseRequestorRequest ourRequest;

        private AReleaseRequestorConfirmation ourConfirmation;

        public AReleaseRequestorRequest Request
        {
            get
            {
                return ourRequest;
            }
        }

        public AReleaseRequestorConfirmation Confirmation
        {
            get
            {
                return ourConfirmation;
            }
        }

        /// <summary>
        /// Passing null clears the stored request; SetConfirmation behaves the same way.
        /// </summary>
        internal void SetRequest(AReleaseRequestorRequest theRequest)
        {
            ourRequest = theRequest;
        }

        internal void SetConfirmation(AReleaseRequestorConfirmation theConfirmation)
        {
            ourConfirmation = theConfirmation;
        }
    }
}
