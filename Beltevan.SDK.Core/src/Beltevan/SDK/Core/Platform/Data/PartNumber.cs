/*
 * Attribute for a property or field carrying a single string, PN, fixed at construction.
 */
using System;

namespace Beltevan.SDK.Core.Platform.Data
{
	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
	public class PartNumber : Attribute
	{
		private string ourPN;
		public string PN
		{
			get
			{
				return ourPN;
			}
		}
		public PartNumber(string thePN)
		{
			ourPN = thePN;
		}
	}
}
