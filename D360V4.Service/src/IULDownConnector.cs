/*
 * Contract an upper layer uses downward. It creates or closes a TCP/IP association by id, fetches
 * that association's stream or the local address through out parameters, and raises an event when
 * an inbound association must be created.
 */
using D360V4.Service.TCPIP;
using D360V4.Service.UpperLayer;

namespace D360V4.Service
{
    internal interface IULDownConnector
	{
        event MustCreateULInboundAssociationEventHandler MustCreateULInboundAssociation;

        void CloseTCPIPAssociation(int theAssociationId);

		bool CreateTCPIPAssociation(PresentationAddress theRemoteAddress, int theAssociationId, out string theErrorMessage);

        void GetStream(int theAssociationId, out TCPIPNetworkStream theStream);

        void GetLocalAddress(out PresentationAddress theAddress);


	}
}
