/*
 * Carries a status word and an optional error comment for an out-of-resources refusal. One
 * constructor fixes the status, another lets the caller choose it, and a third reads both values
 * from a Dataset.
 */
using System;

using D360V4.Core.Data;
using D360V4.Core.Data.VR;

namespace D360V4.Service.ApplicationEntity.DIMSE.StatusTypes
{
	public class StatusRefusedOutOfResources : IDIMSEStatus, ICStoreStatus, ICMoveStatus, ICFindStatus, ICGetStatus
	{
		public const String TAG_Status = "0000,0900";
		public const String TAG_ErrorComment = "0000,0902";

		private US ourStatus;
		private LO ourErrorComment;

		public US Status => ourStatus;
		public LO ErrorComment => ourErrorComment;

		public Dataset ToDataset()
		{
			Dataset lDataset = new Dataset();
			lDataset.AddDataElement(new DataElement(new DataElementTag(TAG_Status), Status));
			// A null comment is left out, but an empty one is still written.
			if (ErrorComment != null)
			{
				lDataset.AddDataElement(new DataElement(new DataElementTag(TAG_ErrorComment), ErrorComment));
			}

			return lDataset;
		}

		/// <summary>
		/// The hex text "A700" parses to 0xA700 (42752), which is the status used when the caller
		/// supplies none. theErrorComment is stored as given and may be null.
		/// </summary>
		public StatusRefusedOutOfResources(LO theErrorComment)
		{
			ourStatus = new US(UInt16.Parse("A700", System.Globalization.NumberStyles.AllowHexSpecifier));
			ourErrorComment = theErrorComment;
		}

		public StatusRefusedOutOfResources(UInt16 theStatus, LO theErrorComment)
		{
			ourStatus = new US(theStatus);
			ourErrorComment = theErrorComment;
		}

		public StatusRefusedOutOfResources(Dataset theDataSet)
		{
			ourStatus = theDataSet.GetDataElementUSValue(new DataElementTag(TAG_Status));
			ourErrorComment = theDataSet.GetDataElementLOValue(new DataElementTag(TAG_ErrorComment));
		}
	}
}
