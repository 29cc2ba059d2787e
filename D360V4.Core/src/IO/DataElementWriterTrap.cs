/*
 * Pairs a data element tag with a callback that takes an unsigned position and a data element.
 * Both values are fixed in the constructor and are only exposed through read-only properties
 * afterwards.
 */
namespace D360V4.Core.Data.IO
{
    public class DataElementWriterTrap
    {
        /// <summary>
        /// The callback receives a position and the data element. This class only stores the
        /// callback and never invokes it itself.
        /// </summary>
        public delegate void DataElementWriterTrapManagerHandler(uint thePosition, DataElement theDataElement);

        #region Private Members

        private DataElementTag ourDataElemenTag;
        private DataElementWriterTrapManagerHandler ourDataElementWriterTrapManager;

        #endregion

        #region Public Properties

        public DataElementTag DataElemenTag
        {
            get { return ourDataElemenTag; }
        }

        public DataElementWriterTrapManagerHandler DataElementWriterTrapManager
        {
            get { return ourDataElementWriterTrapManager; }
        }

        #endregion

        #region Instance Creators

        /// <summary>
        /// Neither argument is checked, so a null tag or a null handler is stored as given.
        /// </summary>
        public DataElementWriterTrap(DataElementTag theDataElementTag, DataElementWriterTrapManagerHandler theDataElementWriterTrapManagerHandler)
        {
            ourDataElemenTag = theDataElementTag;
            ourDataElementWriterTrapManager = theDataElementWriterTrapManagerHandler;
        }

        #endregion

    }
}
