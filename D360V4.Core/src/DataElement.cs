using System;
using System.Collections.Generic;
using D360V4.Core.Data.VR;

namespace D360V4.Core.Data
{
    /// <summary>
    /// Dicom Data Element: a tag, its value representation and its value, held either as bytes
    /// (in the machine's byte order), as sequence items (SQ) or as encapsulated pixel fragments.
    /// </summary>
    public class DataElement
    {
        private DataElementTag ourTag;
        private ValueRepresentations? ourVR;
        private byte[] ourValueField;
        private List<SequenceItem> ourItemSequenceField;
        private List<SequenceFragment> ourFragmentSequenceField;

        #region Constructors

        /// <summary>An element without type and value, such as a delimitation item.</summary>
        public DataElement(DataElementTag theTag)
        {
            ourTag = theTag;
            ourVR = null;
            ourValueField = new byte[0];
        }

        /// <summary>A sequence (SQ) holding theSequenceItems.</summary>
        public DataElement(DataElementTag theTag, List<SequenceItem> theSequenceItems)
        {
            ourTag = theTag;
            ourVR = ValueRepresentations.SQ;
            ourValueField = new byte[0];
            ourItemSequenceField = theSequenceItems;
        }

        /// <summary>Encapsulated pixel data held as fragments.</summary>
        public DataElement(DataElementTag theTag, ValueRepresentations? theVR, List<SequenceFragment> theSequenceFragments)
        {
            ourTag = theTag;
            ourVR = theVR;
            ourValueField = new byte[0];
            ourFragmentSequenceField = theSequenceFragments;
        }

        /// <summary>An element with its value bytes, in the machine's byte order.</summary>
        public DataElement(DataElementTag theTag, ValueRepresentations? theVR, byte[] theValueField)
        {
            ourTag = theTag;
            ourVR = theVR;
            ourValueField = theValueField ?? new byte[0];
        }

        /// <summary>An element taking type and value from a value representation object.</summary>
        public DataElement(DataElementTag theTag, IVR theValue)
        {
            ourTag = theTag;
            ourVR = theValue.VR;
            ourValueField = theValue.Value ?? new byte[0];
        }

        #endregion

        #region Properties

        /// <summary>The element's tag.</summary>
        public DataElementTag Tag
        {
            get { return ourTag; }
        }

        /// <summary>The value representation; null for delimitation items.</summary>
        public ValueRepresentations? VR
        {
            get { return ourVR; }
        }

        /// <summary>The value bytes, in the machine's byte order; empty for sequences.</summary>
        public byte[] ValueField
        {
            get { return ourValueField; }
        }

        /// <summary>The items of a sequence; null for other elements.</summary>
        public List<SequenceItem> ItemSequenceField
        {
            get { return ourItemSequenceField; }
        }

        /// <summary>The fragments of encapsulated pixel data; null for other elements.</summary>
        public List<SequenceFragment> FragmentSequenceField
        {
            get { return ourFragmentSequenceField; }
        }

        /// <summary>
        /// The value as a .NET value: text types give a string without padding (multiple values
        /// stay joined by "\"); US, SS, UL, SL, FL, FD give the number, or an array when there
        /// are several; AT gives a DataElementTag or an array of them; SQ gives the item list;
        /// other types give the bytes. An element without value gives null.
        /// </summary>
        public object Value
        {
            get
            {
                if (ourItemSequenceField != null)
                {
                    return ourItemSequenceField;
                }

                if (ourFragmentSequenceField != null)
                {
                    return ourFragmentSequenceField;
                }

                if (ourValueField == null || ourValueField.Length == 0)
                {
                    return null;
                }

                if (!ourVR.HasValue)
                {
                    return ourValueField;
                }

                if (VRConverter.IsText(ourVR.Value))
                {
                    string aText = Utility.GetStringFromBytes(ourValueField);
                    if (ourVR.Value == ValueRepresentations.LT || ourVR.Value == ValueRepresentations.ST || ourVR.Value == ValueRepresentations.UT)
                    {
                        return aText.TrimEnd(' ', '\0');
                    }
                    return aText.Trim(' ', '\0');
                }

                switch (ourVR.Value)
                {
                    case ValueRepresentations.US:
                        return GetNumbers<ushort>(2, delegate(int i) { return BitConverter.ToUInt16(ourValueField, i); });
                    case ValueRepresentations.SS:
                        return GetNumbers<short>(2, delegate(int i) { return BitConverter.ToInt16(ourValueField, i); });
                    case ValueRepresentations.UL:
                        return GetNumbers<uint>(4, delegate(int i) { return BitConverter.ToUInt32(ourValueField, i); });
                    case ValueRepresentations.SL:
                        return GetNumbers<int>(4, delegate(int i) { return BitConverter.ToInt32(ourValueField, i); });
                    case ValueRepresentations.FL:
                        return GetNumbers<float>(4, delegate(int i) { return BitConverter.ToSingle(ourValueField, i); });
                    case ValueRepresentations.FD:
                        return GetNumbers<double>(8, delegate(int i) { return BitConverter.ToDouble(ourValueField, i); });
                    case ValueRepresentations.AT:
                        return GetNumbers<DataElementTag>(4, delegate(int i) { return new DataElementTag(BitConverter.ToUInt16(ourValueField, i), BitConverter.ToUInt16(ourValueField, i + 2)); });
                    default:
                        return ourValueField;
                }
            }
        }

        #endregion

        #region Methods

        /// <summary>Replaces the value bytes (in the machine's byte order).</summary>
        public void UpdateValue(byte[] theValueField)
        {
            ourValueField = theValueField ?? new byte[0];
        }

        /// <summary>
        /// Length of the value as written: the value bytes; for a sequence the items (tag, length
        /// and dataset each); for encapsulated pixel data the fragments plus the closing
        /// sequence delimitation item (8 bytes), though the length field then says undefined.
        /// </summary>
        public uint GetInnerLength(DataElementStructures theDataElementStructure)
        {
            uint anInnerLength = 0;

            if (ourItemSequenceField != null)
            {
                foreach (SequenceItem anItem in ourItemSequenceField)
                {
                    anInnerLength += anItem.GetOuterLength(theDataElementStructure);
                }
            }
            else if (ourFragmentSequenceField != null)
            {
                foreach (SequenceFragment aFragment in ourFragmentSequenceField)
                {
                    anInnerLength += aFragment.GetOuterLength();
                }
                anInnerLength += 4 + 4;
            }
            else
            {
                anInnerLength = (uint)ourValueField.Length;
            }

            return anInnerLength;
        }

        /// <summary>
        /// Length of the whole element as written: tag (4), then with explicit VR the type code
        /// (2) and a 2-byte length, or for OB, OW, OF, SQ, UN, UT two reserved bytes and a 4-byte
        /// length (an element without type takes a 4-byte length only); with implicit VR a
        /// 4-byte length; then the value.
        /// </summary>
        public uint GetOuterLength(DataElementStructures theDataElementStructure)
        {
            uint aHeaderLength;

            if (theDataElementStructure == DataElementStructures.ExplicitVR)
            {
                if (!ourVR.HasValue)
                {
                    aHeaderLength = 4 + 4;
                }
                else if (ourVR.Value == ValueRepresentations.OB
                    || ourVR.Value == ValueRepresentations.OW
                    || ourVR.Value == ValueRepresentations.OF
                    || ourVR.Value == ValueRepresentations.SQ
                    || ourVR.Value == ValueRepresentations.UN
                    || ourVR.Value == ValueRepresentations.UT)
                {
                    aHeaderLength = 4 + 2 + 2 + 4;
                }
                else
                {
                    aHeaderLength = 4 + 2 + 2;
                }
            }
            else
            {
                aHeaderLength = 4 + 4;
            }

            return aHeaderLength + GetInnerLength(theDataElementStructure);
        }

        /// <summary>
        /// One line per element, "(GGGG,EEEE) VR [value]"; sequence items follow their element,
        /// each nested line prefixed with one more "&gt;".
        /// </summary>
        public List<string> Dump()
        {
            List<string> aDump = new List<string>();
            string aVR = ourVR.HasValue ? ourVR.Value.ToString("g") : "--";

            if (ourItemSequenceField != null)
            {
                aDump.Add("(" + ourTag.ToString() + ") " + aVR + " items=" + ourItemSequenceField.Count.ToString());
                foreach (SequenceItem anItem in ourItemSequenceField)
                {
                    aDump.Add(">(" + anItem.Tag.ToString() + ")");
                    foreach (string aLine in anItem.Dataset.Dump())
                    {
                        aDump.Add(">" + aLine);
                    }
                }
            }
            else if (ourFragmentSequenceField != null)
            {
                aDump.Add("(" + ourTag.ToString() + ") " + aVR + " fragments=" + ourFragmentSequenceField.Count.ToString());
            }
            else
            {
                string aValue = VRConverter.ToString(this);
                if (aValue.Length > 64)
                {
                    aValue = aValue.Substring(0, 64) + "...";
                }
                aDump.Add("(" + ourTag.ToString() + ") " + aVR + " " + ourValueField.Length.ToString() + " [" + aValue + "]");
            }

            return aDump;
        }

        /// <summary>
        /// Reads the value as numbers of theSize bytes each: one number alone, several as an
        /// array.
        /// </summary>
        private object GetNumbers<T>(int theSize, Func<int, T> theReader)
        {
            int aCount = ourValueField.Length / theSize;

            if (aCount == 1)
            {
                return theReader(0);
            }

            T[] aNumbers = new T[aCount];
            for (int i = 0; i < aCount; i++)
            {
                aNumbers[i] = theReader(i * theSize);
            }
            return aNumbers;
        }

        #endregion
    }
}
