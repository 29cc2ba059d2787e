/*
 * Exercises a DICOM dataset model: building elements of many value representations, writing them
 * with DatasetWriter and reading them back with DatasetReader in three structure and byte-order
 * combinations. It also covers value validation on construction and on typed read, skipping
 * encapsulated pixel data, duplicate tags, and data dictionary look-ups. BuildDataset feeds the
 * round-trip test, and Flatten turns any dataset, nested sequences included, into text lines, so
 * written and read datasets are compared byte for byte.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading;
using D360V4.Core.Data;
using D360V4.Core.Data.Dictionary;
using D360V4.Core.Data.IO;
using D360V4.Core.Data.VR;
using Xunit;

namespace Enterprise.Tests.Dicom003
{
    public class DatasetTests
    {
        public DatasetTests()
        {
            // Fixed to it-IT, where the decimal separator is a comma, so the DS cases show whether
            // values are formatted with the thread's culture.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("it-IT");
        }

        /// <summary>
        /// Covers most element kinds the writer handles: UI, PN, CS, DA, DS, US, AT, an FD built
        /// from raw bytes and a sequence whose single item holds two UI elements.
        /// </summary>
        private static Dataset BuildDataset()
        {
            Dataset anItem = new Dataset();
            anItem.AddDataElement(new DataElement(new DataElementTag("0008,1150"), new UI("1.2.840.10008.5.1.4.1.1.2")));
            anItem.AddDataElement(new DataElement(new DataElementTag("0008,1155"), new UI("1.2.3.4.5.6.7")));

            Dataset aDataset = new Dataset();
            aDataset.AddDataElement(new DataElement(new DataElementTag("0010,0010"), new PN("Rossi^Mario")));
            aDataset.AddDataElement(new DataElement(new DataElementTag("0008,0005"), new CS("ISO_IR 100")));
            aDataset.AddDataElement(new DataElement(new DataElementTag("0008,0020"), new DA("20240131")));
            aDataset.AddDataElement(new DataElement(new DataElementTag("0018,0050"), new DS("1.25")));
            aDataset.AddDataElement(new DataElement(new DataElementTag("0028,0010"), new US((ushort)512)));
            // An AT value is a tag given as two ushorts, group then element.
            aDataset.AddDataElement(new DataElement(new DataElementTag("0028,0009"), new AT(new ushort[] { 0x0018, 0x1063 })));
            // The FD value is passed as raw bytes from BitConverter, so it skips a typed
            // constructor and uses the machine's byte order.
            aDataset.AddDataElement(new DataElement(new DataElementTag("0018,9087"), ValueRepresentations.FD, BitConverter.GetBytes(1000.5)));
            aDataset.AddDataElement(new DataElement(new DataElementTag("0008,1140"), new List<SequenceItem> { new SequenceItem(anItem) }));
            return aDataset;
        }

        /// <summary>
        /// Each element becomes one line of tag, VR and hex bytes from BitConverter.ToString; each
        /// sequence item's elements follow with one "&gt;" per nesting level, so order, values and
        /// nesting are all compared.
        /// </summary>
        private static List<string> Flatten(Dataset theDataset)
        {
            List<string> aLines = new List<string>();
            foreach (DataElement anElement in theDataset.DataElements)
            {
                aLines.Add(anElement.Tag + " " + anElement.VR + " " + BitConverter.ToString(anElement.ValueField));
                if (anElement.ItemSequenceField != null)
                    foreach (SequenceItem anItem in anElement.ItemSequenceField)
                        aLines.AddRange(Flatten(anItem.Dataset).ConvertAll(l => ">" + l));
            }
            return aLines;
        }

        /// <summary>
        /// Implicit VR is tried only in little endian; the other two cases use explicit VR in both
        /// byte orders.
        /// </summary>
        [Theory]
        [InlineData(DataElementStructures.ExplicitVR, DataElementEncodings.LittleEndian)]
        [InlineData(DataElementStructures.ImplicitVR, DataElementEncodings.LittleEndian)]
        [InlineData(DataElementStructures.ExplicitVR, DataElementEncodings.BigEndian)]
        public void DatasetWrittenIsReadBackEqual(DataElementStructures theStructure, DataElementEncodings theEncoding)
        {
            Dataset aDataset = BuildDataset();
            MemoryStream aStream = new MemoryStream();
            new DatasetWriter(new GenericStream(aStream), theStructure, theEncoding).WriteDataset(aDataset);
            // GetLength takes only the structure, so the same expected length holds for both byte
            // orders and must match the bytes actually written.
            Assert.Equal(aDataset.GetLength(theStructure), (uint)aStream.Length);

            aStream.Position = 0;
            // Reads back exactly the written length; the second argument is false here, while the
            // pixel-data test passes true.
            Dataset aRead = new DatasetReader(new GenericStream(aStream), theStructure, theEncoding).ReadDataset(aStream.Length, false);

            Assert.Equal(Flatten(aDataset), Flatten(aRead));
            Assert.Equal((ushort)512, aRead.GetDataElementUSValue(new DataElementTag("0028,0010")).ToUShort());
            Assert.Equal("Rossi^Mario", aRead.GetDataElementPNValue(new DataElementTag("0010,0010")).ToString());
            // Reaches into the first sequence item's dataset, so the nested item must survive the
            // round trip too.
            Assert.Equal("1.2.3.4.5.6.7", aRead.GetDataElementSQValue(new DataElementTag("0008,1140"))[0].Dataset.GetDataElementValue(new DataElementTag("0008,1155")));
        }

        [Theory]
        [InlineData("CS", "lower")]
        [InlineData("UI", "1.2.A")]
        [InlineData("DA", "2024013")]
        [InlineData("TM", "2500")]
        public void ValueBreakingItsVRIsRefused(string theVR, string theValue)
        {
            // Each value breaks its VR: CS in lower case, a UI with a letter, a seven-digit date,
            // a time whose hour is 25.
            Func<object> aCreate = theVR switch
            {
                "CS" => () => new CS(theValue),
                "UI" => () => new UI(theValue),
                "DA" => () => new DA(theValue),
                _ => () => new TM(theValue)
            };
            // Calling aCreate inside Throws makes the constructor's exception the one the
            // assertion catches.
            Assert.Throws<VRValidationException>(() => aCreate());
        }

        [Fact]
        public void StoredValueBreakingItsVRGivesNoTypedValue()
        {
            Dataset aDataset = new Dataset();
            // Raw bytes bypass the CS constructor's check, so the lower-case value is stored; the
            // typed getter then returns null instead of throwing.
            aDataset.AddDataElement(new DataElement(new DataElementTag("0008,0060"), ValueRepresentations.CS, Utility.GetBytesFromString("mr")));
            Assert.Null(aDataset.GetDataElementCSValue(new DataElementTag("0008,0060")));
        }

        [Theory]
        [InlineData("0008,0020", ValueRepresentations.DA, "20240131\\20240201")]
        [InlineData("0008,0030", ValueRepresentations.TM, "101500\\1130")]
        [InlineData("0018,0050", ValueRepresentations.DS, "1.25\\-0.5")]
        public void StoredMultiValuedDateTimeOrDecimalGivesItsTypedValue(string theTag, ValueRepresentations theVR, string theValue)
        {
            Dataset aDataset = new Dataset();
            DataElementTag aTag = new DataElementTag(theTag);
            aDataset.AddDataElement(new DataElement(aTag, theVR, Utility.GetBytesFromString(theValue)));
            // The expected values use backslash-separated multiple values; under it-IT the DS case
            // still expects the dots of "1.25\-0.5", so the typed value's ToString must give back
            // the stored text.
            object aValue = theVR switch
            {
                ValueRepresentations.DA => aDataset.GetDataElementDAValue(aTag),
                ValueRepresentations.TM => aDataset.GetDataElementTMValue(aTag),
                _ => aDataset.GetDataElementDSValue(aTag)
            };
            // A null typed value gives null here and fails the comparison.
            Assert.Equal(theValue, aValue?.ToString());
        }

        [Fact]
        public void ElementAfterExcludedEncapsulatedPixelDataIsRead()
        {
            Dataset aDataset = new Dataset();
            aDataset.AddDataElement(new DataElement(new DataElementTag("0008,0020"), new DA("20240131")));
            // Encapsulated pixel data with an empty first fragment and a four-byte second one; the
            // element written after it must still be found when the reader skips the pixel data.
            aDataset.AddDataElement(new DataElement(new DataElementTag("7FE0,0010"), ValueRepresentations.OB, new List<SequenceFragment> { new SequenceFragment(new byte[0]), new SequenceFragment(new byte[] { 1, 2, 3, 4 }) }));
            aDataset.AddDataElement(new DataElement(new DataElementTag("7FE1,0010"), new LO("ACME")));
            MemoryStream aStream = new MemoryStream();
            new DatasetWriter(new GenericStream(aStream), DataElementStructures.ExplicitVR, DataElementEncodings.LittleEndian).WriteDataset(aDataset);

            aStream.Position = 0;
            Dataset aRead = new DatasetReader(new GenericStream(aStream), DataElementStructures.ExplicitVR, DataElementEncodings.LittleEndian).ReadDataset(aStream.Length, true);

            Assert.Equal("ACME", aRead.GetDataElementValue(new DataElementTag("7FE1,0010")));
        }

        [Fact]
        public void DuplicateElementIsRefusedDiscardedOrOverridden()
        {
            Dataset aDataset = new Dataset();
            DataElementTag aTag = new DataElementTag("0008,0060");
            aDataset.AddDataElement(new DataElement(aTag, new CS("MR")));

            // RaiseException throws on the existing tag, DiscardIfExists keeps "MR", and the call
            // without a modality replaces the value with "US"; Single confirms one element
            // remains.
            Assert.Throws<DuplicateDataElementException>(() => aDataset.AddDataElement(new DataElement(aTag, new CS("CT")), Dataset.AddingModality.RaiseException));
            aDataset.AddDataElement(new DataElement(aTag, new CS("CT")), Dataset.AddingModality.DiscardIfExists);
            Assert.Equal("MR", aDataset.GetDataElementValue(aTag));
            aDataset.AddDataElement(new DataElement(aTag, new CS("US")));
            Assert.Equal("US", aDataset.GetDataElementValue(aTag));
            Assert.Single(aDataset.DataElements);
        }

        [Fact]
        public void DictionaryGivesTheVROfATag()
        {
            DataDictionaryElement anElement = DataDictionary.GetDataDictionaryElement(new DataElementTag("0010,0010"));
            Assert.Equal(ValueRepresentations.PN, anElement.VR);
            Assert.Equal("PatientName", anElement.Name);
            // 6002,3000 lies in the 60xx overlay groups, so the dictionary must resolve a
            // repeating group to its entry; the odd group 0009 has no entry and gives null.
            Assert.Equal(ValueRepresentations.OW, DataDictionary.GetDataDictionaryElement(new DataElementTag("6002,3000")).VR);
            Assert.Null(DataDictionary.GetDataDictionaryElement(new DataElementTag("0009,1001")));
            // Find looks up by keyword and returns entries, one of which must carry the tag.
            Assert.Contains(DataDictionary.Find("StudyInstanceUID"), e => e.Tag == "0020,000D");
        }

        [Fact]
        public void NewUIDIsRefusedWithoutLicence()
        {
            string anUID;
            string anError;
            // GetNewUID reports failure through its return value and out parameters, leaving the
            // UID null and giving the error text, rather than throwing.
            Assert.False(UI.GetNewUID(out anUID, out anError));
            Assert.Null(anUID);
            Assert.Equal("UID cannot be generate because of licence issue", anError);
        }
    }
}
