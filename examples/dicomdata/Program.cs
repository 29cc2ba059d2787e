/*
 * Encodes a small dataset with a nested sequence to a file and decodes it again, in the transfer
 * syntax named by the single argument. The UID is turned into an element structure and an
 * encoding. The writer and the reader both get that same pair, so the bytes are read back the way
 * they were written.
 */
using System;
using System.Collections.Generic;
using System.IO;

using D360V4.Core.Data;
using D360V4.Core.Data.IO;
using D360V4.Core.Data.VR;

namespace DicomDataExample
{
    /// <summary>
    /// Writes a small dataset (patient name, patient id, a sequence of other patient ids) to a file
    /// beside the program in the given transfer syntax, reads it back and prints each element.
    /// Usage: DicomDataExample.exe transfer-syntax-uid (e.g. 1.2.840.10008.1.2.1)
    /// </summary>
    public static class Program
    {
        public static int Main(string[] theArguments)
        {
            if (theArguments.Length != 1) { Console.WriteLine("Usage: DicomDataExample.exe transfer-syntax-uid"); return 1; }
            DataElementStructures aStructure = TransferSyntaxConverter.GetDataElementStructure(theArguments[0]);
            DataElementEncodings anEncoding = TransferSyntaxConverter.GetDataElementEncoding(theArguments[0]);
            Console.WriteLine("Transfer syntax " + theArguments[0] + ": " + aStructure + ", " + anEncoding);

            // The sequence item is its own dataset, so its 0010,0020 element does not clash with
            // the 0010,0020 element of the outer dataset.
            Dataset anItem = new Dataset();
            anItem.AddDataElement(new DataElement(new DataElementTag("0010,0020"), new LO("RSSMRA80A01F205X")));
            anItem.AddDataElement(new DataElement(new DataElementTag("0010,0021"), new LO("Agenzia delle Entrate")));
            Dataset aDataset = new Dataset();
            aDataset.AddDataElement(new DataElement(new DataElementTag("0010,0010"), new PN("Rossi^Mario")));
            aDataset.AddDataElement(new DataElement(new DataElementTag("0010,0020"), new LO("PAT-0001")));
            // A list of items as the value makes this element a sequence; here it holds exactly
            // one item.
            aDataset.AddDataElement(new DataElement(new DataElementTag("0010,1002"), new List<SequenceItem> { new SequenceItem(anItem) }));

            string aFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "dataset.dat");
            using (FileStream aStream = new FileStream(aFile, FileMode.Create))
            {
                // The using block closes the FileStream before the size is taken, so FileInfo sees
                // the whole file; FileMode.Create replaces any file already at that path.
                new DatasetWriter(new GenericStream(aStream), aStructure, anEncoding).WriteDataset(aDataset);
            }
            Console.WriteLine("Written " + aFile + " (" + new FileInfo(aFile).Length + " bytes)");

            Dataset aRead;
            using (FileStream aStream = new FileStream(aFile, FileMode.Open, FileAccess.Read))
            {
                aRead = new DatasetReader(new GenericStream(aStream), aStructure, anEncoding).ReadDataset(aStream.Length, false);
            }
            Console.WriteLine("Read back:");
            foreach (string aLine in aRead.Dump())
            {
                Console.WriteLine("  " + aLine);
            }
            return 0;
        }
    }
}
