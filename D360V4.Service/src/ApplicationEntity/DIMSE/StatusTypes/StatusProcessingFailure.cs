//-----------------------------------------------------------------------
// <summary>
//   Implements N-ACTION, N-CREATE, N-SET, N-GET, N-EVENT-REPORT service status.
// </summary>
//-----------------------------------------------------------------------

namespace D360V4.Service.ApplicationEntity.DIMSE.StatusTypes
{
  /// <summary>
  /// Reports a processing-failure status with the fixed code 0x0110 and up to four optional
  /// details: affected SOP class UID, affected SOP instance UID, error id and error comment.
  /// </summary>
  public class StatusProcessingFailure :
    IDIMSEStatus,
    INActionStatus,
    INCreateStatus,
    INSetStatus,
    INGetStatus,
    INEventReportStatus
  {
    public const string TAG_AffectedSOPClassUID = "0000,0002";
    public const string TAG_Status = "0000,0900";
    public const string TAG_ErrorComment = "0000,0902";
    public const string TAG_ErrorID = "0000,0903";
    public const string TAG_AffectedSOPInstanceUID = "0000,1000";

    /// <summary>
    /// Any of these may be null; ToDataset writes only the non-null ones alongside Status.
    /// </summary>
    private Core.Data.VR.UI ourAffectedSOPClassUID;
    private Core.Data.VR.UI ourAffectedSOPInstanceUID;
    private Core.Data.VR.US ourErrorId;
    private Core.Data.VR.LO ourErrorComment;

    public Core.Data.VR.US Status
    {
      get
      {
        return new Core.Data.VR.US(0x0110);
      }
    }

    public Core.Data.VR.UI AffectedSOPClassUID
    {
      get
      {
        return this.ourAffectedSOPClassUID;
      }
    }

    public Core.Data.VR.UI AffectedSOPInstanceUID
    {
      get
      {
        return this.ourAffectedSOPInstanceUID;
      }
    }

    public Core.Data.VR.US ErrorId
    {
      get
      {
        return this.ourErrorId;
      }
    }

    public Core.Data.VR.LO ErrorComment
    {
      get
      {
        return this.ourErrorComment;
      }
    }

    /// <summary>
    /// Stores the VR values as given, so a caller lacking a detail can pass null and that element
    /// is left out.
    /// </summary>
    public StatusProcessingFailure(
      Core.Data.VR.UI theAffectedSOPClassUID,
      Core.Data.VR.UI theAffectedSOPInstanceUID,
      Core.Data.VR.US theErrorId,
      Core.Data.VR.LO theErrorComment)
    {
      this.ourAffectedSOPClassUID = theAffectedSOPClassUID;
      this.ourAffectedSOPInstanceUID = theAffectedSOPInstanceUID;
      this.ourErrorId = theErrorId;
      this.ourErrorComment = theErrorComment;
    }

    /// <summary>
    /// Wraps every argument, so all four fields are set and ToDataset writes five elements; an
    /// error id of 5, for example, goes out as a US value at 0000,0903.
    /// </summary>
    public StatusProcessingFailure(
      string theAffectedSOPClassUID,
      string theAffectedSOPInstanceUID,
      ushort theErrorID,
      string theErrorComment)
    {
      this.ourAffectedSOPClassUID = new Core.Data.VR.UI(theAffectedSOPClassUID);
      this.ourAffectedSOPInstanceUID = new Core.Data.VR.UI(theAffectedSOPInstanceUID);
      this.ourErrorId = new Core.Data.VR.US(theErrorID);
      this.ourErrorComment = new Core.Data.VR.LO(theErrorComment);
    }

    /// <summary>
    /// Each detail is read from its own tag in a separate accessor call; the dataset's Status value
    /// is not read, so the code stays 0x0110.
    /// </summary>
    public StatusProcessingFailure(Core.Data.Dataset theDataset)
    {
      this.ourAffectedSOPClassUID = theDataset.GetDataElementUIValue(new Core.Data.DataElementTag(TAG_AffectedSOPClassUID));
      this.ourAffectedSOPInstanceUID = theDataset.GetDataElementUIValue(new Core.Data.DataElementTag(TAG_AffectedSOPInstanceUID));
      this.ourErrorId = theDataset.GetDataElementUSValue(new Core.Data.DataElementTag(TAG_ErrorID));
      this.ourErrorComment = theDataset.GetDataElementLOValue(new Core.Data.DataElementTag(TAG_ErrorComment));
    }

    public Core.Data.Dataset ToDataset()
    {
      Core.Data.Dataset ret = new Core.Data.Dataset();

      // Skipped when null, as every detail below is.
      if (this.AffectedSOPClassUID != null)
      {
        ret.AddDataElement(
          new Core.Data.DataElement(
            new Core.Data.DataElementTag(TAG_AffectedSOPClassUID),
            this.AffectedSOPClassUID));
      }

      // Status is written unconditionally, after the class UID and before the optional details.
      ret.AddDataElement(
        new Core.Data.DataElement(
          new Core.Data.DataElementTag(TAG_Status),
          this.Status));

      // The comment at 0000,0902 is added before the error id at 0000,0903, the reverse of field
      // order, so the elements follow ascending tag order through 0000,1000.
      if (this.ErrorComment != null)
      {
        ret.AddDataElement(
          new Core.Data.DataElement(
            new Core.Data.DataElementTag(TAG_ErrorComment),
            this.ErrorComment));
      }

      if (this.ErrorId != null)
      {
        ret.AddDataElement(
          new Core.Data.DataElement(
            new Core.Data.DataElementTag(TAG_ErrorID),
            this.ErrorId));
      }

      // The instance UID comes last because 0000,1000 is the highest tag written.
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
