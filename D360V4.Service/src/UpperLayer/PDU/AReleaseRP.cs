/*
 * Represents a release-response PDU, which carries nothing but its length. The parameterless
 * constructor fixes the length at 4, the other keeps a given value, and Dump prints type and
 * length.
 */
using System.Collections.Generic;
namespace D360V4.Service.UpperLayer.PDU {
	public class AReleaseRP : IPDU {
		private uint _Length;
		public PDUTypes PDUType {
			get { return PDUTypes.A_RELEASE_RP; }
		}
		public uint Length {
			get { return this._Length; }
		}
		public AReleaseRP() {
			this._Length = 4;
		}
		public AReleaseRP(uint theLength) {
			this._Length = theLength;
		}
		public List<string> Dump() {
			return new List<string>(new string[] {
				"PDU-type                     : " + this.PDUType.ToString(),
				"PDU-length                   : " + this._Length.ToString()
			});
		}
	}
}
