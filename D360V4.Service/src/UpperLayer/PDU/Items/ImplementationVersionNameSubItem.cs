/*
 * Holds an implementation version name as a sub-item, with its length either taken as given or
 * counted from the name, and renders it as indented lines for a parent's dump.
 */
using System.Collections.Generic;

namespace D360V4.Service.UpperLayer.PDU.Items
{
	public class ImplementationVersionNameSubItem : IPDUAItem
	{
		private ushort _Length = (ushort)0;
		public PDUAItemTypes PDUAItemType
		{
			get
			{
				return PDUAItemTypes.IMPLEMENTATION_VERSION_NAME_SUBITEM;
			}
		}
		public ushort Length
		{
			get
			{
				return _Length;
			}
		}
		private string _ImplementationVersionName = string.Empty;
		public string ImplementationVersionName
		{
			get
			{
				return _ImplementationVersionName;
			}
		}
		public ImplementationVersionNameSubItem(ushort theLength,string theImplementationVersionName)
		{
			_Length = theLength;
			_ImplementationVersionName = theImplementationVersionName;
		}
		/// <summary>
		/// Length follows the name's character count, so a 16-character name yields 16.
		/// </summary>
		public ImplementationVersionNameSubItem(string theImplementationVersionName)
		{
			_ImplementationVersionName = theImplementationVersionName;
			_Length = ComputeLength();
		}

		/// <summary>
		/// Character count stands for byte count only when each character encodes to one byte; a
		/// null name throws a NullReferenceException.
		/// </summary>
		private ushort ComputeLength()
		{
			return (ushort)_ImplementationVersionName.Length;
		}
        public List<string> Dump()
        {
            return new List<string>
            {
                "  SubItem",
                "    Item-type                    : " + PDUAItemType.ToString(),
                "    Item-length                  : " + _Length.ToString(),
                "    Implementation-version name  : " + _ImplementationVersionName
            };
        }
    }
}
