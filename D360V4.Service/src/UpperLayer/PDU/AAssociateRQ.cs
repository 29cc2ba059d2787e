/*
 * Models an association-request PDU: protocol version, called and calling AE titles, and a list of
 * items. Its length is either computed from the items or taken as given. Building from values sets
 * the version to 1, while the five-argument constructor keeps every value as supplied. Dump prints
 * the header fields, both AE titles, then each item's dump lines. Because ToString is called on
 * the AE titles, both must be non-null before dumping.
 */
using System.Collections.Generic;
using D360V4.Service.UpperLayer.PDU.Items;
namespace D360V4.Service.UpperLayer.PDU {
	public class AAssociateRQ : IPDU {
		private uint _Length;
		private ushort _ProtocolVersion;
		private string _CalledAET;
		private string _CallingAET;
		private List<IPDUAItem> _Items = new List<IPDUAItem>();
		public PDUTypes PDUType {
			get { return PDUTypes.A_ASSOCIATE_RQ; }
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
		/// <summary>
		/// theItems must be non-null, because ComputePDULength iterates it. The list is kept by
		/// reference, not copied.
		/// </summary>
		public AAssociateRQ(string theCalledAET, string theCallingAET, List<IPDUAItem> theItems) {
			this._CalledAET = theCalledAET;
			this._CallingAET = theCallingAET;
			this._Items = theItems;
			this._ProtocolVersion = 0x01;
			this._Length = this.ComputePDULength();
		}
		public AAssociateRQ(uint theLength, ushort theProtocolVersion, string theCalledAET, string theCallingAET, List<IPDUAItem> theItems) {
			this._CalledAET = theCalledAET;
			this._CallingAET = theCallingAET;
			this._Items = theItems;
			this._ProtocolVersion = theProtocolVersion;
			this._Length = theLength;
		}
		/// <summary>
		/// A base of 68 plus, for each item, 4 header bytes and its Length. With no items the
		/// result is 68; with one item of Length 25 it is 68 + 29 = 97.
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
			myDump.Add("Called-AE-title              : " + this._CalledAET.ToString());
			myDump.Add("Calling-AE-title             : " + this._CallingAET.ToString());
			foreach (IPDUAItem myItem in this._Items) {
				myDump.AddRange(myItem.Dump());
			}
			return myDump;
		}
	}
}
