/*
 * Carries the affected SOP instance UID for a duplicate-SOP-instance status and converts it to and
 * from a Dataset, alongside a fixed status value.
 */
using System;

using D360V4.Core.Data;
using D360V4.Core.Data.VR;

namespace D360V4.Service.ApplicationEntity.DIMSE.StatusTypes
{
	public class StatusDuplicateSOPInstance : IDIMSEStatus, INActionStatus, INCreateStatus
	{
		public const String TAG_Status = "0000,0900";
		public const String TAG_AffectedSOPInstanceUID = "0000,1000";

		private UI ourAffectedSOPInstanceUID;

		/// <summary>
		/// Always 0x0111. The Dataset constructor reads only the instance UID, so any status value
		/// in the received Dataset is discarded.
		/// </summary>
		public US Status => new US(0x0111);
		public UI AffectedSOPInstanceUID => ourAffectedSOPInstanceUID;

		public StatusDuplicateSOPInstance(String theAffectedSOPInstanceUID)
		{
			ourAffectedSOPInstanceUID = new UI(theAffectedSOPInstanceUID);
		}

		public StatusDuplicateSOPInstance(Dataset theDataSet)
		{
			ourAffectedSOPInstanceUID = theDataSet.GetDataElementUIValue(new DataElementTag(TAG_AffectedSOPInstanceUID));
		}

		public Dataset ToDataset()
		{
			Dataset lDataset = new Dataset();
			lDataset.AddDataElement(new DataElement(new DataElementTag(TAG_Status), Status));
			// When the UID is null it is left out, and the Dataset holds only the status.
			if (AffectedSOPInstanceUID != null)
			{
				lDataset.AddDataElement(new DataElement(new DataElementTag(TAG_AffectedSOPInstanceUID), AffectedSOPInstanceUID));
			}

			return lDataset;
		}
	}
}
