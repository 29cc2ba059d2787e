namespace D360V4.Core.Data
{
    /// <summary>
    /// One fragment of encapsulated pixel data: an item (FFFE,E000) holding raw bytes.
    /// </summary>
    public class SequenceFragment
    {
        private byte[] ourValueField;

        /// <summary>The item tag (FFFE,E000) the fragment is written with.</summary>
        public DataElementTag Tag
        {
            get { return new DataElementTag(SequenceItem.TAG_Item); }
        }

        /// <summary>The fragment's bytes, as read or to be written.</summary>
        public byte[] ValueField
        {
            get { return ourValueField; }
        }

        /// <summary>Creates a fragment holding theValueField.</summary>
        public SequenceFragment(byte[] theValueField)
        {
            ourValueField = theValueField;
        }

        /// <summary>The number of value bytes.</summary>
        public uint GetInnerLength()
        {
            return (uint)ourValueField.Length;
        }

        /// <summary>Item tag (4 bytes) plus length field (4 bytes) plus the value bytes.</summary>
        public uint GetOuterLength()
        {
            return 4 + 4 + GetInnerLength();
        }
    }
}
