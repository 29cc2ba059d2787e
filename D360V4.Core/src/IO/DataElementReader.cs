/*
 * Decodes one data element at a time from a GenericStream, for either the explicit or the implicit
 * VR layout and either byte order. ReadDataElement reads the tag first. It then gets the VR, from
 * the stream in explicit layout or from the data dictionary in implicit layout. Next it reads the
 * length, and last the value, which is raw bytes, a list of sequence items or a list of pixel-data
 * fragments. Nested items and fragments are read by SequenceItemReader and SequenceFragmentReader
 * on the same stream, so every read advances one shared position. The layout is mutable state: one
 * fallback case switches this reader to implicit VR for all later elements.
 */
using System;
using System.Collections.Generic;
using Taldaro.Logger.Core;
using D360V4.Core.Data.Dictionary;
using D360V4.Core.Data.VR;

namespace D360V4.Core.Data.IO
{

    /// <summary>
    /// Reads a DataElement.
    /// </summary>
    internal class DataElementReader
    {
        /// <summary>
        /// Shared by this reader and every nested reader it creates; its Position is both the read
        /// cursor and the basis for the end offsets of sequences and fragments.
        /// </summary>
        private GenericStream _ActiveStream;
        internal GenericStream ActiveStream { get { return _ActiveStream; } }

        /// <summary>
        /// Tags are compared by their text form, so this must match the text that
        /// DataElementTag.ToString returns for pixel data.
        /// </summary>
        private const string TAG_PixelData = "7FE0,0010";

        /// <summary>
        /// Not readonly: ReadDataElement can change it to ImplicitVR, and later calls plus every
        /// SequenceItemReader and SequenceFragmentReader created afterwards pick up the new value.
        /// </summary>
        private DataElementStructures _DataElementStructure;
        internal DataElementStructures DataElementStructure { get { return _DataElementStructure; } }

        private DataElementEncodings _DataElementEncoding;
        internal DataElementEncodings DataElementEncoding { get { return _DataElementEncoding; } }

        internal DataElementReader(GenericStream theStream, DataElementStructures theDataElementStructure,
            DataElementEncodings theDataElementEncoding)
        {
            _ActiveStream = theStream;
            _DataElementStructure = theDataElementStructure;
            _DataElementEncoding = theDataElementEncoding;
        }

        /// <summary>Reads a DataElement.</summary>
        internal DataElement ReadDataElement(bool theExcludePixelData)
        {
            DataElement aDataElement = null;
            try
            {
                DataElementTag aTag = ReadDataElementTag();
                // A null tag means the stream yielded no bytes for the group number; the null
                // returned here is how DatasetReader detects the end of data.
                if (aTag == null)
                {
                    return aDataElement;
                }
                // The FFFE,E00D tag gets no VR read even in explicit layout, so it stays null and
                // a 4-byte length is read for it in either layout.
                ValueRepresentations? aValueRepresentation = aTag.ToString() != "FFFE,E00D" ? ReadValueRepresentation(aTag) : null;
                uint aValueLength = 0;

                // handling of Data Element that has implicit VR
                if (aTag.ElementNumber == 0 && aValueRepresentation == ValueRepresentations.UN)
                {
                    // Reached only in explicit layout, where element 0000 had an unknown VR
                    // string. ReadExplicitValueRepresentation has by then consumed four bytes, two
                    // as VR and two skipped because of UN, and in implicit layout those four bytes
                    // are exactly the length field. The length is therefore fixed at 4, the value
                    // is decoded as UL, and the whole reader switches to implicit VR from here on.
                    aValueLength = 4;
                    _DataElementStructure = DataElementStructures.ImplicitVR;
                    aValueRepresentation = ValueRepresentations.UL;
                }
                else
                {
                    aValueLength = ReadValueLength(aValueRepresentation);
                }

                if (aTag.ToString() == "FFFE,E00D")
                {
                    // The element holds only its tag; DatasetReader stops at it and does not add
                    // it to the dataset.
                    aDataElement = new DataElement(aTag);
                }
                else if (aValueRepresentation == ValueRepresentations.SQ || (aValueRepresentation == ValueRepresentations.UN && aValueLength == 0xFFFFFFFF))
                {
                    // SQ, or UN with undefined length, is parsed as nested items, so a UN element
                    // with length 0xFFFFFFFF is walked item by item instead of being read as that
                    // many raw bytes.
                    List<SequenceItem> aSequenceItemList = ReadSequenceItems(aValueLength, theExcludePixelData);
                    aDataElement = new DataElement(aTag, aSequenceItemList);
                }
                else if (aTag.ToString() == TAG_PixelData && aValueLength == 0xFFFFFFFF && theExcludePixelData == false)
                {
                    // Fragments are kept only when pixel data is kept; excluded pixel data goes to
                    // the branch below.
                    List<SequenceFragment> aSequenceFragmentList = ReadSequenceFragments(aValueLength);
                    aDataElement = new DataElement(aTag, aValueRepresentation, aSequenceFragmentList);
                }
                else
                {
                    byte[] aValue = null;
                    if (theExcludePixelData == true && aTag.ToString() == TAG_PixelData)
                    {
                        // Excluded pixel data still yields an element with an empty value, so the
                        // tag stays in the dataset while its bytes are skipped.
                        aValue = new byte[0];
                        if (aValueLength == 0xFFFFFFFF)
                        {
                            // Undefined length: the fragments are read through to their delimiter and dropped.
                            ReadSequenceFragments(aValueLength);
                        }
                        else
                        {
                            // Skips by seeking; on a non-seekable stream the Position setter
                            // throws NotSupportedException, which propagates to the caller.
                            ActiveStream.Position = ActiveStream.Position + aValueLength;
                        }
                    }
                    else
                    {
                        aValue = ReadValue(aValueRepresentation, aValueLength, aTag);
                    }

                    aDataElement = new DataElement(aTag, aValueRepresentation, aValue);
                }

                // Dumping happens only at exactly DEBUG1, since the comparison is equality, not a
                // threshold.
                if (Logger.LogLevel == LogLevels.logDEBUG1)
                {
                    foreach (string aDump in aDataElement.Dump())
                    {
                        Logger.LogEvent(LogLevels.logDEBUG1, "{3AC1DA91-7630-4685-A5C3-C9420639516C}", LogCodes.METHOD_PROCESS_DATA, LogModules.DATA, aDump);
                    }
                }

            }
            catch (System.Exception anException)
            {
                throw anException;
            }
            return aDataElement;
        }

        /// <summary>Reads the Data Element Tag.</summary>
        private DataElementTag ReadDataElementTag()
        {
            byte[] aGroupNumberBytes = ActiveStream.Read(2);
            if (aGroupNumberBytes.Length == 0)
            {
                return null;
            }
            byte[] anElementNumberBytes = ActiveStream.Read(2);
            return new DataElementTag(Utility.GetUInt16FromBytes(aGroupNumberBytes, DataElementEncoding), Utility.GetUInt16FromBytes(anElementNumberBytes, DataElementEncoding));
        }

        /// <summary>Reads the Data Element Value Representation.</summary>
        private ValueRepresentations? ReadValueRepresentation(DataElementTag theTag)
        {
            //invariably, we always check this first. If its not Explicit, its ImplicitVR and else we check.
            if (DataElementStructure == DataElementStructures.ExplicitVR)
            {
                return ReadExplicitValueRepresentation(theTag);
            }
            else
            {
                if (theTag.ElementNumber == 0)
                {
                    // In implicit layout element 0000 of any group is taken as UL without a
                    // dictionary lookup.
                    return ValueRepresentations.UL;
                }
                else
                {
                    return ReadImplicitValueRepresentation(theTag);
                }
            }
        }

        /// <summary>Reads the Data Element Implicit Value Representation.</summary>
        private ValueRepresentations ReadImplicitValueRepresentation(DataElementTag theTag)
        {
            // Implicit layout has no VR on the wire, so the data dictionary decides; tags absent
            // from it fall through to the two rules below.
            DataDictionaryElement dictionaryElement = DataDictionary.GetDataDictionaryElement(theTag);
            if (dictionaryElement != null)
            {
                return dictionaryElement.VR.Value;
            }
            else if (theTag.GroupNumber % 2 != 0 && theTag.ElementNumber > 0x0009 && theTag.ElementNumber < 0x0100)
            {
                // Odd group with element 0x0010 to 0x00FF gives LO: for example 0029,0010 gives
                // LO, while 0029,1010, whose element is above 0x00FF, gives UN.
                return ValueRepresentations.LO;
            }
            else
            {
                return ValueRepresentations.UN;
            }
        }

        /// <summary>Reads the Data Element Explicit Value Representation.</summary>
        private ValueRepresentations? ReadExplicitValueRepresentation(DataElementTag theTag)
        {
            ValueRepresentations? aValueRepresentation = null;
            try
            {
                // The two VR bytes are turned into text and parsed as an enum name; an unknown
                // name throws from Enum.Parse, except on element 0000, which maps to UN instead.
                string aValueRepresentationString = Utility.GetStringFromBytes(ActiveStream.Read(2));
                if (theTag.ElementNumber == 0 && !Enum.IsDefined(typeof(ValueRepresentations), aValueRepresentationString))
                {
                    aValueRepresentation = ValueRepresentations.UN;
                }
                else
                {
                    aValueRepresentation = (ValueRepresentations)Enum.Parse(typeof(ValueRepresentations), aValueRepresentationString);
                }

                if (
                        aValueRepresentation == ValueRepresentations.OB
                        || aValueRepresentation == ValueRepresentations.OW
                        || aValueRepresentation == ValueRepresentations.OF
                        || aValueRepresentation == ValueRepresentations.SQ
                        || aValueRepresentation == ValueRepresentations.UN
                        || aValueRepresentation == ValueRepresentations.UT
                    )
                {
                    // These VRs have two more bytes before a 4-byte length; they are read and
                    // discarded so the stream sits on the length field. UN here includes the
                    // element-0000 fallback.
                    ActiveStream.Read(2);
                }
            }
            catch (Exception anException)
            {
                throw anException;
            }
            return aValueRepresentation;
        }

        /// <summary>Reads the Data Element Value Length.</summary>
        private uint ReadValueLength(ValueRepresentations? theValueRepresentation)
        {
            if (DataElementStructure == DataElementStructures.ExplicitVR)
            {
                return ReadExplicitValueLength(theValueRepresentation);
            }
            else
            {
                return ReadImplicitValueLength();
            }
        }

        /// <summary>Reads the Data Element Implicit Value Length.</summary>
        private uint ReadImplicitValueLength()
        {
            return Utility.GetUInt32FromBytes(ActiveStream.Read(4), DataElementEncoding);
        }

        /// <summary>Reads the Data Element Explicit Value Length.</summary>
        private uint ReadExplicitValueLength(ValueRepresentations? theValueRepresentation)
        {
            uint aValueLength = 0;
            // A null VR or one of the long-form VRs uses a 4-byte length; every other VR uses 2
            // bytes, so for example a US element has a 16-bit length.
            if (!theValueRepresentation.HasValue || (
                theValueRepresentation.Value == ValueRepresentations.OB
                || theValueRepresentation.Value == ValueRepresentations.OW
                || theValueRepresentation.Value == ValueRepresentations.OF
                || theValueRepresentation.Value == ValueRepresentations.SQ
                || theValueRepresentation.Value == ValueRepresentations.UN
                || theValueRepresentation.Value == ValueRepresentations.UT
                ))
            {
                aValueLength = Utility.GetUInt32FromBytes(ActiveStream.Read(4), DataElementEncoding);
            }
            else
            {
                aValueLength = Utility.GetUInt16FromBytes(ActiveStream.Read(2), DataElementEncoding);
            }
            return aValueLength;
        }

        /// <summary>Reads the Data Element Value.</summary>
        private byte[] ReadValue(ValueRepresentations? theValueRepresentation, uint theValueLength, DataElementTag theTag)
        {
            try
            {
                byte[] aValue = ActiveStream.Read(theValueLength);
                ValueRepresentations? aValueRepresentation = theValueRepresentation;
                // UN values are decoded with the dictionary VR when the tag is known, so known
                // numeric tags get the right unit width; the element itself still keeps UN,
                // because the caller builds it with its own VR.
                if (aValueRepresentation == ValueRepresentations.UN)
                {
                    DataDictionaryElement dictionaryElement = DataDictionary.GetDataDictionaryElement(theTag);
                    if (dictionaryElement != null)
                    {
                        aValueRepresentation = dictionaryElement.VR.Value;
                    }
                }

                if (aValueRepresentation.HasValue)
                {
                    // The unit width is 4 bytes for SL, UL, OF and FL, 2 for SS, US, OW and AT,
                    // and 8 for FD, and it is passed to Utility.GetDecodedBytes with the reader's
                    // encoding. All other VRs, such as OB and the text VRs, are returned as read.
                    if (aValueRepresentation.Value == ValueRepresentations.SL
                        || aValueRepresentation.Value == ValueRepresentations.UL
                        || aValueRepresentation.Value == ValueRepresentations.OF
                        || aValueRepresentation.Value == ValueRepresentations.FL)
                    {
                        return Utility.GetDecodedBytes(aValue, DataElementEncoding, 4);
                    }
                    else if (aValueRepresentation.Value == ValueRepresentations.SS
                        || aValueRepresentation.Value == ValueRepresentations.US
                        || aValueRepresentation.Value == ValueRepresentations.OW
                        || aValueRepresentation.Value == ValueRepresentations.AT)
                    {
                        return Utility.GetDecodedBytes(aValue, DataElementEncoding, 2);
                    }
                    else if (aValueRepresentation.Value == ValueRepresentations.FD)
                    {
                        return Utility.GetDecodedBytes(aValue, DataElementEncoding, 8);
                    }
                }
                return aValue;
            }
            catch (Exception anException)
            {
                throw anException;
            }
        }

        /// <summary>Reads a Data Element with Sequence Items.</summary>
        private List<SequenceItem> ReadSequenceItems(uint theValueLength, bool theExcludePixelData)
        {
            List<SequenceItem> aSequenceItemList = new List<SequenceItem>();
            // End offset of the sequence; for an undefined length of 0xFFFFFFFF at position 100 it
            // becomes 4294967395, so in practice the loop ends only when the item reader returns
            // null.
            long aValueLength = ActiveStream.Position + (long)theValueLength;
            while (ActiveStream.Position < aValueLength)
            {
                // A new item reader per item gets the current layout, including any switch to
                // implicit VR made earlier.
                SequenceItemReader aXSequenceItemReader = new SequenceItemReader(ActiveStream, DataElementStructure, DataElementEncoding);
                SequenceItem aSequenceItem = aXSequenceItemReader.ReadSequenceItem(theExcludePixelData);
                if (aSequenceItem == null)
                {
                    break;
                }
                aSequenceItemList.Add(aSequenceItem);
            }
            return aSequenceItemList;
        }

        /// <summary>Reads a Data Element with Sequence Fragments .</summary>
        private List<SequenceFragment> ReadSequenceFragments(uint theValueLength)
        {
            List<SequenceFragment> aSequenceFragmentList = new List<SequenceFragment>();
            // Same end rule as ReadSequenceItems: with undefined length, only a null fragment from
            // SequenceFragmentReader ends the list.
            long aValueLength = ActiveStream.Position + (long)theValueLength;

            while (ActiveStream.Position < aValueLength)
            {
                SequenceFragmentReader aXSequenceFragmentReader = new SequenceFragmentReader(ActiveStream, DataElementStructure,
                    DataElementEncoding);
                SequenceFragment aSequenceFragment = aXSequenceFragmentReader.ReadSequenceFragment();
                if (aSequenceFragment == null)
                {
                    break;
                }
                aSequenceFragmentList.Add(aSequenceFragment);
            }
            return aSequenceFragmentList;
        }
    }
}
