/*
 * Looks up data dictionary elements by text or by tag, calling Reset whenever the shared element
 * list is still null, then passing the query on to that list.
 */
using System.Collections.Generic;

using D360V4.Core;

namespace D360V4.Core.Data.Dictionary
{
	public static partial class DataDictionary
	{
		/// <summary>
		/// Starts out null; each lookup checks it before use.
		/// </summary>
		private	static DataDictionaryElementList	ourDataDictionaryElements;

		public	static	List<DataDictionaryElement>	Find( string theTextToFind )
		{
			if ( ourDataDictionaryElements == null )
				Reset();

			return ourDataDictionaryElements.Find( theTextToFind );
		}
		
		public	static	DataDictionaryElement		GetDataDictionaryElement( DataElementTag theDataElementTag )
		{
			if ( ourDataDictionaryElements == null )
				Reset();

			return ourDataDictionaryElements.GetDataDictionaryElement( theDataElementTag );
		}
	}
}
