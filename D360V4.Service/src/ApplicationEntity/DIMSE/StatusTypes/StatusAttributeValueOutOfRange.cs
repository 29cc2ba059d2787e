/*
 * Models a status whose payload is a free-form list of data elements rather than named fields.
 * When sending, the caller's list is held and appended after the fixed status element. When
 * receiving, elements are picked out of a Dataset by their tag numbers.
 */
using System;
using System.Collections.Generic;

using D360V4.Core.Data;
using D360V4.Core.Data.VR;

namespace D360V4.Service.ApplicationEntity.DIMSE.StatusTypes
{
	public class StatusAttributeValueOutOfRange : IDIMSEStatus
	{
		public const String TAG_Status = "0000,0900";

		private List<DataElement> ourModificationListAttributeList;

		public Dataset ToDataset()
		{
			Dataset lDataset = new Dataset();
			lDataset.AddDataElement(new DataElement(new DataElementTag(TAG_Status), Status));
			if (ModificationListAttributeList != null) 
			{
				foreach (DataElement de in ModificationListAttributeList)
				{
					lDataset.AddDataElement(de);
				}
			}
			return lDataset;
		}

		public US Status => new US(0x0116);
		public List<DataElement> ModificationListAttributeList => ourModificationListAttributeList;

		/// <summary>
		/// The list is stored by reference, not copied, so later changes by the caller show up in
		/// ToDataset. Null is allowed and yields a Dataset that holds only the status.
		/// </summary>
		public StatusAttributeValueOutOfRange(List<DataElement> theModificationListAttributeList)
		{
			ourModificationListAttributeList = theModificationListAttributeList;
		}

		public StatusAttributeValueOutOfRange(Dataset theDataset)
		{
			// An element is kept only if both of its tests hold. The group-0 element 0000,0901 is
			// skipped, 0008,0900 is skipped because its element number is not above 0x900, and
			// 0008,0901 is kept. If no element qualifies, the list stays null.
			foreach (DataElement de in theDataset.DataElements)
			{
				// Above 0x900 (2304) are the dynamic modification types
				if (de.Tag.GroupNumber > 0 && de.Tag.ElementNumber > 0x900) 
				{
					if (ourModificationListAttributeList == null)
					{
						ourModificationListAttributeList = new List<DataElement>();
					}

					ourModificationListAttributeList.Add(de);
				}
			}
		}
	}
}
