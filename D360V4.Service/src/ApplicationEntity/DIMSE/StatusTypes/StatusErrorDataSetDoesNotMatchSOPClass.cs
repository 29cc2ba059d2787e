/*
 * Has the same shape as StatusErrorCannotUnderstand: a caller-chosen status word with an optional
 * error comment and offending-element list, converted to and from a Dataset. The difference is
 * that the value constructor takes ready-built US, LO and AT objects and stores them as given.
 * Null arguments therefore become null fields, which ToDataset skips.
 */
using System;

using D360V4.Core.Data;
using D360V4.Core.Data.VR;

namespace D360V4.Service.ApplicationEntity.DIMSE.StatusTypes
{
	public class StatusErrorDataSetDoesNotMatchSOPClass : IDIMSEStatus, ICStoreStatus, ICMoveStatus, ICFindStatus, ICGetStatus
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

		public Dataset ToDataset()
		{
			Dataset lDataset = new Dataset();
			lDataset.AddDataElement(new DataElement(new DataElementTag(TAG_Status), Status));
			// An AT or LO that exists but IsEmpty is also left out. A present but empty element in
			// an input Dataset therefore does not survive a round trip.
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

		public StatusErrorDataSetDoesNotMatchSOPClass(US theStatus, LO theErrorComment, AT theOffendingElement)
		{
			ourStatus = theStatus;
			ourErrorComment = theErrorComment;
			ourOffendingElement = theOffendingElement;
		}

		public StatusErrorDataSetDoesNotMatchSOPClass(Dataset theDataSet)
		{
			ourStatus = theDataSet.GetDataElementUSValue(new DataElementTag(TAG_Status));
			ourErrorComment = theDataSet.GetDataElementLOValue(new DataElementTag(TAG_ErrorComment));
			ourOffendingElement = theDataSet.GetDataElementATValue(new DataElementTag(TAG_OffendingElement));
		}
	}
}
