using System;

namespace Beltevan.SDK.Core.Platform.Data
{
	[Serializable]
	public class FieldRuleBoolean : FieldRule
	{
		private bool ourInitialValue;
		public bool InitialValue
		{
			get
			{
				return ourInitialValue;
			}
		}

		/// <summary>
		/// Booleans are always marked required; this overload uses rule code "SNG".
		/// </summary>
		public FieldRuleBoolean(bool theInitialValue) : base("SNG", true)
		{
			ourInitialValue = theInitialValue;
		}
		public FieldRuleBoolean(string theRuleCode, bool theInitialValue) : base(theRuleCode, true)
		{
			ourInitialValue = theInitialValue;
		}

		/// <summary>
		/// Rule of the given code, with initial value false.
		/// </summary>
		public FieldRuleBoolean(string theRuleCode) : this(theRuleCode, false)
		{
		}

		/// <summary>
		/// "SNG" rule with initial value false.
		/// </summary>
		public FieldRuleBoolean() : this("SNG", false)
		{
		}
	}
}
