/*
 * Handles DICOM person names: backslash-separated text values, each checked for forbidden control
 * characters and a 64-character limit. Each conversion takes a character-set name, which defaults
 * to ISO_IR 6, and passes it to VREncoding to decode or encode. Decoding validates each value
 * before trimming it. Encoding validates, trims, joins with backslashes and pads the encoded bytes
 * to an even count. The inherited _Value holds the encoded bytes. The parameterless ToString
 * always decodes them as ISO_IR 6, so a value built with another character set should be read with
 * ToString(theEncoding).
 */
namespace D360V4.Core.Data.VR
{
	/// <summary>
	/// EN - Provides definitions for VR type PN
	/// PN - Person Name
	/// </summary>
	/// <remarks> 
	/// English source: Part 5: Table 6.2-1. DICOM Value Representations
	/// </remarks>
	public class PN : VRBase, IVR
	{
		/// <summary>
		/// Maximum group value representation length of PN
		/// </summary>
		public const int GROUP_MAXIMUM_LENGTH = 64;

		public static int GetVM(byte[] theValue)
		{
			return VREncoding.GetEncoding("ISO_IR 6").GetString(theValue, 0, theValue.Length).Split('\\').Length;
		}

		public static int GetVM(string theValue)
		{
			return theValue.Split('\\').Length;
		}
		
		public static string ToString(byte[] theValue)
		{
			return ToString(theValue, "ISO_IR 6");
		}

		public static string ToString(byte[] theValue, string theEncoding)
		{
			string[] _stringSplitted = VREncoding.GetEncoding(theEncoding).GetString(theValue, 0, theValue.Length).Split('\\');

			string _result = "";
			for (int i = 0; i < _stringSplitted.Length; i++)
			{
				// Validation runs before trimming, so padding spaces count toward the 64-character
				// limit.
				Validate(_stringSplitted[i]);
				_stringSplitted[i] = _stringSplitted[i].Trim();

				_result += _result != "" ? "\\" : "";
				_result += _stringSplitted[i].Trim();
			}

			return _result;
		}

		public static string[] ToStringArray(byte[] theValue)
		{
			return ToStringArray(theValue, "ISO_IR 6");
		}

		public static string[] ToStringArray(byte[] theValue, string theEncoding)
		{
			string[] _stringSplitted = VREncoding.GetEncoding(theEncoding).GetString(theValue, 0, theValue.Length).Split('\\');

			for (int i = 0; i < _stringSplitted.Length; i++)
			{
				Validate(_stringSplitted[i]);
				_stringSplitted[i] = _stringSplitted[i].Trim();
			}

			return _stringSplitted;
		}

		public static byte[] FromStringArray(string[] theValue)
		{
			return FromStringArray(theValue, "ISO_IR 6");
		}

		public static byte[] FromStringArray(string[] theValue, string theEncoding)
		{
			string _stringToConvert = "";
			foreach (var _aValue in theValue)
			{
				// Validate sees the untrimmed value, so surrounding spaces count toward the limit,
				// although only the trimmed text is stored.
				Validate(_aValue);
				_stringToConvert += _stringToConvert != "" ? "\\" : "";
				_stringToConvert += _aValue.Trim();
			}
			byte[] _bytes = VREncoding.GetEncoding(theEncoding).GetBytes(_stringToConvert);
			if ((_bytes.Length % 2) != 0)
				_bytes = VREncoding.GetEncoding(theEncoding).GetBytes(_stringToConvert + " ");

			// The even-length check counts encoded bytes, so multi-byte encodings are padded too.
			return _bytes;
		}


		public static byte[] FromString(string theValue)
		{
			return FromString(theValue, "ISO_IR 6");
		}

		public static byte[] FromString(string theValue, string theEncoding)
		{			
			// Splitting first means backslashes act as value separators and never reach Validate.
			return FromStringArray(theValue.Split('\\'), theEncoding);
		}

		public static void Validate(string theValue)
		{
			// The check runs on each value after splitting, so a backslash here can only come from
			// a value that was not split on the way in.
			if (theValue.IndexOfAny(new char[] { '\\', '\n', '\f', '\r' }) >= 0)
				throw new VRValidationException("BACKSLASH, LF, FF, CR character are not permitted in PN value representation");

			// The limit counts the characters of the whole value, not its encoded bytes.
			if (theValue.Length > GROUP_MAXIMUM_LENGTH)
				throw new VRValidationException("Value length is too long. PN value representation max group length is " + GROUP_MAXIMUM_LENGTH.ToString());            
		}
		
		#region IVR Members

		public ValueRepresentations VR
		{
			get { return ValueRepresentations.PN; }
		}

		public int VM
		{
			get { return GetVM(_Value); }
		}

		public PN()
		{ }

		public PN(string theValue)
		{ _Value = FromString(theValue); }

		public PN(string theValue, string theEncoding)
		{ _Value = FromString(theValue, theEncoding); }

		/// <summary>
		/// Decoding and then re-encoding with the same character set validates the input and
		/// normalizes its trimming and padding.
		/// </summary>
		public PN(byte[] theValue, string theEncoding)
		{ _Value = FromString(ToString(theValue, theEncoding), theEncoding); } 

		public override string ToString()
		{ return ToString(_Value); }

		public string ToString(string theEncoding)
		{ return ToString(_Value, theEncoding); }		

		#endregion
	}
}
