namespace Beltevan.SDK.Core.Platform.Data
{
	/// <summary>
	/// Named limits for the FieldRuleDate attribute, as DateTime ticks.
	/// </summary>
	public static class DateRule
	{
		/// <summary>1 January 1900, 00:00.</summary>
		public const long NotEarlierThan1900 = 599266080000000000L;
		/// <summary>31 December 2100, the last tick of the day.</summary>
		public const long NotLaterThan2100 = 662695775999999999L;
		/// <summary>No initial value.</summary>
		public const long Undefined = 0L;
	}
}
