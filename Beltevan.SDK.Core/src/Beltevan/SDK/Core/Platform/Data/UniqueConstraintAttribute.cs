using System;

namespace Beltevan.SDK.Core.Platform.Data
{
	/// <summary>
	/// Declares on an entity a unique constraint: its part number (shared by the fields marked FieldUniqueConstraint)
	/// and the name shown when it is violated. Written [UniqueConstraint(…)]; named with the Attribute suffix so that
	/// it does not clash with System.Data.UniqueConstraint.
	/// </summary>
	[Serializable]
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class UniqueConstraintAttribute : Attribute
	{
		private string ourConstraintPartNumber;
		/// <summary>
		/// Gets the part number of the constraint.
		/// </summary>
		public string ConstraintPartNumber
		{
			get { return ourConstraintPartNumber; }
		}

		private string ourConstraintName;
		/// <summary>
		/// Gets the name of the constraint.
		/// </summary>
		public string ConstraintName
		{
			get { return ourConstraintName; }
		}

		/// <summary>
		/// Gets or sets the name of the constraint.
		/// </summary>
		public string Caption
		{
			get { return ourConstraintName; }
			set { ourConstraintName = value; }
		}

		/// <summary>
		/// Declares the constraint of the given part number; its name is given by Caption.
		/// </summary>
		public UniqueConstraintAttribute(string theNumericCode)
		{
			ourConstraintPartNumber = theNumericCode;
		}

		/// <summary>
		/// Declares the constraint of the given part number and name.
		/// </summary>
		public UniqueConstraintAttribute(string theNumericCode, string theNote)
		{
			ourConstraintPartNumber = theNumericCode;
			ourConstraintName = theNote;
		}
	}
}
