/*
 * Holds the latest data indication the acceptor received; it is null until the internal setter
 * stores one, and each later call replaces it.
 */
namespace D360V4.Service.UpperLayer
{
    public class PDataAcceptor
    {
        private PDataAcceptorIndication ourIndication;

        public PDataAcceptorIndication Indication
        {
            get
            {
                return ourIndication;
            }
        }

        internal void SetIndication(PDataAcceptorIndication theIndication)
        {
            ourIndication = theIndication;
        }
    }
}
