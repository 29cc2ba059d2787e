/*
 * Unlike the fixed-code types, this one takes its status word from the caller or reads it from the
 * Dataset, together with an optional error comment and offending-element list. The primitive
 * constructor turns null arguments into null fields instead of wrapping them. ToDataset then omits
 * any field that is null or empty, so the status element is the only one always written.
 */
using System;

using D360V4.Core.Data;
using D360V4.Core.Data.VR;
using D360V4.Service;

namespace D360V4.Service.ApplicationEntity.DIMSE.StatusTypes
{
	public class StatusErrorCannotUnderstand : IDIMSEStatus, ICStoreStatus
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

		/// <summary>
		/// A null theErrorComment or theOffendingElement leaves that field null. theStatus is
		/// wrapped as given, with no check that it falls in any range.
		/// </summary>
		public StatusErrorCannotUnderstand(UInt16 theStatus, String theErrorComment, UInt16[] theOffendingElement)
		{
			ourStatus = new US(theStatus);
			ourErrorComment = theErrorComment != null ? new LO(theErrorComment) : null;
			ourOffendingElement = theOffendingElement != null ? new AT(theOffendingElement) : null;
		}

		/// <summary>
		/// All three values come from the Dataset, including the status, so the status code carried
		/// in the Dataset is preserved.
		/// </summary>
		public StatusErrorCannotUnderstand(Dataset theDataset)
		{
			ourStatus = theDataset.GetDataElementUSValue(new DataElementTag(TAG_Status));
			ourErrorComment = theDataset.GetDataElementLOValue(new DataElementTag(TAG_ErrorComment));
			ourOffendingElement = theDataset.GetDataElementATValue(new DataElementTag(TAG_OffendingElement));
		}
	}
}
