/*
 * Converts a UT value between text and bytes in a chosen encoding, with "ISO_IR 6" as the default
 * overload. The whole text is one value and backslashes are not split. Reading decodes, validates
 * the length and trims. Writing validates, trims and pads with a space when the encoded byte count
 * is odd. The length limit is close to the largest possible string length.
 */
#region Using
using System;
#endregion

namespace D360V4.Core.Data.VR
{
    public class UT : VRBase, IVR
    {
        #region Constructors
        public UT()
        {
        }
        public UT(string theValue)
        {
            _Value = FromString(theValue);
        }
        public UT(string theValue, string theEncoding)
        {
            _Value = FromString(theValue, theEncoding);
        }
        public UT(byte[] theValue, string theEncoding)
        {
            // The bytes are decoded and re-encoded, so the stored bytes end up trimmed and padded.
            _Value = FromString(ToString(theValue, theEncoding), theEncoding);
        }
        #endregion
        #region Methods
        public override string ToString()
        {
            // This decodes with "ISO_IR 6" even if another encoding built the instance.
            return ToString(_Value);
        }
        public string ToString(string theEncoding)
        {
            return ToString(_Value, theEncoding);
        }
        public static string ToString(byte[] theValue)
        {
            return ToString(theValue, "ISO_IR 6");
        }
        public static string ToString(byte[] theValue, string theEncoding)
        {
            string sValue = VREncoding.GetEncoding(theEncoding).GetString(theValue, 0, theValue.Length);
            // Validation comes before trimming, so padding counts toward the limit.
            Validate(sValue);
            return sValue.Trim();
        }
        public static byte[] FromString(string theValue)
        {
            return FromString(theValue, "ISO_IR 6");
        }
        public static byte[] FromString(string theValue, string theEncoding)
        {
            Validate(theValue);
            string sValue = theValue.Trim();
            // odd check
            if (VREncoding.GetEncoding(theEncoding).GetByteCount(sValue) % 2 != 0)
            {
                sValue += " ";
            }
            return VREncoding.GetEncoding(theEncoding).GetBytes(sValue);
        }
        public static void Validate(string theValue)
        {
            // UT VR has practically no max length
            if (theValue.Length > MAXIMUM_LENGTH)
            {
                throw (new VRValidationException("Value length is too long. UT value representation max length is " + MAXIMUM_LENGTH));
            }
        }
        #endregion
        #region Constants
        /// <summary>
        /// One below Int32.MaxValue, counted in characters. Only the longest possible strings
        /// exceed it.
        /// </summary>
        public const int MAXIMUM_LENGTH = Int32.MaxValue - 1;
        #endregion
        #region Properties
        public ValueRepresentations VR
        {
            get { return ValueRepresentations.UT; }
        }
        public int VM
        {
            // The value count is fixed at 1 because the text is never split.
            get { return 1; }
        }
        #endregion
    }
}
