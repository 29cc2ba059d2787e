/*
 * Represents a duplicate-invocation status that carries no fields beyond a fixed status word, so
 * ToDataset produces a Dataset holding that single element.
 */
using System;

using D360V4.Core.Data;
using D360V4.Core.Data.VR;

namespace D360V4.Service.ApplicationEntity.DIMSE.StatusTypes
{
    public class StatusDuplicateInvocation : IDIMSEStatus, INActionStatus, INCreateStatus, INSetStatus, INGetStatus, INEventReportStatus
    {
        public const String TAG_Status = "0000,0900";

		public US Status => new US(0x0210);

		public Dataset ToDataset()
		{
			Dataset lDataset = new Dataset();
			lDataset.AddDataElement(new DataElement(new DataElementTag(TAG_Status), Status));
			return lDataset;
		}
	}
}
