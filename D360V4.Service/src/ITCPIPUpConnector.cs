/*
 * Contract a TCP/IP layer offers upward. It has events to create or close TCP/IP associations and
 * to request a stream or the local address, plus a call that registers an inbound association by
 * id and remote address.
 */
using D360V4.Service.TCPIP;

namespace D360V4.Service
{
    internal interface ITCPIPUpConnector
	{
		event MustCloseTCPIPAssociationEventHandler MustCloseTCPIPAssociation;

        event MustCreateTCPIPAssociationEventHandler MustCreateTCPIPAssociation;

        event NeedStreamEventHandler NeedStream;
        
        event NeedLocalAddressEventHandler NeedLocalAddress;

        void CreateULInboundAssociation(int theAssociationId, PresentationAddress theRemoteAddress);
	}
}
