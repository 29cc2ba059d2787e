//-----------------------------------------------------------------------
// <summary>
//   Implements N-ACTION, N-EVENT-REPORT service status.
// </summary>
//-----------------------------------------------------------------------

namespace D360V4.Service.ApplicationEntity.DIMSE.StatusTypes
{
  /// <summary>
  /// Reports a no-such-action-type status with the fixed code 0x0123, plus an affected SOP class
  /// UID and an action type id that are each optional in the output.
  /// </summary>
  public class StatusNoSuchActionType : IDIMSEStatus, INActionStatus, INEventReportStatus
  {
    public const string TAG_AffectedSOPClassUID = "0000,0002";
    public const string TAG_Status = "0000,0900";
    public const string TAG_ActionTypeId = "0000,1008";

    private Core.Data.VR.UI ourAffectedSOPClassUID;
    private Core.Data.VR.US ourActionTypeId;

    public Core.Data.VR.US Status
    {
      get
      {
        return new Core.Data.VR.US(0x0123);
      }
    }

    public Core.Data.VR.UI AffectedSOPClassUID
    {
      get
      {
        return this.ourAffectedSOPClassUID;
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
    /// Both values are wrapped here, so a status built this way writes all three elements.
    /// </summary>
    public StatusNoSuchActionType(
      string theAffectedSOPClassUID,
      ushort theActionTypeId)
    {
      this.ourAffectedSOPClassUID = new Core.Data.VR.UI(theAffectedSOPClassUID);
      // The ushort becomes a US value; passing 3, for example, writes 3 at tag 0000,1008.
      this.ourActionTypeId = new Core.Data.VR.US(theActionTypeId);
    }

    public StatusNoSuchActionType(Core.Data.Dataset theDataset)
    {
      // Each field is read from its own tag, and the incoming Status is not read; a null from
      // either accessor drops only that element.
      this.ourAffectedSOPClassUID = theDataset.GetDataElementUIValue(new Core.Data.DataElementTag(TAG_AffectedSOPClassUID));
      this.ourActionTypeId = theDataset.GetDataElementUSValue(new Core.Data.DataElementTag(TAG_ActionTypeId));
    }

    public Core.Data.Dataset ToDataset()
    {
      Core.Data.Dataset ret = new Core.Data.Dataset();

      // Output follows ascending tag order 0000,0002, 0000,0900, 0000,1008, with Status written
      // unconditionally.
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
