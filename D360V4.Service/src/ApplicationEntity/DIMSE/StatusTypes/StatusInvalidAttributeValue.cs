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
  /// Reports an invalid-attribute-value status with the fixed code 0x0106, optionally followed by
  /// the attribute elements it concerns.
  /// </summary>
  public class StatusInvalidAttributeValue : IDIMSEStatus, INCreateStatus, INSetStatus
  {
    public const string TAG_Status = "0000,0900";

    /// <summary>
    /// Stays null when the dataset constructor finds no element passing its tag test; ToDataset
    /// then writes the Status element alone.
    /// </summary>
    private List<DataElement> ourModificationListAttributeList = null;

    public Core.Data.VR.US Status
    {
      get
      {
        return new Core.Data.VR.US(0x0106);
      }
    }

    public List<DataElement> ModificationListAttributeList
    {
      get
      {
        return this.ourModificationListAttributeList;
      }
    }

    public StatusInvalidAttributeValue(List<DataElement> theModificationListAttributeList)
    {
      this.ourModificationListAttributeList = theModificationListAttributeList;
    }

    /// <summary>
    /// Rebuilds the element list from a received dataset, keeping the kept elements in their
    /// enumeration order.
    /// </summary>
    public StatusInvalidAttributeValue(Dataset theDataset)
    {
      foreach (DataElement aDataElement in theDataset.DataElements)
      {
        // Both tests must hold: Status at 0000,0900 fails the group test, 0028,1052 passes both,
        // and an element numbered 0x1008 or lower is dropped whatever its group.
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

      // List elements follow the Status element in list order; a non-null empty list gives the
      // same result as null.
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
