/*
 * Carries a fixed status value plus the affected SOP class UID, SOP instance UID and attribute
 * identifier list, and converts between these and a Dataset. One constructor wraps raw strings and
 * a UInt16 array, and the other reads the three values out of a received Dataset. ToDataset writes
 * them back out, starting with the status element.
 */
using System;

using D360V4.Core.Data;
using D360V4.Core.Data.VR;

namespace D360V4.Service.ApplicationEntity.DIMSE.StatusTypes
{
	public class StatusAttributeListError : IDIMSEStatus, INGetStatus
	{
		public const String TAG_Status = "0000,0900";
		public const String TAG_AffectedSOPClassUID = "0000,0002";
		public const String TAG_AffectedSOPInstanceUID = "0000,1000";
		public const String TAG_AttributeIdentifierList = "0000,1005";

		private UI ourAffectedSOPClassUID;
		private UI ourAffectedSOPInstanceUID;
		private AT ourAttributeIdentifierList;

		/// <summary>
		/// Status is always written first. Each of the other three elements is added only when its
		/// value is non-null, so a value absent from the source Dataset is also absent from the
		/// output.
		/// </summary>
		public Dataset ToDataset()
		{
			Dataset lDataset = new Dataset();
			lDataset.AddDataElement(new DataElement(new DataElementTag(TAG_Status), Status));
			if (AffectedSOPClassUID != null)
			{
				lDataset.AddDataElement(new DataElement(new DataElementTag(TAG_AffectedSOPClassUID), AffectedSOPClassUID));
			}

			if (AffectedSOPInstanceUID != null)
			{
				lDataset.AddDataElement(new DataElement(new DataElementTag(TAG_AffectedSOPInstanceUID), AffectedSOPInstanceUID));
			}

			if (AttributeIdentifierList != null)
			{
				lDataset.AddDataElement(new DataElement(new DataElementTag(TAG_AttributeIdentifierList), AttributeIdentifierList));
			}

			return lDataset;
		}

		/// <summary>
		/// A new US holding 0x0107 is built on every read, so the status is fixed and never taken
		/// from a Dataset.
		/// </summary>
		public US Status => new US(0x0107);
		public UI AffectedSOPClassUID => ourAffectedSOPClassUID;
		public UI AffectedSOPInstanceUID => ourAffectedSOPInstanceUID;
		public AT AttributeIdentifierList => ourAttributeIdentifierList;

		public StatusAttributeListError(String theAffectedSOPClassUID, String theAffectedSOPInstanceUID, UInt16[] theAttributeIdentifierList)
		{
			ourAffectedSOPClassUID = new UI(theAffectedSOPClassUID);
			ourAffectedSOPInstanceUID = new UI(theAffectedSOPInstanceUID);
			ourAttributeIdentifierList = new AT(theAttributeIdentifierList);
		}

		/// <summary>
		/// The status element in theDataSet is not read, so Status keeps its fixed value whatever
		/// the incoming Dataset held.
		/// </summary>
		public StatusAttributeListError(Dataset theDataSet)
		{
			ourAffectedSOPClassUID = theDataSet.GetDataElementUIValue(new DataElementTag(TAG_AffectedSOPClassUID));
			ourAffectedSOPInstanceUID = theDataSet.GetDataElementUIValue(new DataElementTag(TAG_AffectedSOPInstanceUID));
			ourAttributeIdentifierList = theDataSet.GetDataElementATValue(new DataElementTag(TAG_AttributeIdentifierList));
		}
	}
}
