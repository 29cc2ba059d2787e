/*
 * Carries the result and diagnostic byte that PrepareAAssociateResponse builds when it turns down
 * an association; both are set once in the constructor and then only read.
 */
namespace D360V4.Service.UpperLayer {
	public class AAssociateAcceptorResponseRJ {
		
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

		
		// Input from
		// <- AAssociateAcceptor.SetResponseRJ
		public AAssociateAcceptorResponseRJ(AAssociateService.ResultTypes theResult, byte theDiagnostic) {

			this.ourResult			= theResult						;
			this.ourDiagnostic		= theDiagnostic					;
			
		}
	}

}
