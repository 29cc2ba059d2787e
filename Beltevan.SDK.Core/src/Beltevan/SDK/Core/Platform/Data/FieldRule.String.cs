using System;

namespace Beltevan.SDK.Core.Platform.Data
{
	[Serializable]
	public class FieldRuleString : FieldRule
	{
        private string ourRegExpr;
		public string RegExpr
		{
			get
			{
				return ourRegExpr;
			}
		}
        private int ourMinLength;
        public int MinLength
        {
            get
            {
                return ourMinLength;
            }
        }
        private int ourMaxLength;
        public int MaxLength
        {
            get
            {
                return ourMaxLength;
            }
        }

        public int SqlSize
        {
            get
            {
                // Both lengths zero means no declared size; otherwise the size is only the max
                // length, even if min is larger.
                if( ourMinLength == 0 && ourMaxLength == 0 ) return 0;
                return ourMaxLength;
            }
        }

        private string ourInitialValue;
        public string InitialValue
        {
            get
            {
                return ourInitialValue;
            }
        }

		public FieldRuleString(string theRuleCode, int theMinLength, int theMaxLength, string theRegExpr, bool theIsRequired, string theInitialValue) : base(theRuleCode, theIsRequired)
		{
            ourMinLength = theMinLength;
            ourMaxLength = theMaxLength;
			ourRegExpr = theRegExpr;
            ourInitialValue = theInitialValue;
		}

        /// <summary>
        /// Same as the coded overload but fixes the rule code to "TXC".
        /// </summary>
        public FieldRuleString(int theMinLength, int theMaxLength, string theRegExpr, bool theIsRequired, string theInitialValue) : base("TXC", theIsRequired)
        {
            ourMinLength = theMinLength;
            ourMaxLength = theMaxLength;
            ourRegExpr = theRegExpr;
            ourInitialValue = theInitialValue;
        }

        /// <summary>
        /// Lengths stay zero, so SqlSize is zero, and RegExpr stays null.
        /// </summary>
        public FieldRuleString(string theRuleCode, bool theIsRequired, string theInitialValue) : base(theRuleCode, theIsRequired)
        {
            ourInitialValue = theInitialValue;
        }

        /// <summary>
        /// Rule of the given code, required or not, with no initial value.
        /// </summary>
        public FieldRuleString(string theRuleCode, bool theIsRequired) : this(theRuleCode, theIsRequired, null)
        {
        }

        /// <summary>
        /// Rule of the given code alone: nothing says the field is required, so it is not.
        /// </summary>
        public FieldRuleString(string theRuleCode) : this(theRuleCode, false, null)
        {
        }

        /// <summary>
        /// "TXC" rule with length limits, regular expression and required flag, with no initial value.
        /// </summary>
        public FieldRuleString(int theMinLength, int theMaxLength, string theRegExpr, bool theIsRequired) : this(theMinLength, theMaxLength, theRegExpr, theIsRequired, null)
        {
        }

        /// <summary>
        /// "TXC" rule with length limits only: not required, no regular expression, no initial value.
        /// </summary>
        public FieldRuleString(int theMinLength, int theMaxLength) : this(theMinLength, theMaxLength, null, false, null)
        {
        }

        /// <summary>
        /// "TXC" rule with no limits: not required, no initial value.
        /// </summary>
        public FieldRuleString() : this("TXC", false, null)
        {
        }
	}
}
