using System;

namespace D360V4.Core
{
	/// <summary>
	/// Raised when an abstract syntax is not supported
	/// </summary>
	public class NotSupportedAbstractSyntaxException : System.Exception
	{
		/// <summary>
		/// Carries no message; the type alone tells callers which case occurred.
		/// </summary>
		public NotSupportedAbstractSyntaxException()
		{
		}
	}
}
