/*
 * Stands for a PDU whose type was not recognised; it holds no data, always reports length 0 and
 * dumps only its type.
 */
using System.Collections.Generic;
namespace D360V4.Service.UpperLayer.PDU {
	public class Unrecognized : IPDU {
		public PDUTypes PDUType {
			get { return PDUTypes.UNRECOGNIZED; }
		}
		public uint Length {
			get { return 0; }
		}
		public List<string> Dump() {
			return new List<string>(new string[] {
				"PDU-type      : " + this.PDUType.ToString()
			});
		}
	}
}
