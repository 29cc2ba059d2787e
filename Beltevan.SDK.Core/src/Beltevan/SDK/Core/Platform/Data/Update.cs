/*
 * Class attribute pairing a project model number with an upgrade code; both are set once by the
 * constructor without checks and exposed through read-only properties.
 */
using System;

namespace Beltevan.SDK.Core.Platform.Data
{
	[AttributeUsage(AttributeTargets.Class)]
	public class Update : Attribute
	{		
		private string ourProjectModelNumber;
		public string ProjectModelNumber
		{
			get
			{
				return ourProjectModelNumber;
			}
		}
		private string ourUpgradeCode;
		public string UpgradeCode
		{
			get
			{
				return ourUpgradeCode;
			}
		}
        public Update(string theProjectModelNumber, string theUpgradeCode)
		{
			ourProjectModelNumber = theProjectModelNumber;
			ourUpgradeCode = theUpgradeCode;
		}	

	}
}
