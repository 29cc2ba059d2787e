/*
 * Describes the outcome for one presentation context: its id, a result code and a transfer syntax
 * name. The nested enum gives each of the five outcomes an explicit value from 0 to 4. Dump always
 * prints id and result, and adds the transfer syntax only when the result is ACCEPTANCE.
 */
using System.Collections.Generic;
namespace D360V4.Service.UpperLayer.Parameters {
	public class PresentationContextDefinitionResultListItem {
		private byte _Id;
		private ResultTypes _ResultType;
		private string _TransferSyntaxName;
		public enum ResultTypes {
			ACCEPTANCE = 0x00,
			USER_REJECTION = 0x01,
			NO_REASON = 0x02,
			ABSTRACT_SYNTAX_NOT_SUPPORTED = 0x03,
			TRANSFER_SYNTAX_NOT_SUPPORTED = 0x04,
		}
		public byte Id {
			get { return this._Id; }
		}
		public ResultTypes ResultType {
			get { return this._ResultType; }
		}
		public string TransferSyntaxName {
			get { return this._TransferSyntaxName; }
		}
		public PresentationContextDefinitionResultListItem(byte theId, ResultTypes theResultType, string theTransferSyntaxName) {
			this._Id = theId;
			this._ResultType = theResultType;
			this._TransferSyntaxName = theTransferSyntaxName;
		}
		public List<string> Dump() {
			List<string> myDump = new List<string>();
			myDump.Add("Item");
			myDump.Add("  Id                 : " + this._Id.ToString());
			myDump.Add("  ResultType         : " + this._ResultType.ToString());
			// For any result other than ACCEPTANCE the name is never read, so it may be null there
			// without Dump throwing.
			switch (this._ResultType) {
				case ResultTypes.ACCEPTANCE: {
					myDump.Add("  TransferSyntaxName : " + this._TransferSyntaxName.ToString());
					break;
				}
			}
			return myDump;
		}
	}
}
