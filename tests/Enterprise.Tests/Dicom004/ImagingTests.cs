using System;
using System.Globalization;
using System.Threading;
using D360V4.Core.Data;
using D360V4.Core.Data.VR;
using D360V4.Service.Imaging;
using Xunit;
using static Enterprise.Tests.Dicom004.MediaStorageTests;

namespace Enterprise.Tests.Dicom004
{
    public class ImagingTests
    {
        public ImagingTests()
        {
            Thread.CurrentThread.CurrentCulture = new CultureInfo("it-IT");
        }

        /// <summary>One row of MONOCHROME2 pixels, signed, 16 bits allocated and 12 stored, each written as its 16-bit two's complement.</summary>
        private static Dataset SignedImage(params short[] thePixels)
        {
            byte[] aPixelData = new byte[thePixels.Length * 2];
            for (int i = 0; i < thePixels.Length; i++)
                BitConverter.GetBytes(thePixels[i]).CopyTo(aPixelData, i * 2);
            Dataset aDataset = new Dataset();
            aDataset.AddDataElement(Element("0028,0002", new US(1)));
            aDataset.AddDataElement(Element("0028,0004", new CS("MONOCHROME2")));
            aDataset.AddDataElement(Element("0028,0010", new US(1)));
            aDataset.AddDataElement(Element("0028,0011", new US((ushort)thePixels.Length)));
            aDataset.AddDataElement(Element("0028,0100", new US(16)));
            aDataset.AddDataElement(Element("0028,0101", new US(12)));
            aDataset.AddDataElement(Element("0028,0102", new US(11)));
            aDataset.AddDataElement(Element("0028,0103", new US(1)));
            aDataset.AddDataElement(Element("7FE0,0010", new OW(aPixelData)));
            return aDataset;
        }

        [Fact]
        public void SignedPixelsBelowSixteenStoredBitsKeepTheirSign()
        {
            GrayscalePipeline aPipeline = new GrayscalePipeline(SignedImage(-1, 100, -2048));
            aPipeline.Stages.ForEach(s => s.Bypass = true);
            // Signed values come out offset by 32768.
            Assert.Equal(new ushort[] { 32767, 32868, 30720 }, aPipeline.Render().Data);
        }

        [Fact]
        public void SignedImageIsWindowedByTheDatasetWindow()
        {
            Dataset anImage = SignedImage(-150, -1, 100);
            anImage.AddDataElement(Element("0028,1050", new DS("0")));
            anImage.AddDataElement(Element("0028,1051", new DS("200")));
            Assert.Equal(new ushort[] { 0, 126, 255 }, new GrayscalePipeline(anImage).Render().Data);
        }

        [Fact]
        public void SignedImageWithoutWindowIsWindowedOnItsOwnRange()
        {
            GrayscalePipeline aPipeline = new GrayscalePipeline(SignedImage(-150, -1, 100));
            Assert.Equal(new ushort[] { 0, 151, 255 }, aPipeline.Render().Data);
            Assert.Equal(-25, ((VOILUTStage)aPipeline.Stages[1]).CurrentLinearConversion.WindowCenter);
        }

        [Fact]
        public void FunctionConversionKeepsTheFunctionItIsGiven()
        {
            Assert.Equal("SIGMOID", new VOILUTStage.FunctionConversion(200, 0, null, "SIGMOID").VOILUTFunction);
            Assert.Equal("LINEAR", new VOILUTStage.FunctionConversion(200, 0, null, null).VOILUTFunction);
        }
    }
}
