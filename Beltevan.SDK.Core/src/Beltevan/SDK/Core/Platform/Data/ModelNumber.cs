/*
 * Class attribute carrying a single string, MN, set once by the constructor and read-only.
 */
using System;

namespace Beltevan.SDK.Core.Platform.Data
{
	[AttributeUsage(AttributeTargets.Class)]
	public class ModelNumber : Attribute
	{
		private string ourMN;
		public string MN
		{
			get { return ourMN; }
		}
		public ModelNumber(string theMN)
		{
			ourMN = theMN;			
		}
	}
}
