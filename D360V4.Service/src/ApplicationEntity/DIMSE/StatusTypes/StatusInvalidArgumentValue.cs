/*
 * Describes an invalid-argument status that can go with either an action or an event report. It
 * carries the affected SOP UIDs, an event or action type id, and a list of extra data elements.
 * The Dataset constructor relies on theIsANEventReportRSP to decide whether the extra elements
 * belong to the event list or the action list, since the Dataset does not record this. ToDataset
 * writes back whichever parts are non-null.
 */
using System;
using System.Collections.Generic;

using D360V4.Core.Data;
using D360V4.Core.Data.VR;

namespace D360V4.Service.ApplicationEntity.DIMSE.StatusTypes
{
	public class StatusInvalidArgumentValue : IDIMSEStatus, INActionStatus, INEventReportStatus
	{
		public const String TAG_Status = "0000,0900";
		public const String TAG_AffectedSOPClassUID = "0000,0002";
		public const String TAG_AffectedSOPInstanceUID = "0000,1000";
		public const String TAG_EventTypeId = "0000,1002";
		public const String TAG_ActionTypeId = "0000,1008";

		private UI ourAffectedSOPClassUID;
		private UI ourAffectedSOPInstanceUID;
		private US ourEventTypeId;
		/// <summary>
		/// The event and action lists are either set by reference from the value constructor or
		/// stay null until the Dataset constructor finds a qualifying element.
		/// </summary>
		private List<DataElement> ourEventInformation;
		private US ourActionTypeId;
		private List<DataElement> ourActionInformation;

		public US Status => new US(0x0115);
		public UI AffectedSOPClassUID => ourAffectedSOPClassUID;
		public UI AffectedSOPInstanceUID => ourAffectedSOPInstanceUID;
		public US EventTypeId => ourEventTypeId;
		public US ActionTypeId => ourActionTypeId;
		public List<DataElement> EventInformation => ourEventInformation;
		public List<DataElement> ActionInformation => ourActionInformation;

		/// <summary>
		/// Both type ids are always wrapped, so an instance built here writes both EventTypeId and
		/// ActionTypeId in ToDataset, even if only one applies. The two lists are held by reference
		/// and may be null.
		/// </summary>
		public StatusInvalidArgumentValue(String theAffectedSOPClassUID, String theAffectedSOPInstanceUID, UInt16 theEventTypeId, List<DataElement> theEventInformation, UInt16 theActionTypeId, List<DataElement> theActionInformation)
		{
			ourAffectedSOPClassUID = new UI(theAffectedSOPClassUID);
			ourAffectedSOPInstanceUID = new UI(theAffectedSOPInstanceUID);
			ourEventTypeId = new US(theEventTypeId);
			ourEventInformation = theEventInformation;
			ourActionTypeId = new US(theActionTypeId);
			ourActionInformation = theActionInformation;
		}

		/// <summary>
		/// theIsANEventReportRSP only decides where the extra elements go. Both type ids are read
		/// whatever its value.
		/// </summary>
		public StatusInvalidArgumentValue(Dataset theDataset, Boolean theIsANEventReportRSP)
		{
			ourAffectedSOPClassUID = theDataset.GetDataElementUIValue(new DataElementTag(TAG_AffectedSOPClassUID));
			ourAffectedSOPInstanceUID = theDataset.GetDataElementUIValue(new DataElementTag(TAG_AffectedSOPInstanceUID));
			ourEventTypeId = theDataset.GetDataElementUSValue(new DataElementTag(TAG_EventTypeId));
			ourActionTypeId = theDataset.GetDataElementUSValue(new DataElementTag(TAG_ActionTypeId));

			// Every element whose element number exceeds 0x1008 or whose group is nonzero is
			// copied as extra information, so the command elements read above are never duplicated
			// here. Example: 0000,1009 is kept, 0000,1008 is not.
			foreach (DataElement de in theDataset.DataElements)
			{
				// Above 0x1008 (4104) are the dynamic action types
				if (de.Tag.GroupNumber > 0 || de.Tag.ElementNumber > 0x1008)
				{
					// Only one of the two lists receives elements for a given Dataset. When
					// theIsANEventReportRSP is true, ActionInformation stays null, and when it is
					// false, EventInformation stays null.
					if (theIsANEventReportRSP)
					{
						if (ourEventInformation == null)
						{
							ourEventInformation = new List<DataElement>();
						}
						ourEventInformation.Add(de);
					}
					else
					{
						if (ourActionInformation == null)
						{
							ourActionInformation = new List<DataElement>();
						}
						ourActionInformation.Add(de);
					}
				}
			}
		}

		/// <summary>
		/// Elements are added in this order: status, the two UIDs, the event type id and event
		/// elements, then the action type id and action elements. The extra elements are added as
		/// the same DataElement objects held in the lists.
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

			if (EventTypeId != null)
			{
				lDataset.AddDataElement(new DataElement(new DataElementTag(TAG_EventTypeId), EventTypeId));
			}

			if (EventInformation != null)
			{
				foreach (DataElement de in EventInformation)
				{
					lDataset.AddDataElement(de);
				}
			}

			if (ActionTypeId != null)
			{
				lDataset.AddDataElement(new DataElement(new DataElementTag(TAG_ActionTypeId), ActionTypeId));
			}

			if (ActionInformation != null)
			{
				foreach (DataElement de in ActionInformation)
				{
					lDataset.AddDataElement(de);
				}
			}

			return lDataset;
		}
	}
}
