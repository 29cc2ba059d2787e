/*
 * Names the three kinds of values the imaging pipeline's data can carry.
 */
namespace D360V4.Service.Imaging
{
	public enum PipelineDataTypes
	{
		PIXEL_VALUES,
		P_VALUES,
		PCS_VALUES,
	}
}
