/*
 * Reads one sequence fragment from a GenericStream. A fragment is a header, made of two 16-bit tag
 * halves and a 32-bit value length, followed by that many raw value bytes. Each number is decoded
 * in the configured byte encoding. ReadSequenceFragment returns null in two cases: when the first
 * tag read yields no bytes, and when the tag is the sequence delimitation item. A caller can
 * therefore loop until it gets null. The stream is shared with the caller, and each call advances
 * it past everything it consumed.
 */
#region Using
using System;
#endregion

namespace D360V4.Core.Data.IO
{
    internal class SequenceFragmentReader
    {
        #region Private Members

        private GenericStream _ActiveStream;
        private DataElementStructures _DataElementStructure;
        private DataElementEncodings _DataElementEncoding;

        #endregion

        #region Public Properties

        internal GenericStream ActiveStream
        {
            get { return _ActiveStream; }
        }

        internal DataElementStructures DataElementStructure
        {
            get { return _DataElementStructure; }
        }

        internal DataElementEncodings DataElementEncoding
        {
            get { return _DataElementEncoding; }
        }

        #endregion

        #region Constructors

        internal SequenceFragmentReader(GenericStream theStream, DataElementStructures theDataElementStructure, DataElementEncodings theDataElementEncoding)
        {
            _ActiveStream = theStream;
            _DataElementStructure = theDataElementStructure;
            _DataElementEncoding = theDataElementEncoding;
        }

        #endregion

        #region Private Constants

        /// <summary>
        /// Matched by string equality against DataElementTag.ToString(). The delimiter is detected
        /// only if that method yields exactly this text.
        /// </summary>
        internal const string TAG_SequenceDelimitationItem = "FFFE,E0DD";

        #endregion

        #region Internal Methods

        internal SequenceFragment ReadSequenceFragment()
        {
            try
            {
                DataElementTag theTag = ReadDataElementTag();
                if (theTag == null)
                {
                    return null;
                }

                // The length is read before the delimiter check. That way the full 8-byte header
                // is consumed even when the sequence ends here; without this read the next read
                // would start four bytes early.
                uint ValueLength = ReadValueLength();

                // A delimiter returns the same null as end of data, so a caller cannot tell the
                // two apart from the result.
                if (theTag.ToString() == TAG_SequenceDelimitationItem)
                {
                    return null;
                }

                // For example, a tag other than FFFE,E0DD with a length of 6 yields a fragment
                // holding the next 6 stream bytes.
                return new SequenceFragment(ReadValue(ValueLength));
            }
            catch (Exception ex)
            {
                throw (ex);
            }
        }

        #endregion

        #region Private Methods

        private DataElementTag ReadDataElementTag()
        {
            // Only a zero-length result counts as end of data. A short but non-empty read goes on
            // to decoding.
            byte[] arrayTagFirstSection = ActiveStream.Read(2);
            if (arrayTagFirstSection.Length == 0)
            {
                return null;
            }
            byte[] arrayTagLastSection = ActiveStream.Read(2);
            // The halves are decoded separately and passed in stream order. This matches
            // SequenceFragmentWriter, which writes GroupNumber and then ElementNumber.
            ushort uiFirstSection = Utility.GetUInt16FromBytes(arrayTagFirstSection, DataElementEncoding);
            ushort uiLastSection = Utility.GetUInt16FromBytes(arrayTagLastSection, DataElementEncoding);
            return new DataElementTag(uiFirstSection, uiLastSection);
        }

        private uint ReadValueLength()
        {
            // Four bytes are decoded as an unsigned length in the configured byte order.
            return Utility.GetUInt32FromBytes(ActiveStream.Read(4), DataElementEncoding);
        }

        private byte[] ReadValue(uint theValueLength)
        {
            try
            {
                // The byte count comes straight from the header, so the fragment holds whatever
                // Read returns for that count.
                return ActiveStream.Read(theValueLength);
            }
            catch (Exception ex)
            {
                throw (ex);
            }
        }

        #endregion

    }
}
