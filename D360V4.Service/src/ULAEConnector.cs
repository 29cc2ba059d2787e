/*
 * Implements both IULUpConnector and IAEDownConnector by raising the matching event in each method
 * and passing back whatever the handler supplies, including out parameters. Each event must have a
 * subscriber before its method is called, because raising an event with no subscriber throws
 * NullReferenceException.
 */
namespace D360V4.Service
{
	internal class ULAEConnector : IULUpConnector, IAEDownConnector
	{
		#region Public Methods
		public bool CreateULOutboundAssociation(D360V4.Service.TCPIP.PresentationAddress theRemoteAddress, out int theAssociationId, out string theErrorMessage)
		{
			return this.MustCreateULOutboundAssociation(theRemoteAddress, out theAssociationId, out theErrorMessage);
		}

		public void GetDataService(int theAssociationId, out D360V4.Service.UpperLayer.ULDataService theDataService)
		{
			this.NeedDataService(theAssociationId, out theDataService);
		}

		public void GetAssociationService(int theAssociationId, out D360V4.Service.UpperLayer.ULAssociationService theAssociationService)
		{
			this.NeedAssociationService(theAssociationId, out theAssociationService);
		}
		#endregion

		#region Events
		public event MustCreateAEAssociationEventHandler MustCreateAEAssociation;
		public event MustCloseAEAssociationEventHandler MustCloseAEAssociation;
		public event MustCreateULOutboundAssociationEventHandler MustCreateULOutboundAssociation;
		public event NeedDataServiceEventHandler NeedDataService;
		public event NeedAssociationServiceEventHandler NeedAssociationService;
		#endregion

		#region Public methods
		/// <summary>
		/// These two methods pass only the association ID to their handlers. That ID is the only
		/// data either side receives from these calls.
		/// </summary>
		public void CreateAEAssociation(int theAssociationId)
		{
			this.MustCreateAEAssociation (theAssociationId);
		}

		public void CloseAEAssociation(int theAssociationId)
		{
			this.MustCloseAEAssociation (theAssociationId);
		}
		
	#endregion
	}
}
