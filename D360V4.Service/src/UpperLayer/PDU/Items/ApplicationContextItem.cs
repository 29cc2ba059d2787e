/*
 * Holds an application context name as a text item whose length is either supplied by the caller
 * or derived from the name, and prints both through Dump.
 */
using System.Collections.Generic;

namespace D360V4.Service.UpperLayer.PDU.Items
{
	public class ApplicationContextItem : IPDUAItem
	{
		private ushort _Length = (ushort)0;
		public PDUAItemTypes PDUAItemType
		{
			get
			{
				return PDUAItemTypes.APPLICATION_CONTEXT;
			}
		}
		public ushort Length
		{
			get
			{
				return _Length;
			}
		}
		private string _ApplicationContextName = string.Empty;
		public string ApplicationContextName
		{
			get
			{
				return _ApplicationContextName;
			}
		}
		public ApplicationContextItem(ushort theLength, string theApplicationContextName)
		{
			_Length = theLength;
			_ApplicationContextName = theApplicationContextName;
		}
		public ApplicationContextItem(string theApplicationContextName)
		{
			_ApplicationContextName = theApplicationContextName;
			_Length = ComputeLength();
		}
		/// <summary>
		/// Counts UTF-16 characters, which equals the encoded byte count only when each character
		/// takes one byte, as ASCII does; a 10-character name gives 10, and a null name throws.
		/// </summary>
		private ushort ComputeLength()
		{
			return (ushort)_ApplicationContextName.Length;
		}
        public List<string> Dump()
        {
            return new List<string>
            {
                "SubItem",
                "  Item-type                    : " + PDUAItemType.ToString(),
                "  Item-length                  : " + _Length.ToString(),
                "  Application-context-name     : " + _ApplicationContextName,
            };
        }
    }
}
