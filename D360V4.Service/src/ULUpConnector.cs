/*
 * Contracts for wiring the upper layer to the layers around it, tied together by an int
 * association id. IULUpConnector raises events to open an outbound association and to fetch the
 * data and association services for an id. It takes calls to create or close the AE association.
 * The outbound delegate produces the id and an error message, while the TCP/IP delegate receives
 * an id already chosen, so the id exists before the transport connection.
 */
using D360V4.Service.ApplicationEntity.DIMSE.StatusTypes;
using D360V4.Service.TCPIP;
using D360V4.Service.UpperLayer;
using D360V4.Service.UpperLayer.PDU.Items;

namespace D360V4.Service
{
    internal interface IULUpConnector
    {
        event MustCreateULOutboundAssociationEventHandler MustCreateULOutboundAssociation;
        event NeedDataServiceEventHandler NeedDataService;
        event NeedAssociationServiceEventHandler NeedAssociationService;

        void CreateAEAssociation(int theAssociationId);
        void CloseAEAssociation(int theAssociationId);
    }

    /// <summary>
    /// Inbound creation reports an already assigned id together with the peer's address, and
    /// returns nothing.
    /// </summary>
    internal delegate void MustCreateULInboundAssociationEventHandler(int theAssociationId, PresentationAddress theRemoteAddress);

    internal delegate bool MustCreateULOutboundAssociationEventHandler(PresentationAddress theRemoteAddress, out int theAssociationId, out string theErrorMessage);

    internal delegate void MustCloseAEAssociationEventHandler(int theAssociationId);

    internal delegate bool MustCreateTCPIPAssociationEventHandler(PresentationAddress theRemoteAddress, int theAssociationId, out string theErrorMessage);

    internal delegate void MustCloseTCPIPAssociationEventHandler(int theAssociationId);

    /// <summary>
    /// Lookups use void delegates with out parameters, so a handler must assign the result before
    /// returning.
    /// </summary>
    internal delegate void NeedStreamEventHandler(int theAssociationId, out TCPIPNetworkStream theStream);

    internal delegate void NeedLocalAddressEventHandler(out PresentationAddress theAddress);

    internal delegate void MustCreateAEAssociationEventHandler(int theAssociationId);

    internal delegate void NeedDataServiceEventHandler(int theAssociationId, out ULDataService theDataService);

    internal delegate void NeedAssociationServiceEventHandler(int theAssociationId, out ULAssociationService theAssociationService);

}
