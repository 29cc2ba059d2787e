/*
 * Holds the source and reason of an abort PDU together with a length, and renders them as text
 * lines for logging. One constructor builds an outgoing abort with the length fixed at 4. The
 * other takes the length from the caller, so a PDU that was read keeps its declared value.
 */
using System.Collections.Generic;
using D360V4.Service.UpperLayer.Parameters;
namespace D360V4.Service.UpperLayer.PDU {
	public class AAbortRQ : IPDU {
		private uint _Length;
		private AAbortService.SourceTypes _SourceType;
		private AAbortService.ReasonTypes _ReasonType;
		public PDUTypes PDUType {
			get { return PDUTypes.A_ABORT; }
		}
		public uint Length {
			get { return this._Length; }
		}
		public AAbortService.SourceTypes SourceType {
			get { return _SourceType; }
		}
		public AAbortService.ReasonTypes ReasonType {
			get { return _ReasonType; }
		}
		/// <summary>
		/// The length is always 4 here, whatever source and reason are passed.
		/// </summary>
		public AAbortRQ(AAbortService.ReasonTypes theReasonTypes, AAbortService.SourceTypes theSourceType) {
			this._ReasonType = theReasonTypes;
			this._SourceType = theSourceType;
			this._Length = (4);
		}
		/// <summary>
		/// Keeps whatever length the caller passes, without comparing it to 4.
		/// </summary>
		public AAbortRQ(uint theLength, AAbortService.ReasonTypes theReasonTypes, AAbortService.SourceTypes theSourceType) {
			this._ReasonType = theReasonTypes;
			this._SourceType = theSourceType;
			this._Length = theLength;
		}
		public List<string> Dump() {
			return new List<string>(new string[] {
				"PDU-type                     : " + this.PDUType.ToString(),
				"PDU-length                   : " + this._Length.ToString(),
				"Source                       : " + this._SourceType.ToString(),
				"Reason/Diag.                 : " + this._ReasonType.ToString()
			});
		}
	}
}
