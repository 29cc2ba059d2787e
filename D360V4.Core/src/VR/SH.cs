/*
 * Converts SH values between strings and bytes in a chosen encoding, with "ISO_IR 6" as the
 * default overload. Backslashes separate the values. Reading and writing validate each value, trim
 * it and rejoin the list. Validate rejects backslash, LF, FF and CR and caps each value at 16
 * characters. Writing pads the joined string with a space when its encoded byte count is odd. The
 * value count and the parameterless ToString decode with "ISO_IR 6" regardless of the encoding
 * used.
 */
#region Using
using System;
#endregion

namespace D360V4.Core.Data.VR
{
    public class SH : VRBase, IVR
    {
        #region Constructors
        public SH()
        {
        }
        public SH(string theValue)
        {
            _Value = FromString(theValue);
        }
        public SH(string theValue, string theEncoding)
        {
            _Value = FromString(theValue, theEncoding);
        }
        public SH(byte[] theValue, string theEncoding)
        {
            // The input is decoded and re-encoded with the same encoding, so the stored bytes are
            // normalised.
            _Value = FromString(ToString(theValue, theEncoding), theEncoding);
        }
        #endregion
        #region Methods
        public override string ToString()
        {
            // This uses "ISO_IR 6". Use ToString(theEncoding) when the value was stored in another
            // encoding.
            return ToString(_Value);
        }
        public string ToString(string theEncoding)
        {
            return ToString(_Value, theEncoding);
        }
        public void SetFromString(string theValue)
        {
            _Value = FromString(theValue);
        }
        public void SetFromString(string theValue, string theEncoding)
        {
            _Value = FromString(theValue, theEncoding);
        }
        public static int GetVM(byte[] theValue)
        {
            // The count always decodes with "ISO_IR 6"; separators are found by splitting on
            // backslash.
            return VREncoding.GetEncoding("ISO_IR 6").GetString(theValue, 0, theValue.Length).Split(new char[] { '\\' }).Length;
        }
        public static int GetVM(string theValue)
        {
            return theValue.Split(new char[] { '\\' }).Length;
        }
        public static string ToString(byte[] theValue)
        {
            return ToString(theValue, "ISO_IR 6");
        }
        public static string ToString(byte[] theValue, string theEncoding)
        {
            string[] arrayValue = VREncoding.GetEncoding(theEncoding).GetString(theValue, 0, theValue.Length).Split(new char[] { '\\' });
            string sReturn = "";
            // validate each value, recreating the string back
            for (int i = 0; i < arrayValue.Length; i++)
            {
                // Validation comes before trimming, so spaces around a value count toward the
                // 16-character limit.
                Validate(arrayValue[i]);
                arrayValue[i] = arrayValue[i].Trim();
                // The separator is added only once the result is non-empty, so leading empty
                // values vanish: the values "", "X" become "X".
                sReturn += sReturn == "" ? "" : "\\";
                sReturn += arrayValue[i];
            }
            return sReturn;
        }
        public static string[] ToStringArray(byte[] theValue)
        {
            return ToStringArray(theValue, "ISO_IR 6");
        }
        public static string[] ToStringArray(byte[] theValue, string theEncoding)
        {
            string[] arrayValue = VREncoding.GetEncoding(theEncoding).GetString(theValue, 0, theValue.Length).Split(new char[] { '\\' });
            for (int i = 0; i < arrayValue.Length; i++)
            {
                // validate each value
                Validate(arrayValue[i]);
                // Values are trimmed after validation and stay as separate elements, so empty ones
                // are kept.
                arrayValue[i] = arrayValue[i].Trim();
            }
            return arrayValue;
        }
        public static byte[] FromStringArray(string[] theValue)
        {
            return FromStringArray(theValue, "ISO_IR 6");
        }
        public static byte[] FromStringArray(string[] theValue, string theEncoding)
        {
            string sValue = "";
            foreach (string v in theValue)
            {
                // Validate sees the untrimmed value.
                Validate(v);
                string sTrimmed = v.Trim();
                sValue += sValue == "" ? "" : "\\";
                sValue += sTrimmed;
            }
            // odd check
            if (VREncoding.GetEncoding(theEncoding).GetByteCount(sValue) % 2 != 0)
            {
                sValue += " ";
            }
            return VREncoding.GetEncoding(theEncoding).GetBytes(sValue);
        }
        public static byte[] FromString(string theValue)
        {
            return FromString(theValue, "ISO_IR 6");
        }
        public static byte[] FromString(string theValue, string theEncoding)
        {
            return FromStringArray(theValue.Split(new char[] { '\\' }), theEncoding);
        }
        public static void Validate(string theValue)
        {
            // A backslash inside a single value is rejected because it would split it into two.
            if (theValue.IndexOfAny(new char[] { '\\', '\n', '\f', '\r' }) >= 0)
            {
                throw (new VRValidationException("BACKSLASH, LF, FF and CR character are not permitted in SH value representation"));
            }
            // max length is 16
            if (theValue.Length > MAXIMUM_LENGTH)
            {
                throw (new VRValidationException("Value length is too long. SH value representation max length is " + MAXIMUM_LENGTH));
            }
        }
        #endregion
        #region Constants
        /// <summary>
        /// The limit applies to each value, in characters.
        /// </summary>
        public const int MAXIMUM_LENGTH = 16;
        #endregion
        #region Properties
        public ValueRepresentations VR
        {
            get { return ValueRepresentations.SH; }
        }
        public int VM
        {
            get { return GetVM(_Value); }
        }
        #endregion
    }
}
