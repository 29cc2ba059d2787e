//-----------------------------------------------------------------------
// <summary>
//   Implements N-ACTION, N-CREATE, N-SET, N-GET, N-EVENT-REPORT service status.
// </summary>
//-----------------------------------------------------------------------

namespace D360V4.Service.ApplicationEntity.DIMSE.StatusTypes
{
  /// <summary>
  /// Failure reply naming an object instance the receiver does not know.
  /// </summary>
  public class StatusNoSuchObjectInstance : IDIMSEStatus, INActionStatus, INCreateStatus, INSetStatus, INGetStatus, INEventReportStatus
  {
    public const string TAG_Status = "0000,0900";
    public const string TAG_AffectedSOPInstanceUID = "0000,1000";

    /// <summary>
    /// Non-null for statuses built from a string; from a dataset it holds whatever the accessor
    /// returns for tag 0000,1000.
    /// </summary>
    private Core.Data.VR.UI ourAffectedSOPInstanceUID;

    public Core.Data.VR.US Status
    {
      get
      {
        // Code 0x0112 is fixed; each read builds a new US value.
        return new Core.Data.VR.US(0x0112);
      }
    }

    public Core.Data.VR.UI AffectedSOPInstanceUID
    {
      get
      {
        return this.ourAffectedSOPInstanceUID;
      }
    }

    public StatusNoSuchObjectInstance(string theAffectedSOPInstanceUID)
    {
      this.ourAffectedSOPInstanceUID = new Core.Data.VR.UI(theAffectedSOPInstanceUID);
    }

    /// <summary>
    /// Only the UID is read; the dataset's Status value is not compared with 0x0112.
    /// </summary>
    public StatusNoSuchObjectInstance(Core.Data.Dataset theDataset)
    {
      this.ourAffectedSOPInstanceUID = theDataset.GetDataElementUIValue(new Core.Data.DataElementTag(TAG_AffectedSOPInstanceUID));
    }

    /// <summary>
    /// Builds a new dataset on each call from the fixed code and the stored UID.
    /// </summary>
    public Core.Data.Dataset ToDataset()
    {
      Core.Data.Dataset ret = new Core.Data.Dataset();

      ret.AddDataElement(
        new Core.Data.DataElement(
          new Core.Data.DataElementTag(TAG_Status),
          this.Status));

      // The UID at 0000,1000 is added after Status at 0000,0900 and only when non-null, so a null
      // UID yields a one-element dataset.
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
