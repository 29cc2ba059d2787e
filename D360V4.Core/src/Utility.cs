/*
 * Converts between numbers and byte arrays in a requested byte order by comparing that order with
 * BitConverter's host order and reversing bytes only when they differ. Strings always use the
 * "ISO_IR 6" encoding obtained from VREncoding. The two buffer methods swap bytes within each
 * fixed-length word.
 */
using System;
using D360V4.Core.Data.VR;

namespace D360V4.Core.Data
{
    /// <summary>
    /// Utilities.
    /// </summary>
    public class Utility
    {
        #region Public static methods

        /// <summary>
        /// Reverses the whole array before reading from index 0, so it expects exactly two bytes.
        /// For example, big-endian 01 02 on a little-endian host is reversed to 02 01 and read as
        /// 258.
        /// </summary>
        public static ushort GetUInt16FromBytes(byte[] theSourceBytes, DataElementEncodings theSourceEnconding)
        {
            DataElementEncodings aBitConverterEncoding = BitConverter.IsLittleEndian ? DataElementEncodings.LittleEndian : DataElementEncodings.BigEndian;

            if (theSourceEnconding != aBitConverterEncoding)
            {
                return BitConverter.ToUInt16(Utility.ReverseBytes(theSourceBytes), 0);
            }
            else
            {
                return BitConverter.ToUInt16(theSourceBytes, 0);
            }
        }

        /// <summary>
        /// Same approach as GetUInt16FromBytes, so it expects exactly four bytes.
        /// </summary>
        public static uint GetUInt32FromBytes(byte[] theSourceBytes, DataElementEncodings theSourceEnconding)
        {
            DataElementEncodings aBitConverterEncoding = BitConverter.IsLittleEndian ? DataElementEncodings.LittleEndian : DataElementEncodings.BigEndian;

            if (theSourceEnconding != aBitConverterEncoding)
            {
                return BitConverter.ToUInt32(Utility.ReverseBytes(theSourceBytes), 0);
            }
            else
            {
                return BitConverter.ToUInt32(theSourceBytes, 0);
            }
        }

        /// <summary>
        /// For example, 1 requested as big-endian on a little-endian host gives 00 00 00 01.
        /// </summary>
        public static byte[] GetBytesFromUInt32(uint theSourceUInt32, DataElementEncodings theTargetEnconding)
        {
            DataElementEncodings aBitConverterEncoding = BitConverter.IsLittleEndian ? DataElementEncodings.LittleEndian : DataElementEncodings.BigEndian;

            if (theTargetEnconding != aBitConverterEncoding)
            {
                return Utility.ReverseBytes(BitConverter.GetBytes(theSourceUInt32));
            }
            else
            {
                return BitConverter.GetBytes(theSourceUInt32);
            }
        }

        /// <summary>
        /// Reverses all eight bytes of the double when the orders differ.
        /// </summary>
        public static byte[] GetBytesFromDouble(double theSourceDouble, DataElementEncodings theTargetEnconding)
        {
            DataElementEncodings aBitConverterEncoding = BitConverter.IsLittleEndian ? DataElementEncodings.LittleEndian : DataElementEncodings.BigEndian;

            if (theTargetEnconding != aBitConverterEncoding)
            {
                return Utility.ReverseBytes(BitConverter.GetBytes(theSourceDouble));
            }
            else
            {
                return BitConverter.GetBytes(theSourceDouble);
            }
        }

        public static byte[] GetBytesFromUInt16(ushort theSourceUInt16, DataElementEncodings theTargetEnconding)
        {
            DataElementEncodings aBitConverterEncoding = BitConverter.IsLittleEndian ? DataElementEncodings.LittleEndian : DataElementEncodings.BigEndian;

            if (theTargetEnconding != aBitConverterEncoding)
            {
                return Utility.ReverseBytes(BitConverter.GetBytes(theSourceUInt16));
            }
            else
            {
                return BitConverter.GetBytes(theSourceUInt16);
            }
        }

        public static byte[] GetBytesFromString(string theString)
        {
            // Always uses "ISO_IR 6", whatever character set a dataset declares.
            return VREncoding.GetEncoding("ISO_IR 6").GetBytes(theString);
        }

        public static byte[] GetBytesFromEnumeratedString(string theString)
        {
            // Underscores become spaces before encoding, so "A_B" is written as "A B".
            return GetBytesFromString(theString.Replace("_", " "));
        }

        public static string GetStringFromBytes(byte[] theSourceBytes)
        {
            return VREncoding.GetEncoding("ISO_IR 6").GetString(theSourceBytes, 0, theSourceBytes.Length);
        }

        /// <summary>
        /// When the orders differ, each word of theWordLength bytes is reversed in place in a new
        /// array. With word length 2, bytes 12 34 56 78 become 34 12 78 56. The source length must
        /// be a multiple of the word length, or reading the last partial word runs past the end.
        /// When the orders match, the same array instance is returned rather than a copy.
        /// </summary>
        public static byte[] GetDecodedBytes(byte[] theSourceBytes, DataElementEncodings theSourceEnconding, int theWordLength)
        {
            DataElementEncodings aBitConverterEncoding = BitConverter.IsLittleEndian ? DataElementEncodings.LittleEndian : DataElementEncodings.BigEndian;

            if (theSourceEnconding != aBitConverterEncoding)
            {
                byte[] aDecodedBytes = new byte[theSourceBytes.Length];
                byte[] aCurrentWord = new byte[theWordLength];

                for (int i = 0; i < theSourceBytes.Length; i += theWordLength)
                {
                    for (int j = 0; j < theWordLength; j++)
                    {
                        aCurrentWord[j] = theSourceBytes[i + j];
                    }

                    // ReverseBytes returns a new array, so reusing aCurrentWord for the next word
                    // does not disturb bytes already copied.
                    Utility.ReverseBytes(aCurrentWord).CopyTo(aDecodedBytes, i);
                }

                return aDecodedBytes;
            }
            else
            {
                return theSourceBytes;
            }
        }

        /// <summary>
        /// Mirrors GetDecodedBytes, because swapping bytes within a word is its own inverse.
        /// Matching orders return the input array itself.
        /// </summary>
        public static byte[] GetEncodedBytes(byte[] theSourceBytes, DataElementEncodings theTargetEnconding, int theWordLength)
        {
            DataElementEncodings aBitConverterEncoding = BitConverter.IsLittleEndian ? DataElementEncodings.LittleEndian : DataElementEncodings.BigEndian;

            if (theTargetEnconding != aBitConverterEncoding)
            {
                byte[] aEncodedBytes = new byte[theSourceBytes.Length];
                byte[] aCurrentWord = new byte[theWordLength];

                for (int i = 0; i < theSourceBytes.Length; i += theWordLength)
                {
                    for (int j = 0; j < theWordLength; j++)
                    {
                        aCurrentWord[j] = theSourceBytes[i + j];
                    }

                    Utility.ReverseBytes(aCurrentWord).CopyTo(aEncodedBytes, i);
                }

                return aEncodedBytes;
            }
            else
            {
                return theSourceBytes;
            }
        }

        #endregion

        #region Private static methods

        /// <summary>
        /// Builds a new array in reverse order and never changes the input; an empty array gives an
        /// empty array.
        /// </summary>
        private static byte[] ReverseBytes(byte[] theSourceBytes)
        {
            byte[] aReverseBytes = new byte[theSourceBytes.Length];
            int anInverseIndex = 0;

            for (int i = theSourceBytes.Length - 1; i >= 0; i--)
            {
                aReverseBytes[anInverseIndex] = theSourceBytes[i];

                anInverseIndex++;
            }

            return aReverseBytes;
        }
        #endregion

    }
}
