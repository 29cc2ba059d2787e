/*
 * Reads one sequence item from a GenericStream. It first decodes the 4-byte tag and the 32-bit
 * length in the configured byte order. Unless the tag is the sequence delimitation item, it hands
 * the same stream to a new DatasetReader to parse the nested dataset. The nested reader reuses
 * this reader's structure and encoding, and starts at the stream position just after the item
 * header. ReadSequenceItem returns null both at end of data and at the delimiter, so a caller can
 * loop until null.
 */
#region Using
using System;
#endregion

namespace D360V4.Core.Data.IO
{
    internal class SequenceItemReader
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

        internal SequenceItemReader(
                                    GenericStream theStream,
                                    DataElementStructures theDataElementStructure,
                                    DataElementEncodings theDataElementEncoding
                                   )
        {
            _ActiveStream = theStream;
            _DataElementStructure = theDataElementStructure;
            _DataElementEncoding = theDataElementEncoding;
        }

        #endregion

        #region Private Constants

        /// <summary>
        /// This constant is compared against DataElementTag.ToString(), so it only matches if that
        /// method produces exactly this text.
        /// </summary>
        internal const string TAG_SequenceDelimitationItem = "FFFE,E0DD";

        #endregion

        #region Internal Methods

        internal SequenceItem ReadSequenceItem(bool theExcludePixelData)
        {
            try
            {
                DataElementTag sequenceItem = ReadDataElementTag();
                if (sequenceItem == null)
                {
                    return null;
                }

                // The length is read even for the delimiter, so the whole 8-byte header is
                // consumed before returning null.
                uint dataElementValueLength = ReadValueLength();

                if (sequenceItem.ToString() == TAG_SequenceDelimitationItem)
                {
                    return null;
                }

                // A fresh DatasetReader is created for every item. It shares the stream, so its
                // reads continue from the current position.
                DatasetReader theDatasetReader = new DatasetReader(ActiveStream, DataElementStructure, DataElementEncoding);
                // The item length bounds the nested read, and the pixel-data flag is passed down
                // unchanged.
                Dataset theDataset = theDatasetReader.ReadDataset(dataElementValueLength, theExcludePixelData);

                return new SequenceItem(theDataset);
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
            // An empty result for the first two bytes is taken as end of data and gives null. A
            // short non-empty read is still decoded.
            byte[] arrayTagFirstSection = ActiveStream.Read(2);
            if (arrayTagFirstSection.Length == 0)
            {
                return null;
            }
            byte[] arrayTagLastSection = ActiveStream.Read(2);
            ushort uiFirstSection = Utility.GetUInt16FromBytes(arrayTagFirstSection, DataElementEncoding);
            ushort uiLastSection = Utility.GetUInt16FromBytes(arrayTagLastSection, DataElementEncoding);
            return new DataElementTag(uiFirstSection, uiLastSection);
        }

        private uint ReadValueLength()
        {
            // Four bytes are decoded as an unsigned length in the configured byte order.
            return Utility.GetUInt32FromBytes(ActiveStream.Read(4), DataElementEncoding);
        }

        #endregion

    }
}
