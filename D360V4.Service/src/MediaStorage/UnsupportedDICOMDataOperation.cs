namespace D360V4.Service.MediaStorage
{
	/// <summary>
	/// Represents an operation on DICOM data that is not supported (e.g. overriding a binary or sequence value)
	/// </summary>
	public class UnsupportedDICOMDataOperation : System.Exception
	{
		/// <summary>
		/// Create a new unsupported DICOM data operation exception
		/// </summary>
		public UnsupportedDICOMDataOperation() : base()
		{
		}
	}
}
