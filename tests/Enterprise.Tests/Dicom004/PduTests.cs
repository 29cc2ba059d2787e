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
            Assert.Equal((byte)theType, aBytes[0]);
            Assert.Equal(aBytes.Length - 6, (aBytes[2] << 24) | (aBytes[3] << 16) | (aBytes[4] << 8) | aBytes[5]);

            aWire.Position = 0;
            IPDU aRead = new PDUReader(new GenericStream(aWire)).ReadPDU();
            Assert.Equal(theType, aRead.PDUType);
            Assert.Equal(aPDU.Dump(), aRead.Dump());
        }
    }
}
