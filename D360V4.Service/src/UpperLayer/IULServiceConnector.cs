/*
 * Service-side upper-layer operations keyed by association id; most mirror delegates in
 * ULUpConnector.cs, e.g. CreateTCPIPAssociation matches MustCreateTCPIPAssociationEventHandler.
 */
using D360V4.Service.ApplicationEntity.DIMSE.StatusTypes;
using D360V4.Service.TCPIP;
using D360V4.Service.UpperLayer.PDU;
using D360V4.Service.UpperLayer.PDU.Items;


namespace D360V4.Service.UpperLayer
{
	internal interface IULServiceConnector
	{
		bool CreateTCPIPAssociation(PresentationAddress theRemoteAddress, int theAssociationId, out string theErrorMessage);
		void CloseTCPIPAssociation(int theAssociationId);
		void CreateAEAssociation(int theAssociationId);
		void CloseULAssociation(int theAssociationId);
		void GetStream(int theAssociationId, out TCPIPNetworkStream theStream);
	}



}
