/*
 * Holds a DICOM-style tag as two 16-bit numbers and converts it to and from "GGGG,EEEE"
 * hexadecimal text and a 4-byte array.
 */
using System;
using System.Text;

namespace D360V4.Core.Data
{
    public class DataElementTag
    {

        public ushort GroupNumber
        {
            get { return _GroupNumber; }
        }

        public ushort ElementNumber
        {
            get { return _ElementNumber; }
        }

        public DataElementTag(ushort theGroupNumber, ushort theElementNumber)
        {
            _GroupNumber = theGroupNumber;
            _ElementNumber = theElementNumber;
        }

        /// <summary>
        /// Parses text such as "0008,0005" by prefixing each comma-separated half with "0x" and
        /// reading it as base 16. A missing comma throws IndexOutOfRangeException, and a half above
        /// FFFF throws OverflowException.
        /// </summary>
        public DataElementTag(string theTagText)
        {
            _GroupNumber = Convert.ToUInt16("0x" + theTagText.Split(',')[0], 16);
            _ElementNumber = Convert.ToUInt16("0x" + theTagText.Split(',')[1], 16);

        }

        public override string ToString()
        {
            // Uppercase and zero-padded to four digits, so group 8 and element 5 give "0008,0005".
            // Other classes compare tags by this text.
            return GroupNumber.ToString("x").ToUpper().PadLeft(4,'0') + "," + ElementNumber.ToString("x").ToUpper().PadLeft(4,'0');
        }

        public byte[] ToBytes()
        {
            // BitConverter follows host byte order, so on a little-endian machine group 0x0008
            // becomes bytes 08 00.
            return new byte[] { 
                BitConverter.GetBytes(_GroupNumber)[0], 
                BitConverter.GetBytes(_GroupNumber)[1], 
                BitConverter.GetBytes(_ElementNumber)[0], 
                BitConverter.GetBytes(_ElementNumber)[1]
            };
        }

        private ushort _GroupNumber;
        private ushort _ElementNumber;

    }
}
