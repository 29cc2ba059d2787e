/*
 * Writes every data element of a Dataset to a GenericStream through a single DataElementWriter, in
 * the order Dataset.DataElements yields them. SequenceItemWriter also uses this class for each
 * item's nested dataset, so traps passed in here reach elements and items at every depth.
 */
using System.Collections.Generic;

namespace D360V4.Core.Data.IO
{

    /// <summary>The DatasetWriter class writes datasets.</summary>
    public class DatasetWriter
    {
        private GenericStream ourActiveStream;
        private DataElementStructures ourDataElementStructure;
        private DataElementEncodings ourDataElementEncoding;

        /// <summary>Gets the ActiveStream property.</summary>
        public GenericStream ActiveStream { get { return ourActiveStream; } }

        /// <summary>Gets the DataElementStructure property.</summary>
        public DataElementStructures DataElementStructure { get { return ourDataElementStructure; } }

        /// <summary>Gets the DataElementEncoding property.</summary>
        public DataElementEncodings DataElementEncoding { get { return ourDataElementEncoding; } }

        /// <summary>Initializes a new instance of the <see cref="DatasetWriter" /> class.</summary>
        public DatasetWriter(GenericStream theStream, DataElementStructures theDataElementStructure, DataElementEncodings theDataElementEncoding)
        {
            ourActiveStream = theStream;
            ourDataElementStructure = theDataElementStructure;
            ourDataElementEncoding = theDataElementEncoding;
        }


        /// <summary>Writes the Dataset.</summary>
        public void WriteDataset(Dataset theDataset)
        {
            // No traps: both lists are null, so no callbacks fire.
            WriteDataset(theDataset, null, null);
        }

        /// <summary>Writes the Dataset.</summary>
        public void WriteDataset(Dataset theDataset, List<DataElementWriterTrap> theDataElementWriterTraps, List<SequenceItemWriterTrap> theSequenceItemWriterTrap)
        {
            // One writer serves all elements; it holds no per-element state, only the shared
            // stream, layout and encoding.
            DataElementWriter dataElementWriter = new DataElementWriter(ActiveStream, DataElementStructure, DataElementEncoding);
            foreach (DataElement item in theDataset.DataElements)
            {   
                // No length or delimiter is written around the dataset itself; SequenceItemWriter
                // writes the item header before calling in.
                dataElementWriter.WriteDataElement(item, theDataElementWriterTraps, theSequenceItemWriterTrap);
            }
        }

    }
}
