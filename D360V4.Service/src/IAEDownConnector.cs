/*
 * Contract for opening an outbound upper-layer association to a remote address and then fetching
 * that association's data and association services by the id it hands back. It also offers events
 * that ask for associations to be created or closed.
 */
using D360V4.Service.TCPIP;
using D360V4.Service.UpperLayer;

namespace D360V4.Service
{
    internal interface IAEDownConnector
	{

        event MustCreateAEAssociationEventHandler MustCreateAEAssociation;
        event MustCloseAEAssociationEventHandler MustCloseAEAssociation;

        /// <summary>
        /// The out id is the key that GetDataService and GetAssociationService later take. The bool
        /// result and the out message report whether creation succeeded.
        /// </summary>
        bool CreateULOutboundAssociation(PresentationAddress theRemoteAddress, out int theAssociationId, out string theErrorMessage);

        void GetDataService(int theAssociationId, out ULDataService theDataService);
        void GetAssociationService(int theAssociationId, out ULAssociationService theAssociationService);

	}
}
