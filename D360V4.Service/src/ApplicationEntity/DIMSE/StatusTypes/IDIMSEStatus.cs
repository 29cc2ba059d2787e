/*
 * Contract for a DIMSE status: a US status value that can also be rendered as a Dataset.
 */
using D360V4.Core.Data;
using D360V4.Core.Data.VR;

namespace D360V4.Service.ApplicationEntity.DIMSE.StatusTypes
{
	public interface IDIMSEStatus
	{
		US Status { get; }

		Dataset ToDataset();
	}
}
