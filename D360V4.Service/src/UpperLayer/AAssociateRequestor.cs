/*
 * Holds the association request the local side sends, together with the accept (AC) or reject (RJ)
 * confirmation that comes back. All three start null and change only through the internal setters,
 * so outside code sees them read-only. AC and RJ are stored in separate fields and set
 * independently, so a reader checks which one is non-null.
 */
using D360V4.Service.UpperLayer.Parameters;
namespace D360V4.Service.UpperLayer
{
    public class AAssociateRequestor
    {
        private AAssociateRequestorRequest ourRequest;

        private AAssociateRequestorConfirmationAC ourConfirmationAC;

        private AAssociateRequestorConfirmationRJ ourConfirmationRJ;

        public AAssociateRequestorRequest Request
        {
            get
            {
                return ourRequest;
            }
        }

        public AAssociateRequestorConfirmationAC ConfirmationAC
        {
            get
            {
                return ourConfirmationAC;
            }
        }

        public AAssociateRequestorConfirmationRJ ConfirmationRJ
        {
            get
            {
                return ourConfirmationRJ;
            }
        }

        /// <summary>
        /// Each setter replaces the stored object, and passing null clears it.
        /// </summary>
        internal void SetConfirmationAC(AAssociateRequestorConfirmationAC theConfirmation)
        {
            ourConfirmationAC = theConfirmation;
        }

        internal void SetConfirmationRJ(AAssociateRequestorConfirmationRJ theConfirmation)
        {
            ourConfirmationRJ = theConfirmation;
        }

        internal void SetRequest(AAssociateRequestorRequest theRequest)
        {
            ourRequest = theRequest;
        }
    }
}
