/*
 * Handles DICOM date strings: eight-digit dates, with an optional dash that marks a query range.
 * Incoming bytes are decoded as ISO_IR 6 text, split on backslashes, trimmed and checked by
 * Validate. Outgoing values are checked, joined with backslashes, padded with a space to an even
 * length and encoded again. The constructors store the encoded form in the inherited _Value.
 * ToString, ToDateTime and ToDateTimeRange decode and validate it again on every call. ToDateTime
 * accepts only a single date, and ToDateTimeRange accepts only a range.
 */
using System;

namespace D360V4.Core.Data.VR
{
	/// <summary>
	/// EN - Provides definitions for VR type DA
	/// DA - Date
	/// </summary>
	/// <remarks> 
	/// English source: Part 5: Table 6.2-1. DICOM Value Representations
	/// </remarks>
	public class DA : VRBase, IVR
	{
		/// <summary>
		/// Value representation length of DA with no range
		/// </summary>
		public const int FIXED_LENGTH = 8;

		/// <summary>
		/// Maximum value representation length of DA with range
		/// </summary>
		public const int QUERY_RANGE_MAXIMUM_LENGTH = FIXED_LENGTH * 2 + 2;

		public static int GetVM(byte[] theValue)
		{
			// An empty value still counts as one, because splitting an empty string gives one
			// element.
			return VREncoding.GetEncoding("ISO_IR 6").GetString(theValue, 0, theValue.Length).Split('\\').Length;
		}

		public static int GetVM(string theValue)
		{
			return theValue.Split('\\').Length;
		}

		public static bool IsRange(string theValue)
		{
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
				// Validation runs after trimming, so the space padding added when encoding never
				// reaches it.
				Validate(_stringSplitted[i]);
				_stringSplitted[i] = _stringSplitted[i].Trim();

				// A separator is added only once the result is non-empty, so empty values before
				// the first date drop out: "\20240101" comes back as "20240101".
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
				_stringSplitted[i] = _stringSplitted[i].Trim();
			}

			return _stringSplitted;
		}

		public static byte[] FromStringArray(string[] theValue)
		{
			string _stringToConvert = "";
			foreach (var _aValue in theValue)
			{
				// Validate sees the value before trimming, so a value with surrounding spaces is
				// rejected here even though its trimmed form would pass.
				Validate(_aValue);
				_stringToConvert += _stringToConvert != ""? "\\" : "";
				_stringToConvert += _aValue.Trim();
			}
			// DICOM values occupy an even number of bytes; "20240101-" has nine characters and
			// gains one trailing space.
			if ((_stringToConvert.Length % 2) != 0)
				_stringToConvert += " ";

			return VREncoding.GetEncoding("ISO_IR 6").GetBytes(_stringToConvert);
		}

		public static byte[] FromString(string theValue)
		{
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
					if ("0123456789-".IndexOf(_aChar) < 0)
						throw new VRValidationException("Only 0-9 digits and - character are permitted in DA value representation");

				// Only the first dash is located. It must open the value or follow the eight-digit
				// start date, as in "-20241231" or "20240101-20241231".
				int _dashIndex = theValue.IndexOf("-");
				if (_dashIndex != -1 && _dashIndex != 0 && _dashIndex != FIXED_LENGTH)
					throw new VRValidationException("Invalid usage of - character");

				// The limit is two dates plus two characters, which is 18.
				if (theValue.Length > QUERY_RANGE_MAXIMUM_LENGTH)
					throw new VRValidationException("Incorrect value length");
			}
			else
			{
				foreach (var _aChar in theValue)
					if ("0123456789".IndexOf(_aChar) < 0)
						throw new VRValidationException("Only 0-9 digits are permitted in DA value representation");

				// Outside a range, the value must be empty or exactly eight digits.
				if (theValue.Length > 0 && theValue.Length != FIXED_LENGTH)
					throw new VRValidationException("Incorrect value length. DA value representation fixed length is " + FIXED_LENGTH);
			}
		}

		#region IVR Members

		public ValueRepresentations VR
		{
			get { return ValueRepresentations.DA; }
		}

		public int VM
		{
			get { return GetVM(_Value); }
		}

		public DA()
		{ }

		public DA(string theValue)
		{ _Value = FromString(theValue); }

		public DA(byte[] theValue)
		{ _Value = FromStringArray(ToStringArray(theValue)); }

		/// <summary>
		/// The "yyyyMMdd" pattern yields the eight digits that Validate expects.
		/// </summary>
		public DA(DateTime theValue)
		{ _Value = FromString(theValue.ToString("yyyyMMdd")); }

		public override string ToString()
		{ return ToString(_Value); }

		public DateTime ToDateTime()
		{
			if (IsRange(ToString(_Value)))
				throw new InvalidOperationException();

			string _stringValue = ToString(_Value);

			// Takes the year, month and day from positions 0, 4 and 6. An empty stored value makes
			// Substring throw ArgumentOutOfRangeException.
			return new DateTime(Convert.ToInt32(_stringValue.Substring(0, 4)), Convert.ToInt32(_stringValue.Substring(4, 2)), Convert.ToInt32(_stringValue.Substring(6, 2)));
		}

		public void ToDateTimeRange(out DateTime? theFromDate, out DateTime? theToDate)
		{
			if (!IsRange(ToString(_Value)))
				throw new InvalidOperationException();

			theFromDate = null;
			// Splitting on the dash gives the start before it and the end after it. An empty side
			// leaves that bound null, so "-20241231" yields only an end.
			string _stringValueFrom = ToString(_Value).Split('-')[0];
			if (_stringValueFrom != "")
				theFromDate = new DateTime(Convert.ToInt32(_stringValueFrom.Substring(0, 4)), Convert.ToInt32(_stringValueFrom.Substring(4, 2)), Convert.ToInt32(_stringValueFrom.Substring(6, 2)));

			theToDate = null;
			string _stringValueTo = ToString(_Value).Split('-')[1];
			if (_stringValueTo != "")
				theToDate = new DateTime(Convert.ToInt32(_stringValueTo.Substring(0, 4)), Convert.ToInt32(_stringValueTo.Substring(4, 2)), Convert.ToInt32(_stringValueTo.Substring(6, 2)), 23, 59, 59);
		}
		
		#endregion
	}
}
