//-----------------------------------------------------------------------
// <summary>
//   Implements class to hold RESOURCE LIMITATION status.
//   This service status exists to N-ACTION, N-CREATE, N-SET, N-GET and N-EVENT-REPORT services.
// </summary>
//-----------------------------------------------------------------------

namespace D360V4.Service.ApplicationEntity.DIMSE.StatusTypes
{
  /// <summary>
  /// Status-only reply for any N service when the receiver lacks the resources to carry out the
  /// request.
  /// </summary>
  public class StatusResourceLimitation : IDIMSEStatus, INActionStatus, INCreateStatus, INSetStatus, INGetStatus, INEventReportStatus
  {
    public const string TAG_Status = "0000,0900";

    public Core.Data.VR.US Status
    {
      get
      {
        // The value is fixed, so every instance encodes the same status.
        return new Core.Data.VR.US(0x0213);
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
