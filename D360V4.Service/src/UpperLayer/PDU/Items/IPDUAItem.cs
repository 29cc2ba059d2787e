using System.Collections.Generic;

namespace D360V4.Service.UpperLayer.PDU.Items
{
	/// <summary>
	/// Common shape of an item inside association PDUs: its item type, a 16-bit length, and a text
	/// dump.
	/// </summary>
	public interface IPDUAItem
	{
		PDUAItemTypes PDUAItemType { get; }

		ushort Length { get; }

		List<string> Dump();
	}

	/// <summary>
	/// Item type codes from the DICOM association negotiation. 0x30 and 0x40 are sub-items of
	/// presentation context items, and 0x51–0x59 are sub-items nested inside the user information
	/// item 0x50.
	/// </summary>
	public enum PDUAItemTypes
	{
		APPLICATION_CONTEXT = 0X10,
		RQ_PRESENTATION_CONTEXT = 0X20,
		AC_PRESENTATION_CONTEXT = 0X21,
		ABSTRACT_SYNTAX_SUBITEM = 0X30,
		TRANSFER_SYNTAX_SUBITEM = 0X40,
		USER_INFORMATION = 0X50,
		MAXIMUM_LENGTH_SUBITEM = 0x51,
		IMPLEMENTATION_CLASS_UID_SUBITEM = 0x52,
		ASYNCHRONOUS_OPERATIONS_WINDOW_SUBITEM = 0x53,
		SCP_SCU_ROLE_SELECTION_SUBITEM = 0x54,
		IMPLEMENTATION_VERSION_NAME_SUBITEM = 0x55,
		SOP_CLASS_EXTENDED_NEGOTIATION_SUBITEM = 0x56,
		SOP_CLASS_COMMON_EXTENDED_NEGOTIATION_SUBITEM = 0x57,
		USER_IDENTITY_NEGOTIATION_SUBITEM_RQ = 0x58,
		USER_IDENTITY_NEGOTIATION_SUBITEM_AC = 0x59,
	}
}
