/*
 * Groups the release primitives. The internal constructor creates one requestor and one acceptor,
 * and the two properties keep returning those same two objects, never null.
 */
namespace D360V4.Service.UpperLayer
{
    public class AReleaseService
    {
        internal AReleaseService()
        {
            ourAcceptor=new AReleaseAcceptor();
            ourRequestor=new AReleaseRequestor();
        }

        private AReleaseRequestor ourRequestor;

        private AReleaseAcceptor ourAcceptor;

        public AReleaseRequestor Requestor
        {
            get
            {
                return ourRequestor;
            }
        }

        public AReleaseAcceptor Acceptor
        {
            get
            {
                return ourAcceptor;
            }
        }
    }
}
