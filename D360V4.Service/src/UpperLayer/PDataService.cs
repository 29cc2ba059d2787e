/*
 * Groups the data-transfer primitives. The internal constructor creates one requestor and one
 * acceptor, and the two properties keep returning those same instances.
 */
namespace D360V4.Service.UpperLayer
{
    public class PDataService
    {
        internal PDataService(){
            ourAcceptor=new PDataAcceptor();
            ourRequestor=new PDataRequestor();
        }

        private PDataRequestor ourRequestor;

        private PDataAcceptor ourAcceptor;

        public PDataRequestor Requestor
        {
            get
            {
                return ourRequestor;
            }
        }

        public PDataAcceptor Acceptor
        {
            get
            {
                return ourAcceptor;
            }
        }
    }
}
