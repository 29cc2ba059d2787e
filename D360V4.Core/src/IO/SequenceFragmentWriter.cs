/*
 * Writes a sequence fragment to a GenericStream in the layout SequenceFragmentReader expects. The
 * layout is the group number and element number as 16-bit values, then a 32-bit length, then the
 * raw value bytes. Each number is encoded in the configured byte order.
 */
namespace D360V4.Core.Data.IO
{
    internal class SequenceFragmentWriter
    {
        #region Private Members

        private GenericStream _ActiveStream;
        private DataElementEncodings _DataElementEncoding;

        #endregion

        #region Public Properties

        internal GenericStream ActiveStream
        {
            get { return _ActiveStream; }
        }

        internal DataElementEncodings DataElementEncoding
        {
            get { return _DataElementEncoding; }
        }

        #endregion

        #region Constructors

        internal SequenceFragmentWriter(GenericStream theStream, DataElementEncodings theDataElementEncoding)
        {
            _ActiveStream = theStream;
            _DataElementEncoding = theDataElementEncoding;
        }

        #endregion

        #region Internal Methods

        internal void WriteSequenceFragment(SequenceFragment theSequenceFragment)
        {
            try
            {
                // The order group, element, length, value must stay fixed. The reader decodes
                // positionally, so swapping any two fields would misparse every byte after them.
                ActiveStream.Write(Utility.GetBytesFromUInt16(theSequenceFragment.Tag.GroupNumber, DataElementEncoding));
                ActiveStream.Write(Utility.GetBytesFromUInt16(theSequenceFragment.Tag.ElementNumber, DataElementEncoding));
                // The length comes from GetInnerLength, not from the size of ValueField. If the
                // two differ, a reader consumes the wrong number of value bytes and loses
                // alignment.
                ActiveStream.Write(Utility.GetBytesFromUInt32(theSequenceFragment.GetInnerLength(), DataElementEncoding));
                ActiveStream.Write(theSequenceFragment.ValueField);
            }
            catch (System.Exception ex)
            {
                throw (ex);
            }
        }

        #endregion

    }
}
