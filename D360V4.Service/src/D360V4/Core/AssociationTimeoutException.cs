using System;

namespace D360V4.Core
{
	/// <summary>
	/// Raised when a DICOM association times out
	/// </summary>
	public class AssociationTimeoutException : System.Exception
	{
		/// <summary>
		/// Carries no message or inner exception; the type alone signals the timeout.
		/// </summary>
		public AssociationTimeoutException()
		{
		}
	}
}
