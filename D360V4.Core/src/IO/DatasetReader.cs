/*
 * Reads a run of data elements from a GenericStream into a Dataset. One DataElementReader serves
 * the whole run, so any switch to implicit VR it makes carries over to later elements. Reading
 * stops at the given byte length, at end of stream, or at the FFFE,E00D tag.
 */
using System.Collections.Generic;
using Taldaro.Logger.Core;

namespace D360V4.Core.Data.IO
{
    /// <summary>The DatasetReader class reads datasets.</summary>
    public class DatasetReader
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

        /// <summary>Initializes a new instance of the <see cref="DatasetReader" /> class.</summary>
        public DatasetReader(GenericStream theStream, DataElementStructures theDataElementStructure, DataElementEncodings theDataElementEncoding)
        {
            ourActiveStream = theStream;
            ourDataElementStructure = theDataElementStructure;
            ourDataElementEncoding = theDataElementEncoding;
        }

        /// <summary>Reads a Dataset</summary>
        public Dataset ReadDataset(long theLength, bool theExcludePixelData)
        {
            try
            {
                Logger.LogEvent(LogLevels.logDEBUG, "{8EF9473E-4339-4b00-9C24-AD78F714A7D5}", LogCodes.METHOD_DESCRIPTION, LogModules.MEDIA_STORAGE, "Reading Dataset");

                List<DataElement> aDataElementList = new List<DataElement>();
                DataElementReader anDataElementReader = new DataElementReader(ActiveStream, DataElementStructure, DataElementEncoding);
                // End offset; the bound is checked only before each element, so an element that
                // starts before it is read to its own end. With position 132 and length 500 the
                // loop stops once position reaches 632.
                long aLength = ActiveStream.Position + theLength;

                while (ActiveStream.Position < aLength)
                {
                    DataElement dataElement = anDataElementReader.ReadDataElement(theExcludePixelData);
                    // A null element means end of stream; the FFFE,E00D element is dropped rather
                    // than added, and it ends this dataset.
                    if (dataElement == null || dataElement.Tag.ToString() == "FFFE,E00D")
                    {
                        break;
                    }
                    else
                    {
                        aDataElementList.Add(dataElement);
                    }
                }

                return new Dataset(aDataElementList);
            }
            catch (System.Exception anException)
            {
                // Failures are logged with the exception message and rethrown to the caller.
                Logger.LogEvent(LogLevels.logERROR, "{92B4519B-C022-4379-BEA4-09AF0A89492C}", LogCodes.UNEXPECTED_METHOD_EXCEPTION, LogModules.MEDIA_STORAGE, anException.Message);
                throw anException;
            }
        }
    }
}
