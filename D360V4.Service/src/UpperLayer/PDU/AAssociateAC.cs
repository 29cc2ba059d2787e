/*
 * Models an association-accept PDU: protocol version, two AE titles and a list of items, with a
 * length either computed or given. The three-argument constructor sets the version to 1 and
 * computes the length from the items. The five-argument one stores every value unchanged. Dump
 * prints type, length and version, then each item's own dump lines in list order, but not the AE
 * titles.
 */
using System.Collections.Generic;
using D360V4.Service.UpperLayer.PDU.Items;
namespace D360V4.Service.UpperLayer.PDU {
	public class AAssociateAC : IPDU {
		private uint _Length;
		private ushort _ProtocolVersion;
		private string _CalledAET;
		private string _CallingAET;
		/// <summary>
		/// The constructor replaces this list with the caller's reference, so later changes made
		/// through Items do not update Length.
		/// </summary>
		private List<IPDUAItem> _Items = new List<IPDUAItem>();
		public PDUTypes PDUType {
			get { return PDUTypes.A_ASSOCIATE_AC; }
		}
		public uint Length {
			get { return this._Length; }
		}
		public ushort ProtocolVersion {
			get { return(this._ProtocolVersion); }
		}
		public string CalledAET {
			get { return(this._CalledAET); }
		}
		public string CallingAET {
			get { return(this._CallingAET); }
		}
		public List<IPDUAItem> Items {
			get { return(this._Items); }
		}
		public AAssociateAC(string theCalledAET, string theCallingAET, List<IPDUAItem> theItems) {
			this._ProtocolVersion = 0x01;
			this._CalledAET = theCalledAET;
			this._CallingAET = theCallingAET;
			this._Items = theItems;
			this._Length = this.ComputePDULength();
		}
		public AAssociateAC(uint theLength, ushort theProtocolVersion, string theCalledAET, string theCallingAET, List<IPDUAItem> theItems) {
			this._ProtocolVersion = theProtocolVersion;
			this._CalledAET = theCalledAET;
			this._CallingAET = theCallingAET;
			this._Items = theItems;
			this._Length = theLength;
		}
		/// <summary>
		/// Starts at 68 and adds 4 plus each item's Length. For two items of Length 10 and 20 the
		/// result is 68 + 14 + 24 = 106.
		/// </summary>
		private uint ComputePDULength() {
			uint myLength = (68);
			foreach (IPDUAItem myItem in this.Items) {
				myLength += (ushort)(4 + myItem.Length);
			}
			return myLength;
		}
		public List<string> Dump() {
			List<string> myDump = new List<string>();
			myDump.Add("PDU-type                     : " + this.PDUType.ToString());
			myDump.Add("PDU-length                   : " + this._Length.ToString());
			myDump.Add("Protocol-version             : " + this._ProtocolVersion.ToString());
			foreach (IPDUAItem myItem in this._Items) {
				myDump.AddRange(myItem.Dump());
			}
			return myDump;
		}
	}
}
