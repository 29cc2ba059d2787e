/*
 * Handles DICOM time strings of the form HHMMSS.FFFFFF, where the minutes, seconds and fraction
 * may be left off and a dash marks a query range. Bytes are decoded as ISO_IR 6, split on
 * backslashes, trimmed and validated. Encoding validates, joins the values, pads to an even length
 * and encodes. Validate checks the allowed characters and the length, then hands each time, or
 * each side of a range, to ValidateTimeValue for the field checks. The inherited _Value keeps the
 * encoded bytes. ToTimeSpan and ToTimeSpanRange re-decode it on each call and build TimeSpan
 * values, counting the fraction in microseconds.
 */
using System;

namespace D360V4.Core.Data.VR
{
	/// <summary>
	/// EN - Provides definitions for VR type TM
	/// TM - Time
	/// </summary>
	/// <remarks> 
	/// English source: Part 5: Table 6.2-1. DICOM Value Representations
	/// </remarks>
	public class TM : VRBase, IVR
	{
		/// <summary>
		/// Maximum value representation length of TM with no range
		/// </summary>
		public const int MAXIMUM_LENGTH = 16;

		/// <summary>
		/// Maximum value representation length of TM with range
		/// </summary>
		public const int QUERY_RANGE_MAXIMUM_LENGTH = 28;

		public static int GetVM(byte[] theValue)
		{
			return VREncoding.GetEncoding("ISO_IR 6").GetString(theValue, 0, theValue.Length).Split('\\').Length;
		}

		public static int GetVM(string theValue)
		{
			return theValue.Split('\\').Length;
		}
		
		public static bool IsRange(string theValue)
		{
			// A dash anywhere marks a range; Validate uses this test to choose its branch.
			return theValue.IndexOf('-') >= 0;
		}

		public static string ToString(byte[] theValue)
		{
			var _encoding = VREncoding.GetEncoding("ISO_IR 6");

			string[] _stringSplitted = _encoding.GetString(theValue, 0, theValue.Length).Split('\\');

			string _result = "";
			for (int i = 0; i < _stringSplitted.Length; i++)
			{
				_stringSplitted[i] = _stringSplitted[i].Trim();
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
				Validate(_stringSplitted[i]);
			}

			return _stringSplitted;
		}

		public static byte[] FromStringArray(string[] theValue)
		{
			string _stringToConvert = "";
			foreach (var _aValue in theValue)
			{
				// Validate sees the untrimmed value, so surrounding spaces are rejected before
				// Trim could remove them.
				Validate(_aValue);
				_stringToConvert += _stringToConvert != ""? "\\" : "";
				_stringToConvert += _aValue.Trim();
			}
			// DICOM values occupy an even number of bytes, so an odd-length joined string gets one
			// trailing space.
			if ((_stringToConvert.Length % 2) != 0)
				_stringToConvert += " ";

			return VREncoding.GetEncoding("ISO_IR 6").GetBytes(_stringToConvert);
		}

		public static byte[] FromString(string theValue)
		{
			// The whole string is validated as one value. A backslash is not an allowed character
			// here, so several values must go through FromStringArray instead.
			Validate(theValue);

			string _value = theValue.Trim();
			
			if ((_value.Length % 2) != 0)
				_value += " ";

			return VREncoding.GetEncoding("ISO_IR 6").GetBytes(_value);
		}

		public static void Validate(string theValue)
		{
			if (IsRange(theValue))
			{
				foreach (var _aChar in theValue)
					if ("0123456789.-".IndexOf(_aChar) < 0)
						throw new VRValidationException("Only 0-9 digits and -. characters are permitted in TM value representation");

				if (theValue.Length > QUERY_RANGE_MAXIMUM_LENGTH)
					throw new VRValidationException("Value length is too long. TM value representation max length is " + QUERY_RANGE_MAXIMUM_LENGTH);

				// A leading dash leaves only an end time to check. Otherwise the parts before and
				// after the first dash are each checked, and an empty end, as in "070000-", passes
				// because ValidateTimeValue accepts empty text.
				int _dashIndex = theValue.IndexOf('-');

				if (_dashIndex == -1)
					ValidateTimeValue(theValue);
				else if (_dashIndex == 0)
					ValidateTimeValue(theValue.Substring(1));
				else
				{
					ValidateTimeValue(theValue.Split('-')[0]);
					ValidateTimeValue(theValue.Split('-')[1]);	
				}
			}
			else
			{			
				foreach (var _aChar in theValue)
					if ("0123456789.".IndexOf(_aChar) < 0)
						throw new VRValidationException("Only 0-9 digits and . character are permitted in TM value representation");

				// Sixteen characters fit six time digits, a point and up to nine more characters.
				// The fraction's size is limited separately in ValidateTimeValue.
				if (theValue.Length > MAXIMUM_LENGTH)
					throw new VRValidationException("Value length is too long. TM value representation max length is " + MAXIMUM_LENGTH);

				ValidateTimeValue(theValue);
			}
		}

		private static void ValidateTimeValue(string theValue)
		{
			// Empty text is accepted so that open range ends pass. A single character cannot hold
			// an hour and is rejected.
			if (theValue.Length == 0) return;
			if (theValue.Length < 2) 
				throw new VRValidationException("Invalid value");

			int _pointCharIndex = theValue.IndexOf('.');
			// A point is allowed only directly after six digits, so "1230.5" is rejected.
			if (_pointCharIndex != -1 && _pointCharIndex != 6)
				throw new VRValidationException("Invalid usage of point character");

			// Shorter values are padded with zeros to six digits, so "0930" is read as 09:30:00.
			// Longer values keep their first six characters.
			string _timePart = theValue.Length > 6 ? theValue.Substring(0, 6) : theValue.PadRight(6, '0');
			string _fractionPart = _pointCharIndex == 6 ? theValue.Substring(7) : "";

			byte _hour = Convert.ToByte(_timePart.Substring(0, 2));
			byte _minute = Convert.ToByte(_timePart.Substring(2, 2));
			byte _second = Convert.ToByte(_timePart.Substring(4, 2));

			// Seconds may reach 60 to allow for a leap second.
			if (_hour > 23 || _minute > 59 || _second > 60)
				throw new VRValidationException("Invalid value");

			int _milliseconds = 0;
			if (_fractionPart != "" && !int.TryParse(_fractionPart, out _milliseconds))
				throw new VRValidationException("Invalid value");

			// The fraction is read as a whole number. "123456.1234567" fits the length limit, but
			// its fraction 1234567 exceeds 999999 and is rejected.
			if (_milliseconds > 999999)
				throw new VRValidationException("Invalid value");	
		}


		#region IVR Members

		public ValueRepresentations VR
		{
			get { return ValueRepresentations.TM; }
		}

		public int VM
		{
			get { return GetVM(_Value); }
		}

		public TM()
		{ }

		public TM(string theValue)
		{ _Value = FromString(theValue); }

		public TM(byte[] theValue)
		{ _Value = FromStringArray(ToStringArray(theValue)); }

		/// <summary>
		/// The F specifiers leave off trailing zero digits, so the fraction can come out shorter
		/// than six digits.
		/// </summary>
		public TM(DateTime theValue)
		{ _Value = FromString(theValue.ToString("HHmmss.FFFFFF")); }

		/// <summary>
		/// Only the Hours component is used, so whole days are dropped. Three zeros follow the
		/// milliseconds to make six fraction digits: 1 h 2 min 3.045 s becomes "010203.045000".
		/// </summary>
		public TM(TimeSpan theValue)
		{ _Value = FromString(theValue.Hours.ToString("00") + theValue.Minutes.ToString("00") + theValue.Seconds.ToString("00") + "." + theValue.Milliseconds.ToString("000") + "000"); }

		public override string ToString()
		{ return ToString(_Value); }

		public TimeSpan ToTimeSpan()
		{
			if (IsRange(ToString(_Value)))
				throw new InvalidOperationException();

			string _stringValue = ToString(_Value);

			string _time = "";
			string _fraction = "";

			if (_stringValue.IndexOf(".") >= 0)
			{
				_time = _stringValue.Split('.')[0];
				_fraction = _stringValue.Split('.')[1];
			}
			else
				_time = _stringValue;

			TimeSpan _result;
			// Two digits give hours only and four give hours and minutes. Any other length is read
			// as hours, minutes and seconds.
			if (_time.Length == 2)
				_result = new TimeSpan(Convert.ToInt32(_time), 0, 0);
			else if (_time.Length == 4)
				_result = new TimeSpan(Convert.ToInt32(_time.Substring(0,2)), Convert.ToInt32(_time.Substring(2,2)), 0);
			else
				_result = new TimeSpan(0, Convert.ToInt32(_time.Substring(0,2)), Convert.ToInt32(_time.Substring(2,2)), Convert.ToInt32(_time.Substring(4,2)));

			if (_fraction.Length > 0)
				_result = _result.Add(new TimeSpan(Convert.ToInt32(_fraction.PadRight(6, '0')) * 10));

			return _result;
		}

		public void ToTimeSpanRange(out TimeSpan? theFromTimeSpan, out TimeSpan? theToTimeSpan)
		{
			if (!IsRange(ToString(_Value)))
				throw new InvalidOperationException();

			theFromTimeSpan = null;
			// Each side of the first dash is parsed in the same way as in ToTimeSpan. An empty
			// side leaves that bound null.
			string _stringValueFrom = ToString(_Value).Split('-')[0];
			if (_stringValueFrom != "")
			{
				string _time = "";
				string _fraction = "";

				if (_stringValueFrom.IndexOf(".") >= 0)
				{
					_time = _stringValueFrom.Split('.')[0];
					_fraction = _stringValueFrom.Split('.')[1];
				}
				else
					_time = _stringValueFrom;

				if (_time.Length == 2)
					theFromTimeSpan = new TimeSpan(Convert.ToInt32(_time), 0, 0);
				else if (_time.Length == 4)
					theFromTimeSpan = new TimeSpan(Convert.ToInt32(_time.Substring(0,2)), Convert.ToInt32(_time.Substring(2,2)), 0);
				else
					theFromTimeSpan = new TimeSpan(0, Convert.ToInt32(_time.Substring(0,2)), Convert.ToInt32(_time.Substring(2,2)), Convert.ToInt32(_time.Substring(4,2)));

				if (_fraction.Length > 0)
					theFromTimeSpan = theFromTimeSpan.Value.Add(new TimeSpan(Convert.ToInt32(_fraction.PadRight(6, '0')) * 10));
			}

			theToTimeSpan = null;
			// The end part always exists because IsRange confirmed a dash. An empty end, as in
			// "070000-", leaves the upper bound null.
			string _stringValueTo = ToString(_Value).Split('-')[1];
			if (_stringValueTo != "")
			{
				string _time = "";
				string _fraction = "";

				if (_stringValueTo.IndexOf(".") >= 0)
				{
					_time = _stringValueTo.Split('.')[0];
					_fraction = _stringValueTo.Split('.')[1];
				}
				else
					_time = _stringValueTo;

				if (_time.Length == 2)
					theToTimeSpan = new TimeSpan(Convert.ToInt32(_time), 0, 0);
				else if (_time.Length == 4)
					theToTimeSpan = new TimeSpan(Convert.ToInt32(_time.Substring(0,2)), Convert.ToInt32(_time.Substring(2,2)), 0);
				else
					theToTimeSpan = new TimeSpan(0, Convert.ToInt32(_time.Substring(0,2)), Convert.ToInt32(_time.Substring(2,2)), Convert.ToInt32(_time.Substring(4,2)));

				if (_fraction.Length > 0)
					theToTimeSpan = theToTimeSpan.Value.Add(new TimeSpan(Convert.ToInt32(_fraction.PadRight(6, '0')) * 10));
			}
		}
		
		#endregion
	}
}
