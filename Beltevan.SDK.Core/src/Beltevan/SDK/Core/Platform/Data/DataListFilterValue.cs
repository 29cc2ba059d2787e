/*
 * Plain holder for one filter value: a filter id, its value and a distinct expression, as public
 * fields.
 */
using System;

namespace Beltevan.SDK.Core.Platform.Data
{
	/// <summary>
	/// Valore dei filtri
	/// </summary>
	public class DataListFilterValue
	{
		#region Public Fields
		public System.String DistinctExpression;
		public System.String FilterId;
		public System.String Value;
		#endregion
	}

}
