/*
 * Converts DS values between strings and "ISO_IR 6" bytes, with backslashes separating values.
 * Every conversion returns null for null input. Reading trims each value and then validates it.
 * Writing validates the values as given and does not trim. FromString validates each part but
 * encodes the original string unchanged. Both writing methods pad an odd length with a space, and
 * reading trims that space off again.
 */
#region Using
using System;
#endregion

namespace D360V4.Core.Data.VR
{
    public class DS : VRBase, IVR
    {
        #region Constructors
        public DS()
        {
        }
        public DS(string theValue)
        {
            _Value = FromString(theValue);
        }
        public DS(byte[] theValue)
        {
            // Decoding and re-encoding normalise the value. The trimmed text is what gets padded
            // and stored.
            _Value = FromString(ToString(theValue));
        }
        #endregion
        #region Methods
        public override string ToString()
        {
            return ToString(_Value);
        }
        public static int GetVM(byte[] theValue)
        {
            return VREncoding.GetEncoding("ISO_IR 6").GetString(theValue, 0, theValue.Length).Split(new char[] { '\\' }).Length;
        }
        public static int GetVM(string theValue)
        {
            return theValue.Split(new char[] { '\\' }).Length;
        }
        public static string ToString(byte[] theValue)
        {
            // Null input passes through as null instead of throwing.
            if (theValue == null)
            {
                return null;
            }
            string[] arrayValue = VREncoding.GetEncoding("ISO_IR 6").GetString(theValue, 0, theValue.Length).Split(new char[] { '\\' });
            string sReturn = "";
            // validate each value, recreating the string back
            for (int i = 0; i < arrayValue.Length; i++)
            {
                // trim spaces
                arrayValue[i] = arrayValue[i].Trim();
                // verify the string valid for DS
                Validate(arrayValue[i]);
                // The value was already trimmed above, so this second Trim changes nothing.
                arrayValue[i] = arrayValue[i].Trim();
                // The separator is added only after the first non-empty text, so leading empty
                // values lose their separator.
                sReturn += sReturn == "" ? "" : "\\";
                sReturn += arrayValue[i];
            }
            return sReturn;
        }
        public static string[] ToStringArray(byte[] theValue)
        {
            if (theValue == null)
            {
                return null;
            }
            // Values are trimmed before validation because Validate rejects spaces.
            string[] arrayValue = VREncoding.GetEncoding("ISO_IR 6").GetString(theValue, 0, theValue.Length).Split(new char[] { '\\' });
            for (int i = 0; i < arrayValue.Length; i++)
            {
                // trim spaces
                arrayValue[i] = arrayValue[i].Trim();
                // verify the string valid for DS
                Validate(arrayValue[i]);
            }
            return arrayValue;
        }
        public static byte[] FromStringArray(string[] theValue)
        {
            // validate the string value to ensure no > max of 16
            if (theValue == null)
            {
                return null;
            }
            string sValue = "";
            foreach (string v in theValue)
            {
                Validate(v);
                // The value is not trimmed. A value such as " 1.5" reaches Validate with its space
                // and throws.
                string sTrimmed = v;
                sValue += sValue == "" ? "" : "\\";
                sValue += sTrimmed;
            }
            // odd check
            if (sValue.Length % 2 != 0)
            {
                // For example, "1.5" has 3 characters and becomes "1.5 " with 4. Reading it back
                // trims the space away.
                sValue += " ";
            }
            return VREncoding.GetEncoding("ISO_IR 6").GetBytes(sValue);
        }
        public static byte[] FromString(string theValue)
        {
            if (theValue == null)
            {
                return null;
            }
            // validate each value to ensure no > max of 16
            foreach (string v in theValue.Split(new char[] { '\\' }))
            {
                // Each part is checked only for allowed characters and the 16-character limit.
                Validate(v);
            }
            string sValue;
            // The original string, separators included, is what gets encoded. Nothing is rebuilt
            // from the parts.
            sValue = theValue;
            // odd check
            if (sValue.Length % 2 != 0)
            {
                sValue += " ";
            }
            return VREncoding.GetEncoding("ISO_IR 6").GetBytes(sValue);
        }
        public static void Validate(string theValue)
        {
            // 0-9 digits, sign, decimal point and exponential are permitted in DS
            string sInvalidDelimeter = "0123456789.-+eE";
            // Allowed characters are digits, '.', '-', '+', 'e' and 'E'. Spaces are not allowed,
            // and an empty value passes.
            foreach (char c in theValue)
            {
                if (sInvalidDelimeter.IndexOf(c) < 0)
                {
                    throw (new VRValidationException("Only 0-9 digits and Ee+-. characters are permitted in DS value representation"));
                }
            }
            // max length is 16
            if (theValue.Length > MAXIMUM_LENGTH)
            {
                // The limit applies to each value separately.
                throw (new VRValidationException("Value length is too long. DS value representation max length is " + MAXIMUM_LENGTH));
            }
        }
        #endregion
        #region Constants
        public const int MAXIMUM_LENGTH = 16;
        #endregion
        #region Properties
        public ValueRepresentations VR
        {
            get { return ValueRepresentations.DS; }
        }
        public int VM
        {
            // The count is taken from the stored bytes, which may include one padding space.
            get { return GetVM(_Value); }
        }
        #endregion
    }
}
