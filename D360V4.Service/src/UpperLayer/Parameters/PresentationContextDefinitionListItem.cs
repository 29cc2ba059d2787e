/*
 * Describes one proposed presentation context: a byte id, an abstract syntax name and the transfer
 * syntax names offered for it, all kept as given. Dump emits an "Item" line, the id and abstract
 * syntax, then one "> " line per transfer syntax in list order. An empty list leaves only the
 * label line.
 */
using System.Collections.Generic;
namespace D360V4.Service.UpperLayer.Parameters {
	public class PresentationContextDefinitionListItem {
		private byte _Id;
		private string _AbstractSyntaxName;
		private List<string> _TransferSyntaxNames = new List<string>();
		public byte Id {
			get { return this._Id; }
		}
		public string AbstractSyntaxName {
			get { return this._AbstractSyntaxName; }
		}
		public List<string> TransferSyntaxNames {
			get { return this._TransferSyntaxNames; }
		}
		public PresentationContextDefinitionListItem(byte theId, string theAbstractSyntaxName, List<string> theTransferSyntaxNames) {
			this._Id = theId;
			this._AbstractSyntaxName = theAbstractSyntaxName;
			// Stored by reference, so later changes by the caller show up in TransferSyntaxNames
			// and in Dump.
			this._TransferSyntaxNames = theTransferSyntaxNames;
		}
		public List<string> Dump() {
			List<string> myDump = new List<string>();
			myDump.Add("Item");
			myDump.Add("  Id                  : " + this._Id.ToString());
			myDump.Add("  AbstractSyntaxName  : " + this._AbstractSyntaxName);
			myDump.Add("  TransferSyntaxNames :");
			foreach (string myTransferSyntaxName in this._TransferSyntaxNames) {
				myDump.Add("  > " + myTransferSyntaxName);
			}
			return myDump;
		}
	}
}
