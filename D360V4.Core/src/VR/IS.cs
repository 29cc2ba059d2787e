/*
 * Handles DICOM integer strings: backslash-separated signed decimal values, each within the 32-bit
 * range and at most twelve characters long. Decoding splits the ISO_IR 6 text, trims each value,
 * removes one trailing NUL character with a logged warning, and validates the rest. Encoding
 * removes a NUL and validates in the same way, then joins the values, pads them to an even length
 * and encodes them. The inherited _Value holds the encoded bytes. The byte-array constructor
 * decodes and re-encodes its input, so the cleaned form is what gets stored.
 */
namespace D360V4.Core.Data.VR
{
    using Taldaro.Logger.Core;
    using System;

    /// <summary>
    /// EN - Provides definitions for VR type IS
    /// IS - Integer String
    /// </summary>
    /// <remarks> 
    /// English source: Part 5: Table 6.2-1. DICOM Value Representations
    /// </remarks>
    public class IS : VRBase, IVR
	{
		/// <summary>
		/// Maximum value representation length of IS
		/// </summary>
		public const int MAXIMUM_LENGTH = 12;

		/// <summary>
		/// Minimum value representation length of IS
		/// </summary>
		public const int MINIMUM_VALUE = Int32.MinValue;

		/// <summary>
		/// Maximum value representation length of IS
		/// </summary>
		public const int MAXIMUM_VALUE = Int32.MaxValue;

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
			var _encoding = VREncoding.GetEncoding("ISO_IR 6");

			string[] _stringSplitted = _encoding.GetString(theValue, 0, theValue.Length).Split('\\');

			string _result = "";
			for (int i = 0; i < _stringSplitted.Length; i++)
			{
				_stringSplitted[i] = _stringSplitted[i].Trim();
				// Only one trailing NUL is removed, after trimming. Each removal is logged as a
				// warning before validation runs.
				if (_stringSplitted[i].EndsWith("\0"))
				{
					_stringSplitted[i] = _stringSplitted[i].Remove(_stringSplitted[i].Length - 1, 1);
					Logger.LogEvent(LogLevels.WARNING, "{34128905-E250-4bd7-B9E1-48402C3C46CF}", LogCodes.WARNING_CONDITION_INFO, LogModules.DATA, "Trailing 0x00 char detected in IS values and has been removed. 0x00 character is not allowed for this VR."
                        , null);
				}

				Validate(_stringSplitted[i]);

				_result += _result != "" ? "\\" : "";
				_result += _stringSplitted[i];
			}

			return _result;
		}

		public static string[] ToStringArray(byte[] theValue)
		{
			var _encoding = VREncoding.GetEncoding("ISO_IR 6");
			string[] _stringSplitted = _encoding.GetString(theValue, 0, theValue.Length).Split('\\');

			for (int i = 0; i < _stringSplitted.Length; i++)
			{
				_stringSplitted[i] = _stringSplitted[i].Trim();
				if (_stringSplitted[i].EndsWith("\0"))
				{
					_stringSplitted[i] = _stringSplitted[i].Remove(_stringSplitted[i].Length - 1, 1);
					Logger.LogEvent(LogLevels.WARNING, "{3212EF0A-9E2A-470a-AA08-B9E047A5D486}", LogCodes.WARNING_CONDITION_INFO, LogModules.DATA, "Trailing 0x00 char detected in IS values and has been removed. 0x00 character is not allowed for this VR."
                       , null);
                }

				Validate(_stringSplitted[i]);
			}

			return _stringSplitted;
		}

		public static byte[] FromStringArray(string[] theValue)
		{
			string _stringToConvert = "";
			foreach (var _aValue in theValue)
			{
				string _theString = _aValue;
				// Values are not trimmed here, so a value with padding spaces fails the character
				// check in Validate.
				if (_theString.EndsWith("\0"))
				{
					_theString = _theString.Remove(_theString.Length - 1, 1);
					Logger.LogEvent(LogLevels.WARNING, "{E322A76E-72F9-4d96-9D00-C670CEC395AF}", LogCodes.WARNING_CONDITION_INFO, LogModules.DATA, "Trailing 0x00 char detected in IS values and has been removed. 0x00 character is not allowed for this VR."
                       , null);
                }
				Validate(_theString);
				string _value = _theString;
				_stringToConvert += _stringToConvert != "" ? "\\" : "";
				_stringToConvert += _value;
			}
			// Adds one space when the joined text has an odd length: "12" stays as it is, and
			// "123" becomes "123 ".
			if ((_stringToConvert.Length % 2) != 0)
				_stringToConvert += " ";

			return VREncoding.GetEncoding("ISO_IR 6").GetBytes(_stringToConvert);
		}

		public static byte[] FromString(string theValue)
		{			
			// Splitting before validation lets a multi-value string through, unlike DA.FromString
			// and TM.FromString.
			return FromStringArray(theValue.Split('\\'));
		}

		public static void Validate(string theValue)
		{ 
            // An empty value is allowed and skips every later check.
            if(theValue == "")
            {
                return;
            }
			foreach (char _aChar in theValue)
				if ("0123456789-+".IndexOf(_aChar) < 0)
					throw new VRValidationException("Only 0-9 digits and +- characters are permitted in IS value representation");

			int _result;
			// TryParse rejects misplaced signs, such as "5-", and numbers beyond the 32-bit range,
			// such as "2147483648".
			if (!Int32.TryParse(theValue, out _result))
				throw new VRValidationException("Value is out of range that for IS value representation is between " + MINIMUM_VALUE.ToString() + " and " + MAXIMUM_VALUE.ToString());

			// The bounds are the int limits, so any value that parsed passes this check.
			if (_result < MINIMUM_VALUE || _result > MAXIMUM_VALUE)
				throw new VRValidationException("Value is out of range that for IS value representation is between " + MINIMUM_VALUE.ToString() + " and " + MAXIMUM_VALUE.ToString());

			// Length is checked last, so a parseable value can still fail: "+00000000001" has 12
			// characters and passes, while "+000000000001" has 13 and is rejected.
			if (theValue.Length > MAXIMUM_LENGTH)
				throw new VRValidationException("Value length is too long. IS value representation max length is " + MAXIMUM_LENGTH);
		}
		
		#region IVR Members

		public ValueRepresentations VR
		{
			get { return ValueRepresentations.IS; }
		}

		public int VM
		{
			get { return GetVM(_Value); }
		}

		public IS()
		{ }

		public IS(string theValue)
		{ _Value = FromString(theValue); }

		public IS(byte[] theValue)
		{ _Value = FromString(ToString(theValue)); }

		public override string ToString()
		{ return ToString(_Value); }
		
		#endregion
	}
}
