/*
 * Pairs a data element tag with a callback that takes an unsigned position and a sequence item.
 * Both values are fixed in the constructor and are only exposed through read-only properties
 * afterwards.
 */
namespace D360V4.Core.Data.IO
{
    public class SequenceItemWriterTrap
    {
        /// <summary>
        /// The callback receives a position and the sequence item. This class stores it but never
        /// calls it.
        /// </summary>
        public delegate void SequenceItemWriterTrapManagerHandler(uint thePosition, SequenceItem theSequenceItem);

        #region Private Members

        private DataElementTag ourDataElemenTag;
        private SequenceItemWriterTrapManagerHandler ourSequenceItemWriterTrapManager;

        #endregion

        #region Public Properties

        public DataElementTag DataElemenTag
        {
            get { return ourDataElemenTag; }
        }

        public SequenceItemWriterTrapManagerHandler SequenceItemWriterTrapManager
        {
            get { return ourSequenceItemWriterTrapManager; }
        }

        #endregion

        #region Instance Creators

        /// <summary>
        /// Neither argument is checked, so a null tag or a null handler is stored as given.
        /// </summary>
        public SequenceItemWriterTrap(DataElementTag theDataElementTag, SequenceItemWriterTrapManagerHandler theSequenceItemWriterTrapManagerHandler)
        {
            ourDataElemenTag = theDataElementTag;
            ourSequenceItemWriterTrapManager = theSequenceItemWriterTrapManagerHandler;
        }

        #endregion

    }
}
