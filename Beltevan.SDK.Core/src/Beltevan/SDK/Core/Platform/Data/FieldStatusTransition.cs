using System;

namespace Beltevan.SDK.Core.Platform.Data
{
	/// <summary>
	/// An allowed transition into the native status of the field it marks: from the source status (null: no status yet),
	/// with a sorting priority and the verb shown for it.
	/// </summary>
	[Serializable]
	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = true)]
	public class FieldStatusTransition : Attribute
	{
		private string ourSourceStatusCode;
		/// <summary>
		/// Gets the code of the status the transition starts from (null: the record has no status yet).
		/// </summary>
		public string SourceStatusCode
		{
			get { return ourSourceStatusCode; }
		}

		private int ourSourceStatusPriority;
		/// <summary>
		/// Gets the priority by which the transitions available from a status are sorted.
		/// </summary>
		public int SourceStatusPriority
		{
			get { return ourSourceStatusPriority; }
		}

		private string ourVerb;
		/// <summary>
		/// Gets the verb naming the transition.
		/// </summary>
		public string Verb
		{
			get { return ourVerb; }
		}

		/// <summary>
		/// Declares a transition from the given source status, with its priority and verb.
		/// </summary>
		public FieldStatusTransition(string theSourceStatusCode, int theSourceStatusPriority, string theVerb)
		{
			ourSourceStatusCode = theSourceStatusCode;
			ourSourceStatusPriority = theSourceStatusPriority;
			ourVerb = theVerb;
		}
	}
}
