/*
 * Pairs a caller-chosen status word with an error comment for a move request whose destination is
 * unknown, and converts both to and from a Dataset.
 */
using System;

using D360V4.Core.Data;
using D360V4.Core.Data.VR;

namespace D360V4.Service.ApplicationEntity.DIMSE.StatusTypes
{
	public class StatusRefusedMoveDestinationUnknown : IDIMSEStatus, ICMoveStatus
	{
		public const String TAG_Status = "0000,0900";
		public const String TAG_ErrorComment = "0000,0902";

		private US ourStatus;
		private LO ourErrorComment;

		public US Status => ourStatus;
		public LO ErrorComment => ourErrorComment;

		/// <summary>
		/// theErrorComment is wrapped in an LO with no null check, so once this constructor
		/// returns, ErrorComment is a non-null LO.
		/// </summary>
		public StatusRefusedMoveDestinationUnknown(UInt16 theStatus, String theErrorComment)
		{
			ourStatus = new US(theStatus);
			ourErrorComment = new LO(theErrorComment);
		}

		public StatusRefusedMoveDestinationUnknown(Dataset theDataSet)
		{
			ourStatus = theDataSet.GetDataElementUSValue(new DataElementTag(TAG_Status));
			ourErrorComment = theDataSet.GetDataElementLOValue(new DataElementTag(TAG_ErrorComment));
		}

		public Dataset ToDataset()
		{
			Dataset lDataset = new Dataset();
			lDataset.AddDataElement(new DataElement(new DataElementTag(TAG_Status), Status));
			// Only null is checked here, not IsEmpty, so an empty LO is still written.
			if (ErrorComment != null)
			{
				lDataset.AddDataElement(new DataElement(new DataElementTag(TAG_ErrorComment), ErrorComment));
			}
			return lDataset;
		}
	}
}
