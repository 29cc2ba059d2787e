/*
 * Carries the result, source and reason of an association-reject PDU plus its length, and formats
 * them as text lines. The reason is kept as a raw byte rather than an enum, so Dump prints it as a
 * number. Both constructors are internal: the three-value one fixes the length at 4, and the other
 * stores the length it is given.
 */
using System.Collections.Generic;
using D360V4.Service.UpperLayer.Parameters;
namespace D360V4.Service.UpperLayer.PDU {
	public class AAssociateRJ : IPDU {
		private uint _Length;
		private AAssociateService.ResultTypes _ResultType;
		private AAssociateService.SourceTypes _SourceType;
		/// <summary>
		/// Raw reason byte; nothing here ties its value to the chosen source.
		/// </summary>
		private byte _ReasonType;
		public PDUTypes PDUType {
			get { return PDUTypes.A_ASSOCIATE_RJ; }
		}
		public uint Length {
			get { return this._Length; }
		}
        public AAssociateService.ResultTypes ResultType {
			get { return this._ResultType; }
		}
        public AAssociateService.SourceTypes SourceType {
			get { return this._SourceType; }
		}
		public byte ReasonType {
			get { return this._ReasonType; }
		}
        internal AAssociateRJ(AAssociateService.ResultTypes theResultType, AAssociateService.SourceTypes theSourceType, byte theReasonType) {
			this._ResultType = theResultType;
			this._SourceType = theSourceType;
			this._ReasonType = theReasonType;
			this._Length = 4;
		}
        /// <summary>
        /// Used when the length is already known; it is stored without checking.
        /// </summary>
        internal AAssociateRJ(uint theLength, AAssociateService.ResultTypes theResultType, AAssociateService.SourceTypes theSourceType, byte theReasonType) {
			this._ResultType = theResultType;
			this._SourceType = theSourceType;
			this._ReasonType = theReasonType;
			this._Length = theLength;
		}
		public List<string> Dump() {
			return new List<string>(new string[] {
				"PDU-type                     : " + this.PDUType.ToString(),
				"PDU-length                   : " + this._Length.ToString(),
				"Result                       : " + this._ResultType.ToString(),
				"Source                       : " + this._SourceType.ToString(),
				"Reason/Diag.                 : " + this._ReasonType.ToString()
			});
		}
	}
}
