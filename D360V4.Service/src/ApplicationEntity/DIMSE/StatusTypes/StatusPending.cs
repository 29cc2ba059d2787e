/*
 * Represents a status whose code is supplied from outside, either as a number or read from the
 * status tag of a received dataset. It writes that code back as a dataset holding only the status
 * element. The code is stored once by the constructor and has no setter.
 */
using D360V4.Core.Data;
using D360V4.Core.Data.VR;

namespace D360V4.Service.ApplicationEntity.DIMSE.StatusTypes
{
    public class StatusPending : IDIMSEStatus, ICMoveStatus, ICFindStatus, ICGetStatus
    {
        #region Public constants

        public const string TAG_Status = "0000,0900";

        #endregion

        #region Private member variables

        private US ourStatus;

        #endregion

        #region Public properties

        public US Status { get { return ourStatus; } }

        #endregion

        #region Public methods

        public Dataset ToDataset()
        {
            var aDataset = new Dataset();
            aDataset.AddDataElement(new DataElement(new DataElementTag(TAG_Status),
                Status));
            return aDataset;
        }

        #endregion

        #region Constructors

        public StatusPending(ushort theStatus)
        {
            ourStatus = new US(theStatus);
        }

        public StatusPending(Dataset theDataSet)
        {
            // The field takes whatever the dataset getter returns for the status tag. No range
            // check is made on the value.
            ourStatus = theDataSet.GetDataElementUSValue(new DataElementTag(TAG_Status));
        }

        #endregion
    }
}
