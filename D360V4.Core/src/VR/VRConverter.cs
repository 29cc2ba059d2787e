using System;
using System.Collections;
using System.Globalization;

namespace D360V4.Core.Data.VR
{
    /// <summary>
    /// Turns a data element's value into plain .NET values (text, numbers, dates), whatever its
    /// value representation.
    /// </summary>
    public static class VRConverter
    {
        /// <summary>
        /// The element's value as text: text types give their value without padding, numbers and
        /// tags are joined with "\" as multiple values are in DICOM, bytes give hex pairs
        /// ("01-0A"), a sequence or an element without value gives "".
        /// </summary>
        public static string ToString(DataElement theDataElement)
        {
            object aValue = theDataElement.Value;

            if (aValue == null || aValue is IList && !(aValue is Array))
            {
                return "";
            }

            if (aValue is byte[])
            {
                return BitConverter.ToString((byte[])aValue);
            }

            if (aValue is Array)
            {
                string aText = "";
                foreach (object anItem in (Array)aValue)
                {
                    aText += aText == "" ? "" : "\\";
                    aText += Convert.ToString(anItem, CultureInfo.InvariantCulture);
                }
                return aText;
            }

            return Convert.ToString(aValue, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The first value as an integer (IS text or a binary integer); null when the element is
        /// missing or has no value.
        /// </summary>
        public static int? ToNullableInt(DataElement theDataElement)
        {
            if (theDataElement == null)
            {
                return null;
            }

            string aText = ToString(theDataElement).Split('\\')[0].Trim();

            if (aText == "")
            {
                return null;
            }

            return Convert.ToInt32(aText, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The date of a DA element (YYYYMMDD); null when the element is missing or has no value.
        /// </summary>
        public static DateTime? ToNullableDate(DataElement theDataElement)
        {
            if (theDataElement == null || theDataElement.ValueField == null || new DA(theDataElement.ValueField).IsEmpty)
            {
                return null;
            }

            return new DA(theDataElement.ValueField).ToDateTime();
        }

        /// <summary>
        /// The time of a TM element added to the date part of theDate. Without a time theDate comes
        /// back unchanged; without a date there is no point in time, so the result is null.
        /// </summary>
        public static DateTime? ToNullableTime(DataElement theDataElement, DateTime? theDate)
        {
            if (theDataElement == null || theDataElement.ValueField == null || new TM(theDataElement.ValueField).IsEmpty)
            {
                return theDate;
            }

            if (!theDate.HasValue)
            {
                return null;
            }

            return theDate.Value.Date.Add(new TM(theDataElement.ValueField).ToTimeSpan());
        }

        /// <summary>True for the value representations that hold text.</summary>
        internal static bool IsText(ValueRepresentations theValueRepresentation)
        {
            switch (theValueRepresentation)
            {
                case ValueRepresentations.AE:
                case ValueRepresentations.AS:
                case ValueRepresentations.CS:
                case ValueRepresentations.DA:
                case ValueRepresentations.DS:
                case ValueRepresentations.DT:
                case ValueRepresentations.IS:
                case ValueRepresentations.LO:
                case ValueRepresentations.LT:
                case ValueRepresentations.PN:
                case ValueRepresentations.SH:
                case ValueRepresentations.ST:
                case ValueRepresentations.TM:
                case ValueRepresentations.UC:
                case ValueRepresentations.UI:
                case ValueRepresentations.UR:
                case ValueRepresentations.UT:
                    return true;
                default:
                    return false;
            }
        }
    }
}
