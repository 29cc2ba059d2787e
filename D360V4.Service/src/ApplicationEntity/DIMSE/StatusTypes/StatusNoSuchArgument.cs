//-----------------------------------------------------------------------
// <summary>
//   Implements N-ACTION, N-CREATE, N-SET, N-EVENT-REPORT service status.
// </summary>
//-----------------------------------------------------------------------

namespace D360V4.Service.ApplicationEntity.DIMSE.StatusTypes
{
  /// <summary>
  /// Reports a no-such-argument status with the fixed code 0x0114, optionally naming the affected
  /// SOP class UID, an event type id and an action type id.
  /// </summary>
  public class StatusNoSuchArgument : IDIMSEStatus, INActionStatus, INCreateStatus, INSetStatus, INEventReportStatus
  {
    public const string TAG_Status = "0000,0900";
    public const string TAG_AffectedSOPClassUID = "0000,0002";
    public const string TAG_EventTypeId = "0000,1002";
    public const string TAG_ActionTypeId = "0000,1008";

    private Core.Data.VR.UI ourAffectedSOPClassUID;
    private Core.Data.VR.US ourEventTypeId;
    private Core.Data.VR.US ourActionTypeId;

    public Core.Data.VR.US Status
    {
      get
      {
        return new Core.Data.VR.US(0x0114);
      }
    }

    public Core.Data.VR.UI AffectedSOPClassUID
    {
      get
      {
        return this.ourAffectedSOPClassUID;
      }
    }

    public Core.Data.VR.US EventTypeId
    {
      get
      {
        return this.ourEventTypeId;
      }
    }

    public Core.Data.VR.US ActionTypeId
    {
      get
      {
        return this.ourActionTypeId;
      }
    }

    /// <summary>
    /// All three values are wrapped, so a status built here writes four elements; neither id can be
    /// left out, and passing 0 writes a 0.
    /// </summary>
    public StatusNoSuchArgument(
      string theAffectedSOPClassUID,
      ushort theEventTypeId,
      ushort theActionTypeId)
    {
      this.ourAffectedSOPClassUID = new Core.Data.VR.UI(theAffectedSOPClassUID);
      this.ourEventTypeId = new Core.Data.VR.US(theEventTypeId);
      this.ourActionTypeId = new Core.Data.VR.US(theActionTypeId);
    }

    /// <summary>
    /// Each of the three values comes from its own tag in a separate accessor call, and the Status
    /// element of the dataset is not read.
    /// </summary>
    public StatusNoSuchArgument(Core.Data.Dataset theDataset)
    {
      this.ourAffectedSOPClassUID = theDataset.GetDataElementUIValue(new Core.Data.DataElementTag(TAG_AffectedSOPClassUID));
      this.ourEventTypeId = theDataset.GetDataElementUSValue(new Core.Data.DataElementTag(TAG_EventTypeId));
      this.ourActionTypeId = theDataset.GetDataElementUSValue(new Core.Data.DataElementTag(TAG_ActionTypeId));
    }

    /// <summary>
    /// Output follows ascending tag order 0000,0002, 0000,0900, 0000,1002, 0000,1008; Status is
    /// written unconditionally and every other element only when non-null.
    /// </summary>
    public Core.Data.Dataset ToDataset()
    {
      Core.Data.Dataset ret = new Core.Data.Dataset();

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

      // The event and action ids are tested separately, so a status read from a dataset holding
      // only 0000,1002 writes the event id without the action id if the accessor returns null for
      // the absent tag.
      if (this.EventTypeId != null)
      {
        ret.AddDataElement(
          new Core.Data.DataElement(
            new Core.Data.DataElementTag(TAG_EventTypeId),
            this.EventTypeId));
      }

      if (this.ActionTypeId != null)
      {
        ret.AddDataElement(
          new Core.Data.DataElement(
            new Core.Data.DataElementTag(TAG_ActionTypeId),
            this.ActionTypeId));
      }

      return ret;
    }
  }
}
