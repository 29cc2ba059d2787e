/*
 * Holds an implementation class UID string as a sub-item whose length is either taken as given or
 * counted from the string; Dump indents its lines one level deeper than top-level items.
 */
using System.Collections.Generic;

namespace D360V4.Service.UpperLayer.PDU.Items
{
	public class ImplementationClassUIDSubItem : IPDUAItem
	{
		private ushort _Length = (ushort)0;
		public PDUAItemTypes PDUAItemType
		{
			get
			{
				return PDUAItemTypes.IMPLEMENTATION_CLASS_UID_SUBITEM;
			}
		}
		public ushort Length
		{
			get
			{
				return _Length;
			}
		}
		private string _ImplementationClassUID = string.Empty;
		public string ImplementationClassUID
		{
			get
			{
				return _ImplementationClassUID;
			}
		}
		/// <summary>
		/// The given length is stored as is and never compared with the string.
		/// </summary>
		public ImplementationClassUIDSubItem(ushort theLength, string theImplementationClassUID)
		{
			_Length = theLength;
			_ImplementationClassUID = theImplementationClassUID;
		}
		public ImplementationClassUIDSubItem(string theImplementationClassUID)
		{
			_ImplementationClassUID = theImplementationClassUID;
			_Length = ComputeLength();
		}
		/// <summary>
		/// Returns the character count cast to ushort; a null UID throws here, and strings over
		/// 65535 characters wrap around.
		/// </summary>
		private ushort ComputeLength()
		{
			return (ushort)_ImplementationClassUID.Length;
		}
        public List<string> Dump()
        {
            return new List<string>
            {
                "  SubItem",
                "    Item-type                    : " + PDUAItemType.ToString(),
                "    Item-length                  : " + _Length.ToString(),
                "    Implementation-class-uid     : " + _ImplementationClassUID
            };
        }
    }
}
