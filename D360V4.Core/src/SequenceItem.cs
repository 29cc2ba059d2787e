/*
 * Wraps one Dataset as an item of a sequence. Its tag is always FFFE,E000, and its serialized
 * length is derived from the wrapped dataset's summed element lengths.
 */
namespace D360V4.Core.Data
{
    public class SequenceItem
    {
        public const string TAG_Item = "FFFE,E000";
        public const string TAG_ItemDelimitationItem = "FFFE,E00D";

        #region Public properties
        public DataElementTag Tag
        {
            // A new DataElementTag is parsed from TAG_Item on every access.
            get { return new DataElementTag(TAG_Item); }
        }

        public Dataset Dataset
        {
            get { return _Dataset; }
        }
        #endregion

        #region Constructor
        public SequenceItem(Dataset theDataset)
        {
            _Dataset = theDataset;
        }
        #endregion

        #region Serializer
        public uint GetInnerLength(DataElementStructures theDataElementStructure)
        {
            return _Dataset.GetLength(theDataElementStructure);
        }

        public uint GetOuterLength(DataElementStructures theDataElementStructure)
        {
            uint anOuterLength = 0;

            // Eight header bytes for the item's 4-byte tag and 4-byte length field; no
            // delimitation item is counted. A dataset of 100 bytes gives 108.
            anOuterLength = 0 + 4 + 4;
            anOuterLength = anOuterLength + GetInnerLength(theDataElementStructure);

            return anOuterLength;
        }
        #endregion

        private Dataset _Dataset;
    }
}
