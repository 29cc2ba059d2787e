/*
 * Encodes one data element to a GenericStream in the chosen VR layout and byte order, mirroring
 * DataElementReader. WriteDataElement first fires any matching element traps, then writes the tag,
 * the VR field (explicit layout only), the length and the value, in that order. Sequence values
 * are written item by item through SequenceItemWriter, which recurses through DatasetWriter back
 * into this class. Pixel data held as fragments is written with undefined length and closed by a
 * delimitation item.
 */
using System.Collections.Generic;
using D360V4.Core.Data.VR;

namespace D360V4.Core.Data.IO
{

    /// <summary>
    /// Writes a DataElement.
    /// </summary>
    internal class DataElementWriter
    {
        
        private GenericStream _ActiveStream;
        internal GenericStream ActiveStream { get { return _ActiveStream; } }

        private DataElementStructures _DataElementStructure;
        internal DataElementStructures DataElementStructure { get { return _DataElementStructure; } }

        private DataElementEncodings _DataElementEncoding;
        internal DataElementEncodings DataElementEncoding { get { return _DataElementEncoding; } }

        /// <summary>
        /// Written after the last pixel-data fragment; it is parsed from this text form into group
        /// and element numbers.
        /// </summary>
        private const string TAG_SequenceDelimitationItem = "FFFE,E0DD";
        private const string TAG_PixelData = "7FE0,0010";

        /// <summary>Initializes a new instance of the <see cref="DataElementWriter" /> class.</summary>
        internal DataElementWriter(GenericStream theStream, DataElementStructures theDataElementStructure,
            DataElementEncodings theDataElementEncoding)
        {
            _ActiveStream = theStream;
            _DataElementStructure = theDataElementStructure;
            _DataElementEncoding = theDataElementEncoding;
        }

        public void WriteDataElement(DataElement theDataElement)
        {
            // Convenience overload with no traps; both trap lists stay null, so no callbacks fire
            // anywhere in the nested write.
            WriteDataElement(theDataElement, null, null);
        }

        /// <summary>Writes the DataElement.</summary>
        public void WriteDataElement(DataElement theDataElement, List<DataElementWriterTrap> theDataElementWriterTraps, List<SequenceItemWriterTrap> theSequenceItemWriterTrap)
        {
            // invoke data element writer trap
            if (theDataElementWriterTraps != null)
            {
                foreach (DataElementWriterTrap item in theDataElementWriterTraps)
                {
                    // Traps match by tag text; each matching trap receives the stream position
                    // where this element's tag is about to be written, cast to uint, together with
                    // the element.
                    if (item.DataElemenTag.ToString() == theDataElement.Tag.ToString())
                    {
                        item.DataElementWriterTrapManager((uint)_ActiveStream.Position, theDataElement);
                    }
                }
            }

            // The four steps must stay in this order, since each writes its field directly after
            // the previous one.
            WriteDataElementTag(theDataElement);
            WriteValueRepresentation(theDataElement);
            WriteValueLength(theDataElement);
            WriteValue(theDataElement, theDataElementWriterTraps, theSequenceItemWriterTrap);
        }

        /// <summary>Writes the Data Element Tag.</summary>
        private void WriteDataElementTag(DataElement theDataElement)
        {
            ActiveStream.Write(Utility.GetBytesFromUInt16(theDataElement.Tag.GroupNumber, DataElementEncoding));
            ActiveStream.Write(Utility.GetBytesFromUInt16(theDataElement.Tag.ElementNumber, DataElementEncoding));
        }

        /// <summary>Writes the Data Element ValueRepresentation.</summary>
        private void WriteValueRepresentation(DataElement theDataElement)
        {
            if (DataElementStructure == DataElementStructures.ExplicitVR)
            {
                // In explicit layout an element without a VR gets no VR field at all;
                // WriteExplicitValueLength then gives it a 4-byte length.
                if (theDataElement.VR.HasValue)
                {
                    // The enum name in general format gives the two VR characters, such as "SQ".
                    ActiveStream.Write(Utility.GetBytesFromString(theDataElement.VR.Value.ToString("g")));
                    if (
                    theDataElement.VR.Value == ValueRepresentations.OB
                    || theDataElement.VR.Value == ValueRepresentations.OW
                    || theDataElement.VR.Value == ValueRepresentations.OF
                    || theDataElement.VR.Value == ValueRepresentations.SQ
                    || theDataElement.VR.Value == ValueRepresentations.UN
                    || theDataElement.VR.Value == ValueRepresentations.UT
                        )
                    {
                        // Two zero bytes fill the reserved field of the long-form VRs, matching
                        // the two bytes DataElementReader skips.
                        ActiveStream.Write(new byte[2]);
                    }
                }
            }
        }

        /// <summary>Writes the Data Element Value Length.</summary>
        private void WriteValueLength(DataElement theDataElement)
        {
            // Fragment-held pixel data is always written with undefined length, whatever the
            // layout, because WriteValue marks its end with a delimitation item.
            if (theDataElement.Tag.ToString() == TAG_PixelData && theDataElement.FragmentSequenceField != null)
            {
                ActiveStream.Write(Utility.GetBytesFromUInt32(0xFFFFFFFF, DataElementEncoding));
            }
            else
            {
                if (DataElementStructure == DataElementStructures.ExplicitVR)
                {
                    WriteExplicitValueLength(theDataElement);
                }
                else
                {
                    WriteImplicitValueLength(theDataElement);
                }
            }
        }

        /// <summary>Writes the Data Element Implicit Value Length.</summary>
        private void WriteImplicitValueLength(DataElement theDataElement)
        {
            // Implicit layout always uses a 4-byte length, taken from the element's inner length
            // for this layout.
            ActiveStream.Write(Utility.GetBytesFromUInt32(theDataElement.GetInnerLength(DataElementStructure), DataElementEncoding));
        }

        /// <summary>Writes the Data Element Explicit Value Length.</summary>
        private void WriteExplicitValueLength(DataElement theDataElement)
        {
            // Same VR set as the reader: a null VR and the long-form VRs get a 4-byte length, all
            // others a 2-byte length.
            if (
               !theDataElement.VR.HasValue
            || theDataElement.VR.Value == ValueRepresentations.OB
            || theDataElement.VR.Value == ValueRepresentations.OW
            || theDataElement.VR.Value == ValueRepresentations.OF
            || theDataElement.VR.Value == ValueRepresentations.SQ
            || theDataElement.VR.Value == ValueRepresentations.UN
            || theDataElement.VR.Value == ValueRepresentations.UT)
            {
                ActiveStream.Write(Utility.GetBytesFromUInt32(theDataElement.GetInnerLength(DataElementStructure), DataElementEncoding));
            }
            else
            {
                ActiveStream.Write(Utility.GetBytesFromUInt16((ushort)theDataElement.GetInnerLength(DataElementStructure), DataElementEncoding));
            }
        }

        /// <summary>Writes the Data Element Value.</summary>
        private void WriteValue(DataElement theDataElement, List<DataElementWriterTrap> theDataElementWriterTraps, List<SequenceItemWriterTrap> theSequenceItemWriterTrap)
        {
            // An element without a VR gets a header but no value bytes.
            if (theDataElement.VR.HasValue)
            {
                if (theDataElement.VR.Value == ValueRepresentations.SQ)
                {
                    foreach (SequenceItem item in theDataElement.ItemSequenceField)
                    {
                        // Each item is written with its parent element, so item traps can match on
                        // the sequence tag; the sequence itself has a defined length and no
                        // delimiter is written after it.
                        SequenceItemWriter anSequenceItemWriter = new SequenceItemWriter(ActiveStream, DataElementStructure, DataElementEncoding);
                        anSequenceItemWriter.WriteSequenceItem(item, theDataElementWriterTraps, theSequenceItemWriterTrap, theDataElement);
                    }
                }
                else if (theDataElement.Tag.ToString() == TAG_PixelData && theDataElement.FragmentSequenceField != null)
                {
                    foreach (SequenceFragment item in theDataElement.FragmentSequenceField)
                    {
                        SequenceFragmentWriter anSequenceFragmentWriter = new SequenceFragmentWriter(ActiveStream, DataElementEncoding);
                        anSequenceFragmentWriter.WriteSequenceFragment(item);
                    }
                    // Ends the fragments with the sequence delimitation tag and a zero 4-byte
                    // length, the marker that pairs with the undefined length written by
                    // WriteValueLength.
                    DataElementTag aSequenceDelimitationItemTag = new DataElementTag(TAG_SequenceDelimitationItem);
                    ActiveStream.Write(Utility.GetBytesFromUInt16(aSequenceDelimitationItemTag.GroupNumber, DataElementEncoding));
                    ActiveStream.Write(Utility.GetBytesFromUInt16(aSequenceDelimitationItemTag.ElementNumber, DataElementEncoding));
                    ActiveStream.Write(Utility.GetBytesFromUInt32(0x00000000, DataElementEncoding));
                }
                else if (theDataElement.VR.Value == ValueRepresentations.FD)
                {
                    // Numeric VRs are passed to Utility.GetEncodedBytes with their unit width, the
                    // same widths DataElementReader uses for decoding.
                    ActiveStream.Write(Utility.GetEncodedBytes(theDataElement.ValueField, this.DataElementEncoding, 8));
                }
                else if (theDataElement.VR.Value == ValueRepresentations.SL
                    || theDataElement.VR.Value == ValueRepresentations.UL
                    || theDataElement.VR.Value == ValueRepresentations.OF
                    || theDataElement.VR.Value == ValueRepresentations.FL)
                {
                    ActiveStream.Write(Utility.GetEncodedBytes(theDataElement.ValueField, this.DataElementEncoding, 4));
                }
                else if (theDataElement.VR.Value == ValueRepresentations.SS
                    || theDataElement.VR.Value == ValueRepresentations.US
                    || theDataElement.VR.Value == ValueRepresentations.OW
                    || theDataElement.VR.Value == ValueRepresentations.AT)
                {
                    ActiveStream.Write(Utility.GetEncodedBytes(theDataElement.ValueField, this.DataElementEncoding, 2));
                }
                else
                {
                    // Text and byte VRs such as OB are written as stored, with no reordering.
                    ActiveStream.Write(theDataElement.ValueField);
                }
            }
        }
    }
}
