/*
 * Holds AE values as even-length bytes of the default repertoire. Each constructor sends its input
 * through FromString, which splits on backslashes, trims and validates each value, joins them and
 * pads with a space to even length. ToStringArray reverses this: it strips space and NUL padding,
 * then validates each value. VM counts the backslash-separated values in the stored bytes.
 */
#region Using
using System;
#endregion

namespace D360V4.Core.Data.VR
{
    /// <summary>
    /// AE - Application Entity: a title of up to 16 characters of the default repertoire, with
    /// no backslash and no control characters; leading and trailing spaces are not significant.
    /// </summary>
    public class AE : VRBase, IVR
    {
        #region Constructors
        public AE()
        {
        }
        public AE(string theValue)
        {
            _Value = FromString(theValue);
        }
        public AE(byte[] theValue)
        {
            // Decodes and re-encodes, so read bytes are trimmed, validated and re-padded exactly
            // as string input is.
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
            // Counts values without trimming: a pad space stays inside the last value, and empty
            // input still gives 1, since splitting an empty string yields one element.
            return VREncoding.GetEncoding("ISO_IR 6").GetString(theValue, 0, theValue.Length).Split(new char[] { '\\' }).Length;
        }
        public static int GetVM(string theValue)
        {
            return theValue.Split(new char[] { '\\' }).Length;
        }
        public static string ToString(byte[] theValue)
        {
            string[] arrayValue = ToStringArray(theValue);
            return string.Join("\\", arrayValue);
        }
        public static string[] ToStringArray(byte[] theValue)
        {
            string[] arrayValue = VREncoding.GetEncoding("ISO_IR 6").GetString(theValue, 0, theValue.Length).Split(new char[] { '\\' });
            for (int i = 0; i < arrayValue.Length; i++)
            {
                // trim spaces and a NUL pad, then verify the string valid for AE
                arrayValue[i] = arrayValue[i].Trim(' ', '\0');
                Validate(arrayValue[i]);
            }
            return arrayValue;
        }
        public static byte[] FromStringArray(string[] theValue)
        {
            string sValue = "";
            foreach (string v in theValue)
            {
                // Trim removes whitespace only, so a NUL left in a caller's string reaches
                // Validate and is rejected.
                string sTrimmed = v.Trim();
                Validate(sTrimmed);
                sValue += sValue == "" ? "" : "\\";
                sValue += sTrimmed;
            }
            // odd check
            if (sValue.Length % 2 != 0)
            {
                // Example: values "AB" and " CD " join to "AB\CD" (5 characters), which is padded
                // to "AB\CD " (6 bytes).
                sValue += " ";
            }
            return VREncoding.GetEncoding("ISO_IR 6").GetBytes(sValue);
        }
        public static byte[] FromString(string theValue)
        {
            return FromStringArray(theValue.Split(new char[] { '\\' }));
        }
        public static void Validate(string theValue)
        {
            foreach (char c in theValue)
            {
                // Allows 0x20 to 0x7E: a tab (0x09) or any non-ASCII character throws, while
                // interior spaces pass.
                if (c < 0x20 || c > 0x7E || c == '\\')
                {
                    throw (new VRValidationException("Control characters, backslash and characters outside the default repertoire are not permitted in AE value representation; Exception encountered validating value: " + theValue));
                }
            }
            // max length is 16
            if (theValue.Length > MAXIMUM_LENGTH)
            {
                // The limit applies to each trimmed value, not to the joined string, so two
                // 16-character values together pass.
                throw (new VRValidationException("Value length is too long. AE value representation max length is " + MAXIMUM_LENGTH + "; Exception encountered validating value: " + theValue));
            }
        }
        #endregion
        #region Constants
        public const int MAXIMUM_LENGTH = 16;
        #endregion
        #region Properties
        public ValueRepresentations VR
        {
            get { return ValueRepresentations.AE; }
        }
        public int VM
        {
            get { return GetVM(_Value); }
        }
        #endregion
    }
}
