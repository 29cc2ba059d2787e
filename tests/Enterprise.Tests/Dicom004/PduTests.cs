/*
 * Round-trips each upper-layer PDU kind through PDUWriter and PDUReader over an in-memory
 * GenericStream, and checks that the reader parses one hand-built user-information sub-item. Build
 * returns a small but complete PDU for each type. The theory writes that PDU, checks the 6-byte
 * header on the raw bytes, rewinds the same MemoryStream and compares the Dump text of the written
 * and read PDUs. The second test writes a request whose user-information item is empty, splices
 * extra bytes in after it and patches two length fields before reading.
 */
using System.Collections.Generic;
using System.IO;
using D360V4.Core.Data;
using D360V4.Core.Data.IO;
using D360V4.Core.Data.VR;
using D360V4.Service.UpperLayer;
using D360V4.Service.UpperLayer.PDU;
using D360V4.Service.UpperLayer.PDU.Items;
using Xunit;

namespace Enterprise.Tests.Dicom004
{
    public class PduTests
    {
        /// <summary>
        /// Returns one representative PDU for the given type. The association request and accept
        /// carry application context, presentation context and user-information items, so their
        /// nested lengths are written and read.
        /// </summary>
        private static IPDU Build(PDUTypes theType)
        {
            switch (theType)
            {
                case PDUTypes.A_ASSOCIATE_RQ:
                    return new AAssociateRQ("D360SCP", "D360SCU", new List<IPDUAItem> {
                        new ApplicationContextItem("1.2.840.10008.3.1.1.1"),
                        new RQPresentationContextItem(1, new List<IPDUAItem> { new AbstractSyntaxSubItem("1.2.840.10008.1.1"), new TransferSyntaxSubItem("1.2.840.10008.1.2") }),
                        new UserInfoItem(new List<IPDUAItem> { new MaximumLengthSubItem(16384), new ImplementationClassUIDSubItem("1.2.3.4"), new ImplementationVersionNameSubItem("D360") }) });
                case PDUTypes.A_ASSOCIATE_AC:
                    return new AAssociateAC("D360SCP", "D360SCU", new List<IPDUAItem> {
                        new ApplicationContextItem("1.2.840.10008.3.1.1.1"),
                        new ACPresentationContextItem(1, ACPresentationContextItem.ResultReasonTypes.ACCEPTANCE, new List<IPDUAItem> { new TransferSyntaxSubItem("1.2.840.10008.1.2") }),
                        new UserInfoItem(new List<IPDUAItem> { new MaximumLengthSubItem(16384) }) });
                case PDUTypes.A_ASSOCIATE_RJ:
                    return new AAssociateRJ(AAssociateService.ResultTypes.REJECTED_PERMANENT, AAssociateService.SourceTypes.DICOM_UL_SERVICE_USER, AAssociateService.CALLED_AE_TITLE_NOT_RECOGNIZED);
                // Data transfer carries two presentation data values on context 1: a command built
                // from a two-element Dataset and a four-byte data fragment. Both value kinds
                // therefore pass through the writer and the reader.
                case PDUTypes.P_DATA_TF:
                    Dataset aCommand = new Dataset();
                    aCommand.AddDataElement(new DataElement(new DataElementTag("0000,0002"), new UI("1.2.840.10008.1.1")));
                    aCommand.AddDataElement(new DataElement(new DataElementTag("0000,0100"), new US(0x0030)));
                    return new PDataTF(new List<PresentationDataValueItem> {
                        new PresentationDataValueItem(1, new MessageCommand2(true, aCommand)),
                        new PresentationDataValueItem(1, new MessageData(true, new byte[] { 1, 2, 3, 4 })) });
                case PDUTypes.A_RELEASE_RQ:
                    return new AReleaseRQ();
                case PDUTypes.A_RELEASE_RP:
                    return new AReleaseRP();
                // Any type without its own case gets an abort PDU; the theory reaches this branch
                // only through A_ABORT.
                default:
                    return new AAbortRQ(AAbortService.ReasonTypes.UNEXPECTED_PDU, AAbortService.SourceTypes.DICOM_UL_SERVICE_PROVIDER);
            }
        }

        [Theory]
        [InlineData(PDUTypes.A_ASSOCIATE_RQ)]
        [InlineData(PDUTypes.A_ASSOCIATE_AC)]
        [InlineData(PDUTypes.A_ASSOCIATE_RJ)]
        [InlineData(PDUTypes.P_DATA_TF)]
        [InlineData(PDUTypes.A_RELEASE_RQ)]
        [InlineData(PDUTypes.A_RELEASE_RP)]
        [InlineData(PDUTypes.A_ABORT)]
        public void PduIsWrittenInNetworkOrderAndReadBack(PDUTypes theType)
        {
            IPDU aPDU = Build(theType);
            MemoryStream aWire = new MemoryStream();
            Assert.True(new PDUWriter(new GenericStream(aWire)).WritePDU(aPDU));

            byte[] aBytes = aWire.ToArray();
            // Byte 0 is the PDU type, so the enum value cast to a byte must equal the type code on
            // the wire.
            Assert.Equal((byte)theType, aBytes[0]);
            // Bytes 2 to 5 hold the length big-endian and count everything after the 6-byte
            // header. For example, a 10-byte PDU must carry 0x00000004.
            Assert.Equal(aBytes.Length - 6, (aBytes[2] << 24) | (aBytes[3] << 16) | (aBytes[4] << 8) | aBytes[5]);

            // Rewinding the same stream makes the reader start at the type byte that was just
            // written.
            aWire.Position = 0;
            IPDU aRead = new PDUReader(new GenericStream(aWire)).ReadPDU();
            Assert.Equal(theType, aRead.PDUType);
            // Equal Dump text for both PDUs is the round-trip check, covering every item the dump
            // prints.
            Assert.Equal(aPDU.Dump(), aRead.Dump());
        }

        [Fact]
        public void SOPClassCommonExtendedNegotiationIsReadFromARequest()
        {
            // The user-information item is written empty and last, so the final written byte is
            // the low byte of its length.
            MemoryStream aWire = new MemoryStream();
            new PDUWriter(new GenericStream(aWire)).WritePDU(new AAssociateRQ("D360SCP", "D360SCU", new List<IPDUAItem> {
                new ApplicationContextItem("1.2.840.10008.3.1.1.1"), new UserInfoItem(new List<IPDUAItem>()) }));
            // A peer's sub-item 57H: version 0, length 12, SOP class "1.2", service class "1.3", no related classes.
            byte[] aSubItem = { 0x57, 0x00, 0x00, 0x0C, 0x00, 0x03, 0x31, 0x2E, 0x32, 0x00, 0x03, 0x31, 0x2E, 0x33, 0x00, 0x00 };
            List<byte> aBytes = new List<byte>(aWire.ToArray());
            // Index 5 is the lowest byte of the 4-byte PDU length. Only this byte is changed,
            // growing the PDU by the 16 spliced bytes.
            aBytes[5] += (byte)aSubItem.Length;
            // The user-information item was empty, so its length goes from 0 to 16: a 4-byte
            // sub-item header plus the 12 bytes its own length field declares.
            aBytes[aBytes.Count - 1] = (byte)aSubItem.Length;
            aBytes.AddRange(aSubItem);

            AAssociateRQ aRead = (AAssociateRQ)new PDUReader(new GenericStream(new MemoryStream(aBytes.ToArray()))).ReadPDU();
            // Items[1] is the user-information item because the application context was added
            // first. Its only sub-item is the spliced one.
            SOPClassCommonExtendedNegotiationSubItem anItem = (SOPClassCommonExtendedNegotiationSubItem)((UserInfoItem)aRead.Items[1]).Items[0];
            Assert.Equal("1.2", anItem.SOPClassUID);
            Assert.Equal("1.3", anItem.ServiceClassUID);
        }
    }
}
