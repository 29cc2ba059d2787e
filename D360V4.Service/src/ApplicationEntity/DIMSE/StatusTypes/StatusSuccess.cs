/*
 * Represents a status with code 0 that implements the status interfaces for store, echo, find,
 * move, get and the N-service replies. It has no state, and ToDataset emits a dataset containing
 * only the status element.
 */
using D360V4.Core.Data;
using D360V4.Core.Data.VR;

namespace D360V4.Service.ApplicationEntity.DIMSE.StatusTypes
{
    public class StatusSuccess : IDIMSEStatus, ICStoreStatus,
        ICEchoStatus, ICMoveStatus, ICFindStatus,
        INActionStatus, INCreateStatus, INSetStatus, ICGetStatus, INGetStatus, INEventReportStatus
    {
        public const string TAG_Status = "0000,0900";

        public US Status { get { return new US(0); } }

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
