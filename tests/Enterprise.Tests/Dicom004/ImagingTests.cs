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

        /// <summary>One row of MONOCHROME2 pixels, each written in the bits allocated (8 or 16) as its two's complement.</summary>
        private static Dataset Image(ushort theBitsAllocated, ushort theBitsStored, ushort thePixelRepresentation, params int[] thePixels)
        {
            byte[] aPixelData = new byte[thePixels.Length * theBitsAllocated / 8];
            for (int i = 0; i < thePixels.Length; i++)
                Array.Copy(BitConverter.GetBytes(thePixels[i]), 0, aPixelData, i * theBitsAllocated / 8, theBitsAllocated / 8);
            Dataset aDataset = new Dataset();
            aDataset.AddDataElement(Element("0028,0002", new US(1)));
            aDataset.AddDataElement(Element("0028,0004", new CS("MONOCHROME2")));
            aDataset.AddDataElement(Element("0028,0010", new US(1)));
            aDataset.AddDataElement(Element("0028,0011", new US((ushort)thePixels.Length)));
            aDataset.AddDataElement(Element("0028,0100", new US(theBitsAllocated)));
            aDataset.AddDataElement(Element("0028,0101", new US(theBitsStored)));
            aDataset.AddDataElement(Element("0028,0102", new US((ushort)(theBitsStored - 1))));
            aDataset.AddDataElement(Element("0028,0103", new US(thePixelRepresentation)));
            aDataset.AddDataElement(Element("7FE0,0010", new OW(aPixelData)));
            return aDataset;
        }

        /// <summary>Signed pixels, 16 bits allocated and 12 stored.</summary>
        private static Dataset SignedImage(params int[] thePixels)
        {
            return Image(16, 12, 1, thePixels);
        }

        [Fact]
        public void SignedPixelsBelowSixteenStoredBitsKeepTheirSign()
        {
            GrayscalePipeline aPipeline = new GrayscalePipeline(SignedImage(-1, 100, -2048));
            aPipeline.Stages.ForEach(s => s.Bypass = true);
            // Signed values come out offset by 32768.
            Assert.Equal(new ushort[] { 32767, 32868, 30720 }, aPipeline.Render().Data);

            aPipeline = new GrayscalePipeline(Image(8, 8, 1, -1, 100, -128));
            aPipeline.Stages.ForEach(s => s.Bypass = true);
            Assert.Equal(new ushort[] { 32767, 32868, 32640 }, aPipeline.Render().Data);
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
