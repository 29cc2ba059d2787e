//-----------------------------------------------------------------------
// <summary>
//   Implements N-CREATE, N-SET service status.
// </summary>
//-----------------------------------------------------------------------

namespace D360V4.Service.ApplicationEntity.DIMSE.StatusTypes
{
  using System.Collections.Generic;
  using D360V4.Core.Data;
  using D360V4.Core.Data.VR;

  /// <summary>
  /// Reports a missing-attribute-value status with the fixed code 0x0121, optionally followed by
  /// the attribute elements it concerns.
  /// </summary>
  public class StatusMissingAttributeValue : IDIMSEStatus, INCreateStatus, INSetStatus
  {
    public const string TAG_Status = "0000,0900";

    /// <summary>
    /// Null until the dataset constructor finds a matching element, or when the list constructor
    /// receives null.
    /// </summary>
    private List<DataElement> ourModificationListAttributeList = null;

    public Core.Data.VR.US Status
    {
      get
      {
        // A fresh US is built on every read, so the code cannot be altered through this property.
        return new Core.Data.VR.US(0x0121);
      }
    }

    public List<DataElement> ModificationListAttributeList
    {
      get
      {
        return this.ourModificationListAttributeList;
      }
    }

    public StatusMissingAttributeValue(List<DataElement> theModificationListAttributeList)
    {
      this.ourModificationListAttributeList = theModificationListAttributeList;
    }

    public StatusMissingAttributeValue(Dataset theDataset)
    {
      foreach (DataElement aDataElement in theDataset.DataElements)
      {
        // An element is kept only if its group is nonzero and its element number exceeds 0x1008;
        // from a dataset holding 0000,0900 and 0028,1052, only the second is kept.
        if (aDataElement.Tag.GroupNumber > 0x0000 && aDataElement.Tag.ElementNumber > 0x1008)
        {
          if (this.ourModificationListAttributeList == null)
          {
            this.ourModificationListAttributeList = new List<DataElement>();
          }

          this.ourModificationListAttributeList.Add(aDataElement);
        }
      }
    }

    public Dataset ToDataset()
    {
      Dataset ret = new Dataset();

      ret.AddDataElement(
        new DataElement(
          new DataElementTag(TAG_Status),
          this.Status));

      // Elements are appended after Status in list order and are not filtered again here.
      if (this.ModificationListAttributeList != null)
      {
        foreach (DataElement aDataElement in this.ModificationListAttributeList)
        {
          ret.AddDataElement(aDataElement);
        }
      }

      return ret;
    }
  }
}
