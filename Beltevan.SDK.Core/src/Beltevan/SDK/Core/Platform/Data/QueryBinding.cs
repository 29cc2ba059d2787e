using System;

namespace Beltevan.SDK.Core.Platform.Data
{
	/// <summary>
	/// Marks a <see cref="SqlQueryBase"/> class as a custom query of the given type, with its description.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class)]
	public class QueryBinding : Attribute
	{
		/// <summary>
		/// The kinds of custom query.
		/// </summary>
		public enum QueryTypes
		{
			/// <summary>A statement that reads rows.</summary>
			Query = 0
		}

		private QueryTypes ourQueryType;
		/// <summary>
		/// Gets the kind of the query.
		/// </summary>
		public QueryTypes QueryType
		{
			get { return ourQueryType; }
		}

		private string ourDescription;
		/// <summary>
		/// Gets the description of the query.
		/// </summary>
		public string Description
		{
			get { return ourDescription; }
		}

		/// <summary>
		/// Binds a query class to its type and description.
		/// </summary>
		public QueryBinding(QueryTypes theQueryType, string theDescription)
		{
			ourQueryType = theQueryType;
			ourDescription = theDescription;
		}
	}
}
