/*
 * Base attribute for properties or fields, giving a rule code and a required flag; the typed
 * subclasses pass codes such as TXC, NMC, DTC or SNG.
 */
using System;

namespace Beltevan.SDK.Core.Platform.Data
{
	[Serializable]
	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
	public class FieldRule : Attribute
	{
		private bool ourIsRequired;
		public bool IsRequired
		{
			get
			{
				return ourIsRequired;
			}
		}
		private string ourRuleCode;
		public string RuleCode
		{
			get
			{
				return ourRuleCode;
			}
		}
		public FieldRule(string theRuleCode, bool theIsRequired)
		{
			ourRuleCode = theRuleCode;
			ourIsRequired = theIsRequired;
		}
	}
}
