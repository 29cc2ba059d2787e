using System;

namespace Beltevan.SDK.Core.Platform.Data
{
	/// <summary>
	/// Marks a field as holding the date the entity entered a native status: the status name and its code.
	/// </summary>
	[Serializable]
	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
	public class FieldStatusBinding : Attribute
	{
		private string ourStatusCode;
		/// <summary>
		/// Gets the native status code.
		/// </summary>
		public string StatusCode
		{
			get { return ourStatusCode; }
		}

		private string ourStatusName;
		/// <summary>
		/// Gets the native status name.
		/// </summary>
		public string StatusName
		{
			get { return ourStatusName; }
		}

		/// <summary>
		/// Binds the field to the native status of the given name and code (callers write the name first).
		/// </summary>
		public FieldStatusBinding(string theStatusName, string theStatusCode)
		{
			ourStatusCode = theStatusCode;
			ourStatusName = theStatusName;
		}
	}
}
