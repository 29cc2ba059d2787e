/*
 * Exercises the DICOM media storage layer in memory. File meta information and datasets are
 * written into a MemoryStream, then read back through ReadBack, whose single GenericStream lets
 * the dataset reader start where the meta reader stopped. Building a DicomFile, loading one, or
 * scanning a folder for a DICOMDIR throws LicenceException. Those entry points are therefore
 * checked only for that refusal, while the writers and readers beneath them are round-tripped
 * directly. The module tests build a dataset, wrap it in a module class and check what ToDataset
 * writes back, all under the it-IT culture set by the constructor.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading;
using D360V4.Core.Data;
using D360V4.Core.Data.IO;
using D360V4.Core.Data.VR;
using D360V4.Service.MediaStorage;
using D360V4.Service.Modules;
using Taldaro.Licence.Core;
using Xunit;

namespace Enterprise.Tests.Dicom004
{
    public class MediaStorageTests
    {
        /// <summary>
        /// Used as the SOP class both in the meta information and in element 0008,0016 of the
        /// dataset.
        /// </summary>
        private const string SC = "1.2.840.10008.5.1.4.1.1.7";
        /// <summary>
        /// Written as the transfer syntax of the meta information; the datasets here are written
        /// and read as explicit VR little endian to match, and the first test checks that this
        /// value comes back unchanged.
        /// </summary>
        private const string ELE = "1.2.840.10008.1.2.1";

        public MediaStorageTests()
        {
            // Italian formatting uses a comma as the decimal separator, so the DS check on "120.5"
            // would fail if a writer formatted decimals with the current culture.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("it-IT");
        }

        internal static DataElement Element(string theTag, IVR theValue)
        {
            return new DataElement(new DataElementTag(theTag), theValue);
        }

        /// <summary>Reads back what the writers put in the stream: the file meta information, then the dataset.</summary>
        private static Dataset ReadBack(MemoryStream theStream, out FileMetaInformation theMeta)
        {
            // Rewinds first, because the writers leave the position at the end and LoadFile may
            // also have moved it.
            theStream.Position = 0;
            // One wrapper serves both readers, so the dataset reader continues at the byte after
            // the meta information.
            GenericStream aStream = new GenericStream(theStream);
            theMeta = new FileMetaInformationReader(aStream).ReadFileMetaInformtion();
            // The dataset length is whatever remains in the stream, counted from where the meta
            // reader stopped.
            return new DatasetReader(aStream, DataElementStructures.ExplicitVR, DataElementEncodings.LittleEndian).ReadDataset(theStream.Length - theStream.Position, false);
        }

        [Fact]
        public void DicomFileIsRefusedByTheLicenceAndItsReaderAndWritersRoundTrip()
        {
            FileMetaInformation aMeta = new FileMetaInformation(SC, "1.2.3.4", ELE, "D360SCU");
            Dataset aDataset = new Dataset();
            aDataset.AddDataElement(Element("0008,0016", new UI(SC)));
            aDataset.AddDataElement(Element("0010,0010", new PN("Rossi^Mario")));
            // The refusal comes from the constructor itself, so the same meta information and
            // dataset are written by hand below instead of through DicomFile.
            Assert.Throws<LicenceException>(() => new DicomFile(aMeta, aDataset));

            MemoryStream aFile = new MemoryStream();
            // Each writer wraps the same MemoryStream, whose position advances with every write,
            // so the dataset lands right after the meta information.
            new FileMetaInformationWriter(new GenericStream(aFile)).WriteFileMetaInformation(aMeta);
            new DatasetWriter(new GenericStream(aFile), DataElementStructures.ExplicitVR, DataElementEncodings.LittleEndian).WriteDataset(aDataset);
            // Rewound so LoadFile reads from the start rather than from the end the writers left.
            aFile.Position = 0;
            // The file reader reads the whole file, then the DicomFile it builds asks the licence.
            Assert.Throws<LicenceException>(() => DicomFile.LoadFile(aFile, false));

            FileMetaInformation aReadMeta;
            // ReadBack rewinds again, so whatever LoadFile consumed before throwing does not
            // matter.
            Dataset aRead = ReadBack(aFile, out aReadMeta);
            Assert.Equal("1.2.3.4", aReadMeta.MediaStorageSOPInstanceUID.ToString());
            Assert.Equal(ELE, aReadMeta.TransferSyntaxUID.ToString());
            // Trimmed because an odd-length value is padded to even length: the 11-character name
            // is stored as 12 bytes.
            Assert.Equal("Rossi^Mario", aRead.GetDataElementPNValue(new DataElementTag("0010,0010")).ToString().Trim());
        }

        [Fact]
        public void PatientRecordKeepsBreedAndResponsibleOrganizationApart()
        {
            Dataset aDataset = new Dataset();
            aDataset.AddDataElement(Element("0010,2292", new LO("Beagle")));
            aDataset.AddDataElement(Element("0010,2299", new LO("Clinica Rossi")));
            PatientModule aPatient = new PatientModule(aDataset);
            // Checks that ResponsibileOrganization is fed from 0010,2299 and not from the
            // neighbouring 0010,2292.
            Assert.Equal("Clinica Rossi", aPatient.ResponsibileOrganization.ToString().Trim());

            // Writing the module back must keep each value under its own tag, with neither swapped
            // nor merged.
            Dataset aWritten = aPatient.ToDataset();
            Assert.Equal("Beagle", aWritten.GetDataElementLOValue(new DataElementTag("0010,2292")).ToString().Trim());
            Assert.Equal("Clinica Rossi", aWritten.GetDataElementLOValue(new DataElementTag("0010,2299")).ToString().Trim());
        }

        /// <summary>A dataset whose sequence holds one lookup table item: descriptor 2/0/8, data 0 and 255, type HU.</summary>
        private static Dataset WithLUTSequence(string theSequenceTag)
        {
            Dataset anItem = new Dataset();
            // The descriptor and data are given as raw little-endian bytes, two per US value;
            // AssertLUTItemWritten reads the data back as ushorts.
            anItem.AddDataElement(Element("0028,3002", new US(new byte[] { 2, 0, 0, 0, 8, 0 })));
            anItem.AddDataElement(Element("0028,3004", new LO("HU")));
            anItem.AddDataElement(Element("0028,3006", new US(new byte[] { 0, 0, 255, 0 })));
            Dataset aDataset = new Dataset();
            // The tag passed in decides which macro's sequence this is, so one helper serves both
            // macro tests.
            aDataset.AddDataElement(new DataElement(new DataElementTag(theSequenceTag), new List<SequenceItem> { new SequenceItem(anItem) }));
            return aDataset;
        }

        private static void AssertLUTItemWritten(Dataset theWritten, string theSequenceTag)
        {
            // This is null if the macro wrote no sequence at all, hence the NotNull check before
            // indexing the first item.
            List<SequenceItem> anItems = theWritten.GetDataElementSQValue(new DataElementTag(theSequenceTag));
            Assert.NotNull(anItems);
            // Only the LUT data is compared; the descriptor and the type are not checked.
            Assert.Equal(new ushort[] { 0, 255 }, US.ToUShortArray(anItems[0].Dataset.GetDataElementUSValue(new DataElementTag("0028,3006")).Value));
        }

        [Fact]
        public void ModalityLUTMacroWritesBackItsLUTSequence()
        {
            AssertLUTItemWritten(new ModalityLUTMacro(WithLUTSequence("0028,3000")).ToDataset(), "0028,3000");
        }

        [Fact]
        public void VOILUTMacroWritesBackItsLUTSequence()
        {
            AssertLUTItemWritten(new VOILUTMacro(WithLUTSequence("0028,3010")).ToDataset(), "0028,3010");
        }

        [Fact]
        public void GrayscaleImageBoxReadFromADatasetWritesBackItsImagesAndRequestedSize()
        {
            // A 2x2 8-bit image: samples per pixel, rows, columns, bits allocated, stored, high bit, pixel representation.
            string[] aTags = { "0028,0002", "0028,0010", "0028,0011", "0028,0100", "0028,0101", "0028,0102", "0028,0103" };
            // Paired by index with the tags above: 1 sample, 2 rows, 2 columns, 8 bits allocated
            // and stored, high bit 7, unsigned pixels.
            ushort[] aValues = { 1, 2, 2, 8, 8, 7, 0 };
            Dataset anImage = new Dataset();
            for (int i = 0; i < aTags.Length; i++)
                anImage.AddDataElement(Element(aTags[i], new US(aValues[i])));
            anImage.AddDataElement(Element("0028,0004", new CS("MONOCHROME2")));
            // Four bytes, from 2 rows × 2 columns × 1 sample × 8 bits ÷ 8; the OB value must come
            // back byte for byte.
            anImage.AddDataElement(new DataElement(new DataElementTag("7FE0,0010"), ValueRepresentations.OB, new byte[] { 0, 64, 128, 255 }));
            // An image box as a print SCU sets it: position, one image, polarity and a requested size; no smoothing or densities.
            Dataset aBox = new Dataset();
            aBox.AddDataElement(Element("2020,0010", new US(1)));
            aBox.AddDataElement(new DataElement(new DataElementTag("2020,0110"), new List<SequenceItem> { new SequenceItem(anImage) }));
            aBox.AddDataElement(Element("2020,0020", new CS("NORMAL")));
            aBox.AddDataElement(Element("2020,0030", new DS("120.5")));

            // The module reads the box and its nested image from the dataset, then writes both out
            // again.
            Dataset aWritten = new BasicGrayscaleImageBoxModule(aBox).ToDataset(DataElementEncodings.LittleEndian);
            List<SequenceItem> anItems = aWritten.GetDataElementSQValue(new DataElementTag("2020,0110"));
            // Exactly one image item must come back, neither a duplicate nor none.
            Assert.Single(anItems);
            Assert.Equal(new byte[] { 0, 64, 128, 255 }, anItems[0].Dataset.GetDataElement(new DataElementTag("7FE0,0010")).ValueField);
            // Compared as text, so the decimal must keep its point despite the Italian culture.
            Assert.Equal("120.5", aWritten.GetDataElementDSValue(new DataElementTag("2020,0030")).ToString());
        }

        [Fact]
        public void DicomDirIsRefusedByTheLicenceAndItsWritersRoundTrip()
        {
            // The scan reads the whole tree before the licence is asked: an empty folder of the test's own.
            string aFolder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "dicomdir-" + Guid.NewGuid().ToString("N"))).FullName;
            // Directory.Delete without recursion succeeds only because the folder stays empty; the
            // finally block removes it even when the assertion fails.
            try { Assert.Throws<LicenceException>(() => DicomDir.ScanFolder(aFolder, D360V4.Core.DICOM.MediaStorageApplicationProfiles.STD_GEN, true)); }
            finally { Directory.Delete(aFolder); }

            Dataset aPatient = new Dataset();
            // Each record's elements come to 62 bytes in explicit VR little endian: UL 8+4, US
            // 8+2, UL 8+4, CS "PATIENT" padded to 8 plus 8 of header, and LO "P01" padded to 4
            // plus 8 of header.
            aPatient.AddDataElement(Element("0004,1400", new UL(0)));
            aPatient.AddDataElement(Element("0004,1410", new US(0xFFFF)));
            aPatient.AddDataElement(Element("0004,1420", new UL(0)));
            aPatient.AddDataElement(Element("0004,1430", new CS("PATIENT")));
            aPatient.AddDataElement(Element("0010,0020", new LO("P01")));
            Dataset aStudy = new Dataset();
            aStudy.AddDataElement(Element("0004,1400", new UL(0)));
            aStudy.AddDataElement(Element("0004,1410", new US(0xFFFF)));
            aStudy.AddDataElement(Element("0004,1420", new UL(0)));
            aStudy.AddDataElement(Element("0004,1430", new CS("STUDY")));
            aStudy.AddDataElement(Element("0020,000D", new UI("1.2.3")));
            Dataset aDir = new Dataset();
            // Fileset identification and directory information are both built from this one
            // dataset; its offsets start at 0 and are left for the writer to fill.
            aDir.AddDataElement(Element("0004,1130", new CS("SET1")));
            aDir.AddDataElement(Element("0004,1200", new UL(0)));
            aDir.AddDataElement(Element("0004,1202", new UL(0)));
            aDir.AddDataElement(Element("0004,1212", new US(0)));
            // Both records sit in one flat sequence, so which record is the child shows only
            // through the offsets the writer patches.
            aDir.AddDataElement(new DataElement(new DataElementTag("0004,1220"), new List<SequenceItem> { new SequenceItem(aPatient), new SequenceItem(aStudy) }));

            // What DicomDir.Save writes, in its order.
            MemoryStream aFile = new MemoryStream();
            // The fourth argument is null here, where the first test passes a name.
            new FileMetaInformationWriter(new GenericStream(aFile)).WriteFileMetaInformation(new FileMetaInformation("1.2.840.10008.1.3.10", "1.2.3.9", ELE, null));
            new FilesetIdentificationWriter(new GenericStream(aFile)).WriteFilesetIdentification(new FilesetIdentification(aDir));
            // Written after the fileset identification, so the record offsets count the bytes of
            // every earlier part.
            new DirectoryInformationWriter(new GenericStream(aFile)).WriteDirectoryInformation(new DirectoryInformation(aDir));

            FileMetaInformation aMeta;
            Dataset aRead = ReadBack(aFile, out aMeta);
            Assert.Equal("SET1", new FilesetIdentification(aRead).FilesetID.ToString().Trim());
            DirectoryInformation aDirectory = new DirectoryInformation(aRead);
            // The records must come back in their sequence order.
            Assert.Equal(new[] { "PATIENT", "STUDY" }, aDirectory.DirectoryRecordSequence.ConvertAll(r => r.DirectoryRecordType.ToString().Trim()));
            Assert.Equal("P01", aDirectory.DirectoryRecordSequence[0].RecordSelectionKeys.GetDataElementLOValue(new DataElementTag("0010,0020")).ToString().Trim());
            // The root offsets and the patient's lower-level offset are patched to the records' places in the file.
            uint aPatientOffset = aDirectory.OffsetOfTheFirstDirectoryRecordOfTheRootDirectoryEntity.ToUInt();
            // No record can start within the first 132 bytes, which a Part 10 file gives to its
            // preamble and "DICM" prefix.
            Assert.True(aPatientOffset > 132);
            // Only the patient sits at root level, so the first and last root offsets are equal.
            Assert.Equal(aPatientOffset, aDirectory.OffsetOfTheLastDirectoryRecordOfTheRootDirectoryEntity.ToUInt());
            // The patient item takes 70 bytes (8 of item header, 62 of elements), so the study record starts right after.
            Assert.Equal(aPatientOffset + 70, aDirectory.DirectoryRecordSequence[0].OffsetOfReferencedLowerLevelDirectoryEntity.ToUInt());
        }
    }
}
