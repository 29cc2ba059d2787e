using System;

namespace Beltevan.SDK.Core.Platform.Data
{
	/// <summary>
	/// Marks a field as part of the unique constraint of the given part number; the fields sharing it form the constraint.
	/// </summary>
	[Serializable]
	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = true)]
	public class FieldUniqueConstraint : Attribute
	{
		private string ourConstraintPartNumber;
		/// <summary>
		/// Gets the part number of the constraint.
		/// </summary>
		public string ConstraintPartNumber
		{
			get { return ourConstraintPartNumber; }
		}

		/// <summary>
		/// Makes the field part of the constraint of the given part number.
		/// </summary>
		public FieldUniqueConstraint(string theConstraintNumericCode)
		{
			ourConstraintPartNumber = theConstraintNumericCode;
		}
	}
}
