using System;
using System.Globalization;

namespace D360V4.Core.Data.VR
{
	/// <summary>
	/// EN - Provides definitions for VR type DT
	/// DT - Date Time: YYYYMMDDHHMMSS.FFFFFF&amp;ZZXX, any trailing part may be left out
	/// </summary>
	/// <remarks> 
	/// English source: Part 5: Table 6.2-1. DICOM Value Representations
	/// </remarks>
	public class DT : VRBase, IVR
	{
		/// <summary>
		/// Maximum value representation length of DT with no range
		/// </summary>
		public const int MAXIMUM_LENGTH = 26;

		/// <summary>
		/// Maximum value representation length of DT with range
		/// </summary>
		public const int QUERY_RANGE_MAXIMUM_LENGTH = 54;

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
			return string.Join("\\", ToStringArray(theValue));
		}

		public static string[] ToStringArray(byte[] theValue)
		{
			string[] _stringSplitted = VREncoding.GetEncoding("ISO_IR 6").GetString(theValue, 0, theValue.Length).Split('\\');

			for (int i = 0; i < _stringSplitted.Length; i++)
			{
				// Trims before validating, so the padding does not fail the character check.
				_stringSplitted[i] = _stringSplitted[i].Trim(' ', '\0');
				Validate(_stringSplitted[i]);
			}

			return _stringSplitted;
		}

		public static byte[] FromStringArray(string[] theValue)
		{
			string _stringToConvert = "";
			foreach (var _aValue in theValue)
			{
				Validate(_aValue.Trim());
				_stringToConvert += _stringToConvert != "" ? "\\" : "";
				_stringToConvert += _aValue.Trim();
			}
			if ((_stringToConvert.Length % 2) != 0)
				_stringToConvert += " ";

			return VREncoding.GetEncoding("ISO_IR 6").GetBytes(_stringToConvert);
		}

		public static byte[] FromString(string theValue)
		{
			return FromStringArray(theValue.Split('\\'));
		}

		/// <summary>
		/// Digits, '.', '+' and '-' only (the sign starts a UTC offset, a '-' may also join a
		/// range); a single value starts with a 4-digit year and holds at most 26 characters, a
		/// range at most 54.
		/// </summary>
		public static void Validate(string theValue)
		{
			foreach (var _aChar in theValue)
				if ("0123456789.+-".IndexOf(_aChar) < 0)
					throw new VRValidationException("Only 0-9 digits and .+- characters are permitted in DT value representation");

			if (theValue.Length > QUERY_RANGE_MAXIMUM_LENGTH)
				throw new VRValidationException("Value length is too long. DT value representation max length is " + QUERY_RANGE_MAXIMUM_LENGTH);

			// A value longer than a single date time, or starting with '-', can only be a range.
			bool _isRange = theValue.Length > MAXIMUM_LENGTH || theValue.StartsWith("-");
			if (!_isRange && theValue.Length > 0 && theValue.Length < 4)
				throw new VRValidationException("Incorrect value length. DT value representation needs at least a 4-digit year");
		}

		#region IVR Members

		public ValueRepresentations VR
		{
			get { return ValueRepresentations.DT; }
		}

		public int VM
		{
			get { return GetVM(_Value); }
		}

		public DT()
		{ }

		public DT(string theValue)
		{ _Value = FromString(theValue); }

		public DT(byte[] theValue)
		{ _Value = FromString(ToString(theValue)); }

		/// <summary>
		/// The "FFFFFF" format drops trailing zeros and the point itself when the fraction is zero,
		/// so whole seconds give "yyyyMMddHHmmss".
		/// </summary>
		public DT(DateTime theValue)
		{ _Value = FromString(theValue.ToString("yyyyMMddHHmmss.FFFFFF", CultureInfo.InvariantCulture)); }

		public override string ToString()
		{ return ToString(_Value); }

		/// <summary>
		/// The local date and time of a single value; missing parts count as their lowest value
		/// and a UTC offset is ignored.
		/// </summary>
		public DateTime ToDateTime()
		{
			string _stringValue = ToString(_Value);
			int _offsetIndex = _stringValue.IndexOfAny(new char[] { '+', '-' });
			if (_offsetIndex >= 0)
				_stringValue = _stringValue.Substring(0, _offsetIndex);

			string _fraction = "";
			if (_stringValue.IndexOf('.') >= 0)
			{
				_fraction = _stringValue.Split('.')[1];
				_stringValue = _stringValue.Split('.')[0];
			}

			_stringValue = _stringValue + "0101000000".Substring(_stringValue.Length - 4);
			DateTime _result = DateTime.ParseExact(_stringValue, "yyyyMMddHHmmss", CultureInfo.InvariantCulture);

			if (_fraction.Length > 0)
				_result = _result.AddTicks(Convert.ToInt64(_fraction.PadRight(6, '0')) * 10);

			return _result;
		}

		#endregion
	}
}
