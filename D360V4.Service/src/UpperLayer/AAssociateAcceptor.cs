/*
 * Holds the association-request indication the acceptor receives and the accept (AC) or reject
 * (RJ) response it gives back. All three start null and are filled only through the internal
 * setters. The AC and RJ responses sit in separate fields and are set independently of each other,
 * so a reader checks which one is non-null.
 */
namespace D360V4.Service.UpperLayer
{
    public class AAssociateAcceptor
    {
        private AAssociateAcceptorResponseAC ourResponseAC;

        private AAssociateAcceptorResponseRJ ourResponseRJ;

        private AAssociateAcceptorIndication ourIndication;

        public AAssociateAcceptorResponseAC ResponseAC
        {
            get
            {
                return ourResponseAC;
            }
        }

        public AAssociateAcceptorResponseRJ ResponseRJ
        {
            get
            {
                return ourResponseRJ;
            }
        }

        public AAssociateAcceptorIndication Indication
        {
            get
            {
                return ourIndication;
            }
        }

        /// <summary>
        /// Each setter replaces the stored object, and passing null clears it.
        /// </summary>
        internal void SetIndication(AAssociateAcceptorIndication theIndication)
        {
            ourIndication = theIndication;
        }

        internal void SetResponseAC(AAssociateAcceptorResponseAC theResponse)
        {
            ourResponseAC = theResponse;
        }

        internal void SetResponseRJ(AAssociateAcceptorResponseRJ theResponse)
        {
            ourResponseRJ = theResponse;
        }
    }
}
