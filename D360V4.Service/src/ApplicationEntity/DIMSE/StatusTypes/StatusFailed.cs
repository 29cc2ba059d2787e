/*
 * Represents a general failure status with a caller-supplied status word, an optional error
 * comment and an optional offending-element list, converted to and from a Dataset.
 */
using System;

using D360V4.Core.Data;
using D360V4.Core.Data.VR;

namespace D360V4.Service.ApplicationEntity.DIMSE.StatusTypes
{
	public class StatusFailed : IDIMSEStatus, ICMoveStatus, ICFindStatus, ICGetStatus
	{
		public const String TAG_Status = "0000,0900";
		public const String TAG_OffendingElement = "0000,0901";
		public const String TAG_ErrorComment = "0000,0902";

		private US ourStatus;
		private LO ourErrorComment;
		private AT ourOffendingElement;

		public US Status => ourStatus;
		public LO ErrorComment => ourErrorComment;
		public AT OffendingElement => ourOffendingElement;

		/// <summary>
		/// A null text or array gives a null field rather than an empty LO or AT. ToDataset treats
		/// null and empty the same way and leaves the element out.
		/// </summary>
		public StatusFailed(UInt16 theStatus, String theErrorComment, UInt16[] theOffendingElement)
		{
			ourStatus = new US(theStatus);
			ourErrorComment = theErrorComment != null ? new LO(theErrorComment) : null;
			ourOffendingElement = theOffendingElement != null ? new AT(theOffendingElement) : null;
		}

		/// <summary>
		/// Reads the status as well as both optional values, so the code carried in the Dataset is
		/// kept unchanged.
		/// </summary>
		public StatusFailed(Dataset theDataSet)
		{
			ourStatus = theDataSet.GetDataElementUSValue(new DataElementTag(TAG_Status));
			ourErrorComment = theDataSet.GetDataElementLOValue(new DataElementTag(TAG_ErrorComment));
			ourOffendingElement = theDataSet.GetDataElementATValue(new DataElementTag(TAG_OffendingElement));
		}

		public Dataset ToDataset()
		{
			Dataset lDataset = new Dataset();
			lDataset.AddDataElement(new DataElement(new DataElementTag(TAG_Status), Status));
			if ((OffendingElement != null) && (!(OffendingElement.IsEmpty)))
			{
				lDataset.AddDataElement(new DataElement(new DataElementTag(TAG_OffendingElement), OffendingElement));
			}

			if ((ErrorComment != null) && (!(ErrorComment.IsEmpty)))
			{
				lDataset.AddDataElement(new DataElement(new DataElementTag(TAG_ErrorComment), ErrorComment));
			}

			return lDataset;
		}
	}
}
