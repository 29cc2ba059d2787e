using System;

namespace Beltevan.SDK.Core.Platform.Data
{
	/// <summary>
	/// Marks a public SqlParameter field of a query class as a parameter the driver binds to the statement.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
	public class ParameterBinding : Attribute
	{
		private string ourCaption;
		/// <summary>
		/// Gets the caption of the parameter.
		/// </summary>
		public string Caption
		{
			get { return ourCaption; }
		}

		/// <summary>
		/// Binds the field as a query parameter with the given caption.
		/// </summary>
		public ParameterBinding(string caption)
		{
			ourCaption = caption;
		}
	}
}
