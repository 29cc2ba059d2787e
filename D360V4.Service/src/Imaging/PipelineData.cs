/*
 * Holds one pipeline result: a type tag, an array of 16-bit samples and the image size, each set
 * only through the constructor.
 */
using System.Drawing;

namespace D360V4.Service.Imaging
{
    public class PipelineData
    {
        private PipelineDataTypes ourDataType;
        public PipelineDataTypes DataType
        {
            get { return ourDataType; }
        }

        private ushort[] ourData;
        public ushort[] Data
        {
            get { return ourData; }
        }

        private Size ourDataSize;
        public Size DataSize
        {
            get { return ourDataSize; }
        }

        public PipelineData(PipelineDataTypes theDataType, ushort[] theData, Size theDataSize)
        {
            ourDataType = theDataType;
            // Only the array reference is stored, so later changes made by the caller show through
            // Data.
            ourData = theData;
            ourDataSize = theDataSize;
        }
    }
}
