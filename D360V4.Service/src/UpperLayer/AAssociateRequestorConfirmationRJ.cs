/*
 * Carries the result and diagnostic byte of a rejection received as requestor, passed on by
 * NotifyAAssociateConfirmationRJ; both values are fixed at construction and exposed read-only.
 */
namespace D360V4.Service.UpperLayer {
	public class AAssociateRequestorConfirmationRJ : IIndicationOrConfirmation {
		
		private AAssociateService.ResultTypes ourResult;
		public AAssociateService.ResultTypes Result {
			get {
     			return this.ourResult;
			}
		}
		
		private byte ourDiagnostic;
		public byte Diagnostic {
			get {
     			return this.ourDiagnostic;
			}
		}

		
		public AAssociateRequestorConfirmationRJ(AAssociateService.ResultTypes theResult, byte theDiagnostic) {

			this.ourResult			= theResult						;
			this.ourDiagnostic		= theDiagnostic					;
			
		}
	}

}
