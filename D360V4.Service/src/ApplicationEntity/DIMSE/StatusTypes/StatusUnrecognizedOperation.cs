/*
 * Builds the unrecognized-operation status, which holds only the fixed code 0x0211; ToDataset
 * returns a fresh dataset with that code as its one Status element at 0000,0900.
 */
namespace D360V4.Service.ApplicationEntity.DIMSE.StatusTypes
{
  public class StatusUnrecognizedOperation : IDIMSEStatus, INActionStatus, INCreateStatus, INSetStatus, INGetStatus, INEventReportStatus
  {
    public const string TAG_Status = "0000,0900";

    public Core.Data.VR.US Status
    {
      get
      {
        return new Core.Data.VR.US(0x0211);
      }
    }

    public Core.Data.Dataset ToDataset()
    {
      Core.Data.Dataset ret = new Core.Data.Dataset();
      ret.AddDataElement(
        new Core.Data.DataElement(
          new Core.Data.DataElementTag(TAG_Status),
          this.Status));
      return ret;
    }
  }
}
