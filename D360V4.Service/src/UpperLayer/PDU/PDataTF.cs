/*
 * Holds a data-transfer PDU as a list of presentation data value items and a length. Built from
 * items alone, the length is the sum of every item's OuterLength. Built with an explicit length,
 * that value is stored as given. Dump prints type and length, then each item's dump lines in
 * order.
 */
using System.Collections.Generic;
using D360V4.Service.UpperLayer.PDU.Items;
namespace D360V4.Service.UpperLayer.PDU {
	public class PDataTF : IPDU {
		private uint _Length;
		private List<PresentationDataValueItem> _Items = new List<PresentationDataValueItem>();
		public PDUTypes PDUType {
			get { return PDUTypes.P_DATA_TF; }
		}
		public uint Length {
			get { return this._Length; }
		}
		public List<PresentationDataValueItem> Items {
			get { return this._Items; }
		}
		public PDataTF(uint theLength, List<PresentationDataValueItem> theItems) {
			this._Length = theLength;
			this._Items = theItems;
		}
		public PDataTF(List<PresentationDataValueItem> theItems) {
			this._Items = theItems;
			this._Length = this.ComputeLength();
		}
		/// <summary>
		/// An empty list yields 0; items with OuterLength 6 and 10 give 16. The list must be
		/// non-null.
		/// </summary>
		private uint ComputeLength() {
			uint myLength = 0;
			foreach (PresentationDataValueItem item in this.Items) {
				myLength = myLength + item.OuterLength;
			}
			return myLength;
		}
		public List<string> Dump() {
			List<string> myDump = new List<string>();
			myDump.Add("PDU-type                     : " + this.PDUType.ToString());
			myDump.Add("PDU-length                   : " + this._Length.ToString());
			foreach (PresentationDataValueItem myItem in this._Items) {
				myDump.AddRange(myItem.Dump());
			}
			return myDump;
		}
	}
}
