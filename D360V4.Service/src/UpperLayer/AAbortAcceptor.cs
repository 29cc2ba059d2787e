/*
 * Holds the two abort notices an acceptor can receive: an indication that carries the abort source
 * and a P-indication that carries a reason code. Both start null and are set only through the
 * internal setters, so code outside this assembly can only read them.
 */
namespace D360V4.Service.UpperLayer
{
    public class AAbortAcceptor
    {
        private AAbortAcceptorIndication ourIndication;

        private AAbortAcceptorPIndication ourPIndication;

        public AAbortAcceptorIndication Indication
        {
            get
            {
                return ourIndication;
            }
        }

        public AAbortAcceptorPIndication PIndication
        {
            get
            {
                return ourPIndication;
            }
        }

        /// <summary>
        /// Replaces any earlier indication, and passing null clears it.
        /// </summary>
        internal void SetIndication(AAbortAcceptorIndication theIndication)
        {
            ourIndication = theIndication;
        }

        internal void SetPIndication(AAbortAcceptorPIndication thePIndication)
        {
            ourPIndication = thePIndication;
        }
    }
}
