/*
 * Represents a fixed status usable for C-FIND, C-MOVE and C-GET replies, with no stored state:
 * Status yields a new US of 0xFE00 on each read, and ToDataset returns a dataset holding only that
 * status element.
 */
using D360V4.Core.Data;
using D360V4.Core.Data.VR;

namespace D360V4.Service.ApplicationEntity.DIMSE.StatusTypes
{
    public class StatusCancel : IDIMSEStatus, ICMoveStatus, ICFindStatus, ICGetStatus
    {
        public const string TAG_Status = "0000,0900";

        public US Status { get { return new US(0xFE00); } }

        #region Public methods

        public Dataset ToDataset()
        {
            var aDataset = new Dataset();
            aDataset.AddDataElement(new DataElement(new DataElementTag(TAG_Status),
                Status));
            return aDataset;
        }

        #endregion
    }
}
