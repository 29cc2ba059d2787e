/*
 * Converts UI values between strings and "ISO_IR 6" bytes, with backslashes separating values and
 * only digits and dots allowed. Reading strips one trailing NUL and then one trailing space before
 * validating. Writing strips one trailing space, validates, joins the values and pads an odd
 * length with a NUL. GetNewUID builds a fresh identifier. It appends two numbers derived from a
 * matching activated licence's issue date to a fixed prefix, and reports failure through its
 * return value instead of throwing.
 */
#region Using
using System;
using System.Text;
using Taldaro.Licence.Core;
using Taldaro.Logger.Core;
#endregion

namespace D360V4.Core.Data.VR
{
    public class UI : VRBase, IVR
    {
        #region Constructors
        public UI()
        {
        }
        public UI(string theValue)
        {
            _Value = FromString(theValue);
        }
        public UI(byte[] theValue)
        {
            // The bytes are decoded and re-encoded, so the stored form has its padding NUL and
            // stray trailing space normalised.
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
            // The count is the number of backslash-separated parts. An empty string counts as 1.
            return theValue.Split(new char[] { '\\' }).Length;
        }
        public static string ToString(byte[] theValue)
        {
            string[] arrayValue = VREncoding.GetEncoding("ISO_IR 6").GetString(theValue, 0, theValue.Length).Split(new char[] { '\\' });
            string sReturn = "";
            // validate each value, recreating the string back
            for (int i = 0; i < arrayValue.Length; i++)
            {
                // UI values may be padded with a null terminator, remove it
                if (arrayValue[i].EndsWith("\0"))
                {
                    // The NUL is removed first, so a value ending in a space and then a NUL loses
                    // both: "1.2 \0" becomes "1.2".
                    arrayValue[i] = arrayValue[i].Remove(arrayValue[i].Length - 1, 1);
                }
                // UI values are not permitted trailing spaces, just remove them
                if (arrayValue[i].EndsWith(" "))
                {
                    // Only one space is removed. "1.2  " with two spaces still ends in one, so
                    // Validate throws.
                    arrayValue[i] = arrayValue[i].Remove(arrayValue[i].Length - 1, 1);
                    Logger.LogEvent(LogLevels.Informational, "{84805FFE-A22D-4cd1-8068-B3D168CD5C1F}", LogCodes.WARNING_CONDITION_INFO, LogModules.DATA, "Trailing space detected in UI values and has been removed. Space character is not allowed for this VR.", null);
                }
                // verify the string valid for UI
                Validate(arrayValue[i]);
                // The separator is added only after the first non-empty text, so leading empty
                // values lose their separator.
                sReturn += sReturn == "" ? "" : "\\";
                sReturn += arrayValue[i];
            }
            return sReturn;
        }
        public static string[] ToStringArray(byte[] theValue)
        {
            string[] arrayValue = VREncoding.GetEncoding("ISO_IR 6").GetString(theValue, 0, theValue.Length).Split(new char[] { '\\' });
            for (int i = 0; i < arrayValue.Length; i++)
            {
                // UI values may be padded with a null terminator, remove it
                if (arrayValue[i].EndsWith("\0"))
                {
                    // Same cleanup as ToString, but the values stay separate, so empty values are
                    // kept.
                    arrayValue[i] = arrayValue[i].Remove(arrayValue[i].Length - 1, 1);
                }
                // UI values are not permitted trailing spaces, just remove them
                if (arrayValue[i].EndsWith(" "))
                {
                    arrayValue[i] = arrayValue[i].Remove(arrayValue[i].Length - 1, 1);
                    Logger.LogEvent(LogLevels.Informational, "{84805FFE-A22D-4cd1-8068-B3D168CD5C1F}", LogCodes.WARNING_CONDITION_INFO, LogModules.DATA, "Trailing space detected in UI values and has been removed. Space character is not allowed for this VR.", null);
                }
                // verify the string valid for UI
                Validate(arrayValue[i]);
            }
            return arrayValue;
        }
        public static byte[] FromStringArray(string[] theValues)
        {
            string sValue = "";
            foreach (string v in theValues)
            {
                string sTrimmed = v;
                // UI values are not permitted trailing spaces, just remove them
                if (sTrimmed.EndsWith(" "))
                {
                    // Only a single trailing space is removed and logged. A leading space stays
                    // and makes Validate throw.
                    sTrimmed = sTrimmed.Remove(v.Length - 1, 1);
                    Logger.LogEvent(LogLevels.Informational, "{6A79A90A-8FD3-42b8-ABB1-F57392FB846E}", LogCodes.WARNING_CONDITION_INFO, LogModules.DATA, "Trailing space detected in UI values and has been removed. Space character is not allowed for this VR.", null);
                }
                // Validation runs after the space removal, so one trailing space is tolerated on
                // input.
                Validate(sTrimmed);
                sValue += sValue == "" ? "" : "\\";
                sValue += sTrimmed;
            }
            // odd check
            if (sValue.Length % 2 != 0)
            {
                // Padding uses NUL rather than space, and ToString strips it on reading. For
                // example, "1.2" becomes "1.2\0" with 4 bytes and reads back as "1.2".
                sValue += "\0";
            }
            return VREncoding.GetEncoding("ISO_IR 6").GetBytes(sValue);
        }
        public static byte[] FromString(string theValue)
        {
            return FromStringArray(theValue.Split(new char[] { '\\' }));
        }
        public static void Validate(string theValue)
        {
            // 0-9 DOT
            string sInvalidDelimeter = "0123456789.";
            // Only digits and '.' may appear. An empty value passes, and so do "..", since the
            // dots are not checked for position.
            foreach (char c in theValue)
            {
                if (sInvalidDelimeter.IndexOf(c) < 0)
                {
                    throw (new VRValidationException("Only 0-9 digits and . character are permitted in UI value representation"));
                }
            }
            // max length is 64
            if (theValue.Length > MAXIMUM_LENGTH)
            {
                // The limit applies to each value, in characters.
                throw (new VRValidationException("Value length is too long. UI value representation max length is " + MAXIMUM_LENGTH));
            }
        }

        /// <summary>
        /// Both out parameters are set on every path. On success the error message is empty; on
        /// failure the UID is null and the message says why.
        /// </summary>
        public static bool GetNewUID(out string theUID, out string theErrorMessage)
        {
            try
            {
                // the custom UID contains the licence issue date of the D360v3 algorithm licence
                // and the milliseconds elapsed since that issue date
                // IMPORTANT: this licence mustbe activated
                System.Collections.Generic.List<Licence> _licences = Taldaro.Licence.Core.Utility.GetAllLicences();
                // This stays null unless an activated, unexpired licence with the required model
                // number carries a module with the required part number.
                DateTime? veriUIDLicenseDate = null;
                // The outer loop never breaks. If several licences match, the issue date of the
                // last one in the list wins.
                foreach (Licence l in _licences)
                {
                    if (l.IsActivated && !l.IsExpired)
                    {
                        if (l.Product.ModelNumber == "D360V3-LIC")
                        {
                            // check for the VERI UID licence
                            foreach (Module m in l.Modules)
                            {
                                if (m.PartNumber == "PN3366BD")
                                {
                                    veriUIDLicenseDate = l.IssueDate;
                                    // This break leaves only the module loop.
                                    break;
                                }
                            }
                        }
                    }
                }
                // With no matching licence the method returns false instead of throwing.
                if (veriUIDLicenseDate.HasValue == false)
                {
                    theErrorMessage = "UID cannot be generate because of licence issue";
                    theUID = null;
                    return false;
                }
                // The identifier is the fixed prefix plus two more components. The first is the
                // seconds between a fixed reference date and the licence issue date. The second is
                // the milliseconds from the issue date to the current local time, rounded to a
                // whole number. For example, an issue date exactly one day after the reference
                // gives 86400 as the first component.
                theUID = "1.3.6.1.4.1.35672.0.4.20.0";
                // add licence issue date
                theUID += "." + veriUIDLicenseDate.Value.Subtract(new DateTime(2010, 1, 1)).TotalSeconds.ToString();
                // add system timestamp
                theUID += "." + DateTime.Now.Subtract(veriUIDLicenseDate.Value).TotalMilliseconds.ToString("0");
                theErrorMessage = "";
                return true;
            }
            catch (Exception ex)
            {
                theUID = null;
                theErrorMessage = ex.Message;
                return false;
            }
        }
        #endregion
        #region Constants
        public const int MAXIMUM_LENGTH = 64;
        #endregion
        #region Properties
        public ValueRepresentations VR
        {
            get { return ValueRepresentations.UI; }
        }
        public int VM
        {
            // The count is taken from the stored bytes; a padding NUL stays in the last value and
            // adds no value.
            get { return GetVM(_Value); }
        }
        #endregion
    }
}
