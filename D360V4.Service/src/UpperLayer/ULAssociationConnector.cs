/*
 * Turns each IULServiceConnector call into an event, so whoever owns the TCP/IP connections and
 * associations supplies the behavior by subscribing. Every method forwards its arguments and out
 * values unchanged to exactly one event.
 */
using System;

using D360V4.Service.TCPIP;

namespace D360V4.Service.UpperLayer {
	
	internal class ULAssociationConnector : IULServiceConnector {
		internal delegate bool MustCreateTCPIPAssociationEventHandler(PresentationAddress theRemoteAddress, Int32 theAssociationId, out string theErrorMessage);
		public event MustCreateTCPIPAssociationEventHandler MustCreateTCPIPAssociation;

		public bool CreateTCPIPAssociation(PresentationAddress theRemoteAddress, Int32 theAssociationId, out string theErrorMessage) {
			// Each event is invoked without a null check, so calling any of these methods before a
			// handler is attached throws NullReferenceException; with several handlers, the return
			// value and out values come from the last one.
			return (this.MustCreateTCPIPAssociation(theRemoteAddress, theAssociationId, out theErrorMessage));
		}


		internal delegate void MustCloseTCPIPAssociationEventHandler(Int32 theAssociationId);
		public event MustCloseTCPIPAssociationEventHandler MustCloseTCPIPAssociation;

		public void CloseTCPIPAssociation(Int32 theAssociationId) {
			this.MustCloseTCPIPAssociation(theAssociationId);
		}
		

		internal delegate void MustCreateAEAssociationEventHandler(Int32 theAssociationId);
		public event MustCreateAEAssociationEventHandler MustCreateAEAssociation;

		public void CreateAEAssociation(Int32 theAssociationId) {
			this.MustCreateAEAssociation(theAssociationId);
		}
		
		
		internal delegate void MustCloseULAssociationEventHandler(Int32 theAssociationId);
		public event MustCloseULAssociationEventHandler MustCloseULAssociation;

		public void CloseULAssociation(Int32 theAssociationId) {
			this.MustCloseULAssociation(theAssociationId);
		}
		
		
		internal delegate void NeedStreamEventHandler(Int32 theAssociationId, out TCPIPNetworkStream theStream);
		public event NeedStreamEventHandler NeedStream;

		public void GetStream(Int32 theAssociationId, out TCPIPNetworkStream theStream) {
			this.NeedStream(theAssociationId, out theStream);
		}
	}
	
}
