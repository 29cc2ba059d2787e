/*
 * Holds a single unsigned 32-bit maximum-length value as a sub-item, with a length either taken as
 * given or fixed to the value's size, and renders it as indented dump lines.
 */
using System.Collections.Generic;

namespace D360V4.Service.UpperLayer.PDU.Items
{
    public class MaximumLengthSubItem : IPDUAItem
    {
        private ushort _Length = (ushort)0;
        public PDUAItemTypes PDUAItemType
        {
            get
            {
                return PDUAItemTypes.MAXIMUM_LENGTH_SUBITEM;
            }
        }
        public ushort Length
        {
            get
            {
                return _Length;
            }
        }
        private uint _MaximumLengthReceived = 0;
        public uint MaximumLengthReceived
        {
            get
            {
                return _MaximumLengthReceived;
            }
        }
        /// <summary>
        /// Stores the given length without checking that it matches the 4 bytes a uint occupies.
        /// </summary>
        public MaximumLengthSubItem(ushort theLenght, uint theMaximumLengthReceived)
        {
            _Length = theLenght;
            _MaximumLengthReceived = theMaximumLengthReceived;
        }
        /// <summary>
        /// Length is fixed at 4, the byte size of a uint, whatever the value; 0 and 65536 both give
        /// 4.
        /// </summary>
        public MaximumLengthSubItem(uint theMaximumLengthReceived)
        {
            _MaximumLengthReceived = theMaximumLengthReceived;
            _Length = 4;
        }
        public List<string> Dump()
        {
            return new List<string>
            {
                "  SubItem",
                "    Item-type                    : " + PDUAItemType.ToString(),
                "    Item-length                  : " + _Length.ToString(),
                "    Maximum length-received      : " + _MaximumLengthReceived.ToString()
            };
        }
    }
}
