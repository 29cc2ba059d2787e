/*
 * Holds a status word and an optional error comment for an unsupported-SOP-class refusal, built
 * either with a fixed status or from a Dataset.
 */
using System;

using D360V4.Core.Data;
using D360V4.Core.Data.VR;

namespace D360V4.Service.ApplicationEntity.DIMSE.StatusTypes
{
	public class StatusRefusedSOPClassNotSupported : IDIMSEStatus, ICStoreStatus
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
			// Only null is tested, so an empty comment still produces an element.
			if (ErrorComment != null)
			{
				lDataset.AddDataElement(new DataElement(new DataElementTag(TAG_ErrorComment), ErrorComment));
			}

			return lDataset;
		}

		/// <summary>
		/// The hex text "0122" parses to 0x0122 (290). No constructor lets the caller choose
		/// another status, but the Dataset constructor keeps whatever status the Dataset holds.
		/// </summary>
		public StatusRefusedSOPClassNotSupported(LO theErrorComment)
		{
			ourStatus = new US(UInt16.Parse("0122", System.Globalization.NumberStyles.AllowHexSpecifier));
			ourErrorComment = theErrorComment;
		}

		public StatusRefusedSOPClassNotSupported(Dataset theDataSet)
		{
			ourStatus = theDataSet.GetDataElementUSValue(new DataElementTag(TAG_Status));
			ourErrorComment = theDataSet.GetDataElementLOValue(new DataElementTag(TAG_ErrorComment));
		}
	}
}
