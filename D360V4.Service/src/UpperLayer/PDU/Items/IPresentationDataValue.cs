/*
 * Presentation data values are tagged as command or data and flag whether they are a message's
 * last fragment.
 */
using D360V4.Core.Data;

namespace D360V4.Service.UpperLayer.PDU.Items
{
	public enum PresentationDataValueTypes
	{
		Data,
		Command,
	}

	public interface IPresentationDataValue
	{
		PresentationDataValueTypes PresentationDataValueType { get; }

		bool IsLast { get; }
	}


	/// <summary>
	/// A command message fragment with its outer length, a last-fragment flag, and access to its
	/// Dataset.
	/// </summary>
	public interface IMessageCommand
	{
		uint OuterLength { get; }

		bool IsLast { get; }

		Dataset GetDataset();


	}
}
