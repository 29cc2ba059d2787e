using System;

namespace Beltevan.SDK.Core.Platform.Data
{
	[Serializable]
	public class FieldRuleNumeric : FieldRule
	{
		private int ourSqlPrecision;
		private long ourMinValue;
		public int SqlPrecision
		{
			get
			{
				return ourSqlPrecision;
			}
		}

		private long ourMaxValue;
		public long MinValue
		{
			get
			{
				return ourMinValue;
			}
		}
		public long MaxValue
		{
			get
			{
				return ourMaxValue;
			}
		}

		public int SqlSize
		{
			get
			{
				// All three zero means no declared size, so zero is returned.
				if (ourMinValue == 0 && ourMaxValue == 0 && ourSqlPrecision == 0) return 0;
				// Size is the longer digit count of min and max plus precision; minus sign counts.
				// Min -999 and max 99 with precision 2 gives 4+2=6.
				if (ourMinValue.ToString().Length > ourMaxValue.ToString().Length) return ourMinValue.ToString().Length + ourSqlPrecision;
				return ourMaxValue.ToString().Length + ourSqlPrecision;
			}
		}

		private double ourInitialValue;
		public double InitialValue
		{
			get
			{
				return ourInitialValue;
			}
		}

		public FieldRuleNumeric(long theMinValue, long theMaxValue, int theSqlPrecision, double theInitialValue) : base("NMC", true)
		{
			ourMinValue = theMinValue;
			ourMaxValue = theMaxValue;
			ourSqlPrecision = theSqlPrecision;
			ourInitialValue = theInitialValue;
		}

		public FieldRuleNumeric(string theRuleCode, double theInitialValue) : base(theRuleCode, true)
		{
			// Only "IMP" gets preset limits; any other code leaves min, max and precision at zero,
			// so SqlSize is zero.
			if (theRuleCode == "IMP")
			{
				ourSqlPrecision = 2;
				ourMinValue = -999999999999;
				ourMaxValue = 999999999999;
			}
			
			ourInitialValue = theInitialValue;
		}

		/// <summary>
		/// Limits and precision, with initial value zero.
		/// </summary>
		public FieldRuleNumeric(long theMinValue, long theMaxValue, int theSqlPrecision) : this(theMinValue, theMaxValue, theSqlPrecision, 0d)
		{
		}

		/// <summary>
		/// Rule of the given code ("IMP" presets its limits), with initial value zero.
		/// </summary>
		public FieldRuleNumeric(string theRuleCode) : this(theRuleCode, 0d)
		{
		}

		/// <summary>
		/// "NMC" rule with no limits and the given initial value.
		/// </summary>
		public FieldRuleNumeric(double theInitialValue) : this("NMC", theInitialValue)
		{
		}

		/// <summary>
		/// "NMC" rule with no limits, with initial value zero.
		/// </summary>
		public FieldRuleNumeric() : this("NMC", 0d)
		{
		}
	}
}
