/*
 * Converts CS values between strings and bytes using the "ISO_IR 6" encoding, with several values
 * separated by backslashes. Reading splits the text, trims each value, drops one trailing NUL with
 * a log entry, validates the value and rejoins the list. Writing validates each value, trims it,
 * joins the list and pads an odd length with a space. The string and byte constructors pass their
 * input through these steps, so the stored bytes are validated and of even length. The default
 * constructor leaves the value unset.
 */
#region Using
using System;
using Taldaro.Logger.Core;
#endregion

namespace D360V4.Core.Data.VR
{
    public class CS : VRBase, IVR
    {
        #region Constructors
        public CS()
        {
        }
        /// <summary>
        /// Throws VRValidationException when any backslash-separated value fails Validate.
        /// </summary>
        public CS(string theValue)
        {
            _Value = FromString(theValue);
        }
        public CS(byte[] theValue)
        {
            // The bytes are decoded and then re-encoded, so the stored form is normalised rather
            // than kept as the input bytes.
            _Value = FromString(ToString(theValue));
        }
        #endregion
        #region Methods
        public override string ToString()
        {
            return ToString(_Value);
        }
        public void SetFromString(string theValue)
        {
            _Value = FromString(theValue);
        }
        /// <summary>
        /// The count is the number of backslash-separated parts. Empty input still counts as 1,
        /// because Split returns one empty string.
        /// </summary>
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
            // Each value is cleaned and checked on its own. Any failure throws and stops the whole
            // conversion.
            string[] arrayValue = VREncoding.GetEncoding("ISO_IR 6").GetString(theValue, 0, theValue.Length).Split(new char[] { '\\' });
            string sReturn = "";
            // validate each value, recreating the string back
            for (int i = 0; i < arrayValue.Length; i++)
            {
                // trim spaces
                arrayValue[i] = arrayValue[i].Trim();
                // CS values should not have a null terminator - but some do, so we remove it for the caller
                if (arrayValue[i].EndsWith("\0"))
                {
                    // One trailing NUL is removed after trimming, and a log entry records the
                    // removal.
                    arrayValue[i] = arrayValue[i].Remove(arrayValue[i].Length - 1, 1);
                    Logger.LogEvent(LogLevels.Informational, "{766FBF6F-0691-4445-BA07-6E65C55F8FD7}", LogCodes.WARNING_CONDITION_INFO, LogModules.DATA, "Trailing 0x00 char detected in CS values and has been removed. 0x00 character is not allowed for this VR.", null);
                }
                // verify the string valid for CS
                Validate(arrayValue[i]);
                // A separator is added only once sReturn is non-empty. Leading empty values
                // therefore vanish: the values "", "A" join to "A".
                sReturn += sReturn == "" ? "" : "\\";
                sReturn += arrayValue[i];
            }
            return sReturn;
        }
        public static string[] ToStringArray(byte[] theValue)
        {
            // Unlike ToString, the values stay as separate array elements, so empty values are
            // kept.
            string[] arrayValue = VREncoding.GetEncoding("ISO_IR 6").GetString(theValue, 0, theValue.Length).Split(new char[] { '\\' });
            for (int i = 0; i < arrayValue.Length; i++)
            {
                // trim spaces
                arrayValue[i] = arrayValue[i].Trim();
                // CS values should not have a null terminator - but some do, so we remove it for the caller
                if (arrayValue[i].EndsWith("\0"))
                {
                    arrayValue[i] = arrayValue[i].Remove(arrayValue[i].Length - 1, 1);
                    Logger.LogEvent(LogLevels.Informational, "{339016BF-1606-4179-81A3-822CC92E1956}", LogCodes.WARNING_CONDITION_INFO, LogModules.DATA, "Trailing 0x00 char detected in CS values and has been removed. 0x00 character is not allowed for this VR.", null);
                }
                // verify the string valid for CS
                Validate(arrayValue[i]);
            }
            return arrayValue;
        }
        public static byte[] FromStringArray(string[] theValue)
        {
            string sValue = "";
            foreach (string v in theValue)
            {
                // Validate runs before Trim. A value with surrounding spaces must still fit 16
                // characters including those spaces.
                Validate(v);
                string sTrimmed = v.Trim();
                sValue += sValue == "" ? "" : "\\";
                sValue += sTrimmed;
            }
            // odd check
            if (sValue.Length % 2 != 0)
            {
                // The parity check counts characters. For example, "ABC" and "D" join to "ABC\D",
                // which has 5 characters and gets padded to "ABC\D " with 6.
                sValue += " ";
            }
            return VREncoding.GetEncoding("ISO_IR 6").GetBytes(sValue);
        }
        public static byte[] FromString(string theValue)
        {
            // Splits on backslash and delegates, so every value goes through the same validation
            // and padding.
            return FromStringArray(theValue.Split(new char[] { '\\' }));
        }
        public static void Validate(string theValue)
        {
            // 0-9 UPPERCASE + SPACE + underscore(_)
            string sInvalidDelimeter = "ABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789_ ";
            // Every character must be an uppercase letter, a digit, an underscore or a space.
            // Lowercase "ab" throws, and an empty value passes.
            foreach (char c in theValue)
            {
                if (sInvalidDelimeter.IndexOf(c) < 0)
                {
                    throw (new VRValidationException("Only uppercase characters, 0-9 digits, space character and underscore character are permitted in CS value representation; Exception encountered validating value: " + theValue));
                }
            }
            // max length is 16
            if (theValue.Length > MAXIMUM_LENGTH)
            {
                // The length is checked only after the characters, so a value that is both too
                // long and has a bad character reports the character error.
                throw (new VRValidationException("Value length is too long. CS value representation max length is " + MAXIMUM_LENGTH + "; Exception encountered validating value: " + theValue));
            }
        }
        #endregion
        #region Constants
        /// <summary>
        /// The limit applies to each value, not to the joined string.
        /// </summary>
        public const int MAXIMUM_LENGTH = 16;
        #endregion
        #region Properties
        public ValueRepresentations VR
        {
            get { return ValueRepresentations.CS; }
        }
        public int VM
        {
            // The count is taken from the stored padded bytes. The trailing space stays in the
            // last value, so it adds no value.
            get { return GetVM(_Value); }
        }
        #endregion
    }
}
