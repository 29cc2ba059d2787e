/*
 * Holds the requested SOP class and instance UIDs for a class/instance conflict status and moves
 * them to and from a Dataset, alongside a fixed status word. The string constructor wraps both
 * UIDs, the Dataset constructor reads them back, and ToDataset skips whichever one is null.
 */
using System;

using D360V4.Core.Data;
using D360V4.Core.Data.VR;

namespace D360V4.Service.ApplicationEntity.DIMSE.StatusTypes
{
	public class StatusClassInstanceConflict : IDIMSEStatus, INActionStatus, INCreateStatus, INSetStatus, INGetStatus, INEventReportStatus
	{
		public const String TAG_Status = "0000,0900";
		public const String TAG_RequestedSOPClassUID = "0000,0003";
		public const String TAG_RequestedSOPInstanceUID = "0000,1001";

		private UI ourRequestedSOPClassUID;
		private UI ourRequestedSOPInstanceUID;

		/// <summary>
		/// Fixed at 0x0119, with a new US built on every read. The Dataset constructor never reads
		/// the incoming status.
		/// </summary>
		public US Status => new US(0x0119);
		public UI RequestedSOPClassUID => ourRequestedSOPClassUID;
		public UI RequestedSOPInstanceUID => ourRequestedSOPInstanceUID;

		public StatusClassInstanceConflict(String theRequestedSOPClassUID, String theRequestedSOPInstanceUID)
		{
			ourRequestedSOPClassUID = new UI(theRequestedSOPClassUID);
			ourRequestedSOPInstanceUID = new UI(theRequestedSOPInstanceUID);
		}

		public StatusClassInstanceConflict(Dataset theDataset)
		{
			ourRequestedSOPClassUID = theDataset.GetDataElementUIValue(new DataElementTag(TAG_RequestedSOPClassUID));
			ourRequestedSOPInstanceUID = theDataset.GetDataElementUIValue(new DataElementTag(TAG_RequestedSOPInstanceUID));
		}

		/// <summary>
		/// Elements are added in the order class UID, status, instance UID. The other status types
		/// in this folder add the status first.
		/// </summary>
		public Dataset ToDataset()
		{
			Dataset lDataset = new Dataset();
			if (RequestedSOPClassUID != null)
			{
				lDataset.AddDataElement(new DataElement(new DataElementTag(TAG_RequestedSOPClassUID), RequestedSOPClassUID));
			}

			lDataset.AddDataElement(new DataElement(new DataElementTag(TAG_Status), Status));

			if (RequestedSOPInstanceUID != null)
			{
				lDataset.AddDataElement(new DataElement(new DataElementTag(TAG_RequestedSOPInstanceUID), RequestedSOPInstanceUID));
			}

			return lDataset;
		}
	}
}
