//-----------------------------------------------------------------------
// <summary>
//   Implements N-ACTION, N-CREATE, N-SET, N-GET, N-EVENT-REPORT service status.
// </summary>
//-----------------------------------------------------------------------

namespace D360V4.Service.ApplicationEntity.DIMSE.StatusTypes
{
  /// <summary>
  /// Reports a no-such-SOP-class status with the fixed code 0x0118 and an optional affected SOP
  /// class UID.
  /// </summary>
  public class StatusNoSuchSOPClass : IDIMSEStatus, INActionStatus, INCreateStatus, INSetStatus, INGetStatus, INEventReportStatus
  {
    public const string TAG_Status = "0000,0900";
    public const string TAG_AffectedSOPClassUID = "0000,0002";

    private Core.Data.VR.UI ourAffectedSOPClassUID;

    public Core.Data.VR.US Status
    {
      get
      {
        // Each read returns a new US holding 0x0118.
        return new Core.Data.VR.US(0x0118);
      }
    }

    public Core.Data.VR.UI AffectedSOPClassUID
    {
      get
      {
        return this.ourAffectedSOPClassUID;
      }
    }

    public StatusNoSuchSOPClass(string theAffectedSOPClassUID)
    {
      // Wraps the string, so a status built this way writes both elements.
      this.ourAffectedSOPClassUID = new Core.Data.VR.UI(theAffectedSOPClassUID);
    }

    public StatusNoSuchSOPClass(Core.Data.Dataset theDataset)
    {
      // Reads tag 0000,0002 only; the incoming Status is ignored since the code is fixed.
      this.ourAffectedSOPClassUID = theDataset.GetDataElementUIValue(new Core.Data.DataElementTag(TAG_AffectedSOPClassUID));
    }

    public Core.Data.Dataset ToDataset()
    {
      Core.Data.Dataset ret = new Core.Data.Dataset();

      // Unlike the instance-UID statuses, the UID comes before Status here, since 0000,0002
      // precedes 0000,0900 in tag order; it is skipped when null.
      if (this.AffectedSOPClassUID != null)
      {
        ret.AddDataElement(
          new Core.Data.DataElement(
            new Core.Data.DataElementTag(TAG_AffectedSOPClassUID),
            this.AffectedSOPClassUID));
      }

      ret.AddDataElement(
        new Core.Data.DataElement(
          new Core.Data.DataElementTag(TAG_Status),
          this.Status));

      return ret;
    }
  }
}
