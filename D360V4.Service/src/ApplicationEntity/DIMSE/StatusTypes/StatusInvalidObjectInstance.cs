//-----------------------------------------------------------------------
// <summary>
//   Implements N-ACTION, N-CREATE, N-SET, N-GET, N-EVENT-REPORT service status.
// </summary>
//-----------------------------------------------------------------------

namespace D360V4.Service.ApplicationEntity.DIMSE.StatusTypes
{
  /// <summary>
  /// Reports an invalid-object-instance status with the fixed code 0x0117 and an optional affected
  /// SOP instance UID.
  /// </summary>
  public class StatusInvalidObjectInstance : IDIMSEStatus, INActionStatus, INCreateStatus, INSetStatus, INGetStatus, INEventReportStatus
  {
    public const string TAG_Status = "0000,0900";
    public const string TAG_AffectedSOPInstanceUID = "0000,1000";

    private Core.Data.VR.UI ourAffectedSOPInstanceUID;

    public Core.Data.VR.US Status
    {
      get
      {
        return new Core.Data.VR.US(0x0117);
      }
    }

    public Core.Data.VR.UI AffectedSOPInstanceUID
    {
      get
      {
        return this.ourAffectedSOPInstanceUID;
      }
    }

    public StatusInvalidObjectInstance(string theAffectedSOPInstanceUID)
    {
      // The wrapper is created here, so a status built this way reaches ToDataset with a non-null
      // UID and writes that element.
      this.ourAffectedSOPInstanceUID = new Core.Data.VR.UI(theAffectedSOPInstanceUID);
    }

    public StatusInvalidObjectInstance(Core.Data.Dataset theDataset)
    {
      // Only the UID at 0000,1000 is read; the dataset's own Status value is not checked, and the
      // code stays 0x0117.
      this.ourAffectedSOPInstanceUID = theDataset.GetDataElementUIValue(new Core.Data.DataElementTag(TAG_AffectedSOPInstanceUID));
    }

    public Core.Data.Dataset ToDataset()
    {
      Core.Data.Dataset ret = new Core.Data.Dataset();

      ret.AddDataElement(
        new Core.Data.DataElement(
          new Core.Data.DataElementTag(TAG_Status),
          this.Status));

      // Status is added first; the UID follows only when non-null, matching ascending tag order
      // 0000,0900 then 0000,1000.
      if (this.AffectedSOPInstanceUID != null)
      {
        ret.AddDataElement(
          new Core.Data.DataElement(
            new Core.Data.DataElementTag(TAG_AffectedSOPInstanceUID),
            this.AffectedSOPInstanceUID));
      }

      return ret;
    }
  }
}
