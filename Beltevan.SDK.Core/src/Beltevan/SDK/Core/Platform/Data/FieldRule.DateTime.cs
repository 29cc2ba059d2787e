using System;

namespace Beltevan.SDK.Core.Platform.Data
{
	[Serializable]
	public class FieldRuleDate : FieldRule
	{
		private DateTime ourMinDateTime;
		public bool UseTime
		{
			get
			{
				return ourUseTime;
			}
		}
		private bool ourUseTime = true;
		public DateTime MinDateTime
		{
			get
			{
				return ourMinDateTime;
			}
		}
		private DateTime ourMaxDateTime;
		public DateTime MaxDateTime
		{
			get
			{
				return ourMaxDateTime;
			}
		}
		public int SqlSize
		{
			get
			{
				// Fixed at 7 regardless of limits or time usage.
				return 7;
			}
		}

		private DateTime? ourInitialValue;
		public DateTime? InitialValue
		{
			get
			{
				return ourInitialValue;
			}
		}

		/// <summary>
		/// Limits and initial value are DateTime ticks; an initial value of zero or less leaves it
		/// null.
		/// </summary>
		public FieldRuleDate(long theMinDateTime, long theMaxDateTime, bool theUseTime, bool theIsRequired, long theInitialValue) : base("DTC", theIsRequired)
		{
			ourMinDateTime = new DateTime(theMinDateTime);
			ourMaxDateTime = new DateTime(theMaxDateTime);
			ourUseTime = theUseTime;

			if (theInitialValue > 0L)
			{
				ourInitialValue = new DateTime(theInitialValue);
			}
		}
		/// <summary>
		/// This overload is never required and keeps min, max and initial value at their defaults.
		/// </summary>
		public FieldRuleDate(string theRuleCode, bool theUseTime) : base(theRuleCode, false)
		{
			ourUseTime = theUseTime;
		}

		public FieldRuleDate(string theRuleCode, bool theIsRequired, long theInitialValue) : base(theRuleCode, theIsRequired)
		{
			// "DTG" drops the time part; other codes keep the default of using time.
			if (theRuleCode == "DTG")
			{
				ourUseTime = false;
			}

			if (theInitialValue > 0L)
			{
				ourInitialValue = new DateTime(theInitialValue);
			}			
		}

		/// <summary>
		/// Limits (ticks), time usage and required flag, with no initial value.
		/// </summary>
		public FieldRuleDate(long theMinDateTime, long theMaxDateTime, bool theUseTime, bool theIsRequired) : this(theMinDateTime, theMaxDateTime, theUseTime, theIsRequired, DateRule.Undefined)
		{
		}

		/// <summary>
		/// Limits (ticks) and time usage: not required, no initial value.
		/// </summary>
		public FieldRuleDate(long theMinDateTime, long theMaxDateTime, bool theUseTime) : this(theMinDateTime, theMaxDateTime, theUseTime, false, DateRule.Undefined)
		{
		}

		/// <summary>
		/// Rule of the given code alone ("DTG" drops the time part): not required, no initial value.
		/// </summary>
		public FieldRuleDate(string theRuleCode) : this(theRuleCode, false, DateRule.Undefined)
		{
		}

		/// <summary>
		/// "DTC" rule with time and no limits: not required, no initial value.
		/// </summary>
		public FieldRuleDate(bool theUseTime) : this("DTC", theUseTime)
		{
		}

		/// <summary>
		/// "DTC" rule with time and no limits: not required, no initial value.
		/// </summary>
		public FieldRuleDate() : this("DTC", true)
		{
		}
	}	
}
