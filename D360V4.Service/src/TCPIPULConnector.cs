/*
 * Joins the TCP/IP service and the upper-layer service. Each method invokes one event, so a call
 * made by one layer runs the handler the other layer subscribed. ServiceStack hands the same
 * instance to both TCPIPService and ULService.
 */
using D360V4.Service.TCPIP;

namespace D360V4.Service
{
    internal class TCPIPULConnector : ITCPIPUpConnector, IULDownConnector
    {
        // Delegates from UL to TCPIP:
        public event MustCloseTCPIPAssociationEventHandler MustCloseTCPIPAssociation;
        public event MustCreateTCPIPAssociationEventHandler MustCreateTCPIPAssociation;
        public event NeedStreamEventHandler NeedStream;
        public event NeedLocalAddressEventHandler NeedLocalAddress;

        // Delegates from TCPIP to UL:
        public event MustCreateULInboundAssociationEventHandler MustCreateULInboundAssociation;

        // Connect from TCPIP to UL
        public void CreateULInboundAssociation(int theAssociationId, PresentationAddress theRemoteAddress)
        {
            // Every method calls its event without a null check, so the matching handler must be
            // subscribed before the first call, or a NullReferenceException is thrown.
            MustCreateULInboundAssociation(theAssociationId, theRemoteAddress);
        }

        // Connect from UL to TCPIP
        public void CloseTCPIPAssociation(int theAssociationId)
        {
            MustCloseTCPIPAssociation(theAssociationId);
        }

        public bool CreateTCPIPAssociation(PresentationAddress theRemoteAddress, int theAssociationId, out string theErrorMessage)
        {
            return MustCreateTCPIPAssociation(theRemoteAddress, theAssociationId, out theErrorMessage);
        }

        public void GetStream(int theAssociationId, out TCPIPNetworkStream theStream)
        {
            NeedStream(theAssociationId, out theStream);
        }

        public void GetLocalAddress(out PresentationAddress theAddress)
        {
            NeedLocalAddress(out theAddress);
        }
    }
}
