/*
 * Holds AS values as even-length bytes of the default repertoire, with multiple values joined by
 * backslashes. Constructors send input through FromString, which trims, validates and joins each
 * value, then pads with a space to even length. ToStringArray decodes the bytes, strips space and
 * NUL padding and validates each value. Validate accepts either an empty value or exactly three
 * digits followed by a unit letter.
 */
#region Using
using System;
#endregion

namespace D360V4.Core.Data.VR
{
    /// <summary>
    /// AS - Age String: three digits and a unit, D (days), W (weeks), M (months) or Y (years),
    /// e.g. "018M"; an empty value is allowed.
    /// </summary>
    public class AS : VRBase, IVR
    {
        #region Constructors
        public AS()
        {
        }
        public AS(string theValue)
        {
            _Value = FromString(theValue);
        }
        public AS(byte[] theValue)
        {
            // Round-trips through text, so read bytes get the same trimming, validation and even
            // padding as strings.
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
            return string.Join("\\", ToStringArray(theValue));
        }
        public static string[] ToStringArray(byte[] theValue)
        {
            string[] arrayValue = VREncoding.GetEncoding("ISO_IR 6").GetString(theValue, 0, theValue.Length).Split(new char[] { '\\' });
            for (int i = 0; i < arrayValue.Length; i++)
            {
                arrayValue[i] = arrayValue[i].Trim(' ', '\0');
                // Trimming first lets a padded "018M " pass, and a value that trimming leaves
                // empty is accepted.
                Validate(arrayValue[i]);
            }
            return arrayValue;
        }
        public static byte[] FromStringArray(string[] theValue)
        {
            string sValue = "";
            foreach (string v in theValue)
            {
                string sTrimmed = v.Trim();
                Validate(sTrimmed);
                sValue += sValue == "" ? "" : "\\";
                sValue += sTrimmed;
            }
            // odd check
            if (sValue.Length % 2 != 0)
            {
                // Example: "018M\005Y" is 9 characters, so a space makes it 10 bytes; a single
                // "018M" needs no pad.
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
            // An empty value is allowed, so new AS("") stores zero bytes.
            if (theValue.Length == 0)
            {
                return;
            }
            // Checked before indexing, so theValue[3] below is always in range.
            if (theValue.Length != FIXED_LENGTH)
            {
                throw (new VRValidationException("Incorrect value length. AS value representation fixed length is " + FIXED_LENGTH));
            }
            // Example: "1A8M" fails here at its second character.
            for (int i = 0; i < 3; i++)
            {
                if ("0123456789".IndexOf(theValue[i]) < 0)
                {
                    throw (new VRValidationException("The first three characters of an AS value must be 0-9 digits"));
                }
            }
            // Case-sensitive: "018m" is rejected and "018M" is accepted.
            if ("DWMY".IndexOf(theValue[3]) < 0)
            {
                throw (new VRValidationException("The last character of an AS value must be D, W, M or Y"));
            }
        }
        #endregion
        #region Constants
        public const int FIXED_LENGTH = 4;
        #endregion
        #region Properties
        public ValueRepresentations VR
        {
            get { return ValueRepresentations.AS; }
        }
        public int VM
        {
            // Counted on the stored bytes, so an empty AS still reports 1.
            get { return GetVM(_Value); }
        }
        #endregion
    }
}
