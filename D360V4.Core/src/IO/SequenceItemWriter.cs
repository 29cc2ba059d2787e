/*
 * Writes one sequence item: its tag, then a 4-byte length computed for the current layout, then
 * its nested dataset through a new DatasetWriter, which in turn calls back into DataElementWriter.
 * The item length is always a defined length, so no item delimiter is written. Item traps are
 * selected by the tag of the parent sequence element, not by the item's own tag.
 */
using System.Collections.Generic;

namespace D360V4.Core.Data.IO
{

    /// <summary>
    /// Writes a SequenceItem.
    /// </summary>
    internal class SequenceItemWriter
    {
        
        private GenericStream _ActiveStream;
        internal GenericStream ActiveStream { get { return _ActiveStream; } }

        private DataElementStructures _DataElementStructure;
        internal DataElementStructures DataElementStructure { get { return _DataElementStructure; } }

        private DataElementEncodings _DataElementEncoding;
        internal DataElementEncodings DataElementEncoding { get { return _DataElementEncoding; } }

        /// <summary>Initializes a new instance of the <see cref="SequenceItemWriter" /> class.</summary>
        public SequenceItemWriter(GenericStream theStream, DataElementStructures theDataElementStructure,
            DataElementEncodings theDataElementEncoding)
        {
            _ActiveStream = theStream;
            _DataElementStructure = theDataElementStructure;
            _DataElementEncoding = theDataElementEncoding;
        }

        /// <summary>Writes the Sequence Item.</summary>
        public void WriteSequenceItem(SequenceItem theSequenceItem, List<DataElementWriterTrap> theDataElementWriterTraps,
            List<SequenceItemWriterTrap> theSequenceItemWriterTrap, DataElement theParentDataElement)
        {
            // Tag and length come first so that the position handed to item traps is the offset
            // where the item's dataset begins.
            WriteSequenceItemTag(theSequenceItem);
            WriteSequenceItemLength(theSequenceItem);

            // get sequenceItemWriterTrap by filtering with parentDataElementTag should be called after tag and length is writen 
            if (theSequenceItemWriterTrap != null)
            {
                foreach (SequenceItemWriterTrap item in theSequenceItemWriterTrap)
                {
                    // Each trap whose tag text equals the parent element's tag receives that
                    // position, cast to uint, and the item; if several traps match, all of them
                    // fire.
                    if (item.DataElemenTag.ToString() == theParentDataElement.Tag.ToString())
                    {
                        item.SequenceItemWriterTrapManager((uint)_ActiveStream.Position, theSequenceItem);
                    }
                }
            }

            WriteDataset(theSequenceItem, theDataElementWriterTraps, theSequenceItemWriterTrap);
        }

        /// <summary>Writes the Sequence Item Tag.</summary>
        private void WriteSequenceItemTag(SequenceItem theSequenceItem)
        {
            ActiveStream.Write(Utility.GetBytesFromUInt16(theSequenceItem.Tag.GroupNumber, DataElementEncoding));
            ActiveStream.Write(Utility.GetBytesFromUInt16(theSequenceItem.Tag.ElementNumber, DataElementEncoding));
        }

        /// <summary>Writes the Sequence Item Length.</summary>
        private void WriteSequenceItemLength(SequenceItem theSequenceItem)
        {
            // Always 4 bytes, in both layouts, taken from the item's inner length for this
            // writer's layout.
            ActiveStream.Write(Utility.GetBytesFromUInt32(theSequenceItem.GetInnerLength(DataElementStructure), DataElementEncoding));
        }

        /// <summary>Writes the Dataset.</summary>
        private void WriteDataset(SequenceItem theSequenceItem, List<DataElementWriterTrap> theDataElementWriterTraps,
            List<SequenceItemWriterTrap> theSequenceItemWriterTrap)
        {
            // Both trap lists are passed on, so elements and nested sequences inside the item are
            // trapped as well.
            DatasetWriter anXADatasetWriter = new DatasetWriter(ActiveStream, DataElementStructure, DataElementEncoding);
            anXADatasetWriter.WriteDataset(theSequenceItem.Dataset, theDataElementWriterTraps, theSequenceItemWriterTrap);
        }

    }
}
