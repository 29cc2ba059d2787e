using System;
using System.Collections.Generic;
using D360V4.Core.Data.VR;

namespace D360V4.Core.Data.Dictionary
{
	public static partial class DataDictionary
	{
		/// <summary>
		/// Builds the dictionary from the standard entries and replaces the one in use; the first
		/// look-up calls it.
		/// </summary>
		public static void Reset()
		{
			DataDictionaryElementList aDataDictionaryElements = new DataDictionaryElementList();

			foreach (string anEntry in DATA_DICTIONARY_ENTRIES.Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
			{
				string[] aFields = anEntry.Split(' ');
				string aTag = aFields[0].Substring(0, 4) + "," + aFields[0].Substring(4, 4);
				ValueRepresentations aVR = (ValueRepresentations)Enum.Parse(typeof(ValueRepresentations), aFields[1]);

				aDataDictionaryElements.Add(new DataDictionaryElement(aTag, aVR, aFields[2], aFields[3]));
			}

			ourDataDictionaryElements = aDataDictionaryElements;
		}
	}

	/// <summary>
	/// One entry of the data dictionary: tag, value representation, value multiplicity and
	/// keyword.
	/// </summary>
	public class DataDictionaryElement
	{
		private string ourTag;
		private ValueRepresentations? ourVR;
		private string ourVM;
		private string ourName;

		/// <summary>Creates an entry.</summary>
		public DataDictionaryElement(string theTag, ValueRepresentations? theVR, string theVM, string theName)
		{
			ourTag = theTag;
			ourVR = theVR;
			ourVM = theVM;
			ourName = theName;
		}

		/// <summary>
		/// The tag as "GGGG,EEEE" in upper-case hex; "xx" stands for the last two digits of a
		/// repeating group or element, e.g. "60xx,3000".
		/// </summary>
		public string Tag
		{
			get { return ourTag; }
		}

		/// <summary>The value representation.</summary>
		public ValueRepresentations? VR
		{
			get { return ourVR; }
		}

		/// <summary>The value multiplicity, e.g. "1", "1-n", "2-2n".</summary>
		public string VM
		{
			get { return ourVM; }
		}

		/// <summary>The keyword, e.g. "PatientName"; retired ones start with "RETIRED_".</summary>
		public string Name
		{
			get { return ourName; }
		}
	}

	/// <summary>
	/// The dictionary entries, found by tag (repeating groups and elements included) or by text.
	/// </summary>
	public class DataDictionaryElementList
	{
		private Dictionary<string, DataDictionaryElement> ourElementsByTag = new Dictionary<string, DataDictionaryElement>();
		private List<DataDictionaryElement> ourElements = new List<DataDictionaryElement>();

		/// <summary>Adds an entry; a later entry for the same tag replaces the earlier one.</summary>
		public void Add(DataDictionaryElement theDataDictionaryElement)
		{
			DataDictionaryElement anExisting;
			if (ourElementsByTag.TryGetValue(theDataDictionaryElement.Tag, out anExisting))
			{
				ourElements.Remove(anExisting);
			}

			ourElementsByTag[theDataDictionaryElement.Tag] = theDataDictionaryElement;
			ourElements.Add(theDataDictionaryElement);
		}

		/// <summary>
		/// The entries whose tag ("GGGG,EEEE") or keyword contains theTextToFind, ignoring case;
		/// an empty text gives them all.
		/// </summary>
		public List<DataDictionaryElement> Find(string theTextToFind)
		{
			return ourElements.FindAll(delegate(DataDictionaryElement anElement)
			{
				return anElement.Tag.IndexOf(theTextToFind, StringComparison.OrdinalIgnoreCase) >= 0
					|| anElement.Name.IndexOf(theTextToFind, StringComparison.OrdinalIgnoreCase) >= 0;
			});
		}

		/// <summary>
		/// The entry of a tag; for an even group ending in 00-FF of a repeating group (50xx, 60xx,
		/// 7Fxx) or an element of a repeating element range, the repeating entry; null when the
		/// tag is not in the dictionary (private tags among others).
		/// </summary>
		public DataDictionaryElement GetDataDictionaryElement(DataElementTag theDataElementTag)
		{
			string aTag = theDataElementTag.ToString();
			DataDictionaryElement anElement;

			if (ourElementsByTag.TryGetValue(aTag, out anElement))
			{
				return anElement;
			}

			// Repeating groups hold only even groups.
			if (theDataElementTag.GroupNumber % 2 == 0 && ourElementsByTag.TryGetValue(aTag.Substring(0, 2) + "xx" + aTag.Substring(4), out anElement))
			{
				return anElement;
			}

			if (ourElementsByTag.TryGetValue(aTag.Substring(0, 7) + "xx", out anElement))
			{
				return anElement;
			}

			return null;
		}
	}
}
