//-----------------------------------------------------------------------
// <summary>
//   Implements N-CREATE service status.
// </summary>
//-----------------------------------------------------------------------

namespace D360V4.Service.ApplicationEntity.DIMSE.StatusTypes
{
  /// <summary>
  /// Reports a missing-attribute status with the fixed code 0x0120 and an optional attribute
  /// identifier list held as a single AT value.
  /// </summary>
  public class StatusMissingAttribute : IDIMSEStatus, INCreateStatus
  {
    public const string TAG_Status = "0000,0900";
    public const string TAG_AttributeIdentifierList = "0000,1005";

    private Core.Data.VR.AT ourAttributeIdentifierList;

    public Core.Data.VR.US Status
    {
      get
      {
        return new Core.Data.VR.US(0x0120);
      }
    }

    public Core.Data.VR.AT AttributeIdentifierList
    {
      get
      {
        return this.ourAttributeIdentifierList;
      }
    }

    /// <summary>
    /// Keeps the given AT value as is; null gives a dataset holding only the Status element.
    /// </summary>
    public StatusMissingAttribute(Core.Data.VR.AT theAttributeIdentifierList)
    {
      this.ourAttributeIdentifierList = theAttributeIdentifierList;
    }

    public StatusMissingAttribute(Core.Data.Dataset theDataset)
    {
      // Reads the list from tag 0000,1005 alone; other elements, including the incoming Status,
      // are ignored since the code is fixed.
      this.ourAttributeIdentifierList = theDataset.GetDataElementATValue(new Core.Data.DataElementTag(TAG_AttributeIdentifierList));
    }

    public Core.Data.Dataset ToDataset()
    {
      Core.Data.Dataset ret = new Core.Data.Dataset();

      ret.AddDataElement(
        new Core.Data.DataElement(
          new Core.Data.DataElementTag(TAG_Status),
          this.Status));

      // Status at 0000,0900 goes in before the list at 0000,1005, keeping ascending tag order.
      if (this.AttributeIdentifierList != null)
      {
        ret.AddDataElement(
          new Core.Data.DataElement(
            new Core.Data.DataElementTag(TAG_AttributeIdentifierList),
            this.AttributeIdentifierList));
      }

      return ret;
    }
  }
}
