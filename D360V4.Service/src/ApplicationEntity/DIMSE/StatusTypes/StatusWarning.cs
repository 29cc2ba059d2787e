/*
 * Represents a status with a caller-chosen code plus an optional error comment and
 * offending-element list, built either from raw values or from a received dataset. ToDataset
 * always writes the status and adds the other two elements only when they are non-null and not
 * empty. A warning made with null extras therefore serializes to the status alone.
 */
using D360V4.Core.Data;
using D360V4.Core.Data.VR;

namespace D360V4.Service.ApplicationEntity.DIMSE.StatusTypes
{
    public class StatusWarning : IDIMSEStatus, ICStoreStatus, ICMoveStatus, ICGetStatus
    {
        #region Public constants

        public const string TAG_Status = "0000,0900";
        public const string TAG_OffendingElement = "0000,0901";
        public const string TAG_ErrorComment = "0000,0902";

        #endregion

        #region Private member variables

        private US ourStatus;
        private LO ourErrorComment;
        private AT ourOffendingElement;

        #endregion

        #region Public properties

        public US Status { get { return ourStatus; } }
        public LO ErrorComment { get { return ourErrorComment; } }
        public AT OffendingElement { get { return ourOffendingElement; } }

        #endregion

        #region Public methods

        public Dataset ToDataset()
        {
            var aDataset = new Dataset();
            aDataset.AddDataElement(new DataElement(new DataElementTag(TAG_Status),
                Status));

            if (OffendingElement != null && !OffendingElement.IsEmpty)
            {
                aDataset.AddDataElement(new DataElement(new DataElementTag(TAG_OffendingElement),
                    OffendingElement));
            }

            if (ErrorComment != null && !ErrorComment.IsEmpty)
            {
                aDataset.AddDataElement(new DataElement(new DataElementTag(TAG_ErrorComment),
                    ErrorComment));
            }

            return aDataset;
        }

        #endregion

        #region Constructors

        /// <summary>
        /// A null comment or a null tag array leaves the matching field null, which ToDataset
        /// handles by omitting that element.
        /// </summary>
        public StatusWarning(ushort theStatus, string theErrorComment, ushort[] theOffendingElement)
        {
            ourStatus = new US(theStatus);
            ourErrorComment = (theErrorComment != null ? new LO(theErrorComment) : null);
            ourOffendingElement = (theOffendingElement != null ? new AT(theOffendingElement) : null);
        }

        /// <summary>
        /// Reads all three elements with their typed getters. Because of ToDataset's null checks, a
        /// null comment or offending element returned here is simply left out when writing back.
        /// </summary>
        public StatusWarning(Dataset theDataSet)
        {
            ourStatus = theDataSet.GetDataElementUSValue(new DataElementTag(TAG_Status));
            ourErrorComment = theDataSet.GetDataElementLOValue(new DataElementTag(TAG_ErrorComment));
            ourOffendingElement = theDataSet.GetDataElementATValue(new DataElementTag(TAG_OffendingElement));
        }

        #endregion
    }
}
